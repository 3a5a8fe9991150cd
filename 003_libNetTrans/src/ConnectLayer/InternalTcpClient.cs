/*
 * Runs one TCP connection exchanging frames made of a 4-byte length and a body built by
 * BufferController. Receiving is a chain of asynchronous callbacks: read the size, read that many
 * body bytes into a pooled buffer, handle the frame, start the next size read. RTT requests are
 * answered at once, RTT replies go to OnReturnRtt, SpecialOperation frames go to ExecOp, and other
 * frames are queued and passed to OnReceiveComplete. A dedicated thread sends queued buffers one
 * at a time. Both sides share _socket under _lockObject, and CloseSocket nulls it so every path
 * stops using the handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using System.IO;

namespace libNetTrans.ConnectLayer
{
    class InternalTcpClient
    {
        private Socket _socket = null;
        private Thread _sendThread;
        
        public string Name { get; set; }
        public bool PrintsDebug { get; set; }
        public int Id { get; private set; }
        /// <summary>
        /// Connection state is simply whether _socket is set; CloseSocket clearing it is what every
        /// callback checks before touching the socket.
        /// </summary>
        public bool IsConnected { get { return _socket != null; } }
        public IPAddress IpAddress { get; private set; }

        /// <summary>
        /// Guards _socket across the receive callbacks, the send thread and OnSend.
        /// </summary>
        private readonly object _lockObject = new object();
        /// <summary>
        /// Loop flag for SendThread; only ForceStopSendThread clears it.
        /// </summary>
        private bool _isRunning = true;
        /// <summary>
        /// Set when a send finishes or a stop is requested; SendThread waits on it so only one
        /// BeginSend is outstanding at a time.
        /// </summary>
        readonly ManualResetEvent _sendEvent = new ManualResetEvent(false);
        /// <summary>
        /// Outgoing buffers; a null entry tells SendThread to exit.
        /// </summary>
        readonly GuardedSuspention<BufferObject> _sendQueue = new GuardedSuspention<BufferObject>();
        /// <summary>
        /// Completed user-data frames waiting for the owner to pop them.
        /// </summary>
        readonly ThreadSafeQueue<BufferObject> _receiveQueue = new ThreadSafeQueue<BufferObject>();
        /// <summary>
        /// Client id to address pairs, guarded by locking the dictionary itself.
        /// </summary>
        readonly Dictionary<int, long> _linkedClients = new Dictionary<int, long>();

        /// <summary>
        /// Receives the decoded data when an RTT reply frame arrives; may be left null.
        /// </summary>
        public Action<RttData> OnReturnRtt;
        public Action<int> OnArriveData;

        public InternalTcpClient(int id, Socket socket)
        {
            Id = id;
            _socket = socket;
            // Disables Nagle's algorithm so small frames are sent without waiting to be combined.
            _socket.NoDelay = true;

            IpAddress = ((IPEndPoint)socket.RemoteEndPoint).Address;

            PrintsDebug = false;
        }
        public void SetId(int id)
        {
            Id = id;
        }
        /// <summary>
        /// Starts the send thread and then issues the first size read; nothing is received before
        /// this call.
        /// </summary>
        public void Start()
        {
            _sendThread = new Thread(new ThreadStart(SendThread));
            _isRunning = true;
            _sendThread.Start();
            BeginReceive();
        }
        /// <summary>
        /// Asks the send thread to exit by queueing null, waits up to 5 seconds, and if it has not
        /// exited clears _isRunning and queues another null before waiting without limit. The
        /// socket is closed last, under the lock.
        /// </summary>
        public void Stop()
        {
            if(_sendThread != null)
            {
                StopSendThread();
                if(!_sendThread.Join(5000))
                {
                    ForceStopSendThread();
                    _sendThread.Join();
                }
                _sendThread = null;
            }
            lock(_lockObject)
            {
                CloseSocket();
            }
            WriteLine(this.ToString() + "Stop.");
        }

        ////// receive

        public void InsertLastRecievedQueue(BufferObject buf)
        {
            _receiveQueue.Enqueue(buf);
        }
        public void InsertFirstRecievedQueue(BufferObject buf)
        {
            _receiveQueue.PushFront(buf);
        }
        public void ClearRecievedQueue()
        {
            _receiveQueue.Clear();
        }
        /// <summary>
        /// Buffers returned here come from the pool; calling Discard on them lets
        /// BufferObject.DoesNotLeek count them as returned.
        /// </summary>
        public BufferObject PopRecievedQueue()
        {
            return _receiveQueue.Dequeue();
        }
        public int GetReceivedQueueCount()
        {
            return _receiveQueue.Count;
        }
        // 受信開始
        private void BeginReceive()
        {
            // This pooled buffer travels as the async state through every callback of the first
            // frame.
            var sizeBufferObject = BufferObject.Create();
            // If the first read cannot be issued, the whole client is stopped.
            try
            {
                // 最初の4byteはサイズ情報。
                _socket.BeginReceive(sizeBufferObject.Buffer, 0, 4,
                    SocketFlags.None, new AsyncCallback(OnReceiveSize), sizeBufferObject);
            }
            catch (Exception) { Stop(); }
        }
        /// <summary>
        /// Completes a size read; TCP may deliver fewer than 4 bytes, so reads repeat into the same
        /// buffer until all 4 have arrived.
        /// </summary>
        private void OnReceiveSize(IAsyncResult ar)
        {
            lock (_lockObject)
            {
                // すでに閉じられていた場合終了。
                if (_socket == null) { return; }
                BufferObject buf = (BufferObject)ar.AsyncState;
                // Zero means the read failed or the peer closed; GetReceiveSize has already closed
                // the socket, so only the buffer is returned here.
                int readLength = GetReceiveSize(ar);
                if (readLength == 0)
                {
                    buf.Discard();
                    return;
                }
                buf.AvailableSize += readLength;
                try
                {
                    // サイズ情報の受信完了時
                    if(buf.AvailableSize == 4)
                    {
                        int dataSize = BitConverter.ToInt32(buf.Buffer, 0);
                        // A body larger than a pool buffer cannot be stored, so the connection is
                        // closed and no further reads are issued.
                        if(dataSize > BufferObject.BufferSize)
                        {
                            if (CloseSocket())
                            {
                                WriteLine(this.ToString() + "The size of buffer is over {0}.", dataSize);
                            }
                            return;
                        }
                        // 本体データ
                        if(dataSize > 0)
                        {
                            // Reset sets AvailableSize back to 0 so the body is counted from the
                            // start of the same buffer, and UserData carries the expected length
                            // to OnReceive.
                            buf.Reset();
                            buf.UserData = dataSize;
                            _socket.BeginReceive(buf.Buffer, 0, dataSize,
                                SocketFlags.None, new AsyncCallback(OnReceive), buf);
                        }
                        // パケット送達完了
                        else
                        {
                            // A size of zero or less puts an empty buffer in the received queue,
                            // then a new size read starts with a fresh buffer.
                            buf.Reset();
                            _receiveQueue.Enqueue(buf);
                            
                            // 再度サイズ情報の受信待ち。
                            buf = BufferObject.Create();
                            _socket.BeginReceive(buf.Buffer, 0, 4,
                                SocketFlags.None, new AsyncCallback(OnReceiveSize), buf);
                        }
                    }
                    // 未受信分を要求
                    else
                    {
                        // Example: after 3 bytes have arrived, the next read asks for 1 byte at
                        // offset 3.
                        _socket.BeginReceive(buf.Buffer, buf.AvailableSize, 4 - buf.AvailableSize,
                            SocketFlags.None, new AsyncCallback(OnReceiveSize), buf);
                    }
                }
                // ソケット読み取り失敗
                catch (SocketException e)
                {
                    buf.Discard();
                    // 10053: ソフトウェアによって接続が中断された。ローカルホストによって終了された可能性がある。
                    // 切断されたハンドルにリード要求を出した場合、この例外が出る。
                    if (e.ErrorCode == 10053)
                    {
                        if (CloseSocket())
                        {
                            WriteLine(this.ToString() + "Software caused connection abort.");
                        }
                    }
                    // 10054: ソフトな接続切断。Ctrl + F5など。
                    else if (e.ErrorCode == 10054)
                    {
                        if (CloseSocket())
                        {
                            WriteLine(this.ToString() + "SockeError Connection reset by peer.");
                        }
                    }
                    else { throw e; }
                }
            }
        }
        /// <summary>
        /// Completes a body read; the byte count is updated under the lock, but the finished frame
        /// is handled outside it so callbacks, ExecOp and Send run without holding _lockObject.
        /// </summary>
        private void OnReceive(IAsyncResult ar)
        {
            BufferObject buf = null;
            bool finishReceivingData = false;
            int dataLength = -1;
            lock (_lockObject)
            {
                if (_socket == null) { return; }
                buf = (BufferObject)ar.AsyncState;
                // 有効な受信データ数
                int readLength = GetReceiveSize(ar);
                if (readLength == 0)
                {
                    buf.Discard();
                    return;
                }
                buf.AvailableSize += readLength;
                
                dataLength = (int)buf.UserData;
                // Example: with UserData 100 and reads of 60 then 40 bytes, the frame completes on
                // the second callback.
                finishReceivingData = buf.AvailableSize == dataLength;
            }// lock(_lockObject)

            // データ受信完了時
            if(finishReceivingData)
            {
                BufferType bufferType = BufferController.GetBufferType(buf);
                if(bufferType == BufferType.ReturnRtt)
                {
                    // RTT計測要求への返信を受け取った
                    if (OnReturnRtt != null)
                    {
                        // The buffer is decoded only when a handler is registered, and it is
                        // returned to the pool either way.
                        var data = BufferController.ResumeData(buf) as RttData;
                        OnReturnRtt(data);
                    }
                    buf.Discard();
                }
                else if (bufferType == BufferType.SendRtt)
                {
                    // RTT計測要求を受け取った
                    var data = BufferController.ResumeData(buf) as RttData;
                    if (data != null)
                    {
                        // Marks the data as a reply, so BufferController.Serialize tags the answer
                        // ReturnRtt.
                        data.StampReactionTime();
                        // 返信バージョンに変えて再送信
                        this.Send(BufferController.Serialize(data));
                    }
                    buf.Discard();
                }
                else if (bufferType == BufferType.SpecialOperation)
                {
                    // 特殊な動作を依頼された
                    var data = BufferController.ResumeData(buf) as DataCarrier;
                    if (data != null)
                    {
                        ExecOp(data);
                    }
                    buf.Discard();
                }
                // ユーザーデータ
                else
                {
                    // Ownership of the buffer passes to the received queue here, so it is not
                    // discarded; OnReceiveComplete sees the same object.
                    _receiveQueue.Enqueue(buf);
                    this.OnReceiveComplete(buf);
                }

            }
            lock (_lockObject)
            {
                // A handler above may have closed the socket, so the next read is issued only
                // while still connected.
                try
                {
                    // データ受信完了
                    if (finishReceivingData)
                    {
                        // 接続している場合のみ
                        if (this.IsConnected)
                        {
                            // 再度サイズ情報の受信待ち。
                            buf = BufferObject.Create();
                            _socket.BeginReceive(buf.Buffer, 0, 4,
                                SocketFlags.None, new AsyncCallback(OnReceiveSize), buf);
                        }
                    }
                    // 未受信分を要求
                    else if (this.IsConnected)
                    {
                        // Asks only for the missing bytes, appending after those already received.
                        _socket.BeginReceive(buf.Buffer, buf.AvailableSize, dataLength - buf.AvailableSize,
                            SocketFlags.None, new AsyncCallback(OnReceive), buf);
                    }
                }// try
                // ソケット読み取り失敗
                catch (SocketException e)
                {
                    buf.Discard();
                    // 10053: ソフトウェアによって接続が中断された。ローカルホストによって終了された可能性がある。
                    // 切断されたハンドルにリード要求を出した場合、この例外が出る。
                    if (e.ErrorCode == 10053)
                    {
                        if (CloseSocket())
                        {
                            WriteLine(this.ToString() + "Software caused connection abort.");
                        }
                    }
                    // 10054: ソフトな接続切断。Ctrl + F5など。
                    else if (e.ErrorCode == 10054)
                    {
                        if (CloseSocket())
                        {
                            WriteLine(this.ToString() + "SockeError Connection reset by peer.");
                        }
                    }
                    else { throw e; }
                }
            }// lock(_lockObject)
        }
        /// <summary>
        /// Ends a receive; an exception or a zero-byte read, which means the peer closed, closes
        /// the socket and returns 0 so the caller drops its buffer.
        /// </summary>
        private int GetReceiveSize(IAsyncResult ar)
        {
            int readLength = 0;
            try{ readLength = _socket.EndReceive(ar); }
            catch
            {
                if (CloseSocket())
                { WriteLine(this.ToString() + "Disconnect. Exception in OnReceive."); }
                return 0;
            }
            if (readLength < 1)
            {
                if (CloseSocket())
                { WriteLine(this.ToString() + "Disconnect. The size of received buffer is zero."); }
                return 0;
            }
            return readLength;
        }
        // 送信
        public void Send(BufferObject buffer)
        {
            // Only queues the buffer; the send thread sends it and OnSend returns it to the pool.
            _sendQueue.Enqueue(buffer);
        }
        /// <summary>
        /// Also called from CloseSocket, so each close queues a null; setting _sendEvent wakes a
        /// send thread waiting for a send to finish.
        /// </summary>
        private void StopSendThread()
        {
            _sendQueue.Enqueue(null);
            _sendEvent.Set();
            WriteLine(this.ToString() + "Stop SendThread.");
        }
        private void ForceStopSendThread()
        {
            // Clears _isRunning so the loop exits at its next check even if the queued null is
            // never reached.
            if (_isRunning)
            {
                _isRunning = false;
                StopSendThread();
            }
        }
        /// <summary>
        /// Alternates between taking one buffer and waiting up to 100 ms on _sendEvent; a new
        /// buffer is taken only after the wait reports the event set, and every 11th pass also
        /// polls the socket for an error state.
        /// </summary>
        private void SendThread()
        {
            int sendFailedCounts = 0;
            bool doesDequeueThread = true;
            while(_isRunning)
            {
                if(doesDequeueThread)
                {
                    // サイズ情報と本体データをまとめて送信
                    var buf = _sendQueue.Dequeue();

                    // Dequeueでブロックしているので切断確認をできない。
                    // Enqueue(null)で終了させる。
                    if (buf == null)
                    {
                        WriteLine(this.ToString() + "Exit SendThread.");
                        return;
                    }
                    
                    // Software caused connection abort対策
                    // Software caused connection abortは、切断済みハンドルにアクセスした時に発生する。
                    // 切断検知以降は絶対にハンドルにアクセスしないようにすることで、回避。
                    lock(_lockObject)
                    {
                        // Reset before sending so the following wait blocks until OnSend sets the
                        // event for this buffer.
                        _sendEvent.Reset();
                        if (_socket != null && _socket.Connected)
                        {
                            try
                            {
                                // Copies the frame into a new array with its 4-byte length in
                                // front, matching what OnReceiveSize reads; e.g. AvailableSize 64
                                // gives a 68-byte send.
                                byte[] buffer = new byte[buf.AvailableSize + 4];
                                BitConverter.GetBytes(buf.AvailableSize).CopyTo(buffer, 0);
                                Array.Copy(buf.Buffer, 0, buffer, 4, buf.AvailableSize);

                                _socket.BeginSend(buffer, 0, 4 + buf.AvailableSize,
                                    SocketFlags.None, new AsyncCallback(OnSend), buf);
                            }
                            // ソケット送信失敗
                            catch (SocketException e)
                            {
                                // 10053: ソフトウェアによって接続が中断された。ローカルホストによって終了された可能性がある。
                                // 切断されたハンドルにアクセスした場合、この例外が出る。
                                if (e.ErrorCode == 10053)
                                {
                                    if (CloseSocket())
                                    {
                                        WriteLine(this.ToString() + "Software caused connection abort.");
                                    }
                                }
                                // 10054: ソフトな接続切断。Ctrl + F5など。
                                else if (e.ErrorCode == 10054)
                                {
                                    if (CloseSocket())
                                    {
                                        WriteLine(this.ToString() + "SockeError Connection reset by peer.");
                                    }
                                }
                                else { CloseSocket(); }
                            }
                        }
                        else
                        {
                            // A socket that is set but no longer connected is closed; if it is
                            // already gone the loop ends.
                            if (_socket != null)
                            {
                                CloseSocket();
                            }
                            else { break; }
                        }
                    }// lock(_lockObject)
                }
                // Returns true once OnSend or StopSendThread sets the event; false after 100 ms,
                // in which case the next pass waits again without dequeuing.
                doesDequeueThread = _sendEvent.WaitOne(100);

                if(_isRunning == false ) { return; }
                lock(_lockObject)
                {
                    if (_socket != null)
                    {
                        // The counter rises on every pass while a socket is set, not only on
                        // failures, so the error poll runs on every 11th pass and then the counter
                        // restarts.
                        if(++sendFailedCounts > 10)
                        {
                            sendFailedCounts = 0;
                            bool isCutOff = false;
                            try
                            {
                                // Poll with SelectError returns true when the socket has a pending
                                // error; a Poll that throws is treated the same way.
                                isCutOff = _socket.Poll(1, SelectMode.SelectError);
                            }
                            catch(Exception){ isCutOff = true; }
                            if (isCutOff)
                            {
                                if (CloseSocket())
                                {
                                    WriteLine(this.ToString() + "SockeError Connection closed.");
                                }
                            }
                        }
                    }
                }// lock(_lockObject)
            }
        }
        /// <summary>
        /// Completes a send and sets _sendEvent on every exit path, so SendThread can move on to
        /// the next buffer.
        /// </summary>
        private void OnSend(IAsyncResult ar)
        {
            lock (_lockObject)
            {
                if(_socket == null)
                { _sendEvent.Set(); return; }
                int sendLength = 0;
                try
                { sendLength = _socket.EndSend(ar); }
                catch
                {
                    if (CloseSocket())
                    { WriteLine(this.ToString() + "Disconnect. Exception in OnSend."); }
                    _sendEvent.Set();
                    return;
                }
                if (sendLength < 1)
                {
                    if (CloseSocket())
                    { WriteLine(this.ToString() + "Disconnect. The size of sent buffer is zero."); }
                    _sendEvent.Set();
                    return;
                }
                BufferObject buf = (BufferObject)ar.AsyncState;
                // Only a successful send returns the buffer to the pool here.
                buf.Discard();
                _sendEvent.Set();
            }
        }
        /// <summary>
        /// Returns true only for the call that finds a socket still set, so callers log the
        /// disconnect once. Each call also queues a null to stop the send thread.
        /// </summary>
        private bool CloseSocket()
        {
            StopSendThread();
            if (_socket != null)
            {
                // Shutdown and Close run only while the socket reports Connected; _socket is
                // cleared either way.
                if(_socket.Connected)
                {
                    try { _socket.Shutdown(SocketShutdown.Both); }
                    catch (Exception) { }
                    try { _socket.Close(); }
                    catch (Exception) { }
                }
                _socket = null;

                return true;
            }
            return false;
        }

        // ここから下は混在パターンの時の処理
        #region Multi behave utility

        /// <summary>接続状況を一対多で管理するためのリストに登録する。</summary>
        /// <param name="clientId">接続元のID</param>
        /// <param name="ipAddr">接続元のIPアドレス</param>
        public void AppendLinkedClient(int clientId, long ipAddr)
        {
            // Adding an id that is already present replaces its address.
            lock(_linkedClients)
            {
                if(!_linkedClients.ContainsKey(clientId))
                {
                    _linkedClients.Add(clientId,ipAddr);
                }
                else
                {
                    _linkedClients[clientId] = ipAddr;
                }
            }
        }

        /// <summary>接続状況を一対多で管理するためのリストから削除する。</summary>
        /// <param name="clientId">切断先のID</param>
        public void RemoveLinkedClient(int clientId)
        {
            lock (_linkedClients)
            {
                if (_linkedClients.ContainsKey(clientId))
                {
                    _linkedClients.Remove(clientId);
                }
            }
        }

        /// <summary>接続状況を一対多で管理するためのリストを初期化する。</summary>
        public void ClearLinkedClient()
        {
            lock (_linkedClients) { _linkedClients.Clear(); }
        }
        
        /// <summary>接続状況を一対多で管理するためのリストを読み取る</summary>
        /// <returns>clients(key) - ipAddress(value)のペア。</returns>
        public Dictionary<int, long> GetLinkedClients()
        {
            // Returns the dictionary itself, not a copy; the lock covers only fetching the
            // reference.
            lock (_linkedClients)
            { return _linkedClients; }
        }
        public int GetLinkedClientsCount()
        {
            lock (_linkedClients)
            { return _linkedClients.Count; }
        }
        #endregion

        // 派生先で実装
        protected virtual void ExecOp(DataCarrier data) { }
        /// <summary>
        /// Called on the receive callback thread after a user-data frame is queued, outside
        /// _lockObject; the base versions of this hook and ExecOp do nothing.
        /// </summary>
        protected virtual void OnReceiveComplete(BufferObject buf) { }

        /// <summary>
        /// Prefix placed at the start of every debug line.
        /// </summary>
        public override string ToString()
        {
            return "InternalClient : " + Name + " : ";
        }
        private void WriteLine(string format, params object[] args)
        {
            // Output goes to the console only when PrintsDebug is set, which the constructor turns
            // off.
            if(PrintsDebug) Console.WriteLine(format, args);
        }
    }
}
