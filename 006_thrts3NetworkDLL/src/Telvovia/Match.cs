/*
 * Talks to a match server over HTTP for one process-wide match. It registers a hosted room,
 * reports in-room counts, sends keepalives and phase changes, sends bomb and map choices, closes
 * the match, and uploads error logs and replays. Each request is built the same way: a string of
 * fixed-width fields from Core's values and the call's arguments is passed to Core's
 * RsaEncrypt_b64. The result is then POSTed with WebClient to a script under baseUrl, using Basic
 * credentials from username and password. MatchID is the shared state: RegisterMatch sets it
 * through JoinMatch, most later payloads carry it, and Reset clears it. Network exceptions are
 * caught, so callers get an empty or null reply, or false, rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.Text.RegularExpressions;
using libNetTrans.ConnectLayer;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

namespace thrts3NetworkDLL.Telvovia
{
    /// <summary>
    /// A singleton: the private constructor and the static instance field mean every caller shares
    /// one MatchID, gameType, credential pair and UID set.
    /// </summary>
    public class Match
    {
        /// <summary>
        /// The numeric value goes into several payloads as hex with the format x1. AUTOMATCH_2V2 is
        /// 3 and is sent as "3". AUTOMATCH_TEST is 15 and is sent as "f", the largest value that
        /// still fits one digit.
        /// </summary>
        public enum GameType
        {
            /// <summary>
            /// Value 0; it is what a fresh singleton starts with and what Reset restores.
            /// </summary>
            IP_CONNECT,
            AUTOMATCH_TEAM,
            AUTOMATCH_1V1,
            AUTOMATCH_2V2,
            AUTOMATCH_3V3,
            AUTOMATCH_4V4,
            AUTOMATCH_TEST = 15
        }

        /// <summary>
        /// Computed once when the type is initialised, from Core.ServerUrl as it is at that moment.
        /// Every endpoint is this prefix plus a script name, and the same full URI is used both for
        /// the credential entry and for the upload.
        /// </summary>
        private static readonly string baseUrl = Core.ServerUrl + "match/";

        // ユーザ情報
        public string username { get; set; }

        /// <summary>
        /// Sent with username as Basic credentials on every request. It starts empty, and neither
        /// Reset nor any method here changes it.
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// Zero means no match; it is set by JoinMatch or through this public setter, and cleared
        /// by Reset. Most payloads carry it as eight lowercase hex digits, e.g. 1234 becomes
        /// "000004d2".
        /// </summary>
        public int MatchID { get; set; }

        /// <summary>
        /// Kept across requests and put into the register, in-room count and phase-change payloads.
        /// </summary>
        public GameType gameType { get; set; }

        /// <summary>
        /// Captured once when the singleton is built, so every request takes its nick, hash,
        /// version info and encryption from this same object.
        /// </summary>
        private readonly Core _core = Core.Instance;

        /// <summary>シングルトンインスタンス</summary>
        private static readonly Match instance = new Match();

        /// <summary>
        /// UIDs given to AddPlayer. Being a HashSet, adding the same UID twice keeps a single copy.
        /// </summary>
        private readonly HashSet<string> _playerUids = new HashSet<string>();

        private static Encoding utf8Encoding = Encoding.UTF8;

        private Match()
        {
            username = "anonymous";
            password = string.Empty;
            gameType = GameType.IP_CONNECT;
            // WebClient takes its proxy from WebRequest.DefaultWebProxy, so clearing it here makes
            // every request below connect directly instead of through a system proxy.
            System.Net.WebRequest.DefaultWebProxy = null;
        }

        public static Match Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Prepares for a new match by forgetting the UIDs, MatchID and game type, while keeping
        /// username and password.
        /// </summary>
        public void Reset()
        {
            _playerUids.Clear();
            MatchID = 0;
            gameType = GameType.IP_CONNECT;
        }

        public int GetPlayerUidCount()
        {
            // Counts only non-empty UIDs, so an empty string added through AddPlayer stays in the
            // set but is not counted.
            return _playerUids.Where(a => a.Length > 0).Count();
        }

        /// <summary>
        /// Returns the server's reply text unchanged. It returns null when Core reports no
        /// connection or when the request throws.
        /// </summary>
        public string RequestAlternativeHost()
        {
            if (!_core.IsConnectSuccessed()) {
                return null;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            // The header is GetRand_b64(33), the nick packed with width argument 32, the hash,
            // then the version info. Match-related calls put MatchID right after the first part.
            // Fields follow one another with no separator, so changing a width or the order moves
            // every later field.
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            string post = string.Empty;
            try {
                // If encryption throws, post stays empty and the request is still sent with an
                // empty body; the same holds in every method below.
                post = _core.RsaEncrypt_b64(Encoding.UTF8.GetBytes(code));
            } catch {
            }

            // 暗号化(RSA 2048)
            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    // Loadbalancerのため、start_exchangerは認証必須にする
                    CredentialCache cc = new CredentialCache();
                    // The credential is registered for this exact URI under the Basic scheme, and
                    // the same string is uploaded to below, so the two must stay identical.
                    cc.Add(new Uri(baseUrl + "start_exchanger.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/startExchanger");
                    // UploadData without a method argument sends a POST; the body is the UTF-8
                    // bytes of the Base64 text.
                    byte[] response = cli.UploadData(baseUrl + "start_exchanger.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                } catch (Exception ex) {
                    // Null, unlike the empty string the other methods return, marks a request that
                    // threw.
                    strRst = null;
                }

                return strRst;
            }
        }

        /// <summary>
        /// Reads the whole file and uploads it under the name MatchID_filename, with MatchID in
        /// decimal: match 42 and C:\logs\err.txt give "42_err.txt". Any exception on the way, such
        /// as a missing file, gives false.
        /// </summary>
        public bool uploadErr(string path)
        {
            if (!_core.IsConnectSuccessed()) {
                return false;
            }

            bool res = false;
            try {
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                var data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                res = uploadErr(MatchID + "_" + Path.GetFileName(path), data);
            } catch (Exception e) {

            }
            return res;
        }

        /// <summary>
        /// Returns false without a request when not connected or when data is null. Otherwise it
        /// returns true once the upload has been attempted, whatever the server answers.
        /// </summary>
        public bool uploadErr(string errName, byte[] data)
        {
            if (!_core.IsConnectSuccessed()) {
                return false;
            }

            if (data == null) {
                return false;
            }

            string code = _core.GetRand_b64(33);
            // Uploads made before a match is joined carry "00000000" here.
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();
            // The upload name is packed with width argument 99, after the common header.
            code += Core.packString_D2(errName, 99);
            // The hash of data goes inside the encrypted block, while data itself is appended
            // after the bar as plain Base64.
            code += _core.ComputeHash_b64(data);

            string post = string.Empty;
            try {
                var enc = _core.RsaEncrypt_b64(Encoding.UTF8.GetBytes(code));
                // The body is the encrypted header, a "|", then the Base64 of data; only the
                // header goes through RsaEncrypt_b64.
                post = enc + "|" + Convert.ToBase64String(data);
            } catch {
            }

            // 暗号化(RSA 2048)
            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "upload_err.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/uploadErr");
                    byte[] response = cli.UploadData(baseUrl + "upload_err.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                } catch (Exception) {
                }
            }

            return true;
        }


        /// <summary>
        /// Same layout as the error upload without the name and hash fields: the encrypted header
        /// with MatchID, then "|" and the Base64 replay. Returns true after the attempt, whatever
        /// the reply.
        /// </summary>
        public bool UploadReplay(byte[] data)
        {
            if (!_core.IsConnectSuccessed())
            {
                return false;
            }

            if (data == null)
            {
                return false;
            }

            string code = _core.GetRand_b64(33);
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            string post = string.Empty;
            try
            {
                var enc = _core.RsaEncrypt_b64(Encoding.UTF8.GetBytes(code));
                post = enc + "|" + Convert.ToBase64String(data);
            }
            catch
            {
            }

            // 暗号化(RSA 2048)
            using (var cli = new WebClient())
            {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "upload_replay.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/uploadReplay");
                    byte[] response = cli.UploadData(baseUrl + "upload_replay.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch (Exception ex) {
                }
            }

            return true;
        }

        /// <summary>
        /// Lounge listing. It sends no MatchID and makes no connection check, and returns the reply
        /// text, or an empty string if the request throws.
        /// </summary>
        public string GetLoungeXml()
        {
            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            string post = string.Empty;
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "fetch_lounges.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/fetchLounges");
                    byte[] response = cli.UploadData(baseUrl + "fetch_lounges.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// Asks the server about a port, with no connection check first. Returns true only when the
        /// reply contains "Success" or "success" anywhere, e.g. "port 8080 success". Any other
        /// reply, or a failed request, gives false.
        /// </summary>
        public bool CheckReachable(int port)
        {
            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();
            // Decimal, zero-padded to five digits: port 8080 is sent as "08080". Every port from 0
            // to 65535 fits.
            code += port.ToString("D5");

            string post = string.Empty;
            {
                bool blnRst = false;
                try {
                    byte[] byteData = Encoding.UTF8.GetBytes(code);
                    post = _core.RsaEncrypt_b64(byteData);
                }
                catch {
                }

                // 暗号化(RSA 2048)
                using (var cli = new WebClient()) {
                    string strRst = string.Empty;
                    try {
                        CredentialCache cc = new CredentialCache();
                        cc.Add(new Uri(baseUrl + "check_reachable.php"),
                            "Basic", new NetworkCredential(username, password));
                        cli.Credentials = cc;
                        cli.Headers.Add("user-agent", "DalteNiaMyUseragent/checkReachable");
                        byte[] response = cli.UploadData(baseUrl + "check_reachable.php", Encoding.UTF8.GetBytes(post));
                        strRst = Encoding.UTF8.GetString(response);
                        blnRst = Regex.Match(strRst, "(S|s)uccess").Success;
                    } catch {
                    }
                    return blnRst;
                }
            }
        }

        /// <summary>
        /// Registers the hosted room and, on a numeric reply, adopts that number as the current
        /// match through JoinMatch. Returns false when not connected, when the request fails, on a
        /// non-numeric reply, on a reply of 0, or when the reply equals the current MatchID.
        /// </summary>
        public bool RegisterMatch(int port, int key, string roomName, string mission, string pass = null, int observerMax=0, bool isCoopMode=false, bool isForBeginner=false)
        {
            if (!_core.IsConnectSuccessed()) {
                return false;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            // val1
            string lanIps = string.Empty;
            foreach (var val in Thrts3Networking.Instance.GetLocalIPv4()) {
                if (val.Length > 0) {
                    lanIps += val + ",";
                }
            }
            // Packed with width argument 99. After it come: the port as five digits; key as eight
            // hex digits (255 gives "000000ff"); the room name, or "testRoom"; a "***" marker only
            // if a password was given, never the password itself; the mission, or "testMission";
            // observerMax as at least two digits (3 gives "03"); then one 0 or 1 character each
            // for coop and beginner.
            code += Core.packString_D2(lanIps, 99);

            // val2
            code += port.ToString("D5");

            // key
            code += key.ToString("x8");

            // ルーム名
            code += Core.packString_D2(string.IsNullOrEmpty(roomName)?"testRoom":roomName, 99);

            // パスワード有無
            code += Core.packString_D2(string.IsNullOrEmpty(pass) ? string.Empty : "***", 99);

            // ミッションパス
            code += Core.packString_D2(string.IsNullOrEmpty(mission)?"testMission":mission, 99);

            // 観戦者数
            code += observerMax.ToString("D2");

            // 協力モード
            code += isCoopMode ? "1" : "0";

            // 初心者向け
            code += isForBeginner ? "1" : "0";

            // Core.GetUinxTime of the current UTC time. The format x16 gives exactly sixteen hex
            // digits for any long, so this field never changes width.
            long tim = Core.GetUinxTime(DateTime.UtcNow);
            code += tim.ToString("x16");

            // gameType
            int tp = (int)this.gameType;
            // x1 is a minimum width, and every GameType value (0 to 5, and 15) fits one digit.
            code += tp.ToString("x1");

            string post = string.Empty;
            {

                // 暗号化(RSA 2048)
                try {
                    byte[] byteData = Encoding.UTF8.GetBytes(code);
                    post = _core.RsaEncrypt_b64(byteData);
                } catch {
                }

                using (var cli = new WebClient()) {
                    string strRst = string.Empty;
                    bool blnRst = false;
                    try {
                        CredentialCache cc = new CredentialCache();
                        cc.Add(new Uri(baseUrl + "submit_match.php"),
                            "Basic", new NetworkCredential(username, password));
                        cli.Credentials = cc;
                        cli.Headers.Add("user-agent", "DalteNiaMyUseragent/submitMatch");
                        byte[] response = cli.UploadData(baseUrl + "submit_match.php", Encoding.UTF8.GetBytes(post));
                        strRst = Encoding.UTF8.GetString(response);
                        // Only an all-digit reply is treated as a match ID. $ also matches before
                        // a final newline, so "57\n" passes, and Int32.Parse accepts that trailing
                        // whitespace. A number too large for an int makes Parse throw, and the
                        // catch turns that into false.
                        if (Regex.Match(strRst, "^[0-9]+$").Length > 0)
                        {
                            // MatchIDの取得
                            int newMatchID = Int32.Parse(Regex.Replace(strRst, "[0-9]+", "$&"));
                            // A different ID replaces MatchID and opens that match's input dump
                            // through JoinMatch, which rejects 0. Getting back the current ID
                            // changes nothing and returns false.
                            if (newMatchID != MatchID) {
                                blnRst = JoinMatch(newMatchID);
                            }
                        }
                    }
                    catch {
                    }
                    return blnRst;
                }
            }
        }

        /// <summary>
        /// Reports how many players and observers are in the room and returns the reply text, which
        /// is empty if the request throws.
        /// </summary>
        public string SetInroomPlayerCount(int players, int observers=0)
        {
            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            // val1
            code += players.ToString("x1");

            // val2
            code += observers.ToString("x1");

            // Before the time, players and observers are written as hex of at least one digit, so
            // 12 gives "c". A count of 16 or more takes two digits and pushes the time and game
            // type one character along.
            long tim = Core.GetUinxTime(DateTime.UtcNow);
            code += tim.ToString("x16");

            // gameType
            int tp = (int)this.gameType;
            code += tp.ToString("x1");
                
            string post = string.Empty;
            {

                // 暗号化(RSA 2048)
                try {
                    byte[] byteData = Encoding.UTF8.GetBytes(code);
                    post = _core.RsaEncrypt_b64(byteData);
                } catch {
                }

                using (var cli = new WebClient()) {
                    string strRst = string.Empty;
                    try {
                        CredentialCache cc = new CredentialCache();
                        cc.Add(new Uri(baseUrl + "set_inroom_count.php"),
                            "Basic", new NetworkCredential(username, password));
                        cli.Credentials = cc;
                        cli.Headers.Add("user-agent", "DalteNiaMyUseragent/inroomCount");
                        byte[] response = cli.UploadData(baseUrl + "set_inroom_count.php", Encoding.UTF8.GetBytes(post));
                        strRst = Encoding.UTF8.GetString(response);
                    }
                    catch {
                    }

                    return strRst;
                }
            }
        }

        /// <summary>
        /// Refreshes the current match with MatchID and the time. Unlike the phase-change requests,
        /// it sends no game type.
        /// </summary>
        public string Keepalive()
        {
            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            long tim = Core.GetUinxTime(DateTime.UtcNow);
            code += tim.ToString("x16");

            // 暗号化(RSA 2048)
            string post = string.Empty;
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }


            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "keepalive_match.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/keepaliveMatch");
                    byte[] response = cli.UploadData(baseUrl + "keepalive_match.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }
                return strRst;
            }
        }

         /// <summary>
         /// The payload is the header, MatchID, the time and the game type, identical to
         /// TransWait's; only the script name and the user-agent suffix differ.
         /// </summary>
         public string TransSelect(object arg = null)
        {
            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            long tim = Core.GetUinxTime(DateTime.UtcNow);
            code += tim.ToString("x16");

            // gameType
            int tp = (int)this.gameType;
            code += tp.ToString("x1");
                
            // 暗号化(RSA 2048)
            string post = string.Empty;
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "go_select.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/transSelect");
                    byte[] response = cli.UploadData(baseUrl + "go_select.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// Built exactly like TransSelect's request, but posted to go_wait.php.
        /// </summary>
        public string TransWait(object arg = null)
        {
            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += MatchID.ToString("x8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            long tim = Core.GetUinxTime(DateTime.UtcNow);
            code += tim.ToString("x16");

            // gameType
            int tp = (int)this.gameType;
            code += tp.ToString("x1");
                
            // 暗号化(RSA 2048)
            string post = string.Empty;
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "go_wait.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/transWait");
                    byte[] response = cli.UploadData(baseUrl + "go_wait.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// MatchID is checked before connectivity, so with no match the error returns without any
        /// Core call. MatchID stays set afterwards; only Reset or JoinMatch changes it.
        /// </summary>
        public string CloseMatch()
        {
            if (MatchID == 0) {
                return "ERROR: Match not registered.";
            }

            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            // Uppercase X8 here, so 1234 is sent as "000004D2", whereas the other requests send
            // lowercase.
            code += MatchID.ToString("X8");
            code += Core.packString_D2(_core.GetNick(), 32);
            code += _core.GetHash_b64();
            code += Core.Instance.GetPackedVersionInfo();

            // 暗号化(RSA 2048)
            string post = string.Empty;
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "remove_match.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/removeMatch");
                    byte[] response = cli.UploadData(baseUrl + "remove_match.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// Only positive IDs are accepted. The ID becomes MatchID, and Thrts3Networking.InitLogFile
        /// opens the input dump for it, swallowing any exception that arises.
        /// </summary>
        public bool JoinMatch(int matchID)
        {
            if (matchID < 1) {
                return false;
            }
            MatchID = matchID;
            Thrts3Networking.Instance.InitLogFile(MatchID);
            return true;
        }

        /// <summary>
        /// Sends each player's bombs as a header block and a player block, each encrypted
        /// separately and joined by "|". A null dictionary throws ArgumentException. A null tuple,
        /// bomb array or bomb name returns an error string, and nothing is sent.
        /// </summary>
        public string SetBombs(Dictionary<int, Tuple<int, string[]>> playerBombs)
        {
            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }


            // 乱数文字列(S)
            string playerMsg = string.Empty;

            string headerCode = _core.GetRand_b64(33);
            headerCode += MatchID.ToString("x8");
            headerCode += Core.packString_D2(_core.GetNick(), 32);
            headerCode += _core.GetHash_b64();
            headerCode += Core.Instance.GetPackedVersionInfo();

            // PlayerNumber
            if (playerBombs != null) {
                // The entry count is written as at least two decimal digits: 3 players give "03".
                headerCode += playerBombs.Count().ToString("D2");
                int playerCnt = 1;
                // Entries are taken in ascending key order, so the renumbering below follows the
                // keys, not the order of insertion.
                foreach (var hash in playerBombs.OrderBy(a => a.Key)) 
                {
                    if (hash.Value == null || hash.Value.Item2 == null){
                        return "ERROR : bombs is null";
                    }

                    // Team Number
                    int playerId = hash.Value.Item1;
                    // IDs below 1000000 are replaced by 1, 2, 3… in key order, and larger ones
                    // pass through unchanged. The counter advances only on replacement. For
                    // example, keys 2 and 5 holding 7 and 2000000 send "00000001", then
                    // "001e8480".
                    if (playerId < 1000000) {
                        playerId = playerCnt++;
                    }
                    playerMsg += playerId.ToString("x8");
                    foreach (var bombType in hash.Value.Item2)
                    {
                        if (bombType == null){
                            return "ERROR : bomb is null";
                        }
                        // Each bomb name is packed with width argument 99 directly after its
                        // owner's ID; the number of bombs per player is not written.
                        playerMsg += Core.packString_D2(bombType, 99);
                    }
                }
            }
            else {
                throw new ArgumentException();
            }

            // The time is appended to the header after the entry count, not to the player block.
            long tim = Core.GetUinxTime(DateTime.UtcNow);
            headerCode += tim.ToString("x16");

            // 暗号化(RSA 2048)
            string post = string.Empty;
            try {
                byte[] headerCodeBytes = Encoding.UTF8.GetBytes(headerCode);
                byte[] playerMsgBytes = Encoding.UTF8.GetBytes(playerMsg);
                post = _core.RsaEncrypt_b64(headerCodeBytes);
                post += "|" + _core.RsaEncrypt_b64(playerMsgBytes);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "set_bombs.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/setBombs");
                    byte[] response = cli.UploadData(baseUrl + "set_bombs.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// A null kind or name is rejected before the connection check. The field order differs
        /// from the other requests: the hash comes before the nick, then the version info, then
        /// MatchID, then kind and name with width 99.
        /// </summary>
        public string SetMap(string kind, string name)
        {
            if (kind == null || name == null) {
                return "ERROR : argument is null";
            }

            if (!_core.IsConnectSuccessed()) {
                return "ERROR: connect failed." + Environment.NewLine;
            }

            // 乱数文字列(S)
            string code = _core.GetRand_b64(33);
            code += _core.GetHash_b64();
            code += Core.packString_D2(_core.GetNick(), 32);
            code += Core.Instance.GetPackedVersionInfo();
            code += MatchID.ToString("x8");
            code += Core.packString_D2(kind, 99);
            code += Core.packString_D2(name, 99);

            string post = string.Empty;
            // 暗号化(RSA 2048)
            try {
                byte[] byteData = Encoding.UTF8.GetBytes(code);
                post = _core.RsaEncrypt_b64(byteData);
            } catch {
            }

            using (var cli = new WebClient()) {
                string strRst = string.Empty;
                try {
                    CredentialCache cc = new CredentialCache();
                    cc.Add(new Uri(baseUrl + "set_map.php"),
                        "Basic", new NetworkCredential(username, password));
                    cli.Credentials = cc;
                    cli.Headers.Add("user-agent", "DalteNiaMyUseragent/setMap");
                    byte[] response = cli.UploadData(baseUrl + "set_map.php", Encoding.UTF8.GetBytes(post));
                    strRst = Encoding.UTF8.GetString(response);
                }
                catch {
                }

                return strRst;
            }
        }

        /// <summary>
        /// UIDの管理リストをクリアする
        /// </summary>
        /// <returns>成功時 真</returns>
        public bool ClearUids()
        {
            // Unlike Reset, this leaves MatchID and gameType untouched.
            _playerUids.Clear();
            return true;
        }

        /// <summary>
        /// UIDの実体を生成する
        /// </summary>
        /// <param name="nick"></param>
        /// <param name="hash"></param>
        /// <param name="civ"></param>
        /// <param name="team"></param>
        /// <returns></returns>
        public string ComputeUid(string nick, string hash, string civ, int team)
        {
            // Only builds and returns the encrypted UID; nothing is sent. Exceptions from
            // RsaEncrypt_b64 are not caught here.
            string concatUid = _core.GetRand_b64(33);
            // The nick is preceded by its UTF-8 byte count in at least two digits. "Alice" gives
            // "05Alice", and seven three-byte characters give "21" plus the text; 100 bytes or
            // more take three digits. A null nick throws from GetBytes.
            concatUid += Encoding.UTF8.GetBytes(nick).Length.ToString("D2") + nick;
            concatUid += hash;
            // At least one digit: team 3 gives "3", while 12 gives "12" and shifts the civ field
            // by one.
            concatUid += team.ToString("D1");
            // The civ is length-prefixed the same way as the nick; a null civ throws.
            concatUid += Encoding.UTF8.GetBytes(civ).Length.ToString("D2") + civ;

            string ret = _core.RsaEncrypt_b64(Encoding.UTF8.GetBytes(concatUid));
            return ret;
        }

        /// <summary>
        /// Same layout as the four-argument overload, but with a fixed nick and hash in place of
        /// the caller's.
        /// </summary>
        public string ComputeUid(string civ, int team)
        {
            string nick = "名無しの飲兵衛";
            string hash = "AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA=";

            string concatUid = _core.GetRand_b64(33);
            concatUid += Encoding.UTF8.GetBytes(nick).Length.ToString("D2") + nick;
            concatUid += hash;
            concatUid += team.ToString("D1");
            concatUid += Encoding.UTF8.GetBytes(civ).Length.ToString("D2") + civ;

            string ret = _core.RsaEncrypt_b64(Encoding.UTF8.GetBytes(concatUid));
            return ret;
        }
        /// <summary>
        /// プレイヤーUIDを追加する
        /// </summary>
        /// <param name="uid"></param>
        public void AddPlayer(string uid)
        {
            _playerUids.Add(uid);
        }
    }
}
