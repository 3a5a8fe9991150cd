/*
 * Front end over an optional Transporter: every method checks for a missing transporter first and
 * then does nothing or returns a default. Outgoing data is handed to the transporter, and incoming
 * Data items are popped into a scratch list and reduced to their byte arrays. Control settings
 * (max clients, host, auth key, detach, timeout) are packed into int-prefixed byte payloads and
 * sent as DataCarrier operations. Client-side queries answer only when the transporter is a
 * TransTcpClient whose state is Connected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using libNetTrans.ConnectLayer;

namespace libNetTrans.PackingLayer
{
    public class Packer
    {
        /// <summary>
        /// 最大クライアント数
        /// </summary>
        public int MaxClients
        {
            // Set to 2 by the constructor and then only by SetMaxClients; it records the last
            // requested value and is not read back from the transporter.
            get;
            private set;
        }

        /// <summary>
        /// サーバ or クライアントのId
        /// </summary>
        public int Id
        {
            get
            {
                // Stays -1 when no transporter is attached.
                int id = -1;
                if (Transporter != null)
                {
                    // サーバの場合は -1,クライアントの場合は1～MAX_CLIENT_NUMを返す。
                    id = Transporter.Id;
                }
                return id;
            }
            private set { }
        }

        /// <summary>
        /// クライアントごとのクラスの場合は製造番号,サーバの場合は使わない
        /// </summary>
        public int Uid
        {
            get
            {
                if (Transporter != null)
                    return Transporter.Key;
                return -1;
            }
            // Without a transporter the assigned value is dropped and the getter keeps returning
            // -1.
            set
            {
                if (Transporter != null)
                    Transporter.Key = value;
            }
        }

        public Transporter Transporter
        {
            get;
            set;
        }

        /// <summary>
        /// 内部リスト。
        /// </summary>
        private List<byte[]> reciveBuffer = new List<byte[]>();

        /// <summary>
        /// 内容作成用リスト。
        /// getReceivedDataで作成し、それをコピーしていく
        /// </summary>
        private List<Data> _tmp = new List<Data>();

        /// <summary>
        /// Reused by GetClients, which clears and returns this same instance on every call.
        /// </summary>
        private Dictionary<int, long> clients = new Dictionary<int, long>();

        public Packer(Transporter trans = null)
        {
            this.Transporter = trans;
            this.MaxClients = 2;
            this._tmp.Clear();
        }

        public bool SendData(TransType type, byte[] data)
        {
            if (Transporter == null) return false;
            // Returns true whenever a transporter exists; the third argument is always -1 here.
            Transporter.SentData(type, data, -1);
            return true;
        }

        public bool SendData(byte[] data)
        {
            return SendData(TransType.Broadcast, data);
        }

        public bool ReceiveData()
        {
            _tmp.Clear();
            if (Transporter == null) return false;
            // PopBuffer fills _tmp through ref; reciveBuffer is appended to, not cleared, so
            // repeated ReceiveData calls accumulate until GetReceivedData clears it.
            Transporter.PopBuffer(ref this._tmp);
            if (_tmp.Count < 1) return false;
            foreach (var data in _tmp) reciveBuffer.Add(data.Buffer);
            return true;
        }

        public List<byte[]> GetReceivedData()
        {
            // The returned list is the internal buffer itself, so the next call empties it;
            // callers that keep the data must copy it.
            reciveBuffer.Clear();
            ReceiveData();
            return reciveBuffer;
        }

        public bool Update(bool waitReceive = true)
        {
            if (Transporter == null) return false;
            return Transporter.Update(waitReceive);
        }

        public void Stop()
        {
            if (Transporter == null) return;
            Transporter.Stop();
        }

        public void FlushLog()
        {
            if (Transporter == null) return;
            Transporter.FlushLog();
        }

        public void SetMaxClients(int num)
        {
            if (Transporter == null) return;

            // MaxClients changes locally before sending, and only when a transporter exists.
            MaxClients = num;

            // Payload is the int in BitConverter's machine byte order, e.g. 4 becomes 04 00 00 00
            // on a little-endian machine; SetHost, DetachClient and SetTimeoutSec use the same
            // 4-byte layout.
            byte[] data = new byte[sizeof(int)];
            BitConverter.GetBytes(num).CopyTo(data, 0);
            Transporter.SendOperation(new DataCarrier(-1, DataType.SetMaxClients, data), -1);
        }

        public void SetHost(int id)
        {
            if (Transporter == null) return;
            byte[] data = new byte[sizeof(int)];
            BitConverter.GetBytes(id).CopyTo(data, 0);
            Transporter.SendOperation(new DataCarrier(-1, DataType.SetHost, data), -1);
        }

        public void SetAuthKey(byte[] authKey)
        {
            if (Transporter == null||authKey==null) return;

            // Layout is a 4-byte key length followed by the key bytes, so a 3-byte key yields a
            // 7-byte payload; a null key sends nothing.
            byte[] data = new byte[sizeof(int) + authKey.Length];
            BitConverter.GetBytes(authKey.Length).CopyTo(data, 0);
            authKey.CopyTo(data, sizeof(int));

            Transporter.SendOperation(new DataCarrier(-1, DataType.SetAuthData, data), -1);
        }

        public void DetachClient(int id)
        {
            if (Transporter == null) return;
            byte[] data = new byte[sizeof(int)];
            BitConverter.GetBytes(id).CopyTo(data, 0);
            Transporter.SendOperation(new DataCarrier(-1, DataType.DetachClient, data), -1);
        }

        public void SetTimeoutSec(int sec)
        {
            if (Transporter == null) return;
            byte[] data = new byte[sizeof(int)];
            BitConverter.GetBytes(sec).CopyTo(data, 0);
            Transporter.SendOperation(new DataCarrier(-1, DataType.SetTimeoutSec, data), -1);
        }

        public Dictionary<int, long> GetClients()
        {
            // Left empty when the transporter is not a connected TransTcpClient.
            clients.Clear();
            var trans = Transporter as TransTcpClient;
            if (trans != null && trans.State == ClientState.Connected)
            {
                foreach (var pair in trans.GetClientIDs()) clients.Add(pair.Key, pair.Value);
            }
            return this.clients;
        }

        public HashSet<int> GetClientIDs()
        {
            // Unlike GetClients, builds a new set each call, so results from earlier calls stay
            // valid.
            HashSet<int> ids = new HashSet<int>();

            var trans = Transporter as TransTcpClient;
            if (trans != null && trans.State == ClientState.Connected)
            {
                foreach (var id in trans.GetClientIDs()) ids.Add(id.Key);
            }
            return ids;
        }

        public int GetSelfClientId()
        {
            // Defaults to 0, not the -1 that Id returns, when no TransTcpClient is attached; the
            // connection state is not checked here.
            int id = 0;
            if ((Transporter != null) && (Transporter as TransTcpClient != null))
                id = (Transporter as TransTcpClient).Id;
            return id;
        }

        public List<int> GetTimeoutClientIDs()
        {
            List<int> ids = new List<int>();
            var trans = Transporter as TransTcpClient;
            if (trans != null && trans.State == ClientState.Connected)
            {
                // Returns the list object the client hands back, not a copy made here.
                ids = trans.GetTimeoutedClientIDs();
            }
            return ids;
        }

        public int GetDelayBufferCount()
        {
            int num = 0;
            if (Transporter != null)
                num = Transporter.GetBufferCount();
            return num;
        }

        public bool GetClientRtt(ref Dictionary<int, int> rtts)
        {
            if (Transporter as TransTcpClient == null) return false;
            foreach (var pair in (Transporter as TransTcpClient).ClientRtts)
            {
                // Merges into the caller's dictionary: existing ids are overwritten, new ids
                // added, and ids missing from ClientRtts are left as they were.
                if (rtts.ContainsKey(pair.Key))
                    rtts[pair.Key] = pair.Value;
                else
                    rtts.Add(pair.Key, pair.Value);
            }
            return true;
        }

        public string GetQueueCount()
        {
            // Empty string when the transporter is absent or not a TransTcpClient.
            string str = string.Empty;
            if (Transporter != null)
            {
                if (Transporter as TransTcpClient != null)
                    str = (Transporter as TransTcpClient).GetQueueCount();
            }
            return str;
        }
    }
}
