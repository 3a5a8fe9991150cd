using libTrans;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Net.Sockets;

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

}
