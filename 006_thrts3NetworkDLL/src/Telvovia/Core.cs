using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace thrts3NetworkDLL.Telvovia
{
    /// <summary>
    /// Client side of the sign-in, serial and lobby service: version, serial, nick, the strings
    /// every request packs, RSA encryption of request bodies, and the outcome of the last
    /// request. The server is reached at the setting ServerUrl; its public key is read from the
    /// file the setting ServerPublicKeyFile names. Nothing here throws to the caller except
    /// RsaEncrypt_b64, whose callers send an empty body instead.
    /// </summary>
    public class Core
    {
        public enum ServerState
        {
            NOTHING,
            SUCCESS,
            FAILURE,
            ERROR
        }

        /// <summary>Base address of the server, e.g. http://127.0.0.1:48080/php/ (ends with /); empty when not set.</summary>
        public static readonly string ServerUrl = ConfigurationManager.AppSettings["ServerUrl"] ?? string.Empty;

        private static readonly Core instance = new Core();

        private int _version;
        private string _versionTag = string.Empty;
        private bool _connectSuccessed;
        private readonly RNGCryptoServiceProvider _rng = new RNGCryptoServiceProvider();

        internal string Serial { get; set; }

        internal string Nick { get; set; }

        /// <summary>結果: 最後の認証</summary>
        public ServerState state { get; internal set; }

        private Core()
        {
            Serial = string.Empty;
            Nick = string.Empty;
            state = ServerState.NOTHING;
        }

        public static Core Instance
        {
            get { return instance; }
        }

        public void SetVersion(int version, string tag)
        {
            _version = version;
            _versionTag = tag ?? string.Empty;
        }

        public bool HasSerial()
        {
            return !string.IsNullOrEmpty(Serial);
        }

        /// <summary>The last request got an answer from the server (any HTTP status).</summary>
        public bool IsConnectSuccessed()
        {
            return _connectSuccessed;
        }

        public bool WriteSeraialFile(string path)
        {
            if (!HasSerial()) {
                return false;
            }
            try {
                new XElement("serial", new XElement("id", Serial), new XElement("nick", Nick)).Save(path);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>Loads the cached serial; a missing or broken file leaves none.</summary>
        public bool ReadSerialFile(string path)
        {
            Serial = string.Empty;
            Nick = string.Empty;
            try {
                var root = XElement.Load(path);
                Serial = ((string)root.Element("id") ?? string.Empty).Trim();
                Nick = (string)root.Element("nick") ?? string.Empty;
            } catch {
                Serial = string.Empty;
            }
            return HasSerial();
        }

        public string GetNick()
        {
            return Nick;
        }

        /// <summary>base64 of the SHA-256 of the serial (44 characters).</summary>
        public string GetHash_b64()
        {
            return ComputeHash_b64(Encoding.UTF8.GetBytes(Serial));
        }

        public string ComputeHash_b64(byte[] data)
        {
            using (var sha = SHA256.Create()) {
                return Convert.ToBase64String(sha.ComputeHash(data));
            }
        }

        public string GetRand_b64(int bytes)
        {
            var buf = new byte[bytes];
            _rng.GetBytes(buf);
            return Convert.ToBase64String(buf);
        }

        /// <summary>Version as 8 hex digits, then the tag packed D2.</summary>
        public string GetPackedVersionInfo()
        {
            return _version.ToString("x8") + packString_D2(_versionTag, 32);
        }

        /// <summary>
        /// The UTF-8 byte length in 2 digits, then the text, cut to at most max bytes (and 99).
        /// </summary>
        public static string packString_D2(string s, int max)
        {
            s = s ?? string.Empty;
            max = Math.Min(max, 99);
            while (Encoding.UTF8.GetByteCount(s) > max) {
                s = s.Substring(0, s.Length - 1);
            }
            return Encoding.UTF8.GetByteCount(s).ToString("D2") + s;
        }

        /// <summary>
        /// RSA (OAEP) with the server's public key, block by block (KeySize/8 - 42 bytes each),
        /// the cipher blocks joined and base64 encoded. Throws when the key cannot be read.
        /// </summary>
        public string RsaEncrypt_b64(byte[] data)
        {
            var keyFile = ConfigurationManager.AppSettings["ServerPublicKeyFile"];
            using (var rsa = new RSACryptoServiceProvider()) {
                rsa.FromXmlString(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, keyFile)));
                var block = rsa.KeySize / 8 - 42;
                var ret = new MemoryStream();
                for (var pos = 0; pos < data.Length; pos += block) {
                    var part = new byte[Math.Min(block, data.Length - pos)];
                    Array.Copy(data, pos, part, 0, part.Length);
                    var enc = rsa.Encrypt(part, true);
                    ret.Write(enc, 0, enc.Length);
                }
                return Convert.ToBase64String(ret.ToArray());
            }
        }

        public static long GetUinxTime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Posts the encrypted code to ServerUrl + path the way Match does. Returns the reply of a
        /// 2xx answer, else null; status is the answer's HTTP status, null when none came.
        /// </summary>
        internal string Post(string path, string op, string code, out HttpStatusCode? status)
        {
            status = null;
            string post = string.Empty;
            try {
                post = RsaEncrypt_b64(Encoding.UTF8.GetBytes(code));
            } catch {
            }

            using (var cli = new WebClient()) {
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(ServerUrl + path), "Basic", new NetworkCredential("anonymous", string.Empty));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/" + op);
                    byte[] response = cli.UploadData(ServerUrl + path, Encoding.UTF8.GetBytes(post));
                    status = HttpStatusCode.OK;
                    return Encoding.UTF8.GetString(response);
                } catch (WebException ex) {
                    var res = ex.Response as HttpWebResponse;
                    if (res != null) {
                        status = res.StatusCode;
                    }
                } catch {
                } finally {
                    _connectSuccessed = status != null;
                }
            }
            return null;
        }
    }
}
