/*
 * Carries Connector messages over the shared Thrts3Networking instance. Start configures and
 * starts that instance, then polls until it reports a connection; CreatHost and ConnectToHost
 * differ only in whether a host name is passed. SendData packs each message into one reused
 * InputParameter and sends it. ReceiveData turns each input of the received parameter into a
 * Player. Terminate stops the instance.
 */
using System.Threading;
using thrts3NetworkDLL;
using thrts3NetworkDLL.Network;

namespace thrts3.Network
{
    public class ConnectorForOnline : Connector
    {
        private readonly InputParameter _sendParameter;
        private readonly bool _isLogging;
        private readonly bool _isLoggingReceiveWait;
        private readonly int _delay = 3;
        private readonly int _maxClients = 10;

        public ConnectorForOnline(int maxClients = 10, int delay = 3, bool isLogging = false, bool isLoggingReceiveWait = false)
        {
            _sendParameter = new InputParameter();
            _sendParameter.Clear(-1);
            _delay = delay;
            _maxClients = maxClients;
            _isLogging = isLogging;
            _isLoggingReceiveWait = isLoggingReceiveWait;
        }

        public bool Start(int port, string host = null, int? connectKey = null, byte[] pass = null)
        {
            // The instance is shared, so every Start resets it and applies this connector's
            // settings before starting it.
            Thrts3Networking.Instance.Reset(true);
            Thrts3Networking.Instance.Delay = _delay;
            Thrts3Networking.Instance.MaxClient = _maxClients;
            Thrts3Networking.Instance.LogGamenetwork = _isLogging;
            Thrts3Networking.Instance.LogReceiveWait = _isLoggingReceiveWait;

            // The connect key and auth key change only when given, so null arguments keep whatever
            // values the instance holds after Reset.
            if (connectKey.HasValue)
            {
                Thrts3Networking.Instance.ConnectKey = connectKey.Value;
            }

            if (pass != null)
            {
                Thrts3Networking.Instance.SetAuthKey(pass);
            }

            bool connected = false;
            if (Thrts3Networking.Instance.Start(port, host, false))
            {
                // Polls IsConnected up to 10000 times with 1 ms sleeps, blocking the caller for
                // roughly ten seconds or more before returning false.
                for (int i = 0; i < 10000; i++)
                {
                    if (Thrts3Networking.Instance.IsConnected)
                    {
                        connected = true;
                        break;
                    }
                    Thread.Sleep(1);
                }
            }

            return connected;
        }

        public bool CreatHost(int port, int? connectKey = null, byte[] pass = null)
        {
            return Start(port, null, connectKey, pass);
        }

        public bool ConnectToHost(int port, string host, int? connectKey = null, byte[] authKey = null)
        {
            return Start(port, host, connectKey, authKey);
        }

        public override void Terminate()
        {
            Thrts3Networking.Instance.Stop();
            base.Terminate();
        }

        protected override bool SendData(int frame, byte[] data, int size)
        {
            bool ret = true;

            if (data == null)
            {
                data = new byte[0];
            }

            // Clearing first leaves only this message in the parameter. Each step runs only if the
            // previous one succeeded, and any failure makes the Connector phase return
            // Disconnected.
            _sendParameter.Clear(-1);
            ret = ret && _sendParameter.AppendInputByData(data, size);
            ret = ret && Thrts3Networking.Instance.AddSendParam(_sendParameter);
            ret = ret && Thrts3Networking.Instance.Send(true);

            return ret;
        }

        protected override bool ReceiveData(ref Player[] players)
        {
            // A failed Recv counts as a quiet round: one empty player is returned with true, so
            // the phase still reports Succeed. Only a successful Recv with no parameter returns
            // false.
            if (Thrts3Networking.Instance.Recv(true, true))
            {
                InputParameter param = Thrts3Networking.Instance.GetReceivedParam();
                if (param == null)
                {
                    return false;
                }

                players = new Player[param.Inputs.Count];
                for (int i = 0; i < players.Length; i++)
                {
                    players[i] = new Player();
                    // Null input data becomes an empty array, which Connector skips as no message.
                    players[i].Data = param.Inputs[i].InputData ?? new byte[0];
                    players[i].State = PlayerState.Normal;
                }
            }
            else
            {
                players = new Player[1];
                players[0] = new Player();
                players[0].Data = new byte[0];
                players[0].State = PlayerState.Normal;
            }

            return true;
        }
    }
}
