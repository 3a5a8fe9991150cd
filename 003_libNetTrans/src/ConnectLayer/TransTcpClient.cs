/*
 * Connects to a TCP server and exchanges one send and one receive per Update, in lock-step. Start
 * resolves an IPv4 address and begins an async connect. OnConnectSocket then runs a handshake: key
 * check, SHA-512 auth hash, id assignment and the peer list. After that, each Update sends the
 * pending payload and control items, records what it sent in _sentQueue, waits for one received
 * buffer and dispatches each item through ExecData. It then pops the oldest sent record so this
 * client's own Load payloads join _receivedBuffer beside the peers'. Both queues start with Delay
 * empty entries, so that Update k pairs its receive with the send of Update k−Delay. Server-driven
 * timeout messages park and later rebuild _sentQueue, and one matched pair is discarded once the
 * wait ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;

namespace libNetTrans.ConnectLayer
{
    /// <summary>
    /// TCPによってデータのやりとりをするクライアント
    ///
    /// 使用順序
    /// 1.各関数のゲッター、セッター関数で初期化
    /// 2.スタート
    ///
    /// 切断検知
    /// OnDisconnectをセットする
    /// 仮にクライアントが切れても
    /// サーバーを適宜Startする必要はなく、
    /// クライアント側でStartすればいい
    /// 
    /// 送信
    /// 即時送信はないので、
    /// SetSentBufferで送信すると、
    /// 次回Update呼び出し時に送信される。
    /// 
    /// 受信
    /// Update呼び出し後に
    /// GetReceivedBufferで受け取ったデータを取得する
    /// </summary>
    public class TransTcpClient : TransportTcp
    {
        /// <summary>
        /// Holds the sent records that ChangeTimeoutWaiting moves out of _sentQueue while a peer is
        /// timed out. ResumeTimeout puts them back, and afterwards the queue holds only the record
        /// chosen as _dropBuf.
        /// </summary>
        private readonly ThreadSafeQueue<BufferObject> _timeoutBuffer = new ThreadSafeQueue<BufferObject>();
        /// <summary>
        /// Ids of peers that the server reports as timed out. Timeout and TimeoutedClients messages
        /// replace its contents, while ResumeTimeout appends to it. GetTimeoutedClientIDs hands out
        /// this same list object.
        /// </summary>
        private readonly List<int> _timeoutedClientIDs = new List<int>();
        /// <summary>
        /// Peer id to round-trip value, upserted by ClientRtt messages; an entry is removed when
        /// that peer is reported by DelClient.
        /// </summary>
        public Dictionary<int, int> ClientRtts = new Dictionary<int, int>();
        /// <summary>
        /// Timeout handshake phase. None moves to Waiting on a Timeout message. Waiting moves to
        /// Resuming once a TimeoutedClients message arrives with an empty list. ResumeTimeout sets
        /// it back to None.
        /// </summary>
        private enum WaitTimeOutState
        {
            None,
            Waiting,
            Resuming
        }
        
        public SetInitializeBuffer SetInitializeBuffer { get; set; }
        public bool PrintsDebug { get; set; }
        public ClientState State { get; protected set; }
        public OnConnect OnConnect { get; set; }
        public OnDisconnect OnDisconnect { get; set; }
        public OnAddClient OnAddClient { get; set; }
        public OnRemoveClient OnRemoveClient { get; set; }
        public OnTimeoutClients OnTimeoutClients { get; set; }
        public OnResumeTimeout OnResumeTimeout { get; set; }
        public OnQuitServer OnQuitServer { get; set; }
        
        //外部で使うための変数
        public object UserData { get; set; }
        
        /// <summary>
        /// Guards connect, stop, the send step of Update and queue pops. Stop and the other public
        /// entry points take it before PrivateStop runs.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// Load and None items waiting to go out together as one Data or DataArray buffer on the
        /// next Update; control replies such as StartWait and RecoverReady are queued here too.
        /// </summary>
        private readonly List<Data> _reservedSendData = new List<Data>();
        /// <summary>
        /// Items of any other type, each sent as its own SpecialOperation buffer after the data
        /// buffer.
        /// </summary>
        private readonly List<Data> _reservedSendOp = new List<Data>();
        //送信された、受信待ちバッファのキュー
        private readonly ThreadSafeQueue<BufferObject> _sentQueue = new ThreadSafeQueue<BufferObject>();
        /// <summary>
        /// Items gathered by the last Update that popped a buffer: peers' Load items from the
        /// received buffer, then this client's own Load items from the matching sent record.
        /// </summary>
        private readonly List<Data> _receivedBuffer = new List<Data>();
        /// <summary>
        /// Payload of the last valid ServerData message; starts empty and is replaced only when the
        /// length prefix fits.
        /// </summary>
        private byte[] _receivedServerBuffer = new byte[0];

        /// <summary>
        /// Set by ResumeTimeout. While true, Update discards one received buffer together with
        /// _dropBuf once that record reaches the front of _sentQueue.
        /// </summary>
        private bool _timeoutNow;
        private WaitTimeOutState _timeoutState = WaitTimeOutState.None;
        /// <summary>
        /// Number of frames by which receives lag sends; always at least 1.
        /// </summary>
        private int _delay = 1;
        public int Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                // Values below 1 are raised to 1, so 0 or a negative value is stored as 1.
                if (value < 1) value = 1;
                if (_client != null)
                {
                    // While connected the delay can only grow; a smaller value is ignored and
                    // _delay keeps its old value.
                    if (value < _delay) return;
                    // Adds an empty entry to the front of both queues for each extra frame,
                    // keeping sends and receives paired. Going from 1 to 3 adds two entries to
                    // each, so receives lag two more Updates.
                    for (var i = _delay; i < value; i++)
                    {
                        _client.InsertFirstRecievedQueue(BufferController.CreateData(new DataCarrier(),BufferType.Data));
                        _sentQueue.PushFront(BufferController.CreateData(new DataCarrier(), BufferType.Data));
                    }
                }
                _delay = value;
            }
        }
        /// <summary>
        /// Set to 30 by the constructor.
        /// </summary>
        private int _timeoutSec = int.MaxValue;
        /// <summary>
        /// Last sent record before the resume, re-queued after the parked records; it marks where
        /// Update drops one received buffer.
        /// </summary>
        private BufferObject _dropBuf;

        /// <summary>
        /// Pending async connect; PrivateStop ends it if the client is stopped while still
        /// connecting.
        /// </summary>
        private IAsyncResult _connectResult;
        
        /// <summary>
        /// Connection that does the socket I/O and owns the received-buffer queue; null whenever
        /// the client is not connected.
        /// </summary>
        private InternalTcpClient _client;
        /// <summary>
        /// Payload for the next Update. SetSentBuffer overwrites it, while SentData refuses while
        /// it is set.
        /// </summary>
        private Data _sendData;
        /// <summary>
        /// True when the server reported no peers during the handshake.
        /// </summary>
        private bool _isFirstClient;

        /// <summary>
        /// Id −1 is sent to the server at connect time and replaced by the id the server returns.
        /// </summary>
        public TransTcpClient(string ipaddressOrDns="localhost", int port = 37564)
        {
            Host = ipaddressOrDns;
            Port = port;
            Id = -1;
            PrintsDebug = true;
            State = ClientState.Disconnect;
            _timeoutSec = 30;
        }

        public override void FlushLog() { }

        /// <summary>
        /// The id can change only while disconnected, because OnConnectSocket sends it during the
        /// handshake; returns false in any other state.
        /// </summary>
        public bool SetId(int id)
        {
            if (State != ClientState.Disconnect) return false;
            Id = id;
            return true;
        }

        /// <summary>
        /// Returns false without connecting if Host is empty, cannot be parsed or resolved, or
        /// yields no IPv4 address. On true the connect continues on a callback, and State reads
        /// Connecting until it finishes.
        /// </summary>
        public bool Start()
        {
            if (Host != string.Empty)
            {
                IPAddress ip;
                try
                {
                    var loadedAddress = false;
                    // An IPv4 literal is used directly; an IPv6 literal falls through to DNS
                    // lookup.
                    if (IPAddress.TryParse(Host, out ip) && ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        IpAddr = ip;
                        loadedAddress = true;
                    }
                    if (!loadedAddress)
                    {
                        var entry = Dns.GetHostEntry(Host);
                        if (entry.AddressList.Length == 0) return false;
                        // Each IPv4 entry overwrites IpAddr, so the last IPv4 address in the DNS
                        // list is the one used.
                        foreach (var t in entry.AddressList)
                        {
                            if (t.AddressFamily == AddressFamily.InterNetwork)
                                IpAddr = t;
                        }
                    }
                }
                catch
                {
                    WriteLine("P2P Client : Invalid IPAddress or DNS : " + Host + ".");
                    return false;
                }
            }
            else
            {
                WriteLine("P2P Client : Notfound IPAddress or DNS.");
                return false;
            }
            // Also catches a DNS result that held only non-IPv4 addresses.
            if (IpAddr == null)
            {
                WriteLine("P2P Client : Invalid IPAddress.");
                return false;
            }
            State = ClientState.Connecting;
            StartConnect();
            return true;
        }

        //サーバーはクライアントが正常に終了できるようにするこおと
        //クライアントは、サーバーに失敗していたら終了させてくれる
        public override bool Update(bool waitReceive=true)
        {
            // Passes sentNull = true, so this overload sends every call, even with nothing queued.
            return Update(true, waitReceive);
        }

        /// <summary>
        /// Returns false when not connected or when the connection drops. Returns true without
        /// receiving when nothing has arrived and waitReceive is false. Otherwise it blocks up to
        /// 60 seconds for one received buffer, dispatches it, and then consumes the oldest sent
        /// record. Each true return that pops a buffer refills _receivedBuffer.
        /// </summary>
        public bool Update(bool sentNull=true, bool waitReceive=true)
        {
            if (State != ClientState.Connected) return false;
            try
            {
                Monitor.Enter(_lockObj);
                // A connection lost since the last call is torn down here, under the lock that
                // PrivateStop expects the caller to hold.
                if (_client != null && (!_client.IsConnected))
                {
                    PrivateStop();
                }
                if (_client == null || (!_client.IsConnected))
                {
                    return false;
                }
                
                // With sentNull false and nothing pending, the send step is skipped, though a
                // record is still added to _sentQueue below.
                if (_sendData != null || _reservedSendData.Any() || _reservedSendOp.Any() || sentNull)
                {
                    // Sends an empty None item when no payload was set, so the server still gets
                    // one buffer per frame.
                    if (_sendData == null) _sendData = new DataCarrier(_client.Id, DataType.None, new byte[0]);
                    if (_sendData.DType == DataType.Load || _sendData.DType == DataType.None)
                    {
                        _reservedSendData.Add(_sendData);
                    }
                    else
                    {
                        _reservedSendOp.Add(_sendData);
                    }

                    // Runs when _sendData was a control item and no data was reserved, so the data
                    // buffer is never empty.
                    if(_reservedSendData.Any() == false)
                        _reservedSendData.Add(new DataCarrier(_client.Id, DataType.None, new byte[0]));
                    // One item is sent as a plain Data buffer. Two or more, for example a Load
                    // payload plus a reserved StartWait, go as one DataArray buffer.
                    var buffer = _reservedSendData.Count() == 1 ? BufferController.CreateData(_reservedSendData.Last(), BufferType.Data) : BufferController.CreateDataArray(_reservedSendData);

                    _client.Send(buffer);
                    _reservedSendData.Clear();

                    // Control items go after the data buffer, one SpecialOperation buffer each.
                    if (_reservedSendOp.Any())
                    {
                        foreach (var data in _reservedSendOp)
                        {
                            buffer = BufferController.CreateData(data, BufferType.SpecialOperation);
                            _client.Send(buffer);
                        }
                        _reservedSendOp.Clear();
                    }
                }

                // Reached with _sendData still null only when the send step was skipped.
                if (_sendData == null) _sendData = new DataCarrier(_client.Id, DataType.None, new byte[0]);
                // Only a Load payload is kept in the sent record. Anything else is recorded as an
                // empty carrier, so the later dequeue adds nothing to _receivedBuffer.
                _sentQueue.Enqueue(BufferController.CreateData(_sendData.DType == DataType.Load ?
                    _sendData : new DataCarrier(_client.Id), BufferType.Data));
                _sendData = null;
                if (_client.IsConnected == false)
                {
                    return false;
                }
                // Non-blocking mode returns before popping, so the sent record just queued waits
                // for a later receive.
                if (_client.GetReceivedQueueCount() < 1 && waitReceive == false)
                {
                    return true;
                }
                else
                {
                    // Drops the one received buffer paired with _dropBuf, together with that sent
                    // record, once the record reaches the front of _sentQueue. This takes out the
                    // extra frame that the timeout handshake left in the queues.
                    if (_client.GetReceivedQueueCount() > 0 && _timeoutNow && _dropBuf != null)
                    {
                        if (_dropBuf == _sentQueue.First())
                        {
                            Console.WriteLine("Discard buffer");
                            _client.PopRecievedQueue().Discard();
                            _sentQueue.Dequeue().Discard();
                            _timeoutNow = false;
                        }
                        Console.WriteLine("timeoutNow == true");
                    }
                }
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
            // The wait runs outside _lockObj, so callers of Stop and the setters are not blocked
            // while polling.
            var time = DateTime.Now;
            var client = _client;
            // Polls every millisecond. It returns false if the connection drops and throws
            // TimeoutException after 60 seconds with nothing received.
            while (client != null && client.GetReceivedQueueCount() == 0)
            {
                Thread.Sleep(1);
                // Same drop as above, for a buffer that arrives while polling.
                if (_timeoutNow && _dropBuf != null && client.GetReceivedQueueCount() > 0)
                {
                    if (_dropBuf == _sentQueue.First())
                    {
                        Console.WriteLine("Discard buffer");
                        client.PopRecievedQueue().Discard();
                        _sentQueue.Dequeue().Discard();
                        _timeoutNow = false;
                    }
                    Console.WriteLine("timeoutNow == true");
                }

                if (_client == null || !client.IsConnected)
                {
                    return false;
                }
                if ((DateTime.Now - time).TotalSeconds > 60)
                {
                    throw new TimeoutException("クライアントでの受信待ちが60secを超えました");
                }
            }
            BufferObject buf;
            try
            {
                Monitor.Enter(_lockObj);

                // The connection may have been stopped between the wait and this point.
                if (_client == null || !_client.IsConnected)
                {
                    return false;
                }

                // Cleared only here, so _receivedBuffer keeps the previous frame's items until a
                // buffer is actually popped.
                _receivedBuffer.Clear();
                try
                {
                    // Also locks the connection object itself, matching ResetReceivedBuffers, so
                    // the pop does not overlap a reset.
                    Monitor.Enter(_client);
                    buf = _client.PopRecievedQueue();
                }
                finally
                {
                    Monitor.Exit(_client);
                }
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
            // Dispatch runs without _lockObj. ExecData can add StartWait or RecoverReady to
            // _reservedSendData, and they go out on the next Update.
            if (BufferController.GetBufferType(buf) == BufferType.Data)
            {
                ExecData(BufferController.ResumeData(buf) as Data);
            }
            // A DataArray holds several items, and each one is dispatched in order.
            if (BufferController.GetBufferType(buf) == BufferType.DataArray)
            {
                var array = BufferController.ResumeData(buf) as List<Data>;
                if (array != null) foreach (var data in array)
                {
                    ExecData(data);
                }
            }
            // The received buffer is discarded once its items have been dispatched.
            buf.Discard();
            try
            {
                Monitor.Enter(_lockObj);
                // Takes the sent record paired with the buffer just received, which is Delay
                // frames old. Its Load items are appended after the peers' items.
                var sent = _sentQueue.Dequeue();

                if (BufferController.GetBufferType(sent) == BufferType.Data)
                {
                    var nowData = BufferController.ResumeData(sent) as Data;
                    // Only Load items are copied; empty priming records and control records add
                    // nothing.
                    if (nowData.DType == DataType.Load)
                    {
                        ReceiveData(nowData);
                    }
                }

                // A DataArray record has each Load item copied in order.
                if (BufferController.GetBufferType(sent) == BufferType.DataArray)
                {
                    var array = BufferController.ResumeData(sent) as List<Data>;
                    foreach (var data in array)
                    {
                        if (data.DType == DataType.Load)
                        {
                            ReceiveData(data);
                        }
                    }
                }
                sent.Discard();
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
            
            return true;
        }

        /// <summary>
        /// Routes one received item by its type. Items that this client sent are ignored unless
        /// they are Load, and unknown types are dropped.
        /// </summary>
        private void ExecData(Data data, int pos=0)
        {
            if (data.FromId == Id && data.DType != DataType.Load) return;
            switch (data.DType)
            {
                case DataType.Load:
                    ReceiveData(data);
                    break;
                case DataType.ServerData:
                    ReceiveServerData(data);
                    break;
                case DataType.DelClient:
                    RemoveClients(data);
                    break;
                case DataType.AddClient:
                    AddNewClients(data);
                    break;
                case DataType.Timeout:
                    ChangeTimeoutWaiting(data);
                    break;
                case DataType.TimeoutedClients:
                    SetTimeoutedClients(data);
                    break;
                case DataType.ResumeTimeout:
                    ResumeTimeout(data);
                    break;
                case DataType.ClientRtt:
                    ReceivClientRtt(data);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// サーバーからのデータを順に読み込む
        /// </summary>
        /// <param name="data"></param>
        /// <param name="pos"></param>
        private void ReceiveData(Data data, int pos = 0)
        {
            // Collects the item for GetReceivedBuffer and PopBuffer.
            _receivedBuffer.Add(data);
        }

        /// <summary>
        /// Layout: a 4-byte length, then that many bytes, read in the platform's byte order. Bytes
        /// 5,0,0,0 followed by five payload bytes give size 5, and all five are copied. A negative
        /// size, or one larger than the bytes left, leaves the old buffer in place.
        /// </summary>
        private void ReceiveServerData(Data data, int pos = 0)
        {
            var size = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            if (size < 0 || size > data.Buffer.Length - pos) return;
            _receivedServerBuffer = new byte[size];
            Array.Copy(data.Buffer, pos, _receivedServerBuffer, 0, size);
            pos += size;
        }

        /// <summary>
        /// Layout: a 4-byte count, then one 4-byte id per removed peer. Each id is dropped from the
        /// peer list and the RTT map, then reported to OnRemoveClient.
        /// </summary>
        private void RemoveClients(Data data, int pos=0)
        {
            var count = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            for (var i = 0; i < count; i++)
            {
                var removedId = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                _client.RemoveLinkedClient(removedId);
                if(ClientRtts.ContainsKey(removedId))ClientRtts.Remove(removedId);
                if (OnRemoveClient != null)
                {
                    OnRemoveClient(removedId);
                }
            }
        }

        /// <summary>
        /// Layout: a 4-byte count, then 12-byte entries each holding a 4-byte id and an 8-byte
        /// address value. A count of 2 reads 4 + 2×12 = 28 bytes, and OnAddClient fires once per
        /// added peer.
        /// </summary>
        private void AddNewClients(Data data, int pos=0)
        {
            var count = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            for (var i = 0; i < count; i++)
            {

                var newId = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                var clientIpAddr = BitConverter.ToInt64(data.Buffer, pos);
                pos += 8;
                _client.AppendLinkedClient(newId, clientIpAddr);
                if (OnAddClient != null)
                {
                    OnAddClient(newId);
                }
            }
        }

        /// <summary>
        /// Handles the server's timeout notice, which carries a 4-byte count and then 4-byte ids.
        /// The list is replaced and reported on every notice, but the queue work runs only on the
        /// first notice while in None.
        /// </summary>
        private void ChangeTimeoutWaiting(Data data, int pos=0)
        {
            var count = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            _timeoutedClientIDs.Clear();
            for (var i = 0; i < count; i++)
            {
                var clientId = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                _timeoutedClientIDs.Add(clientId);
            }
            if (OnTimeoutClients!= null)
            {
                OnTimeoutClients(_timeoutedClientIDs);
            }
            // Parks every in-flight sent record in _timeoutBuffer and primes _sentQueue with two
            // empty records. Later receives then pair with these placeholders instead of the
            // parked frames. StartWait is reserved so the next Update tells the server this client
            // is waiting.
            if (_timeoutState == WaitTimeOutState.None)
            {
                
                _reservedSendData.Add(new DataCarrier(Id, DataType.StartWait, new byte[0]));
                try
                {
                    Monitor.Enter(_sentQueue);
                    _timeoutBuffer.Clear();
                    while (_sentQueue.Count > 0)
                    {
                        _timeoutBuffer.Enqueue(_sentQueue.Dequeue());
                    }
                    _sentQueue.Enqueue(BufferController.CreateData(new DataCarrier(Id), BufferType.Data));
                    _sentQueue.Enqueue(BufferController.CreateData(new DataCarrier(Id), BufferType.Data));
                }
                finally
                {
                    Monitor.Exit(_sentQueue);
                }
                
            }
            // Set even on repeated notices, so a later notice while already Waiting does not park
            // the queue again.
            _timeoutState = WaitTimeOutState.Waiting;
        }

        /// <summary>
        /// Same layout as ChangeTimeoutWaiting, with the list replaced under its own lock. An empty
        /// list while Waiting moves to Resuming and reserves RecoverReady once; later empty lists
        /// do nothing because the state is no longer Waiting.
        /// </summary>
        private void SetTimeoutedClients(Data data, int pos = 0)
        {
            try
            {
                Monitor.Enter(_timeoutedClientIDs);
                _timeoutedClientIDs.Clear();
                var count = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                for (var i = 0; i < count; i++)
                {
                    var clientId = BitConverter.ToInt32(data.Buffer, pos);
                    pos += 4;
                    _timeoutedClientIDs.Add(clientId);
                }
                if (_timeoutState == WaitTimeOutState.Waiting && (!_timeoutedClientIDs.Any()))
                {
                    _timeoutState = WaitTimeOutState.Resuming;
                    _reservedSendData.Add(new DataCarrier(Id, DataType.RecoverReady, new byte[0]));
                }
            }
            finally
            {
                Monitor.Exit(_timeoutedClientIDs);
            }
        }

        /// <summary>
        /// Layout: a 4-byte id, a 4-byte count, then that many 4-byte ids, which are appended to
        /// the existing list. The method then rebuilds _sentQueue and arms the drop in Update.
        /// </summary>
        private void ResumeTimeout(Data data, int pos = 0)
        {
            var fromId = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            var count = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            for (var i = 0; i < count; i++)
            {
                var clientId = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                _timeoutedClientIDs.Add(clientId);
            }

            try
            {
                Monitor.Enter(_sentQueue);
                // Example: with _sentQueue [X, Y] and parked records [A, B], Y becomes _dropBuf,
                // the queue becomes [X, A, B, Y], and _timeoutBuffer ends as [Y].
                _dropBuf = _sentQueue.PopBack();
                while (_timeoutBuffer.Count > 0)
                {
                    _sentQueue.Enqueue(_timeoutBuffer.Dequeue());
                }
                _sentQueue.Enqueue(_dropBuf);
                _timeoutBuffer.Enqueue(_dropBuf);
            }
            finally
            {
                Monitor.Exit(_sentQueue);
            }

            if (OnResumeTimeout != null)
            {
                OnResumeTimeout();
            }


            // Returning to None lets a later Timeout message start a new wait.
            _timeoutState = WaitTimeOutState.None;
            _timeoutNow = true;
        }

        /// <summary>
        /// Layout: a 4-byte count, then 8-byte pairs of id and round-trip value, each inserted or
        /// overwritten in ClientRtts.
        /// </summary>
        private void ReceivClientRtt(Data data, int pos=0)
        {
            var count = BitConverter.ToInt32(data.Buffer, pos);
            pos += 4;
            for (var i = 0; i < count; i++)
            {
                var id = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                var rtt = BitConverter.ToInt32(data.Buffer, pos);
                pos += 4;
                if (ClientRtts.ContainsKey(id))
                {
                    ClientRtts[id] = rtt;
                }
                else
                {
                    ClientRtts.Add(id, rtt);
                }
            }
        }

        /// <summary>
        /// サーバー以外はこの関数呼び出しが必要
        /// </summary>
        public void Quit()
        {
            // OnQuitServer fires before teardown, and OnDisconnect may fire during it.
            if(OnQuitServer != null)OnQuitServer();
            Stop();
        }

        /// <summary>
        /// Stopを始めとする関数は、
        /// PrivateStopより先に、
        /// _lockを取得する必要がある。
        /// さもなければ互いがデッドロックしてしまう。
        /// </summary>
        public override void Stop()
        {
            // The lock is taken here because PrivateStop assumes its caller holds it.
            try
            {
                Monitor.Enter(_lockObj);
                PrivateStop();
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
        }

        /// <summary>
        /// Caller must hold _lockObj. Moves to Disconnect and stops the connection. OnDisconnect
        /// fires only if a connection existed and an id had been assigned, meaning Id is not −1.
        /// </summary>
        private void PrivateStop()
        {
            // While still connecting, the socket is ended, shut down and closed on a separate
            // thread so this thread does not block on EndConnect. Errors from each step are
            // swallowed.
            if (State == ClientState.Connecting && Socket != null)
            {
                var socket = Socket;
                var connectResult = _connectResult;
                var thread = new Thread(() =>
                {
                    try
                    {
                        socket.EndConnect(connectResult);
                    }
                    catch (SocketException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                    }
                    catch (SocketException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    try
                    {
                        socket.Close();
                    }
                    catch (SocketException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                });
                thread.Start();
                // Clearing these fields means a connect callback that arrives later fails on the
                // null socket and leaves State at Disconnect.
                Socket = null;
                _connectResult = null;
                //スレッドが終了するのを待つかどうか
                Thread.Sleep(33);
            }
            State = ClientState.Disconnect;
            if (_client != null)
            {
                _client.Stop();
                _client = null;
                // The unbraced if makes the OnDisconnect check depend on Id, so an id of −1 skips
                // the callback.
                if(Id != -1)
                if (OnDisconnect != null)
                {
                    OnDisconnect(this);
                }
            }
            Console.WriteLine(this + "Stop");
        }

        /// <summary>
        /// 送信するバッファをセットする
        /// </summary>
        /// <param name="buf"></param>
        public void SetSentBuffer(byte[] buf)
        {
            // Reuses the pending carrier, so a second call before Update replaces the first
            // payload rather than adding to it.
            if(_sendData == null)_sendData = new DataCarrier();
            _sendData.DType = DataType.Load;
            _sendData.FromId = Id;
            _sendData.ToId = -1;
            _sendData.Buffer = buf;
        }

        /// <summary>
        /// Returns the internal list itself; the next Update that pops a buffer clears it, so
        /// callers copy it if they need it later.
        /// </summary>
        public List<Data> GetReceivedBuffer()
        {
            return _receivedBuffer;
        }

        /// <summary>
        /// Returns the last ServerData payload as stored, not a copy.
        /// </summary>
        public byte[] GetReceivedServerBuffer()
        {
            return _receivedServerBuffer;
        }

        private void ReceiveBuffer()
        {
        }

        /// <summary>
        /// Runs under _lockObj. The connect completes on a thread-pool callback into
        /// OnConnectSocket, which waits for this lock before reading Socket.
        /// </summary>
        private void StartConnect()
        {
            try
            {
                Monitor.Enter(_lockObj);
                Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                WriteLine("Client : id = {0}: Socket Create.", Id);
                var endPoint = new IPEndPoint(IpAddr, Port);
                // Keeping the async result lets PrivateStop end the connect if Stop comes first.
                _connectResult = Socket.BeginConnect(endPoint, OnConnectSocket, null);
                WriteLine("Client : id = {0} : Socket BeginConnect IPAddress = {1} Port = {2}", Id, IpAddr, Port);
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
        }

        public List<int> GetTimeoutedClientIDs()
        {
            List<int> ret;
            try
            {
                Monitor.Enter(_timeoutedClientIDs);
                // Only the assignment is locked; the caller gets the live list, which later
                // messages clear and refill.
                ret = _timeoutedClientIDs;
            }
            finally
            {
                Monitor.Exit(_timeoutedClientIDs);
            }
            return ret;
        }

        /// <summary>
        /// Any failure leaves Socket null and State Disconnect, and no exception leaves the
        /// callback. On success the internal connection starts, both queues are primed with Delay
        /// empty entries, State becomes Connected and OnConnect fires.
        /// </summary>
        private void OnConnectSocket(IAsyncResult ar)
        {
            try
            {
                Monitor.Enter(_lockObj);
                try
                {
                    // Cleared first so that PrivateStop does not try to end this connect a second
                    // time.
                    _connectResult = null;
                    Socket.EndConnect(ar);

                    //認証用処理
                    Socket.SendTimeout = 5000; // 5秒
                    // The 5-second limits apply only to the key and hash exchange and are reset to
                    // 0, meaning no limit, afterwards.
                    Socket.ReceiveTimeout = 5000; // 5秒
                    try
                    {
                        var connectBuf = new byte[4];

                        // Both sides send the 4-byte Key, and a different value from the server
                        // ends the handshake.
                        Socket.Send(BitConverter.GetBytes(Key));
                        Socket.Receive(connectBuf, 4, SocketFlags.None);
                        if (BitConverter.ToInt32(connectBuf, 0) != Key)
                        {
                            throw new Exception("バージョン違い");
                        }

                        // SHA-512 gives 512 bits, so 64 bytes are always sent. Without AuthData
                        // they are the array's default contents rather than a hash.
                        SHA512Managed sha = new SHA512Managed();
                        var hashDt = new byte[sha.HashSize / 8];
                        if (AuthData != null)
                        {
                            hashDt = sha.ComputeHash(AuthData);
                        }
                        Socket.Send(hashDt);
                        Socket.Receive(connectBuf, 4, SocketFlags.None);
                        // The server replies with a 4-byte status, and any value but 0 rejects the
                        // client.
                        if (BitConverter.ToInt32(connectBuf, 0) != 0)
                        {
                            throw new Exception("認証情報違い");
                        }
                    }
                    catch (Exception)
                    {
                        _connectResult = null;
                        Socket = null;
                        State = ClientState.Disconnect;
                        return;
                    }
                    Socket.SendTimeout = 0;
                    Socket.ReceiveTimeout = 0;

                    // The client sends its current Id, possibly −1 or a value from SetId, and
                    // adopts whatever id the server returns.
                    var newId = -1;
                    try
                    {
                        //書き出し、
                        Socket.Send(BitConverter.GetBytes(Id));
                        //読み込み

                        var connectBuf = new byte[4];
                        // Reads the 4-byte id the server assigns.
                        Socket.Receive(connectBuf, 4, SocketFlags.None);
                        newId = BitConverter.ToInt32(connectBuf, 0);
                        Id = newId;

                    }
                    catch (Exception)
                    {
                        _connectResult = null;
                        Socket = null;
                        State = ClientState.Disconnect;
                        return;
                    }

                    // The internal connection keeps a back-reference to this client so that a
                    // QuitServer operation can call Quit.
                    _client = new InternalTcpClientForClient(newId, Socket, this)
                    {
                        PrintsDebug = PrintsDebug,
                        Name = newId.ToString("X8") + " in client"
                    };

                    //クライアントのリストを取得
                    try
                    {
                        // The peer list arrives as a 4-byte count, then a 4-byte id and an 8-byte
                        // address per peer.
                        var sizebasebuf = new byte[4];
                        var clientIpAddrBuf = new byte[8];
                        Socket.Receive(sizebasebuf, 4, SocketFlags.None);
                        var size = BitConverter.ToInt32(sizebasebuf, 0);
                        for (var i = 0; i < size; i++)
                        {
                            Socket.Receive(sizebasebuf, 4, SocketFlags.None);
                            var num = BitConverter.ToInt32(sizebasebuf, 0);
                            Socket.Receive(clientIpAddrBuf, 8, SocketFlags.None);
                            var clientIpAddr = BitConverter.ToInt64(clientIpAddrBuf, 0);
                            // This client's own entry is skipped, so the peer list holds only
                            // other clients.
                            if (num != _client.Id)
                            {
                                _client.AppendLinkedClient(num, clientIpAddr);
                            }
                        }
                        // An empty list from the server marks this as the first client.
                        if (size < 1)
                        {
                            _isFirstClient = true;
                        }
                    }
                    catch (Exception)
                    {
                        _connectResult = null;
                        Socket = null;
                        State = ClientState.Disconnect;
                        return;
                    }
                    // Priming both queues with Delay empty entries makes the first Delay receives
                    // pair with placeholder sent records.
                    for (var i = 0; i < _delay; i++)
                    {
                        _client.InsertLastRecievedQueue(
                            BufferController.CreateData(new DataCarrier(), BufferType.Data));
                        _sentQueue.Enqueue(
                            BufferController.CreateData(new DataCarrier(), BufferType.Data));
                    }
                    // The internal connection is started only after priming, so real received
                    // buffers queue behind the placeholders.
                    _client.Start();
                    State = ClientState.Connected;
                    if (OnConnect != null)
                    {
                        OnConnect(this);
                    }
                }
                catch (Exception)
                {
                    _connectResult = null;
                    Socket = null;
                    State = ClientState.Disconnect;
                    return;
                }
            }
            finally
            {
                Monitor.Exit(_lockObj);
            }
        }

        /// <summary>
        /// The id is shown as hexadecimal; id 26 prints as 001A.
        /// </summary>
        public override string ToString()
        {
            return "Client : id = " + Id.ToString("X4") + " : ";
        }

        /// <summary>
        /// Same text as ToString, but the id is in decimal.
        /// </summary>
        public string ToString2()
        {
            return "Client : id = " + Id.ToString() + " : ";
        }

        /// <summary>
        /// Rejects a call when the type is not Multi and clientId is −1, or when a payload is
        /// already pending. An accepted payload goes out on the next Update.
        /// </summary>
        public override bool SentData(TransType type, byte[] data, int clientId = -1)
        {
            if ((type != TransType.Multi && clientId == -1) || _sendData != null) return false;
            _sendData = new DataCarrier(Id, data);
            return true;
        }

        /// <summary>
        /// The item gets this client's id and is sent as its own SpecialOperation buffer on the
        /// next Update; it is always accepted.
        /// </summary>
        public override bool SendOperation(Data data, int clientId = -1)
        {
            data.FromId = Id;
            _reservedSendOp.Add(data);
            return true;
        }

        /// <summary>
        /// Appends the current frame's items to the caller's list without clearing _receivedBuffer.
        /// </summary>
        public override bool PopBuffer(ref List<Data> buffer)
        {
            buffer.AddRange(_receivedBuffer);
            return true;
        }

        /// <summary>
        /// Counts received buffers not yet consumed by Update, including any placeholders still
        /// queued; 0 when not connected.
        /// </summary>
        public override int GetBufferCount()
        {
            if (_client == null) return 0;
            return _client.GetReceivedQueueCount();
        }

        //全体のクライアントリストを取得
        public Dictionary<int, long> GetClientIDs()
        {
            // Returns a copy of the peer list, keyed by id with the 8-byte address value from the
            // server. Changes to it do not affect the connection.
            var temp = new Dictionary<int, long>();
            if (_client != null && _client.GetLinkedClientsCount() > 0)
            {
                foreach (var itr in _client.GetLinkedClients())
                {
                    temp.Add(itr.Key, itr.Value);
                }
            }
            return temp;
        }

        /// <summary>
        /// Drops every received and sent buffer and any pending payload, then re-primes both queues
        /// with Delay empty entries so the pairing starts over. Monitor.Enter throws when _client
        /// is null, so this is only called while connected.
        /// </summary>
        public void ResetReceivedBuffers()
        {
            try
            {
                Monitor.Enter(_client);
                _receivedBuffer.Clear();
                while (_client.GetReceivedQueueCount() > 0)
                {
                    _client.PopRecievedQueue().Discard();
                }
                _client.ClearRecievedQueue();
                _sendData = null;
                _sentQueue.Clear();
                // Reads the Delay property, so the count matches what a fresh connect would prime.
                for (var i = 0; i < Delay; i++)
                {
                    _sentQueue.Enqueue(
                        BufferController.CreateData(new DataCarrier(), BufferType.Data));
                    _client.InsertLastRecievedQueue(
                        BufferController.CreateData(new DataCarrier(), BufferType.Data));
                }
            }
            finally
            {
                Monitor.Exit(_client);
            }
        }

        /// <summary>
        /// Adds one empty sent record. This shifts the pairing so that later receives match a send
        /// one frame newer than before.
        /// </summary>
        public void InsertSentQueue()
        {
            _sentQueue.Enqueue(
                BufferController.CreateData(new DataCarrier(), BufferType.Data));
        }

        /// <summary>
        /// Adds one empty received buffer, so that one Update pops a placeholder instead of waiting
        /// on the network.
        /// </summary>
        public void InsertReceivedQueue()
        {
            _client.InsertLastRecievedQueue(
                BufferController.CreateData(new DataCarrier(), BufferType.Data));
        }

        /// <summary>
        /// Debug text with the two queue lengths; _client must not be null.
        /// </summary>
        public string GetQueueCount()
        {
            var ret = string.Empty;
            ret += "sentQueue : \t" + _sentQueue.Count.ToString();
            ret += "\n";
            ret += "recvQueue : \t" + _client.GetReceivedQueueCount().ToString();
            return ret;
        }

        /// <summary>
        /// Console output that appears only while PrintsDebug is set.
        /// </summary>
        private void WriteLine(string format, params object[] args)
        {
            if (PrintsDebug)
                Console.WriteLine(format, args);
        }

        /// <summary>
        /// Connection subclass that handles server operations for its owning TransTcpClient.
        /// </summary>
        private class InternalTcpClientForClient : InternalTcpClient
        {
            private readonly TransTcpClient _transClient;

            /// <summary>
            /// Starts at int.MaxValue.
            /// </summary>
            public int RttTime { get; private set; }

            public InternalTcpClientForClient(int id, Socket socket, TransTcpClient client=null) : base(id, socket)
            {
                RttTime = int.MaxValue;
                _transClient = client;
            }

            /// <summary>
            /// QuitServer calls Quit on the owner, which stops it under its lock. SetTimeoutSec and
            /// all other operations are ignored.
            /// </summary>
            protected override void ExecOp(DataCarrier operation)
            {
                switch (operation.DType)
                {
                    case DataType.QuitServer:
                        if (_transClient != null)
                        {
                            _transClient.Quit();
                        }
                        break;
                    case DataType.SetTimeoutSec:
                        break;
                }
            }
        }
    }
}
