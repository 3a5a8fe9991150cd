/*
 * Builds a replay file in memory. Initialize writes the InitializationParameter behind a 2-byte
 * length, and each AddCommand call appends one frame of commands. Export then wraps the sign,
 * version and body in the layout ReplayPlayer.Import reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using thrts3.Utils;
using thrts3.Command;

namespace thrts3.Scene
{
    class ReplayRecorder
    {
        const int Version = 0;

        private string sign = "th3r";

        private List<byte> commandBuffer = new List<byte>();
        private List<byte> tempCommand = new List<byte>();

        public ReplayRecorder() { }

        /// <summary>
        /// Call once, before any AddCommand, because the player reads the parameter first.
        /// </summary>
        public void Initialize(InitializationParameter param)
        {
            byte[] buffer = param.Serialize();
            short size = (short)buffer.Count();

            commandBuffer.AddRange(BitConverter.GetBytes(size));
            commandBuffer.AddRange(buffer);
        }

        public void AddCommand(List<UIToFieldCommand> commands)
        {
            // One frame is a count byte, then each command as a 2-byte length and its bytes; an
            // empty list still adds a frame.
            byte count = (byte)commands.Count;
            commandBuffer.Add(count);
            foreach (var uiToFieldCommand in commands)
            {
                uiToFieldCommand.Serialize(tempCommand);
                short size = (short)tempCommand.Count;

                commandBuffer.AddRange(BitConverter.GetBytes(size));
                commandBuffer.AddRange(tempCommand);
            }
        }

        public byte[] Export()
        {
            BufferExporter exporter = new BufferExporter();

            exporter.Export(sign);
            exporter.Export(Version);

            exporter.Export(commandBuffer.ToArray());

            return exporter.GetBuffer();
        }
    }
}
