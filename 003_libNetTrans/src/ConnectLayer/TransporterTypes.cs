/*
 * Shared vocabulary of the connection layer: enums for client and server connection state, send
 * mode, buffer kind and control-operation code, plus delegate signatures for connect, disconnect,
 * client-list, timeout, quit and initial-buffer callbacks.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using libNetTrans.DumpUtls;

namespace libNetTrans.ConnectLayer
{
    public enum ClientState
    {
        /// <summary>
        /// Disconnect is 0, so a state field that was never assigned reads as Disconnect.
        /// </summary>
        Disconnect = 0,
        Connecting,
        Connected
    }

    public enum ServerState
    {
        Disconnect = 0,
        Listening,
        Connectiong,
        Connected,
        ListenReconnection,
        Reconnectiong,
    }

    public enum TransType
    {
        Broadcast = 0,
        Unicast,
        /// <summary>
        /// Multi has the same value 0 as Broadcast, so the two cannot be told apart at run time and
        /// either name may be printed for it.
        /// </summary>
        Multi = Broadcast
    }

    public enum BufferType
    {
        Unknown,
        Data,
        DataArray,
        SendRtt,//送受信にかかる時間の相互計測
        ReturnRtt,
        SpecialOperation,
        LoopBack,
    }

    public enum DataType
    {
        None,
        Load,
        SyncIndex,
        Rtt,
        ServerData,
        AddClient,
        DelClient,
        Reconnected,
        Timeout,
        TimeoutedClients,
        ResumeTimeout,
        QuitServer,
        ClientRtt,
        SetMaxClients,
        SetTimeoutSec,
        StopListening,
        StartListening,
        SetHost,
        SetAuthData,
        DetachClient,
        StartWait,
        RecoverReady,
    }

    public delegate bool AuthConnectEventHandler(Socket socket);
    public delegate void OnConnect(TransTcpClient o);
    public delegate void OnDisconnect(TransTcpClient o);
    public delegate void OnAddClient(int id);
    public delegate void OnRemoveClient(int id);
    public delegate void OnTimeoutClients(List<int> id);
    public delegate void OnResumeTimeout();
    public delegate void OnQuitServer();
    public delegate byte[] GetInitializeBuffer(int id);
    public delegate void SetInitializeBuffer(byte[] buffer, TransTcpClient client);
}
