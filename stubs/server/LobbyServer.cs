// Stand-in for the game's sign-in, serial and lobby server: the HTTP service that 006's
// Telvovia Core, Account and Match post to (the client's setting ServerUrl points at it).
// It listens on 127.0.0.1 only.
//  - Serial and sign-in requests, and every request other than the two below, are refused
//    (403 "REFUSED"), so the launcher's sign-in check stops with its refusal message.
//  - submit_match.php registers a room from the request and answers its new match id in decimal.
//  - fetch_lounges.php lists the registered rooms (for an hour each) as
//    <lounges><match id key><server/><version/><name/><category/><mode/><note/><locked/></match></lounges>.
// Both take only a body the client encrypted with this server's public key; an empty or
// unreadable body is refused. The RSA key pair is generated at each start, and its public half
// written to the file the setting PublicKeyFile names.
// Start: LobbyServer.exe [port] (settings Port, PublicKeyFile in LobbyServer.exe.config); it
// runs until it is killed.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace thrts3.Stubs.Server
{
    public class LobbyServer : IDisposable
    {
        class Room
        {
            public int Id, Key;
            public string Server, Version, Name, Category, Mode, Note;
            public bool Locked;
            public DateTime Registered;
        }

        static readonly TimeSpan RoomLifetime = TimeSpan.FromHours(1);

        readonly HttpListener _listener = new HttpListener();
        readonly RSACryptoServiceProvider _rsa = new RSACryptoServiceProvider(2048);
        readonly List<Room> _rooms = new List<Room>();
        int _lastId;

        public LobbyServer(int port, string publicKeyFile)
        {
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            File.WriteAllText(publicKeyFile, _rsa.ToXmlString(false));
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            _listener.Close();
            _rsa.Dispose();
        }

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // closed
            }
            var status = 403;
            var reply = "REFUSED";
            try
            {
                var body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                switch (Path.GetFileName(ctx.Request.Url.AbsolutePath))
                {
                    case "submit_match.php":
                        reply = Register(Decrypt(body), ctx.Request.RemoteEndPoint.Address).ToString();
                        status = 200;
                        break;
                    case "fetch_lounges.php":
                        Decrypt(body);
                        reply = Lounges().ToString();
                        status = 200;
                        break;
                }
            }
            catch (Exception)
            {
                status = 403;
                reply = "REFUSED";
            }
            try
            {
                var bytes = Encoding.UTF8.GetBytes(reply);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>base64 of RSA-OAEP blocks of KeySize/8 bytes each; throws on anything else.</summary>
        byte[] Decrypt(string body)
        {
            var data = Convert.FromBase64String(body);
            var block = _rsa.KeySize / 8;
            if (data.Length == 0 || data.Length % block != 0)
            {
                throw new InvalidDataException();
            }
            var ret = new List<byte>();
            for (var pos = 0; pos < data.Length; pos += block)
            {
                ret.AddRange(_rsa.Decrypt(data.Skip(pos).Take(block).ToArray(), true));
            }
            return ret.ToArray();
        }

        /// <summary>Reads the fields of a request: fixed-width text, or a 2-digit UTF-8 byte count then the text.</summary>
        class Fields
        {
            readonly byte[] _data;
            int _pos;
            public Fields(byte[] data) { _data = data; }
            public string Take(int bytes)
            {
                if (bytes < 0 || _pos + bytes > _data.Length) throw new InvalidDataException();
                var s = Encoding.UTF8.GetString(_data, _pos, bytes);
                _pos += bytes;
                return s;
            }
            public string D2() { return Take(int.Parse(Take(2))); }
        }

        /// <summary>
        /// rand(44) nick(D2) hash(44) version(x8, tag D2) lanIps(D2, "a,b,") port(D5) key(x8)
        /// room(D2) password("***" or "", D2) mission(D2) observers(2) coop(1) beginner(1)
        /// time(x16) gameType(x1). Returns the new match id.
        /// </summary>
        int Register(byte[] code, IPAddress from)
        {
            var f = new Fields(code);
            f.Take(44);
            f.D2();
            f.Take(44);
            f.Take(8);
            var room = new Room { Version = f.D2() };
            var lanIps = f.D2();
            var port = int.Parse(f.Take(5));
            room.Key = Convert.ToInt32(f.Take(8), 16);
            room.Name = f.D2();
            room.Locked = f.D2() == "***";
            room.Category = f.D2();
            var observers = int.Parse(f.Take(2));
            room.Mode = f.Take(1) == "1" ? "coop" : "versus";
            room.Note = (f.Take(1) == "1" ? "beginners, " : "") + observers + " observers";
            room.Server = string.Join(",", new[] { from.ToString() }.Concat(lanIps.Split(','))
                .Where(a => a.Length > 0).Distinct().Select(a => a + ":" + port));
            room.Registered = DateTime.UtcNow;
            lock (_rooms)
            {
                room.Id = ++_lastId;
                _rooms.Add(room);
            }
            return room.Id;
        }

        XElement Lounges()
        {
            lock (_rooms)
            {
                _rooms.RemoveAll(r => DateTime.UtcNow - r.Registered > RoomLifetime);
                return new XElement("lounges", _rooms.Select(r => new XElement("match",
                    new XAttribute("id", r.Id), new XAttribute("key", r.Key),
                    new XElement("server", r.Server), new XElement("version", r.Version),
                    new XElement("name", r.Name), new XElement("category", r.Category),
                    new XElement("mode", r.Mode), new XElement("note", r.Note),
                    new XElement("locked", r.Locked ? "true" : "false"))));
            }
        }

        static void Main(string[] args)
        {
            var port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"]);
            var keyFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["PublicKeyFile"]);
            using (var server = new LobbyServer(port, keyFile))
            {
                server.Start();
                Console.WriteLine("Sign-in and lobby stand-in on http://127.0.0.1:{0}/ (public key: {1})", port, keyFile);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
