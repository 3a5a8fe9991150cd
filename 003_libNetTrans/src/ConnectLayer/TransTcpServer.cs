/*
 * Runs a TCP relay server that accepts clients, authenticates them, gives each an ID not already
 * in use, and then forwards every client, round by round, the data its peers sent plus notices the
 * server builds itself. StartListening opens the socket and starts two threads. TransThread keeps
 * one asynchronous accept pending, pulls received buffers in CollectBuffer and drops dead clients
 * in CheckClients. UpdateThread drives Update, which opens each round and waits for it to close;
 * the two sides coordinate through manual-reset events, and the client collections are guarded by
 * _clientsLock. A three-state timeout mode keeps rounds for paused clients and replays them on
 * resume.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

#endregion

namespace libNetTrans.ConnectLayer
{
    public class TransTcpServer : TransportTcp
    {
        #region Fields

        #region Lock Objects

        /// <summary>
        /// Serialises work on the listening socket (StartListening, StopListening and the accept
        /// callbacks), so Socket is not closed or replaced while EndAccept runs on it.
        /// </summary>
        private readonly object _sckLock = new object();
        /// <summary>
        /// Guards the client collections and the per-round sets below; RemoveClientWithoutLock and
        /// ExchangeBufferWithoutLock expect their caller to hold it already.
        /// </summary>
        private readonly object _clientsLock = new object();

        #endregion

        #region Network

        /// <summary>
        /// Upper bound on clients, counting registered and pending ones together (see IsMaxClient);
        /// set by the constructor and later by the host's SetMaxClients operation.
        /// </summary>
        private int _maxClients = -1;

        #endregion

        #region Multithread Control

        #region Server Control

        /// <summary>
        /// IDs of clients that sent a StartWait packet; in Waiting mode a client missing from this
        /// set counts as timed out, and only data from clients outside it goes into _timeoutBuffer.
        /// </summary>
        private readonly HashSet<int> _waitingClientIDs = new HashSet<int>();
        /// <summary>
        /// Timeout mode that Update steps through None, Waiting and Resuming; it picks Update's
        /// branch and decides which notice CreateCommonData adds.
        /// </summary>
        private WaitTimeOutState _timeoutState;

        #endregion

        #region Threading Control

        // Listenイベント
        private readonly ManualResetEvent _listenEvent = new ManualResetEvent(false);
        // 新規クライアント追加イベント
        private readonly ManualResetEvent _addNewClientEvent = new ManualResetEvent(false);
        // クライアント受信イベント
        private readonly ManualResetEvent _recvBufEvent = new ManualResetEvent(false);
        // 受信収集開始イベント
        private readonly ManualResetEvent _collectStartEvent = new ManualResetEvent(false);
        // 受信収集完了イベント
        private readonly ManualResetEvent _collectCompleteEvent = new ManualResetEvent(false);


        #region Client Data

        // クライアントID登録HashSet
        private readonly HashSet<int> _clientIDs = new HashSet<int>();
        /// <summary>
        /// IDs of clients that sent RecoverReady; Resuming mode ends only when every non-removed
        /// client is in this set.
        /// </summary>
        private readonly HashSet<int> _resumeReadyClientIDs = new HashSet<int>();
        /// <summary>
        /// Clients accepted by OnAcceptRequest but not yet started; RegistNewClients moves the
        /// connected ones into _clients and then empties this list.
        /// </summary>
        private readonly LinkedList<InternalTcpClient> _newClients = new LinkedList<InternalTcpClient>();
        /// <summary>
        /// Clients registered since the last CreateCommonData, which announces them once in an
        /// AddClient carrier and then clears the list.
        /// </summary>
        private readonly List<InternalTcpClient> _genuineNewClients = new List<InternalTcpClient>();
        /// <summary>
        /// Started clients that take part in each round; the first one in the list becomes host
        /// when the current host is removed.
        /// </summary>
        private readonly LinkedList<InternalTcpClient> _clients = new LinkedList<InternalTcpClient>();
        /// <summary>
        /// Addresses that failed once; a second failure, or any failure reported with banNow, moves
        /// the address into _blackLists.
        /// </summary>
        private readonly HashSet<IPAddress> _blackListCandedates = new HashSet<IPAddress>();
        /// <summary>
        /// Addresses refused at accept time; this class only adds to this set.
        /// </summary>
        private readonly HashSet<IPAddress> _blackLists = new HashSet<IPAddress>();
        /// <summary>
        /// Per sender ID, the rounds of data kept in Waiting mode; each inner list is one round's
        /// packets, and Update replays them by round index when Resuming ends.
        /// </summary>
        private readonly Dictionary<int, List<List<Data>>> _timeoutBuffer = new Dictionary<int, List<List<Data>>>();
        private Dictionary<int, List<DataCarrier>> _exchangeBuffer = new Dictionary<int, List<DataCarrier>>();
        /// <summary>
        /// IDs removed since the last CreateCommonData; they are announced in a DelClient carrier,
        /// and during a round they count as already delivered.
        /// </summary>
        private readonly HashSet<int> _removedClientIDs = new HashSet<int>();
        /// <summary>
        /// Clients that already got this round's frame from CollectBuffer, so each gets at most one
        /// per round; cleared when Update opens a round in None mode.
        /// </summary>
        private readonly HashSet<int> _sentClientIDs = new HashSet<int>();
        /// <summary>
        /// Clients marked for removal while _clients is being enumerated; they are removed after
        /// the loop so the list is not changed mid-enumeration.
        /// </summary>
        private readonly HashSet<InternalTcpClient> _removeClients = new HashSet<InternalTcpClient>();
        /// <summary>
        /// Clients whose packet for the current round has been taken; a round is complete when
        /// every client is here or removed.
        /// </summary>
        private readonly HashSet<InternalTcpClient> _receivedClients = new HashSet<InternalTcpClient>();
        /// <summary>
        /// Data received this round, keyed by sender ID; as a SortedDictionary it yields the
        /// senders in ascending ID order, which is the order they appear in each frame.
        /// </summary>
        private readonly IDictionary<int, List<Data>> _recivData = new SortedDictionary<int, List<Data>>();
        /// <summary>
        /// Server-made carriers for this round (AddClient, DelClient, timeout notices, ClientRtt),
        /// rebuilt by CreateCommonData and appended after the peer data in every frame.
        /// </summary>
        private readonly List<Data> _extData = new List<Data>();

        #endregion

        #endregion

        /// <summary>
        /// Runs TransThread: accepts connections, collects incoming buffers and drops dead clients.
        /// </summary>
        private Thread _transThread;
        /// <summary>
        /// Runs UpdateThread: sends RTT probes and drives Update rounds.
        /// </summary>
        private Thread _updateThread;

        /// <summary>
        /// Handles TransThread waits on, so it wakes as soon as an accept is due or a buffer
        /// arrives, or else after 30 ms.
        /// </summary>
        private readonly WaitHandle[] _manualEvents;

        #endregion

        #endregion

        /// <summary>
        ///     TransTcpServer コンストラクタ
        /// </summary>
        /// <param name="port">ポート</param>
        /// <param name="maxClients">最大保持クライアント数</param>
        /// <param name="hostId">ホストID</param>
        /// <param name="showDebug">アプリケーションのコンソールにデバッグ情報を出力するかどうか</param>
        public TransTcpServer(int port = 37564, int maxClients = 8, int hostId = -1, bool showDebug = false)
        {
            IsRunning = false;
            Port = port;
            _maxClients = maxClients;
            PrintDebug = showDebug;
            // Values below 1 are rejected with ArgumentOutOfRangeException; for example maxClients
            // 0 throws.
            if (_maxClients < 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            Host = Host;
            HostId = hostId;
            State = ServerState.Disconnect;
            // Round timeout of 20 seconds: Update stops the server if a round is not complete
            // within this time.
            ClientTimeout = 20 * 1000;
            MaxReconnectingWait = 120 * 1000;
            _timeoutState = WaitTimeOutState.None;
            AuthConnectEventHandler = null;
            // Only the listen and receive events wake TransThread; the round events are waited on
            // by Update and CollectBuffer instead.
            _manualEvents = new WaitHandle[] {_listenEvent, _recvBufEvent};
        }

        /// <summary>
        ///     サーバー状態を取得します。
        /// </summary>
        public ServerState State { get; private set; }

        /// <summary>
        ///     この配信サーバーが起動しているかどうかを示す値を取得します。
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        ///     クライアントの最大再接続待機時間を取得します。
        /// </summary>
        public int MaxReconnectingWait { get; private set; }

        /// <summary>
        ///     クライアントのタイムアウト時間(ms)を取得または設定します。
        /// </summary>
        public int ClientTimeout { get; set; }

        /// <summary>
        /// ID of the client whose host operations are honoured; when it is not -1, the first client
        /// to connect must present it as its key.
        /// </summary>
        public int HostId { get; private set; }
        public bool PrintDebug { get; set; }
        /// <summary>
        /// Optional extra check run after the built-in handshake in OnAcceptRequest; returning
        /// false refuses the socket.
        /// </summary>
        public AuthConnectEventHandler AuthConnectEventHandler { get; set; }
        /// <summary>
        /// Optional extra check run in OnReconnectRequest after the built-in reconnect handshake.
        /// </summary>
        public AuthConnectEventHandler AuthReconnectEventHandler { get; set; }

        /// <summary>
        /// Counts registered and pending clients together, so a client still waiting in _newClients
        /// already takes a slot.
        /// </summary>
        public int ClientCount
        {
            get
            {
                lock (_clientsLock)
                {
                    return _clients.Count + _newClients.Count;
                }
            }
        }

        /// <summary>
        /// True once registered plus pending clients reach _maxClients; with the default of 8, once
        /// eight clients are counted the next connection is refused.
        /// </summary>
        public bool IsMaxClient
        {
            get
            {
                lock (_clientsLock)
                {
                    return (_clients.Count + _newClients.Count >= _maxClients);
                }
            }
        }

        #region Network

        public override void FlushLog()
        {
        }

        #endregion

        #region Multithread Control

        /// <summary>
        /// Queues an accepted client and records its ID so that later connections are given a
        /// different one; the event wakes RegistNewClients. Returns false only for null.
        /// </summary>
        private bool AddNewClient(InternalTcpClient client)
        {
            if (client == null)
            {
                return false;
            }
            lock (_clientsLock)
            {
                _newClients.AddLast(client);
                _clientIDs.Add(client.Id);
                _addNewClientEvent.Set();
            }
            return true;
        }

        /// <summary>
        /// Removes a client from every list, stops it and records its ID for the next DelClient
        /// notice. If it was host, hosting moves to the first remaining client, and with none left
        /// the server stops. The successor is chosen inside the lock, but SetHost or Stop runs
        /// after the lock is released.
        /// </summary>
        private bool RemoveClient(InternalTcpClient client)
        {
            if (client == null)
            {
                return false;
            }
            int newHostId = 0;
            lock (_clientsLock)
            {
                if (!_removedClientIDs.Contains(client.Id))
                {
                    _removedClientIDs.Add(client.Id);
                }
                _clientIDs.Remove(client.Id);
                if (_clients.Contains(client))
                {
                    _clients.Remove(client);
                }
                if (_newClients.Contains(client))
                {
                    _newClients.Remove(client);
                }
                client.Stop();
                var newHost = _clients.FirstOrDefault();
                if ((newHost != null) && (newHost.Id != client.Id))
                {
                    newHostId = newHost.Id;
                }
            }
            if (client.Id == HostId)
            {
                if (newHostId != 0)
                {
                    SetHost(newHostId);
                }
                else
                {
                    Stop();
                }
            }
            return true;
        }

        /// <summary>
        /// Same steps as RemoveClient for callers that already hold _clientsLock, such as the
        /// removal loops in CollectBuffer and CheckClients; SetHost takes the same lock again,
        /// which Monitor allows on the owning thread.
        /// </summary>
        private bool RemoveClientWithoutLock(InternalTcpClient client)
        {
            if (client == null)
            {
                return false;
            }
            if (!_removedClientIDs.Contains(client.Id))
            {
                _removedClientIDs.Add(client.Id);
            }
            _clientIDs.Remove(client.Id);
            if (_clients.Contains(client))
            {
                _clients.Remove(client);
            }
            if (_newClients.Contains(client))
            {
                _newClients.Remove(client);
            }
            client.Stop();
            if (client.Id == HostId)
            {
                var newHost = _clients.FirstOrDefault();
                if (newHost != null && (newHost.Id != client.Id))
                {
                    SetHost(newHost.Id);
                }
                else
                {
                    Stop();
                }
            }
            return true;
        }

        /// <summary>
        /// Starts a connected client and adds it to _clients. The connection is checked before and
        /// after Start; if either check fails, false is returned and the client stays out of
        /// _clients.
        /// </summary>
        private bool InitClient(InternalTcpClient client)
        {
            if (!client.IsConnected)
            {
                return false;
            }
            client.AppendLinkedClient(client.Id, client.IpAddress.Address);
            client.Start();
            if (!client.IsConnected)
            {
                return false;
            }
            lock (_clientsLock)
            {
                _clients.AddLast(client);
                WriteLine("Server : Apply New Client {0}", client.Id);
            }
            return true;
        }

        public override bool SentData(TransType type, byte[] data, int clientId = -1)
        {
            // サーバーはクライアントにデータ送らない
            // 入室チェックなどの処理（受信データ参照）以外は何もしない
            // サーバーは常にクライアントから受信したパケットを送信するだけ
            return true;
        }

        public override bool SendOperation(Data data, int clientId = -1)
        {
            // サーバーはoperation送らない
            return true;
        }

        /// <summary>
        /// Called from each server-side client's receive completion to wake TransThread. Setting
        /// the event under the lock keeps it from landing between CollectBuffer's checks and its
        /// reset of the same event.
        /// </summary>
        public void SetRecvBufferEvent()
        {
            lock (_clientsLock)
            {
                _recvBufEvent.Set();
            }
            return;
        }

        #endregion

        #region Data Transmit

        /// <summary>
        /// Takes at most one queued buffer from each client per round, files its data, and sends
        /// each client its frame as soon as all its peers have delivered. It runs only while a
        /// round is open (_collectStartEvent) and something has arrived (_recvBufEvent). Both are
        /// checked again inside the lock, because Update may close the round in between. When every
        /// client has delivered or been removed, it signals _collectCompleteEvent and closes the
        /// round.
        /// </summary>
        private void CollectBuffer()
        {
            if (!IsRunning)
            {
                return;
            }
            // Waits up to 10 ms for Update to open a round, which also paces TransThread's loop.
            if (!_collectStartEvent.WaitOne(10))
            {
                return;
            }
            if (!_recvBufEvent.WaitOne(0))
            {
                return;
            }
            lock (_clientsLock)
            {
                if (!_collectStartEvent.WaitOne(0))
                {
                    return;
                }
                if (!_recvBufEvent.WaitOne(0))
                {
                    return;
                }
                foreach (var client in _clients)
                {
                    // A client contributes only one buffer per round; its later buffers stay
                    // queued for the next round.
                    if (_receivedClients.Contains(client) || _removedClientIDs.Contains(client.Id) ||
                        _removeClients.Contains(client))
                    {
                        continue;
                    }
                    if (!client.IsConnected)
                    {
                        _removeClients.Add(client);
                        continue;
                    }
                    if (client.GetReceivedQueueCount() <= 0)
                    {
                        continue;
                    }
                    BufferObject buf = client.PopRecievedQueue();
                    // An empty buffer counts as a protocol failure: the address is reported once
                    // to the blacklist and the client is dropped.
                    if (buf.AvailableSize <= 0)
                    {
                        SentBlackList(client.IpAddress, false);
                        _removeClients.Add(client);
                        buf.Discard();
                        continue;
                    }
                    // Checks one packet and files it. Null data drops the client, and a FromId
                    // that differs from the connection's ID bans the address at once. StartWait
                    // marks the sender as waiting and is also stored. RecoverReady only marks it
                    // resume-ready, ResumeTimeout is discarded, and every other type is appended
                    // to the sender's list for this round.
                    Func<InternalTcpClient, Data, bool> receiveDataFunc = ((tcpClient, data) =>
                    {
                        if (data == null)
                        {
                            SentBlackList(tcpClient.IpAddress, false);
                            _removeClients.Add(tcpClient);
                            return false;
                        }
                        if (data.FromId != tcpClient.Id)
                        {
                            SentBlackList(tcpClient.IpAddress, true);
                            _removeClients.Add(tcpClient);
                            return false;
                        }
                        if (data.DType == DataType.StartWait)
                        {
                            AddWaitingClients(data.FromId);
                        }
                        if (data.DType == DataType.RecoverReady)
                        {
                            AddResumeReadyClients(data.FromId);
                        }
                        else if (data.DType != DataType.ResumeTimeout)
                        {
                            if (!_recivData.ContainsKey(tcpClient.Id))
                            {
                                _recivData.Add(tcpClient.Id, new List<Data>());
                            }
                            _recivData[tcpClient.Id].Add(data);
                        }
                        return true;
                    });
                    // A single Data counts as the client's whole contribution for the round.
                    if (BufferController.GetBufferType(buf) == BufferType.Data)
                    {
                        var data = BufferController.ResumeData(buf) as Data;
                        if (!receiveDataFunc(client, data))
                        {
                            continue;
                        }
                        _receivedClients.Add(client);
                    }
                    if (BufferController.GetBufferType(buf) == BufferType.DataArray)
                    {
                        var dataArray = BufferController.ResumeData(buf) as List<Data>;
                        // All stops at the first rejected packet, so packets before it are already
                        // filed in _recivData and the ones after it are never looked at.
                        bool working = dataArray.All(data => receiveDataFunc(client, data));
                        if (!working)
                        {
                            continue;
                        }
                        _receivedClients.Add(client);
                    }
                    buf.Discard();
                }

                // Removals are applied after the loop because RemoveClientWithoutLock edits
                // _clients.
                foreach (var client in _removeClients)
                {
                    RemoveClientWithoutLock(client);
                }
                _removeClients.Clear();


                // Reset under the lock; buffers that arrive later set it again through
                // SetRecvBufferEvent, so no arrival is missed.
                _recvBufEvent.Reset();


                // A client's frame holds only its peers' data, so it can be sent as soon as every
                // other client has delivered or been removed, even before its own packet. Example
                // with A, B and C where A and B have delivered: C gets its frame now, while A and
                // B wait until C's packet arrives.
                foreach (var client in _clients)
                {
                    if (_sentClientIDs.Contains(client.Id))
                    {
                        continue;
                    }
                    if (
                        _clients.All(
                            i => (i == client) || _receivedClients.Contains(i) || _removedClientIDs.Contains(i.Id)))
                    {
                        _sentClientIDs.Add(client.Id);
                        ExchangeBufferWithoutLock(client);
                    }
                }
                // Round done: Update is released, and this method does nothing until the next
                // round opens.
                if (_clients.All(i => _receivedClients.Contains(i) || _removedClientIDs.Contains(i.Id)))
                {
                    _collectCompleteEvent.Set();
                    _collectStartEvent.Reset();
                }
            }
        }

        /// <summary>
        /// Drops clients whose connection has closed. Setting _recvBufEvent makes CollectBuffer
        /// check the round again, since a removed client no longer holds back completion.
        /// </summary>
        public void CheckClients()
        {
            if (!IsRunning)
            {
                return;
            }
            lock (_clientsLock)
            {
                foreach (var client in _clients)
                {
                    if (_removeClients.Contains(client))
                    {
                        continue;
                    }
                    if (client.IsConnected)
                    {
                        continue;
                    }
                    _removeClients.Add(client);
                    _recvBufEvent.Set();
                }
                foreach (var client in _removeClients)
                {
                    RemoveClientWithoutLock(client);
                }
                _removeClients.Clear();
                // WARNING：この関数ではRecviedClients、ExchangeBufferを更新しないため、RecievedClientsが足りないクライアントがいる場合はエラーになるので、この関数を複数スレッドから呼び出す時は要注意
                if (_clients.Any())
                {
                    // If every remaining client is already marked removed, the server is stopped.
                    if (_clients.All(i => _removedClientIDs.Contains(i.Id)))
                    {
                        Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Waits up to wait ms for AddNewClient, then starts every connected pending client and
        /// moves it into _clients; disconnected ones are dropped when the list is cleared. Returns
        /// false when no client was added in time.
        /// </summary>
        public bool RegistNewClients(int wait = 0)
        {
            if (!_addNewClientEvent.WaitOne(wait))
            {
                return false;
            }
            lock (_clientsLock)
            {
                _addNewClientEvent.Reset();
                foreach (var newClient in _newClients)
                {
                    if (!newClient.IsConnected)
                    {
                        continue;
                    }
                    InitClient(newClient);
                    _recvBufEvent.Set();
                    // Listed for the AddClient notice that CreateCommonData puts into the next
                    // frames.
                    _genuineNewClients.Add(newClient);
                    // During a timeout, a newcomer is treated as already waiting and resume-ready,
                    // so it does not hold back the switch to Resuming or back to None.
                    if (_timeoutState != WaitTimeOutState.None)
                    {
                        AddWaitingClients(newClient.Id);
                        AddResumeReadyClients(newClient.Id);
                    }
                }
                _newClients.Clear();
            }
            return true;
        }

        // クライアント収集
        public override bool Update(bool waitReceive = true)
        {
            // Runs one round: registers new clients, builds the server notices, opens collection,
            // waits for CollectBuffer to finish, and then handles the timeout-mode steps. In None
            // mode the wait is ClientTimeout; in Waiting or Resuming it is only 60 ms. A round
            // that ends without _collectCompleteEvent set stops the server and returns false.
            // waitReceive is not read.
            bool isTimeout = false;
            bool isLocalTimeout = false;

            var sendList = new List<Data>();

            bool doChangeState = false;
            if (_timeoutState == WaitTimeOutState.None)
            {
                // With no clients yet, it polls up to 30 ms for a newcomer and returns true
                // without a round if none came, so UpdateThread keeps looping until someone joins.
                if (!_clients.Any())
                {
                    if (!RegistNewClients(30))
                    {
                        return true;
                    }
                }
                else
                {
                    RegistNewClients(0);
                }
                // Notices are built before the round state is cleared, so they reflect the joins
                // and removals since the last round.
                CreateCommonData(ref doChangeState);
                _receivedClients.Clear();
                _sentClientIDs.Clear();
                _recivData.Clear();
                // Opens the round for CollectBuffer.
                _collectStartEvent.Set();
                // Buffers that came early for this round are still queued: look at them now.
                _recvBufEvent.Set();

                isTimeout = !_collectCompleteEvent.WaitOne(ClientTimeout);
            }
            else
            {
                // In timeout mode the round opens the same way, but _sentClientIDs is kept and the
                // wait is only 60 ms.
                CreateCommonData(ref doChangeState);
                _receivedClients.Clear();
                _recivData.Clear();
                _collectStartEvent.Set();

                isLocalTimeout = !_collectCompleteEvent.WaitOne(60);
            }

            // Stop sets _collectCompleteEvent, so after a stop the wait above returns at once and
            // this check ends the round.
            if (!IsRunning)
            {
                return false;
            }

            lock (_clientsLock)
            {
                if (!IsRunning)
                {
                    return false;
                }

                // Read again under the lock, since CollectBuffer may have completed the round
                // after the timed wait returned.
                isTimeout = !_collectCompleteEvent.WaitOne(0);
                // Both events are reset so CollectBuffer does nothing until the next round opens.
                _collectStartEvent.Reset();
                _collectCompleteEvent.Reset();

                if (isTimeout)
                {
                    Stop();
                    return false;
                }

                if (isTimeout) // 一度だけボツ配信らを取る
                {
                    doChangeState = true;
                    var changeSignalData = new List<byte>();
                    var timeoutedClients = new LinkedList<InternalTcpClient>();
                    foreach (var client in _clients)
                    {
                        if (_receivedClients.Contains(client) || _removedClientIDs.Contains(client.Id))
                        {
                            continue;
                        }
                        timeoutedClients.AddLast(client);
                    }
                    changeSignalData.AddRange(BitConverter.GetBytes(timeoutedClients.Count()));
                    foreach (var client in timeoutedClients)
                    {
                        changeSignalData.AddRange(BitConverter.GetBytes(client.Id));
                    }
                    _extData.Add(new DataCarrier(-1, DataType.Timeout, changeSignalData.ToArray()));
                    _resumeReadyClientIDs.Clear();
                    if (_timeoutState == WaitTimeOutState.None)
                    {
                        _timeoutBuffer.Clear();
                    }
                }
                foreach (var client in _clients)
                {
                    if (isTimeout) // 停止シグナル配信
                    {
                        if ((_timeoutState == WaitTimeOutState.None) || isLocalTimeout ||
                            _waitingClientIDs.Contains(client.Id))
                        {
                            client.Send(BufferController.CreateDataArray(_extData));
                        }
                    }
                    // When Resuming ends in this round (CreateCommonData sets doChangeState once
                    // every client is resume-ready), each client gets the rounds kept in
                    // _timeoutBuffer, one array per round index, holding the other clients' data
                    // for that index. Example: if A kept 3 rounds and B kept 1, B receives A's
                    // rounds 0, 1 and 2 in three sends, and A receives B's round 0 followed by two
                    // empty arrays.
                    if (doChangeState && (_timeoutState == WaitTimeOutState.Resuming)) // 復帰データまとめて送信
                    {
                        for (int i = 0;
                            i <
                            _timeoutBuffer.Max(entry => entry.Value.Count);
                            i++)
                        {
                            foreach (var o in _timeoutBuffer)
                            {
                                if (o.Key == client.Id)
                                {
                                    continue;
                                }
                                if (o.Value.Count <= i)
                                {
                                    continue;
                                }
                                sendList.AddRange(o.Value[i]);
                            }
                            client.Send(BufferController.CreateDataArray(sendList));
                            sendList.Clear();
                        }
                    }
                }
            }
            // The mode changes only when doChangeState was set: Waiting moves to Resuming once no
            // client is timed out, and Resuming moves to None after the replay above.
            if (doChangeState)
            {
                doChangeState = false;
                if (isTimeout)
                {
                    _timeoutState = WaitTimeOutState.Waiting;
                }
                else if (_timeoutState == WaitTimeOutState.None)
                {
                    _timeoutState = WaitTimeOutState.Waiting;
                }
                else if (_timeoutState == WaitTimeOutState.Waiting)
                {
                    _timeoutState = WaitTimeOutState.Resuming;
                }
                else if (_timeoutState == WaitTimeOutState.Resuming)
                {
                    _timeoutState = WaitTimeOutState.None;
                }
            }

            // In Waiting mode, this round's data from senders not in _waitingClientIDs is appended
            // to _timeoutBuffer as one more round for the later replay.
            if (_timeoutState == WaitTimeOutState.Waiting)
            {
                foreach (var recvData in _recivData.Where(i => (!_waitingClientIDs.Contains(i.Key))))
                {
                    if (!_timeoutBuffer.ContainsKey(recvData.Key))
                    {
                        _timeoutBuffer.Add(recvData.Key, new List<List<Data>>());
                    }
                    _timeoutBuffer[recvData.Key].Add(recvData.Value);
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds _extData for the coming round under _clientsLock, and sets changeStateFlag to
        /// ask Update for the next timeout mode. Carriers are added in this order: AddClient,
        /// DelClient, a timeout notice when the mode calls for one, then ClientRtt. Counts and IDs
        /// are written with BitConverter, so they use the machine's byte order.
        /// </summary>
        private void CreateCommonData(ref bool changeStateFlag)
        {
            var data = new List<byte>();
            lock (_clientsLock)
            {
                _extData.Clear();
                // With no clients and no newcomers, _extData stays empty and nothing else changes,
                // including _removedClientIDs.
                if (_clients.Count() + _genuineNewClients.Count() < 1)
                {
                    return;
                }
                if (_genuineNewClients.Any())
                {
                    // AddClient layout: a 4-byte count, then for each client a 4-byte ID and the
                    // 8-byte address value; two newcomers give 4 + 2 × 12 = 28 bytes.
                    data.AddRange(BitConverter.GetBytes(_genuineNewClients.Count));
                    foreach (var client in _genuineNewClients)
                    {
                        data.AddRange(BitConverter.GetBytes(client.Id));
                        data.AddRange(BitConverter.GetBytes(client.IpAddress.Address));
                    }
                    _extData.Add(new DataCarrier(-1, DataType.AddClient, data.ToArray()));
                    data.Clear();
                    _genuineNewClients.Clear();
                }
                if (_removedClientIDs.Any())
                {
                    var removeIds = new List<byte>();
                    removeIds = new List<byte>();
                    // DelClient layout: a 4-byte count followed by 4-byte IDs; three removals give
                    // 4 + 3 × 4 = 16 bytes.
                    removeIds.AddRange(BitConverter.GetBytes(_removedClientIDs.Count));
                    foreach (int id in _removedClientIDs)
                    {
                        removeIds.AddRange(BitConverter.GetBytes(id));
                    }
                    _extData.Add(new DataCarrier(-1, DataType.DelClient, removeIds.ToArray()));
                }
                // Timed-out clients are those not waiting or already removed. When none are left,
                // everyone is waiting, so the flag asks Update to move on to Resuming. The notice
                // is added even when empty, with a count of 0.
                if (_timeoutState == WaitTimeOutState.Waiting)
                {
                    var timeoutClients = _clients.Where(i => _removedClientIDs.Contains(i.Id) ||
                                                             (!_waitingClientIDs.Contains(i.Id))).ToArray();
                    data.AddRange(BitConverter.GetBytes(timeoutClients.Count()));
                    foreach (var timeouteClient in timeoutClients)
                    {
                        data.AddRange(BitConverter.GetBytes(timeouteClient.Id));
                    }
                    _extData.Add(new DataCarrier(-1, DataType.TimeoutedClients, data.ToArray()));
                    data.Clear();
                    if (!timeoutClients.Any())
                    {
                        changeStateFlag = true;
                    }
                }
                else if (_timeoutState == WaitTimeOutState.Resuming)
                {
                    // Resuming ends once every non-removed client is resume-ready. The
                    // ResumeTimeout notice carries the largest number of kept rounds, then the
                    // count and IDs of the ready clients.
                    if (_clients.Where(i => (!_removedClientIDs.Contains(i.Id))).All(o => _resumeReadyClientIDs.Contains(o.Id)))
                    {
                        data.AddRange(BitConverter.GetBytes(_timeoutBuffer.Max(i => i.Value.Count)));
                        data.AddRange(BitConverter.GetBytes(_resumeReadyClientIDs.Count));
                        foreach (var id in _resumeReadyClientIDs)
                        {
                            data.AddRange(BitConverter.GetBytes(id));
                        }
                        _extData.Add(new DataCarrier(-1, DataType.ResumeTimeout, data.ToArray()));
                        data.Clear();
                        changeStateFlag = true;
                    }
                }

                // ClientRtt is added every time: a 4-byte count, then for each client a 4-byte ID
                // and a 4-byte RTT in ms, with 0 for clients not of the server subtype. Three
                // clients give 4 + 3 × 8 = 28 bytes.
                var rttData = new List<byte>();
                rttData = new List<byte>();
                rttData.AddRange(BitConverter.GetBytes(_clients.Count));
                foreach (var client in _clients)
                {
                    var clientForServer = client as InternalTcpClientForServer;
                    rttData.AddRange(BitConverter.GetBytes(client.Id));
                    var rttTime = 0;
                    if (clientForServer != null)
                    {
                        rttTime = clientForServer.RttTime;
                    }
                    rttData.AddRange(BitConverter.GetBytes(rttTime));
                }
                _extData.Add(new DataCarrier(-1, DataType.ClientRtt, rttData.ToArray()));

                // With clients removed and none left, the server stops.
                if (_removedClientIDs.Any() && !_clients.Any())
                {
                    Stop();
                }
                // Cleared here so a removal appears in one round's DelClient notice only.
                _removedClientIDs.Clear();
            }
        }


        /// <summary>
        /// Sends one client its frame: every other client's data for this round in ascending sender
        /// ID, skipping Load packets with an empty buffer, then _extData. A removed client gets
        /// nothing, and false is returned.
        /// </summary>
        private bool ExchangeBufferWithoutLock(InternalTcpClient client)
        {
            var currentFrame = new List<Data>();
            if (_removedClientIDs.Contains(client.Id))
            {
                return false;
            }


            foreach (var recvData in _recivData)
            {
                if (recvData.Key == client.Id)
                {
                    continue;
                }
                foreach (var data in recvData.Value)
                {
                    if ((data.DType == DataType.Load) && data.Buffer.Length <= 0)
                    {
                        continue;
                    }
                    currentFrame.Add(data);
                }
            }
            currentFrame.AddRange(_extData);
            client.Send(BufferController.CreateDataArray(currentFrame));
            currentFrame.Clear();
            return true;
        }


        private void ExchangeBuffers()
        {
            bool isTimeout = false;
            bool isLocalTimeout = false;
            bool localTimeout = false;

            var currentFrame = new List<Data>();

            if (!IsRunning)
            {
                return;
            }
            lock (_clientsLock)
            {
                _collectCompleteEvent.Reset();

                foreach (var client in _clients)
                {
                    if (_removedClientIDs.Contains(client.Id))
                    {
                        continue;
                    }
                    if (!(isTimeout || localTimeout || _timeoutState == WaitTimeOutState.None ||
                          _waitingClientIDs.Contains(client.Id)))
                    {
                        continue;
                    }
                    if ((_timeoutState == WaitTimeOutState.None) || localTimeout ||
                        _waitingClientIDs.Contains(client.Id))
                    {
                        if (!isTimeout)
                        {
                            var nextFrames = _recivData.Where(i => (_timeoutState == WaitTimeOutState.None) ||
                                                                   localTimeout ||
                                                                   _waitingClientIDs.Contains(i.Key));
                            foreach (var nextFrame in nextFrames)
                            {
                                if (nextFrame.Key == client.Id)
                                {
                                    continue;
                                }
                                foreach (var data in nextFrame.Value)
                                {
                                    if ((data.DType == DataType.Load) && data.Buffer.Length <= 0)
                                    {
                                        continue;
                                    }
                                    currentFrame.Add(data);
                                }
                            }
                        }
                        currentFrame.AddRange(_extData);
                        client.Send(BufferController.CreateDataArray(currentFrame));
                        currentFrame.Clear();
                    }
                    if (isLocalTimeout && _timeoutState == WaitTimeOutState.Resuming)
                    {
                        // 復帰のときは詰まってるのを吐き出す
                        var resumeData = new
                        {
                            clientId = client.Id
                        };
                        for (
                            int i = 0;
                            i <
                            _timeoutBuffer.Max(
                                entry => entry.Value.Count);
                            i++)
                        {
                            foreach (var o in _timeoutBuffer)
                            {
                                if (o.Key == resumeData.clientId)
                                {
                                    continue;
                                }
                                if (o.Value.Count <= i)
                                {
                                    continue;
                                }
                                currentFrame.AddRange(o.Value[i]);
                            }
                            client.Send(BufferController.CreateDataArray(currentFrame));
                            currentFrame.Clear();
                        }
                    }
                }
                if (isLocalTimeout)
                {
                    isLocalTimeout = false;
                    if (isTimeout)
                    {
                        _timeoutState = WaitTimeOutState.Waiting;
                    }
                    else if (_timeoutState == WaitTimeOutState.None)
                    {
                        _timeoutState = WaitTimeOutState.Waiting;
                    }
                    else if (_timeoutState == WaitTimeOutState.Waiting)
                    {
                        _timeoutState = WaitTimeOutState.Resuming;
                    }
                    else if (_timeoutState == WaitTimeOutState.Resuming)
                    {
                        _timeoutState = WaitTimeOutState.None;
                    }
                }

                if (_timeoutState == WaitTimeOutState.Waiting)
                {
                    foreach (var recvData in _recivData.Where(i =>
                        (!_waitingClientIDs.Contains(i.Key))))
                    {
                        if (!_timeoutBuffer.ContainsKey(recvData.Key))
                        {
                            _timeoutBuffer.Add(recvData.Key, new List<List<Data>>());
                        }
                        _timeoutBuffer[recvData.Key].Add(recvData.Value);
                    }
                }

                if (_removedClientIDs.Any() && !_clients.Any())
                {
                    Stop();
                }
                _removedClientIDs.Clear();
                _receivedClients.Clear();
                _genuineNewClients.Clear();
                _recivData.Clear();
                _collectStartEvent.Set();
            }
        }

        #endregion

        public bool UpdateAtReconnecting()
        {
            return !(_timeoutState == WaitTimeOutState.None) || true;
        }

        /// <summary>
        /// Binds an IPv4 listener on every local address and, if not yet running, starts both
        /// worker threads. A port outside 1..65535 is ignored in favour of the current Port, and
        /// false is returned if that one is invalid too. An address-in-use socket error returns
        /// false; other socket errors are rethrown.
        /// </summary>
        public bool StartListening(int aPort = 37564)
        {
            if ((aPort > 0) && (aPort < 0x10000))
            {
                Port = aPort;
            }
            else if (Port <= 0 || Port >= 0x10000)
            {
                return false;
            }
            lock (_sckLock)
            {
                try
                {
                    Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                    WriteLine("Server : Socket Listen Port = {0}", Port);

                    Socket.Bind(new IPEndPoint(IPAddress.Any, Port));
                    WriteLine("Server : Socket Bind");
                    // Backlog of 10 pending connections; TransThread still completes only one
                    // accept at a time.
                    Socket.Listen(10);
                    // State must be Listening by the time _listenEvent is seen, or TransThread
                    // does not issue BeginAccept.
                    ChangeToListenState();
                    // The threads and the first _listenEvent are started only when the server is
                    // not already running.
                    if (!IsRunning)
                    {
                        // Leftover round events from an earlier run are cleared before the threads
                        // start.
                        _collectStartEvent.Reset();
                        _collectCompleteEvent.Reset();
                        _transThread = new Thread(TransThread);
                        _updateThread = new Thread(UpdateThread);
                        IsRunning = true;
                        _transThread.Start();
                        _updateThread.Start();
                        _listenEvent.Set();
                    }

                    WriteLine("Server : Start Listening");
                }
                catch (SocketException exsk)
                {
                    if (exsk.ErrorCode == 10048) // ポート使用中は
                    {
                        return false;
                    }
                    throw exsk;
                }
            }

            return true;
        }

        /// <summary>
        /// Closes the listening socket and sets State to Connected, so TransThread issues no
        /// further accepts; the pending accept callback then finds Socket null and returns.
        /// </summary>
        private void StopListening()
        {
            lock (_sckLock)
            {
                WriteLine("Server : Stop Listening");
                if (Socket != null)
                {
                    Socket.Close();
                    Socket = null;
                }
            }
            ChangeToIdleState();
        }

        /// <summary>
        /// Only signals shutdown: clearing IsRunning ends both thread loops, and setting
        /// _collectCompleteEvent releases Update's wait at once; TransThread then runs
        /// InternalStop.
        /// </summary>
        public override void Stop()
        {
            IsRunning = false;
            _collectCompleteEvent.Set();
        }

        /// <summary>
        /// Final shutdown on TransThread: closes the listener, sends each registered and pending
        /// client a QuitServer special operation, stops it, and marks the server Disconnect.
        /// </summary>
        private void InternalStop()
        {
            StopListening();
            lock (_clientsLock)
            {
                foreach (var client in _clients)
                {
                    if (client == null)
                    {
                        continue;
                    }
                    client.Send(
                        BufferController.CreateData(new DataCarrier(-1, DataType.QuitServer, new byte[0]),
                            BufferType.SpecialOperation));
                    client.Stop();
                }
                foreach (var newClient in _newClients)
                {
                    if (newClient == null)
                    {
                        continue;
                    }
                    newClient.Send(
                        BufferController.CreateData(new DataCarrier(-1, DataType.QuitServer, new byte[0]),
                            BufferType.SpecialOperation));
                    newClient.Stop();
                }
                State = ServerState.Disconnect;
            }
        }

        private void ChangeToListenState()
        {
            State = ServerState.Listening;
        }

        private void ChangeToListenReconnectionState()
        {
            State = ServerState.ListenReconnection;
        }

        private void ChangeToIdleState()
        {
            State = ServerState.Connected;
        }

        /// <summary>
        /// Loop for _updateThread; every 11th pass sends RTT probes before running a round.
        /// Example: frames counts 1 to 10 without probing, reaches 11, probes and restarts at 0.
        /// </summary>
        public void UpdateThread()
        {
            int frames = 0;
            while (IsRunning)
            {
                if ((++frames) > 10)
                {
                    MeasureRtt();
                    frames = 0;
                }
                this.Update();
            }
            frames = 0;
        }

        /// <summary>
        /// Loop for _transThread. State is read before the wait, so a change made during the wait
        /// is handled on the next pass. Each pass waits up to 30 ms, issues a new asynchronous
        /// accept if one is due, then collects buffers and drops dead clients. When IsRunning turns
        /// false, it runs InternalStop.
        /// </summary>
        public void TransThread()
        {
            while (IsRunning)
            {
                var state = State;
                WaitHandle.WaitAny(_manualEvents, 30);
                switch (state)
                {
                    case ServerState.Listening:
                        // _listenEvent is reset before BeginAccept and set again by
                        // OnAcceptRequest, so only one accept is pending at a time.
                        if (_listenEvent.WaitOne(0))
                        {
                            _listenEvent.Reset();
                            Socket.BeginAccept(OnAcceptRequest, null);
                        }
                        break;
                    case ServerState.Connectiong:
                        break;
                    case ServerState.Connected:
                        break;
                    case ServerState.ListenReconnection:
                        break;
                }
                CollectBuffer();
                CheckClients();
            }
            InternalStop();
        }

        #region Events

        /// <summary>
        /// Completes one accept and runs the admission steps in order: state must be Listening, the
        /// address must not be blacklisted, there must be room, the built-in and then the custom
        /// auth must pass, and a 4-byte client key must be read within 1 s. Any failure inside the
        /// try throws and is caught, the socket is shut down, and the error is logged. Afterwards
        /// _listenEvent is set and State returns to Listening so TransThread issues the next
        /// accept.
        /// </summary>
        private void OnAcceptRequest(IAsyncResult ar)
        {
            lock (_sckLock)
            {
                if (Socket == null)
                {
                    return;
                }
                var listener = Socket;
                var sock = Socket.EndAccept(ar);
                InternalTcpClientForServer client = null;
                try
                {
                    if (State != ServerState.Listening)
                    {
                        throw new InvalidOperationException("Server : now state is " + State + "." );
                    }
                    // Connectiong marks an accept in progress; it is set back to Listening at the
                    // end of this method.
                    State = ServerState.Connectiong;
                    lock (_blackLists)
                    {
                        if (_blackLists.Contains(((IPEndPoint) sock.RemoteEndPoint).Address))
                        {
                            throw new InvalidOperationException("Server : Client IP was on the blacklist.");
                        }
                    }
                    if (IsMaxClient)
                    {
                        throw new InvalidOperationException("Server : Client was max loaded.");
                    }
                    if (!defaultAuthConnectHandler(sock) ||
                        ((AuthConnectEventHandler != null) && !AuthConnectEventHandler(sock)))
                    {
                        throw new InvalidOperationException("Server : Denied. CanConnectEventHandler.");
                    }
                    {
                        var recvBytes = new byte[4];
                        // The key must arrive within 1 s; the timeout is then cleared so later
                        // reads wait without limit.
                        sock.ReceiveTimeout = 1000;
                        sock.Receive(recvBytes, 4, SocketFlags.None);
                        sock.ReceiveTimeout = 0;
                        lock (_clientsLock)
                        {
                            int clientKey = BitConverter.ToInt32(recvBytes, 0);
                            // With a fixed HostId, the first client must present that ID as its
                            // key.
                            if ((ClientCount == 0) && (HostId != -1) && (clientKey != HostId))
                            {
                                throw new InvalidOperationException("Server : Denied, client " + clientKey.ToString("x8") + " is not host.");
                            }
                            // Key -1 or an ID already in use gets a fresh random ID. Positive
                            // draws are negated, and the loop repeats on -1 or a collision, so the
                            // result is zero or negative, never -1, and not in _clientIDs.
                            // Example: a draw of 5 becomes -5.
                            if ((clientKey == -1) || _clientIDs.Contains(clientKey))
                            {
                                var rndBytes = new byte[4];
                                int cur = -1;
                                var rnd = new RNGCryptoServiceProvider();
                                while ((cur == -1) || (_clientIDs.Contains(cur)))
                                {
                                    rnd.GetBytes(rndBytes);
                                    cur = BitConverter.ToInt32(rndBytes, 0);
                                    if (cur > 0)
                                    {
                                        cur *= -1;
                                    }
                                }
                                clientKey = cur;
                            }
                            // Reply layout: the assigned ID, the number of registered clients,
                            // then for each client a 4-byte ID and the 8-byte address; with two
                            // clients that is 8 + 2 × 12 = 32 bytes.
                            var newClientNotifyData = new byte[8 + 12 * _clients.Count];
                            int currentIndex = 0;
                            BitConverter.GetBytes(clientKey).CopyTo(newClientNotifyData, currentIndex);
                            currentIndex += 4;
                            BitConverter.GetBytes(_clients.Count()).CopyTo(newClientNotifyData, currentIndex);
                            currentIndex += 4;
                            foreach (var regClient in _clients)
                            {
                                BitConverter.GetBytes(regClient.Id).CopyTo(newClientNotifyData, currentIndex);
                                currentIndex += 4;
                                BitConverter.GetBytes(regClient.IpAddress.Address).CopyTo(newClientNotifyData,
                                    currentIndex);
                                currentIndex += 8;
                            }
                            if (!NotifyData(sock, newClientNotifyData))
                            {
                                throw new InvalidOperationException("Server : Denied. Notify ClientID failed.");
                            }
                            
                            // The client is created as host only when no other client is
                            // registered or pending.
                            client = new InternalTcpClientForServer(clientKey, sock, this, ClientCount==0);
                            client.PrintsDebug = PrintDebug;
                            client.Name = clientKey.ToString("X8") + " in server";
                            {
                                AddNewClient(client);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors while closing are swallowed so the cleanup always reaches the log
                    // line.
                    if (sock != null)
                    {
                        try
                        {
                            sock.Shutdown(SocketShutdown.Both);
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            sock.Close();
                        }
                        catch (Exception)
                        {
                        }
                    }
                    if (client != null)
                    {
                        RemoveClient(client);
                    }
                    WriteLine(ex.Message + "\n" + ex.TargetSite + "\n" + ex.StackTrace);
                }
            }
            // Re-arms TransThread for the next accept and takes State back out of Connectiong.
            _listenEvent.Set();
            ChangeToListenState();
        }

        private void OnReconnectRequest(IAsyncResult ar)
        {
            lock (_sckLock)
            {
                if (State != ServerState.ListenReconnection)
                {
                    return;
                }
                State = ServerState.Reconnectiong;
                var listener = Socket;
                var sock = listener.EndAccept(ar);
                int key = -1;
                if (!defaultAuthReconnectHandler(sock, ref key) ||
                    ((AuthReconnectEventHandler != null) && (!AuthReconnectEventHandler(sock))))
                {
                    try
                    {
                        sock.Shutdown(SocketShutdown.Both);
                    }
                    catch (Exception)
                    { }
                    try
                    {
                        sock.Close();
                    }
                    catch (Exception)
                    { }
                    State = ServerState.ListenReconnection;
                    WriteLine("Server : Denied. CanConnectEventHandler.");
                    return;
                }
                var currentKey = key;
                var retClient = new InternalTcpClient(currentKey, sock);
                retClient.PrintsDebug = PrintDebug;
                retClient.Name = currentKey.ToString() + " in server";
                AddNewClient(retClient);
                State = ServerState.ListenReconnection;
            }
        }

        public void OnDisconnectClient(TransTcpClient o)
        {
            lock (_clientsLock)
            {
            }
        }

        #endregion

        /// <summary>
        /// Two-strike blacklist: the first report for an address only records it as a candidate,
        /// and a second report, or any report with banNow, blocks it. Example: an empty buffer and
        /// later a null packet from the same address block it on the second report.
        /// </summary>
        public void SentBlackList(IPAddress addr, bool banNow = false)
        {
            lock (_blackLists)
            {
                lock (_blackListCandedates)
                {
                    if ((_blackListCandedates.Contains(addr)) || banNow)
                    {
                        _blackLists.Add(addr);
                    }
                    else
                    {
                        _blackListCandedates.Add(addr);
                    }
                }
            }
        }

        #region Auth

        /// <summary>
        /// Sends the ID reply with 1 s timeouts; when Key is -1 nothing is sent and success is
        /// reported. A send failure reports the address once to the blacklist.
        /// </summary>
        private bool NotifyData(Socket socket, byte[] data)
        {
            if (Key == -1)
            {
                return true;
            }
            socket.SendTimeout = 1000;
            socket.ReceiveTimeout = 1000;
            try
            {
                socket.Send(data);
            }
            catch (Exception)
            {
                SentBlackList(((IPEndPoint) socket.RemoteEndPoint).Address);
                WriteLine("Server : Denied. send failed.");
                return false;
            }
            socket.SendTimeout = 0;
            socket.ReceiveTimeout = 0;
            return true;
        }

        /// <summary>
        /// Built-in handshake, skipped when Key is -1, run with 1 s timeouts. The peer sends 4
        /// bytes that must equal Key, and the server echoes Key. The peer then sends a 64-byte
        /// SHA-512 hash that must match the hash of AuthData when AuthData is set, and the server
        /// answers with 4 zero bytes. A Key mismatch or socket error reports the address to the
        /// blacklist; an AuthData mismatch only refuses the socket.
        /// </summary>
        private bool defaultAuthConnectHandler(Socket socket)
        {
            if (Key == -1)
            {
                return true;
            }
            socket.SendTimeout = 1000;
            socket.ReceiveTimeout = 1000;
            try
            {
                var recevedHash = new byte[4];
                socket.Receive(recevedHash, 4, SocketFlags.None);
                int tmpId = BitConverter.ToInt32(recevedHash, 0);
                if (Key != tmpId)
                {
                    SentBlackList(((IPEndPoint) socket.RemoteEndPoint).Address);
                    WriteLine("Server : Denied. UID missmatch.");
                    return false;
                }
                socket.Send(BitConverter.GetBytes(Key));
                var hasher = new SHA512Managed();
                var checkSum = new byte[hasher.HashSize/8];
                socket.Receive(checkSum, checkSum.Length, SocketFlags.None);
                if ((AuthData != null) && !hasher.ComputeHash(AuthData).SequenceEqual(checkSum))
                {
                    WriteLine("Server : Denied. AuthData missmatch.");
                    return false;
                }
                socket.Send(BitConverter.GetBytes(0));
            }
            catch (Exception)
            {
                SentBlackList(((IPEndPoint) socket.RemoteEndPoint).Address);
                WriteLine("Server : Denied. default auth failed.");
                return false;
            }
            socket.SendTimeout = 0;
            socket.ReceiveTimeout = 0;
            return true;
        }

        #endregion

        #region Utils

        /// <summary>
        /// Makes the client with this ID the only host among registered and pending clients and
        /// updates HostId. An ID of -1 is ignored; an ID not found leaves no client as host while
        /// HostId keeps its old value.
        /// </summary>
        public void SetHost(int id)
        {
            if (id == -1)
            {
                return;
            }
            lock (_clientsLock)
            {
                foreach (var client in _clients)
                {
                    var mClient = (InternalTcpClientForServer) client;
                    mClient.IsHost = false;
                }
                foreach (var client in _newClients)
                {
                    var mClient = (InternalTcpClientForServer) client;
                    mClient.IsHost = false;
                }
                foreach (var client in _clients)
                {
                    var mClient = (InternalTcpClientForServer) client;
                    if (mClient.Id == id)
                    {
                        mClient.IsHost = true;
                        HostId = id;
                        break;
                    }
                }
                foreach (var client in _newClients)
                {
                    var mClient = (InternalTcpClientForServer) client;
                    if (mClient.Id == id)
                    {
                        mClient.IsHost = true;
                        HostId = id;
                        break;
                    }
                }
            }
        }

        public void SetAuthData(byte[] data)
        {
            AuthData = data;
        }

        /// <summary>
        /// Stops every client with this ID in both lists but leaves them listed; CheckClients and
        /// CollectBuffer remove a client only once IsConnected is false.
        /// </summary>
        public void DetachClient(int id)
        {
            lock (_clientsLock)
            {
                foreach (var client in _clients)
                {
                    if (client.Id == id)
                    {
                        client.Stop();
                    }
                }
                foreach (var client in _newClients)
                {
                    if (client.Id == id)
                    {
                        client.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// Adding twice has no effect; called by CollectBuffer for StartWait packets and by
        /// RegistNewClients for newcomers during a timeout.
        /// </summary>
        public void AddWaitingClients(int id)
        {
            lock (_clientsLock)
            {
                if (!_waitingClientIDs.Contains(id))
                {
                    _waitingClientIDs.Add(id);
                }
            }
        }

        /// <summary>
        /// Adding twice has no effect; called by CollectBuffer for RecoverReady packets and by
        /// RegistNewClients for newcomers during a timeout.
        /// </summary>
        public void AddResumeReadyClients(int id)
        {
            lock (_clientsLock)
            {
                if (!_resumeReadyClientIDs.Contains(id))
                {
                    _resumeReadyClientIDs.Add(id);
                }
            }
        }

        private bool defaultAuthReconnectHandler(Socket socket, ref int retId)
        {
            if (Key == -1)
            {
                return true;
            }
            socket.SendTimeout = 1000;
            socket.ReceiveTimeout = 1000;
            try
            {
                var recevedHash = new byte[4];
                socket.Receive(recevedHash, 4, SocketFlags.None);
                int tmpId = BitConverter.ToInt32(recevedHash, 0);
                socket.Send(BitConverter.GetBytes(Key));
                socket.Receive(recevedHash, 4, SocketFlags.None);
                int Id = BitConverter.ToInt32(recevedHash, 0);
                Id ^= tmpId;
                if (!_clientIDs.Contains(Id))
                {
                    SentBlackList(((IPEndPoint) socket.RemoteEndPoint).Address, true);
                    WriteLine("Server : Denied. ClientID is invalid.");
                    return false;
                }
                retId = Id;
            }
            catch (Exception)
            {
                SentBlackList(((IPEndPoint) socket.RemoteEndPoint).Address, true);
                WriteLine("Server : Denied. ClientID is invalid.");
                return false;
            }
            socket.SendTimeout = 0;
            socket.ReceiveTimeout = 0;
            return true;
        }

        /// <summary>
        /// Sends every registered client an RTT probe; server-side clients handle the replies in
        /// onReturnRTT, which feeds RttTime for the ClientRtt notice.
        /// </summary>
        public void MeasureRtt()
        {
            lock (_clientsLock)
            {
                foreach (var client in _clients)
                {
                    client.Send(BufferController.Serialize(new RttData(false)));
                }
            }
        }

        #endregion

        #region Not Use Methods

        public override bool PopBuffer(ref List<Data> buffer)
        {
            return true;
        }

        public override int GetBufferCount()
        {
            return 0;
        }

        public void ResetReceivedBuffers()
        {
        }

        #endregion

        #region Write Log

        /// <summary>
        /// Logs to the console only while PrintDebug is on.
        /// </summary>
        private void WriteLine(string format, params object[] args)
        {
            if (PrintDebug)
            {
                Console.WriteLine(format, args);
            }
        }

        #endregion

        #region InternalTcpClientForServer Class

        /// <summary>
        /// Server-side connection for one client: keeps RTT samples and a host flag, wakes the
        /// server when data arrives, and runs host operations against the owning server.
        /// </summary>
        private class InternalTcpClientForServer : InternalTcpClient
        {
            /// <summary>
            /// Ring of the last 16 RTT samples in ms; slots not yet written stay 0.
            /// </summary>
            private readonly int[] _rttTimes = new int[16];
            private readonly object _isHostLock = new object();
            private short _rttTimePos;
            private bool _isHost;
            private readonly TransTcpServer _server;

            /// <summary>
            /// Average of all 16 slots, truncated to int, so unwritten slots pull it down: four
            /// samples of 40 ms give 160 / 16 = 10.
            /// </summary>
            public int RttTime
            {
                get {
                    return (int)_rttTimes.Average();
                }
                private set{}
            }

            /// <summary>
            /// Difference between the local UTC time and the client's reaction timestamp from the
            /// last fresh RTT reply; starts at about zero.
            /// </summary>
            public TimeSpan TimeDiff { get; private set; }

            /// <summary>
            /// Reads and writes go through a lock because SetHost may change the flag on another
            /// thread while ExecOp checks it.
            /// </summary>
            public bool IsHost
            {
                get
                {
                    lock (_isHostLock)
                    {
                        return _isHost;
                    }
                }
                set
                {
                    lock (_isHostLock)
                    {
                        _isHost = value;
                    }
                }
            }

            public InternalTcpClientForServer(int id, Socket socket, TransTcpServer server, bool isHost=false) : base(id, socket)
            {
                _server = server;
                TimeDiff = DateTime.Now - DateTime.Now;
                OnReturnRtt += onReturnRTT;
                IsHost = isHost;
            }

            /// <summary>
            /// Takes an RTT sample from the probe's send time and a clock offset from the client's
            /// reaction time; each part is skipped when its timestamp is 5 s old or more.
            /// </summary>
            private void onReturnRTT(RttData rtt)
            {
                var postTime = DateTime.FromBinary(rtt.PostTime);
                var recieveTime = DateTime.FromBinary(rtt.ReactionTime);
                TimeSpan intervel = DateTime.UtcNow - postTime;
                if (intervel.TotalMilliseconds < 5000)
                {
                    // Writes the sample at the ring position and advances it, wrapping to 0 after
                    // slot 15.
                    _rttTimes[_rttTimePos++] = (int)(DateTime.UtcNow - postTime).TotalMilliseconds;
                    if (_rttTimePos >= _rttTimes.Count())
                    {
                        _rttTimePos = 0;
                    }
                }
                TimeSpan recieveInterval = DateTime.UtcNow - recieveTime;
                if (recieveInterval.TotalMilliseconds < 5000)
                {
                    TimeDiff = DateTime.UtcNow - recieveTime;
                }
            }

            /// <summary>
            /// Wakes the server's TransThread before the base class handles the buffer.
            /// </summary>
            protected override void OnReceiveComplete(BufferObject buf)
            {
                _server.SetRecvBufferEvent();
                base.OnReceiveComplete(buf);
            }

            /// <summary>
            /// Only the host connection may run these operations; all others are ignored.
            /// DetachClient and SetAuthData also require the sender to match HostId when one is
            /// fixed. Each numeric argument is a 4-byte int at the start of the buffer, and buffers
            /// shorter than that are ignored.
            /// </summary>
            protected override void ExecOp(DataCarrier operation)
            {
                if (!IsHost)
                {
                    return;
                }
                var index = 0;
                switch (operation.DType)
                {
                    case DataType.DetachClient:
                        if (_server.HostId != -1 && operation.FromId != _server.HostId)
                        {
                            return;
                        }
                        if (operation.Buffer.Length < 4)
                        {
                            return;
                        }
                        int detachId = BitConverter.ToInt32(operation.Buffer, index);
                        index += 4;
                        _server.DetachClient(detachId);
                        break;
                    case DataType.SetHost:
                        if (operation.Buffer.Length < 4)
                        {
                            return;
                        }
                        int hostId = BitConverter.ToInt32(operation.Buffer, index);
                        index += 4;
                        _server.SetHost(hostId);
                        break;
                    case DataType.SetAuthData:
                        if (_server.HostId != -1 && operation.FromId != _server.HostId)
                        {
                            return;
                        }
                        if (operation.Buffer.Length < 4)
                        {
                            return;
                        }
                        // SetAuthData layout: a 4-byte length, then that many bytes; a length of 6
                        // needs at least 10 bytes. A negative length changes nothing.
                        int length = BitConverter.ToInt32(operation.Buffer, index);
                        index += 4;
                        if (length >= 0)
                        {
                            if (operation.Buffer.Length < 4 + length)
                            {
                                return;
                            }
                            byte[] authData = new byte[length];
                            Array.Copy(operation.Buffer, index, authData, 0, length);
                            index += length;
                            _server.SetAuthData(authData);
                        }
                        break;
                    case DataType.SetMaxClients:
                    {
                        if (operation.Buffer.Length < 4)
                        {
                            return;
                        }
                        int maxClients = BitConverter.ToInt32(operation.Buffer, index);
                        index += 4;
                        _server._maxClients = maxClients;
                    }
                        break;
                    case DataType.SetTimeoutSec:
                    {
                        if (operation.Buffer.Length < 4)
                        {
                            return;
                        }
                        int sec = BitConverter.ToInt32(operation.Buffer, index);
                        index += 4;
                        // Seconds from the host become ClientTimeout in ms; 30 becomes 30000.
                        _server.ClientTimeout = sec * 1000;
                    }
                        break;
                    case DataType.StopListening:
                        _server.StopListening();
                        break;
                    case DataType.StartListening:
                        _server.StartListening();
                        break;
                    default:
                        return;
                }
            }
        }

        #endregion

        /// <summary>
        /// Timeout modes for Update: None for normal rounds, Waiting while clients are paused and
        /// their peers' rounds are kept, Resuming until every client is ready for the replay.
        /// </summary>
        private enum WaitTimeOutState
        {
            None,
            Waiting,
            Resuming
        }
    }
}
