/*
 * Runs a phased message exchange between players and leaves the transport to subclasses through
 * SendData and ReceiveData. Each phase method sends one message and reads the round's messages.
 * Most phases then dispatch on the first byte, a BufferType: empty messages are skipped and types
 * a phase does not expect throw. An InitializationParameter received while initializing builds
 * playerInfos. The loading phases mark its EndLoading flags, and TranslateOnWaitStarting reads
 * them, so initializing must come before waiting to start. During play, commands go out as
 * length-prefixed records and come back as pooled objects taken from Game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using thrts3NetworkDLL.Network;
using thrts3NetworkDLL;
using thrts3.Command;
using System.IO.Compression;

namespace thrts3.Network
{
    public abstract class Connector
    {
        /// <summary>
        /// One peer's message for this round: Data starts with a BufferType byte, and an empty
        /// array means that peer sent nothing.
        /// </summary>
        public class Player
        {
            public byte[] Data;
            public PlayerState State;
        }

        /// <summary>
        /// 通信時の特殊バッファ
        /// </summary>
        public enum BufferType : byte
        {
            /// <summary>
            /// 通常
            /// </summary>
            None = 0,

            /// <summary>
            /// InitializationParameter
            /// </summary>
            InitializationParameter = 1,

            /// <summary>
            /// ロード終了
            /// </summary>
            EndLoading = 2,

            /// <summary>
            /// プレイ開始
            /// </summary>
            StartPlaying = 3,

            /// <summary>
            /// コマンド
            /// </summary>
            Command = 4,
        }

        /// <summary>
        /// データ通信の状態
        /// </summary>
        public enum State
        {
            /// <summary>
            /// 成功
            /// </summary>
            Succeed,

            /// <summary>
            /// 通信待ち
            /// </summary>
            Wait,

            /// <summary>
            /// 通信待ち(長い)
            /// </summary>
            WaitLongTime,

            /// <summary>
            /// 切断
            /// </summary>
            Disconnected,
        }

        /// <summary>
        /// プレイヤーの状態
        /// </summary>
        public enum PlayerState
        {
            /// <summary>
            /// 通常
            /// </summary>
            Normal,

            /// <summary>
            /// エラーが発生した。
            /// </summary>
            Error,
        }

        /// <summary>
        /// Per-slot flags indexed by the player ID carried in EndLoading messages; IsHuman comes
        /// from the initialization parameter and IsEndLoading starts false.
        /// </summary>
        private class PlayerInformation
        {
            public bool IsEndLoading;
            public bool IsHuman;
        }

        /// <summary>
        /// TranslateOnPlaying takes command objects from Game.RecycledUIToFieldCommands, so this
        /// must be set before play.
        /// </summary>
        internal thrts3.Scene.Game Game;

        private InitializationParameter initParam;

        /// <summary>
        /// Null until an InitializationParameter message arrives; each such message rebuilds it,
        /// which clears all loading flags.
        /// </summary>
        private PlayerInformation[] playerInfos;

        /// <summary>
        /// Implementations send size bytes tagged with frame and return false on failure; data may
        /// be null with size 0. Connector reuses its own buffer between calls, so an implementation
        /// must not keep the array.
        /// </summary>
        protected abstract bool SendData(int frame, byte[] data, int size);

        /// <summary>
        /// Implementations replace players with one entry per received message and return false on
        /// failure; the phase methods iterate the array directly, so a true result must leave it
        /// non-null.
        /// </summary>
        protected abstract bool ReceiveData(ref Player[] players);

        public Connector()
        {
        }

        /// <summary>
        /// Host以外のクライアントが接続するのを待つ
        /// </summary>
        /// <param name="progress">人間のプレイヤーが全員接続したかどうか</param>
        internal Connector.State WaitPlayers(InitializationParameter param, out bool progress)
        {
            progress = false;

            bool isSent = true;
            bool isReceived = true;

            // Sends an empty message only so this peer takes part in the round; the number of
            // received messages is what matters here.
            isSent = SendData(-4, null, 0);

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            // A null parameter reports progress at once; otherwise the human count is compared
            // with the message count, e.g. 3 humans and 3 received messages gives true.
            if (param == null)
            {
                progress = true;
            }
            else
            {
                progress = param.PlayerParameters.Count(a => a.IsHuman) == players.Count();
            }

            Console.WriteLine("WaitPlayers PlayersCount : {0}", players.Count());


            // Succeed only when both send and receive report true; the methods in this class never
            // return Wait or WaitLongTime.
            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        /// <summary>
        /// HostがInitializationParameterを送信する
        /// </summary>
        internal Connector.State TranslateOnSentInitializing(InitializationParameter param, out InitializationParameter retParam)
        {
            initParam = param;
            retParam = null;
            bool isSent = true;
            bool isReceived = true;

            // With a parameter, it is broadcast behind an InitializationParameter type byte;
            // without one, an empty message still keeps this peer in the round.
            if (initParam != null)
            {
                isSent = SendInitializationParameter(param);
            }
            else
            {
                isSent = SendData(-4, null, 0);
            }

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            // Any InitializationParameter message, including this peer's own when the connector
            // returns it, sets retParam and rebuilds playerInfos; if several arrive, the last one
            // wins.
            foreach (Player player in players)
            {
                if (player.State == PlayerState.Normal &&
                    player.Data.Length > 0)
                {
                    BufferType type = (BufferType)player.Data[0];
                    if (type == BufferType.InitializationParameter)
                    {
                        retParam = new InitializationParameter();
                        retParam.Deserialize(player.Data, 1);
                        InitializePlayerInfos(retParam);
                    }
                    else if (type == BufferType.None)
                    {
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }

            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        /// <summary>
        /// Handles received messages the same way as TranslateOnSentInitializing but only sends an
        /// empty message; retParam is ref, so it keeps its earlier value in rounds with no
        /// parameter and the caller can poll until it is non-null.
        /// </summary>
        internal Connector.State TranslateOnWaitInitializing(ref InitializationParameter retParam)
        {
            bool isSent = true;
            bool isReceived = true;

            isSent = SendData(-3, null, 0);

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            foreach (Player player in players)
            {
                if (player.State == PlayerState.Normal &&
                    player.Data.Length > 0)
                {
                    BufferType type = (BufferType)player.Data[0];
                    if (type == BufferType.InitializationParameter)
                    {
                        retParam = new InitializationParameter();
                        retParam.Deserialize(player.Data, 1);
                        InitializePlayerInfos(retParam);
                    }
                    else if (type == BufferType.None)
                    {
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }

            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        /// <summary>
        /// Sends an empty message and records EndLoading notices; before playerInfos exists, or for
        /// IDs outside it, the notices are ignored.
        /// </summary>
        internal Connector.State TranslateOnLoading()
        {
            bool isSent = true;
            bool isReceived = true;

            isSent = SendData(-2, null, 0);

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            foreach (Player player in players)
            {
                if (player.State == PlayerState.Normal &&
                    player.Data.Length > 0)
                {
                    BufferType type = (BufferType)player.Data[0];
                    if (type == BufferType.EndLoading)
                    {
                        // Byte 1 is the sender's player ID; a one-byte EndLoading message carries
                        // none and is skipped.
                        if (player.Data.Length > 1)
                        {
                            byte playerID = player.Data[1];
                            if (playerInfos != null && playerID < playerInfos.Length)
                            {
                                playerInfos[playerID].IsEndLoading = true;
                            }
                        }
                    }
                    else if (type == BufferType.None)
                    {
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }

            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        /// <summary>
        /// Each call rebroadcasts this peer's EndLoading until every human slot is marked loaded,
        /// and after that sends StartPlaying. startPlaying turns true in the round where a
        /// StartPlaying message is received. Needs playerInfos from an initializing call.
        /// </summary>
        internal Connector.State TranslateOnWaitStarting(int playerID, out bool startPlaying)
        {
            startPlaying = false;
            bool isSent = true;
            bool isReceived = true;

            // AI slots never hold this up; e.g. slots human, human, AI with only slot 0 loaded
            // gives true, so EndLoading is sent again.
            bool isAnyHumanLoading = playerInfos.Any(a => !a.IsEndLoading && a.IsHuman);

            if (isAnyHumanLoading)
            {
                SendEndLoading(playerID);
            }
            else
            {
                SendStartPlaying();
            }

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            foreach (Player player in players)
            {
                if (player.State == PlayerState.Normal &&
                    player.Data.Length > 0)
                {
                    BufferType type = (BufferType)player.Data[0];
                    if (type == BufferType.EndLoading)
                    {
                        if (player.Data.Length > 1)
                        {
                            byte pID = player.Data[1];
                            if (playerInfos != null && pID < playerInfos.Length)
                            {
                                playerInfos[pID].IsEndLoading = true;
                            }
                        }
                    }
                    else if (type == BufferType.StartPlaying)
                    {
                        startPlaying = true;
                    }
                    else if (type == BufferType.None)
                    {
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }

            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        /// <summary>
        /// Sends this frame's commands under the given frame number and appends every received
        /// command to recvCommands, which is not cleared here; recvFrame is always -1 from this
        /// method.
        /// </summary>
        internal Connector.State TranslateOnPlaying(int playerID, int frame, List<UIToFieldCommand> commands, out int recvFrame, List<UIToFieldCommand> recvCommands)
        {
            recvFrame = -1;

            bool isSent = true;
            bool isReceived = true;

            isSent = SendCommands(playerID, frame, commands);

            Player[] players = null;
            isReceived = ReceiveData(ref players);

            foreach (Player player in players)
            {
                if (player.State == PlayerState.Normal &&
                    player.Data.Length > 0)
                {
                    BufferType type = (BufferType)player.Data[0];
                    if (type == Network.Connector.BufferType.Command)
                    {
                        if (player.Data.Length > 1)
                        {
                            byte pID = player.Data[1];

                            // After the type byte and the ID byte, the message is a run of 2-byte
                            // length plus command bytes; e.g. commands of 5 and 3 bytes make a
                            // 14-byte message whose lengths sit at offsets 2 and 9.
                            int pos = 2;
                            while (pos + 2 <= player.Data.Length)
                            {
                                ushort size = BitConverter.ToUInt16(player.Data, pos);
                                pos += 2;

                                // A length running past the end stops parsing, which drops that
                                // entry and everything after it; a single trailing byte fails the
                                // loop test and is ignored.
                                if (size > player.Data.Length - pos)
                                {
                                    break;
                                }

                                // Pooled objects go to the caller through recvCommands instead of
                                // new allocations.
                                UIToFieldCommand command = Game.RecycledUIToFieldCommands.PopBuffer();
                                command.Deserialize(player.Data, pos);
                                pos += size;

                                recvCommands.Add(command);
                            }
                        }
                    }
                    else if (type == BufferType.StartPlaying)
                    {
                    }
                    else if (type == BufferType.None)
                    {
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
            }

            if (isSent && isReceived)
            {
                return State.Succeed;
            }

            return State.Disconnected;
        }

        private bool SendInitializationParameter(InitializationParameter param)
        {
            // Layout is the InitializationParameter type byte followed by the serialized
            // parameter; receivers deserialize from offset 1.
            byte[] buffer = param.Serialize();
            byte[] sendBuffer = (new byte[] { (byte)BufferType.InitializationParameter }).Concat(buffer).ToArray();

            return SendData(-4, sendBuffer, sendBuffer.Length);
        }

        private bool SendStartPlaying()
        {
            byte[] sendBuffer = new byte[] { (byte)BufferType.StartPlaying };

            return SendData(-1, sendBuffer, sendBuffer.Length);
        }

        /// <summary>
        /// 10240-byte scratch area shared by SendEndLoading and SendCommands; its contents last
        /// only until the next send. A command batch, with its two header bytes and two length
        /// bytes per command, must fit in it.
        /// </summary>
        private byte[] buffers = new byte[1024 * 10];

        private bool SendEndLoading(int playerID)
        {
            int count = 0;
            buffers[count] = (byte)BufferType.EndLoading;
            count++;
            buffers[count] = (byte)playerID;
            count++;

            return SendData(-1, buffers, count);
        }

        private List<byte> temp = new List<byte>();

        /// <summary>
        /// ほかの人についにコマンドを送信する
        /// </summary>
        internal bool SendCommands(int playerID, int frame, IEnumerable<UIToFieldCommand> commands)
        {
            // プレイヤー数が 256 を超えてはならぬ
            if (playerID > 255) { throw new Exception(); }

            // Layout is the Command type byte, the player ID, and then a 2-byte length plus bytes
            // for each command. BitConverter writes in machine byte order, and the receiving side
            // reads it back with BitConverter as well.
            int count = 0;
            buffers[count] = (byte)BufferType.Command;
            count++;

            buffers[count] = (byte)playerID;
            count++;

            foreach (var command in commands)
            {
                command.Serialize(temp);
                ushort size = (ushort)temp.Count();
                byte[] sizeByteArray = BitConverter.GetBytes(size);

                buffers[count] = sizeByteArray[0];
                buffers[count + 1] = sizeByteArray[1];
                count += 2;

                for (int i = 0; i < temp.Count(); i++)
                {
                    buffers[count + i] = temp[i];
                }

                count += temp.Count();
            }

            return SendData(frame, buffers, count);
        }

        /// <summary>
        /// Builds one slot per player parameter in parameter order, so array indices match the
        /// player IDs carried in EndLoading messages.
        /// </summary>
        private void InitializePlayerInfos(InitializationParameter initParam)
        {
            playerInfos = new PlayerInformation[initParam.PlayerParameters.Count()];
            for (int i = 0; i < playerInfos.Count(); i++)
            {
                playerInfos[i] = new PlayerInformation();

                playerInfos[i].IsHuman = initParam.PlayerParameters[i].IsHuman;
            }
        }

        /// <summary>
        /// Does nothing here; ConnectorForOnline overrides it to stop its networking.
        /// </summary>
        public virtual void Terminate()
        {
            ;
        }
    }
}
