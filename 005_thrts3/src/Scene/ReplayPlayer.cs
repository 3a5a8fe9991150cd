/*
 * Plays back a replay made by ReplayRecorder. Import parses the header and every frame into memory
 * and rewinds to the first frame. Each GetAndMoveCommand call then hands out one frame's commands
 * in order until they run out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Utils;
using thrts3.Command;

namespace thrts3.Scene
{
    class ReplayPlayer
    {
        public InitializationParameter InitializationParameter
        {
            get { return initializationParameter; }
        }

        private InitializationParameter initializationParameter;
        private int currentFrame = 0;
        private List<UIToFieldCommand[]> commands = new List<UIToFieldCommand[]>();

        public ReplayPlayer() { }
        
        /// <summary>
        /// もしも一連のコマンドが終了した場合は、falseを返す。
        /// </summary>
        public bool GetAndMoveCommand(List<UIToFieldCommand> commands)
        {
            // Past the last frame the caller's list is left untouched; e.g. after 3 frames are
            // imported, the fourth call returns false.
            if (currentFrame >= this.commands.Count)
            {
                return false;
            }

            commands.Clear();
            commands.AddRange(this.commands[currentFrame]);

            currentFrame++;
            return true;
        }

        public bool Import(byte[] buffer)
        {
            currentFrame = 0;

            BufferImporter importer = new BufferImporter(buffer, 0);

            // Reads sign, version and body in the order ReplayRecorder.Export writes them.
            string sign = importer.ImportAsString();
            int version = importer.ImportAsInt();

            byte[] body = importer.ImportAsBuffer();

            int pos = 0;

            // InitializationParameter
            {
                // The body opens with a 2-byte length and the serialized InitializationParameter;
                // pos advances by that length rather than by what Deserialize consumes.
                short size = BitConverter.ToInt16(body, pos);
                pos += 2;

                initializationParameter = new InitializationParameter();
                initializationParameter.Deserialize(body, pos);
                pos += size;
            }

            while (pos < body.Count())
            {
                // Each frame is a one-byte command count followed by that many 2-byte-length
                // entries; a count of 0 gives an empty frame.
                byte size = body[pos];
                pos++;

                UIToFieldCommand[] uiToFieldCommands = new UIToFieldCommand[size];

                for (int i = 0; i < size; i++)
                {
                    var c = new UIToFieldCommand();

                    short commandLength = BitConverter.ToInt16(body, pos);

                    pos += 2;

                    // A zero length marks an empty command, read as type None without
                    // deserializing.
                    if (commandLength == 0)
                    {
                        c.Type = UIToFieldCommandType.None;
                    }
                    else
                    {
                        c.Deserialize(body, pos);
                    }

                    pos += commandLength;

                    uiToFieldCommands[i] = c;
                }

                commands.Add(uiToFieldCommands);
            }

            return true;
        }
    }
}
