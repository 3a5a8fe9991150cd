using libNetTrans.ConnectLayer;
using libNetTrans.PackingLayer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using thrts3NetworkDLL.Debug;
using thrts3NetworkDLL.Network;

namespace thrts3NetworkDLL
{
    public delegate byte[] GetNetworkInitData();
    public delegate void OnAddClient(int id, string ipAddr);
    public delegate void OnConnectNetwork();
    public delegate void OnDisconnectNetwork();
    public delegate void OnNetworkInit(byte[] data);
    public delegate bool OnNetworkInitRequest(int senderId, byte[] data);
    public delegate void OnQuitNetwork();
    public delegate void OnRemoveClient(int id);
    public delegate void OnResumeTimeout();
    public delegate void OnTimeoutClients(List<int> ids);

    /// <summary>
    /// The game's network, one per process, over libNetTrans: the host runs the relay
    /// (TransTcpServer) and its own client; every peer is a TransTcpClient held by a Packer.
    /// Each round sends one InputParameter and receives every peer's.
    /// </summary>
    public class Thrts3Networking
    {
        private static readonly Thrts3Networking instance = new Thrts3Networking();

        public static Thrts3Networking Instance
        {
            get { return instance; }
        }

        private readonly Packer _packer = new Packer();
        private TransTcpServer _server;
        private TransTcpClient _client;
        private byte[] _authKey;
        private readonly InputParameter _sendParam = new InputParameter();
        private readonly InputParameter _receivedParam = new InputParameter();

        /// <summary>入力遅延(フレーム)</summary>
        public int Delay { get; set; }

        public int MaxClient { get; set; }

        /// <summary>送受信した入力を DumpInput に書き出す</summary>
        public bool LogGamenetwork { get; set; }

        /// <summary>受信待ちの時間を DumpInput に書き出す</summary>
        public bool LogReceiveWait { get; set; }

        /// <summary>Room key; host and clients must agree (never -1).</summary>
        public int ConnectKey { get; set; }

        public bool IsConnected
        {
            get { return _client != null && _client.State == ClientState.Connected; }
        }

        private Thrts3Networking()
        {
            Reset(true);
        }

        /// <summary>
        /// Stops the transport and clears the buffers; all also clears the settings (key,
        /// password, delay, clients) and InputPayload's defaults.
        /// </summary>
        public void Reset(bool all)
        {
            StopTransport();
            _sendParam.Clear(-1);
            _receivedParam.Clear(-1);
            if (all)
            {
                InputPayload.Reset();
                ConnectKey = 0;
                _authKey = null;
                Delay = 1;
                MaxClient = 2;
            }
        }

        /// <summary>Password the host requires and the client presents (null: none).</summary>
        public void SetAuthKey(byte[] key)
        {
            _authKey = key;
        }

        /// <summary>
        /// host null: listens on port and connects to itself; otherwise connects to host:port.
        /// wait: returns only once the handshake has ended, at most 10 s (else poll IsConnected).
        /// </summary>
        public bool Start(int port, string host, bool wait)
        {
            StopTransport();
            try
            {
                if (host == null)
                {
                    _server = new TransTcpServer(port, MaxClient) { Key = ConnectKey, AuthData = _authKey };
                    if (!_server.StartListening(port))
                    {
                        _server = null;
                        return false;
                    }
                }
                _client = new TransTcpClient(host ?? IPAddress.Loopback.ToString(), port) { AuthData = _authKey, Delay = Delay, PrintsDebug = false };
                _packer.Transporter = _client;
                _packer.Uid = ConnectKey;
                if (!_client.Start())
                {
                    StopTransport();
                    return false;
                }
            }
            catch (Exception)
            {
                StopTransport();
                return false;
            }
            var sw = Stopwatch.StartNew();
            while (wait && _client.State == ClientState.Connecting && sw.ElapsedMilliseconds < 10000)
            {
                System.Threading.Thread.Sleep(1);
            }
            return !wait || IsConnected;
        }

        /// <summary>Ends the game's network and writes out the input dump.</summary>
        public void Stop()
        {
            StopTransport();
            DumpInput.Close();
        }

        private void StopTransport()
        {
            _packer.Stop();
            _packer.Transporter = null;
            _client = null;
            if (_server != null)
            {
                _server.Stop();
                _server = null;
            }
        }

        public bool AddSendParam(InputParameter param)
        {
            return _sendParam.AppendInputsByParam(param) >= 0;
        }

        /// <summary>
        /// Hands the collected inputs to the transport; Recv sends them. clear: start the next
        /// collection empty.
        /// </summary>
        public bool Send(bool clear)
        {
            if (!IsConnected)
            {
                return false;
            }
            if (LogGamenetwork)
            {
                DumpInput.DumpInputParam(_sendParam);
            }
            var ret = _packer.SendData(TransType.Multi, _sendParam.Serialize());
            if (clear)
            {
                _sendParam.Clear(-1);
            }
            return ret;
        }

        /// <summary>
        /// One round: sends this frame's buffer (an empty one if sentNull and none was given) and
        /// receives every peer's inputs from Delay rounds ago (waiting for them if wait).
        /// </summary>
        public bool Recv(bool sentNull, bool wait)
        {
            _receivedParam.Clear(-1);
            if (_client == null)
            {
                return false;
            }
            var sw = Stopwatch.StartNew();
            try
            {
                if (!_client.Update(sentNull, wait))
                {
                    return false;
                }
            }
            catch (TimeoutException)
            {
                return false;
            }
            if (LogReceiveWait)
            {
                DumpInput.WriteLog("receive wait " + sw.ElapsedMilliseconds + " ms");
            }
            foreach (var buf in _packer.GetReceivedData())
            {
                _receivedParam.AppendInputsBySerializedParam(buf);
            }
            if (LogGamenetwork)
            {
                DumpInput.DumpInputParam(_receivedParam);
            }
            return true;
        }

        public InputParameter GetReceivedParam()
        {
            return _receivedParam;
        }

        /// <summary>This machine's IPv4 addresses on the interfaces that are up, loopback excluded.</summary>
        public IEnumerable<string> GetLocalIPv4()
        {
            try
            {
                return NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                    .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                    .Select(a => a.Address.ToString()).ToList();
            }
            catch (Exception)
            {
                return new string[0];
            }
        }

        /// <summary>Opens the input dump (log/InputDump_match_user.log) for this match.</summary>
        public void InitLogFile(int matchId)
        {
            try
            {
                DumpInput.InitInputDumpFile(InputPayload.DefaultUserId, InputPayload.DefaultPlayerId, matchId);
            }
            catch (Exception)
            {
            }
        }
    }
}
