using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace libNetTrans.ConnectLayer
{

    /// <summary>
    /// Abstract Transporter of ConnectLayer
    /// </summary>
    public abstract class Transporter
    {
        #region Network variables

        protected Socket Socket;
        protected IPAddress IpAddr;
        protected int Port;
        private int key;

        public int Key
        {
            get { return key; }
            set { key = value; }
        }

        #endregion

        #region Utility variables

        protected string Host = string.Empty;

        #endregion

        private byte[] authData;

        /// <summary>
        /// Returns and stores the array reference itself, so later changes to the array through
        /// either side are seen by the transporter.
        /// </summary>
        public byte[] AuthData
        {
            get { return authData; }
            set { authData = value; }
        }

        /// <summary>
        /// Only the transporter and its subclasses can assign the id.
        /// </summary>
        public int Id { get; protected set; }

        /// <summary>
        /// Send <paramref name="data"/>
        /// </summary>
        /// <param name="type">Type of message (enum)</param>
        /// <param name="data">Buffer</param>
        /// <param name="clientId">Default -1: Target Server</param>
        /// <remarks>
        ///     <paramref name="clientId"/> != -1: sending data to the connected client with that id,
        ///     otherwise sending data to Server
        /// </remarks>
        public abstract bool SentData(TransType type, byte[] data, int clientId = -1);

        /// <summary>
        /// Takes the same clientId default of -1 as SentData.
        /// </summary>
        public abstract bool SendOperation(Data data, int clientId = -1);

        public abstract bool PopBuffer(ref List<Data> buffer);

        public abstract int GetBufferCount();

        public abstract bool Update(bool waitReceives = true);

        /// <summary>
        /// Force stop all tasks and close binds
        /// </summary>
        public abstract void Stop();

        public abstract void FlushLog();

        /// <summary>
        /// Protected so only subclasses can create a transporter.
        /// </summary>
        protected Transporter() { }
    }

    public abstract class TransportTcp : Transporter
    {

        protected TransportTcp() { }
    }
}
