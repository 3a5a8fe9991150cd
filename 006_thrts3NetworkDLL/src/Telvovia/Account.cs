using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace thrts3NetworkDLL.Telvovia
{
    /// <summary>
    /// Serial and sign-in requests to the server (ServerUrl + account/). Only the server's answer
    /// grants anything; every failure ends as false or null, with Core's state and
    /// IsConnectSuccessed telling why.
    /// </summary>
    public class Account
    {
        private readonly Core _core = Core.Instance;

        /// <summary>シングルトンインスタンス</summary>
        private static readonly Account instance = new Account();

        private Account()
        {
        }

        public static Account Instance
        {
            get { return instance; }
        }

        /// <summary>Asks the server for a new serial; a 2xx answer's text is the serial.</summary>
        public bool RequestNewSerial(object arg)
        {
            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetPackedVersionInfo();
            code += Core.GetUinxTime(DateTime.UtcNow).ToString("x16");

            HttpStatusCode? status;
            string res = _core.Post("account/request_serial.php", "requestSerial", code, out status);
            string serial = (res ?? string.Empty).Trim();
            if (serial.Length > 0 && serial.Length <= 99) {
                _core.Serial = serial;
            }
            return _core.HasSerial();
        }

        /// <summary>
        /// Signs in with the loaded serial. On false, state is FAILURE when the server refused
        /// the serial (403), ERROR when no answer came, NOTHING otherwise (no serial, other
        /// answers).
        /// </summary>
        public bool AuthAccount(string arg)
        {
            if (!_core.HasSerial()) {
                _core.state = Core.ServerState.NOTHING;
                return false;
            }

            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.Serial, 99);
            code += _core.GetHash_b64();
            code += _core.GetPackedVersionInfo();
            code += Core.packString_D2(arg, 32);
            code += Core.GetUinxTime(DateTime.UtcNow).ToString("x16");

            HttpStatusCode? status;
            string res = _core.Post("account/auth_account.php", "authAccount", code, out status);
            if (status == null) {
                _core.state = Core.ServerState.ERROR;
            } else if (res != null && Regex.Match(res, "^(S|s)uccess").Success) {
                _core.state = Core.ServerState.SUCCESS;
            } else if (status == HttpStatusCode.Forbidden) {
                _core.state = Core.ServerState.FAILURE;
            } else {
                _core.state = Core.ServerState.NOTHING;
            }
            return _core.state == Core.ServerState.SUCCESS;
        }

        /// <summary>The account information the server sends as XML; null when none came.</summary>
        public XElement GetAccountInfo()
        {
            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.Serial, 99);
            code += _core.GetHash_b64();
            code += _core.GetPackedVersionInfo();
            code += Core.GetUinxTime(DateTime.UtcNow).ToString("x16");

            HttpStatusCode? status;
            string res = _core.Post("account/account_info.php", "accountInfo", code, out status);
            if (string.IsNullOrEmpty(res)) {
                return null;
            }
            try {
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(new StringReader(res), settings)) {
                    return XElement.Load(reader);
                }
            } catch {
                return null;
            }
        }
    }
}
