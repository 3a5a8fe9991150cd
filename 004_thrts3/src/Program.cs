/*
 * Starts the game client: it checks the runtime, gets or loads a serial through the network
 * library, authenticates the account and fetches its info, and only then drains the QueueActions
 * queue of startup actions. Any failed check shows a message box and returns from Main, so nothing
 * in the queue runs. Without a debugger attached, the queue runs inside ExecWithShowingError,
 * which writes a timestamped error log for thrown or unhandled exceptions. The Run* methods other
 * than RunTitle each build an InitializationParameter, render settings from Settings and a
 * connector, then hand them to thrts3.Main.Run, and a false result is reported as missing DirectX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.ExceptionServices;

using thrts3.Network;
using thrts3.Renderer;

//ネットイントレーニング用
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace thrts3
{
    class Program
    {
		/// <summary>
		/// Check45 sets this to the managed thread id of the thread that calls it, which is the
		/// startup thread when called from Main.
		/// </summary>
		internal static int ThreadID = 0;
		/// <summary>
		/// Stays empty until the first error is handled. Each handler builds a timestamped name
		/// only while it is empty, so later errors in the same run reuse the first file name.
		/// </summary>
		static string errorLogPath = string.Empty;

        /// <summary>
        /// Exec runs these startup actions in order. The setter is private but the queue itself is
        /// public, so callers can enqueue further actions.
        /// </summary>
        public static System.Collections.Generic.Queue<System.Action> QueueActions { get; private set; }

        static Program()
        {
            QueueActions = new System.Collections.Generic.Queue<System.Action>();
            // Seeded so that the first action Exec runs is the trial window, shown modally.
            QueueActions.Enqueue(ShowTrialWindow);
        }

		/// <summary>
		/// HandleProcessCorruptedStateExceptions lets catch blocks here see corrupted-state
		/// exceptions such as access violations, which .NET 4 otherwise does not deliver to them.
		/// STAThread is required for the WPF and Windows Forms message boxes and windows shown from
		/// this thread.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		[STAThread]
		[System.Security.Permissions.SecurityPermission(
		    System.Security.Permissions.SecurityAction.Demand, Flags = 
			System.Security.Permissions.SecurityPermissionFlag.ControlAppDomain)]
		static void Main(string[] args)
		{
			// Runs before any network call, so a missing runtime ends startup with only a message
			// box.
			if (!Check45())
			{
				System.Windows.MessageBox.Show(".net framework4.5がインストールされていません。\nマニュアルを確認し、インストールするようお願いします。");
				return;
			}

			// Sets the version on the Core singleton before any serial or account request is made.
			thrts3NetworkDLL.Telvovia.Core.Instance.SetVersion(9000, "v0");

			// A missing serial.xml leads to a request for a new serial from the server. If one is
			// obtained, it is saved to serial.xml, so later starts take the else branch and read
			// it instead.
			if(!System.IO.File.Exists("serial.xml"))
			{
				Console.WriteLine("「serial.xml」が見つかりません。");
			    thrts3NetworkDLL.Telvovia.Account.Instance.RequestNewSerial(null);

				if (!thrts3NetworkDLL.Telvovia.Core.Instance.HasSerial())
				{
					string message = string.Empty;
					// The message separates a server that was reached but gave no serial from a
					// server that could not be reached at all.
					if (thrts3NetworkDLL.Telvovia.Core.Instance.IsConnectSuccessed())
					{
						message = "シリアルの取得に失敗しました";
					}
					else
					{
						message = "サーバーに接続できません";
					}

					System.Windows.Forms.MessageBox.Show(message, "エラー", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
					return;
				}
				
				thrts3NetworkDLL.Telvovia.Core.Instance.WriteSeraialFile("serial.xml");
			}
			else
			{
				thrts3NetworkDLL.Telvovia.Core.Instance.ReadSerialFile("serial.xml");
			}

			//アカウント接続が成功しているかを確認する
			if (!thrts3NetworkDLL.Telvovia.Account.Instance.AuthAccount("test"))
			{
				string message = "認証に失敗しました";

				// Each listed ServerState appends a reason, and any other state leaves the bare
				// failure message. Only FAILURE asks the user to delete serial.xml, which makes
				// the next start request a fresh serial.
				switch (thrts3NetworkDLL.Telvovia.Core.Instance.state)
				{
					case thrts3NetworkDLL.Telvovia.Core.ServerState.NOTHING:
						message += " : 情報を確認できません";
						break;
					case thrts3NetworkDLL.Telvovia.Core.ServerState.FAILURE:
						message += " : serial.xml が壊れています";
						message += "\nお手数ですが serial.xml を消して再起動してください";
						break;
					case thrts3NetworkDLL.Telvovia.Core.ServerState.ERROR:
						message += " : サーバーからの応答がありません";
						break;
				}

				System.Windows.Forms.MessageBox.Show(message);
				return;
			}

			//アカウント情報が取得できているかを確かめる
			System.Xml.Linq.XElement accountElement = thrts3NetworkDLL.Telvovia.Account.Instance.GetAccountInfo();
			// A null result stops startup with a message pointing to server overload or no network
			// connection.
			if (accountElement == null)
			{
				System.Windows.Forms.MessageBox.Show("Dorsarexのサーバーが過負荷か、ネットワークに接続されていない可能性があります。" + "\n" + 
				                                     "再度、起動してみてください。");
				return;
			}

			//インスタンス起動
			if (!System.Diagnostics.Debugger.IsAttached)
			{
				ExecWithShowingError(args);
			}
			else
			{
				Exec(args);
			}
		}

		[HandleProcessCorruptedStateExceptions]
        public static void Exec(string[] args)
        {
            // Any is rechecked on each pass, so actions enqueued while an earlier one runs are
            // also executed. The loop ends once the queue is empty. args is not used.
            while (QueueActions.Any())
            {
                QueueActions.Dequeue().Invoke();
            }
        }

		[HandleProcessCorruptedStateExceptions]
		public static void ExecWithShowingError(string[] args)
		{
			var current = AppDomain.CurrentDomain;
			// Catches exceptions that escape on any thread, which the try around Exec below cannot
			// see. It logs only the exception, without the required-file check and environment
			// export that the catch blocks add.
			current.UnhandledException +=
				(sender, e) =>
				{
					System.Windows.MessageBox.Show("通常では取得できないエラーが発生しました。ログを書き込み中です。");
					if (errorLogPath == string.Empty)
					{
						DateTime nowTime = DateTime.Now;
						// Each field is zero-padded, so 9:05:03 on day 4 of month 3 yields a name
						// ending _03_04_09_05_03.txt, with the year padded to four digits before
						// it.
						errorLogPath =
							"error_" +
							nowTime.Year.ToString("0000") + "_" +
							nowTime.Month.ToString("00") + "_" +
							nowTime.Day.ToString("00") + "_" +
							nowTime.Hour.ToString("00") + "_" +
							nowTime.Minute.ToString("00") + "_" +
							nowTime.Second.ToString("00") + ".txt";
					}

					// If writing the log throws, the user is told the file could not be written
					// and the exception is dropped.
					try
					{
						ErrorLog.WriteLine("Unhandeled exception is caused.");
						// ExceptionObject need not be an Exception, so that case writes the event
						// args and the raw object instead.
						var ex = (e.ExceptionObject as Exception);
						if (ex != null)
						{
							ErrorLog.WriteLine(ex.ToString());
						}
						else
						{
							ErrorLog.WriteLine(e.ToString());
							ErrorLog.WriteLine(e.ExceptionObject.ToString());
						}
						ErrorLog.WriteLine();
						ErrorLog.Save(errorLogPath, true);
						System.Windows.MessageBox.Show(
							errorLogPath + " にログを書き込みました。Dorsarexの掲示板かメールに送信お願いします。");
					}
					catch
					{
						System.Windows.MessageBox.Show(errorLogPath + " にエラーログをに書き込むことができません。");
					}

				};
			// The catches must stay in this order: C# rejects a specific catch placed after catch
			// (Exception), so TargetInvocationException comes first.
			try
			{
				Exec(args);
			}
			catch (System.Reflection.TargetInvocationException tex)
			{
				if (errorLogPath == string.Empty)
				{
					DateTime nowTime = DateTime.Now;
					errorLogPath =
						"error_" +
						nowTime.Year.ToString("0000") + "_" +
						nowTime.Month.ToString("00") + "_" +
						nowTime.Day.ToString("00") + "_" +
						nowTime.Hour.ToString("00") + "_" +
						nowTime.Minute.ToString("00") + "_" +
						nowTime.Second.ToString("00") + ".txt";
				}

				try
				{
					// The required-file check and environment export are written to the log before
					// the exception text.
					ErrorLog.CheckRequiredFilesExist();
					ErrorLog.ExportEnvironment();
					// Logs the InnerException because the reflection wrapper only says that the
					// invoked member threw.
					ErrorLog.WriteLine(tex.InnerException.ToString());
					ErrorLog.WriteLine();
					ErrorLog.Save(errorLogPath, true);
					System.Windows.MessageBox.Show("スクリプト内でエラーが発生しました。ログを書き込み中です。");
					System.Windows.MessageBox.Show(
						errorLogPath + " にログを書き込みました。Dorsarexの掲示板かメールに送信お願いします。");
				}
				catch
				{
					// If logging fails, the same first message is still shown, followed by one
					// saying the file could not be written.
					System.Windows.MessageBox.Show("スクリプト内でエラーが発生しました。ログを書き込み中です。");
					System.Windows.MessageBox.Show(errorLogPath + " に書き込むことができません。");
				}
			}
			catch (Exception e)
			{
				// Same naming as the other handlers, and an earlier error in this run keeps its
				// file name.
				if (errorLogPath == string.Empty)
				{
					DateTime nowTime = DateTime.Now;
					errorLogPath =
						"error_" +
						nowTime.Year.ToString("0000") + "_" +
						nowTime.Month.ToString("00") + "_" +
						nowTime.Day.ToString("00") + "_" +
						nowTime.Hour.ToString("00") + "_" +
						nowTime.Minute.ToString("00") + "_" +
						nowTime.Second.ToString("00") + ".txt";
				}

				try
				{
					ErrorLog.CheckRequiredFilesExist();
					ErrorLog.ExportEnvironment();
					// The whole exception text, including inner exceptions and the stack trace.
					ErrorLog.WriteLine(e.ToString());
					ErrorLog.WriteLine();
					ErrorLog.Save(errorLogPath, true);
					System.Windows.MessageBox.Show("エラーが発生しました。ログを書き込み中です。");
					System.Windows.MessageBox.Show(
						errorLogPath + " にログを書き込みました。Dorsarexの掲示板かメールに送信お願いします。");
				}
				catch
				{
					System.Windows.MessageBox.Show("エラーが発生しました。ログを書き込み中です。");
					System.Windows.MessageBox.Show(errorLogPath + " に書き込むことができません。");
				}
			}
		}

		/// <summary>
		/// Shows the development window modally and returns once it closes.
		/// </summary>
		public static void ShowDevelopWindow()
		{
			var window = new MainWindow();
			window.ShowDialog();
		}
		/// <summary>
		/// Shown modally, so Exec does not dequeue the next action until this window closes.
		/// </summary>
		public static void ShowTrialWindow()
		{
			var window = new Reitaisai12();
			window.ShowDialog();
		}
		public static void RunTitle()
		{
			MainLoop.Run();
		}

		/// <summary>
		/// Builds a two-player story match. Player 0 is human on team 0, and player 1 is on team 1
		/// with IsHuman left unset.
		/// </summary>
		public static void RunStory(int stage)
		{
			InitializationParameter param = new InitializationParameter();
			// The stage is zero-padded to two digits, so stage 3 selects the mission name
			// thrts3.Story.Main03.
			param.Mission = "thrts3.Story.Main" + stage.ToString("00");
			param.TheNumberOfTeam = 2;
			param.PlayerParameters = new InitializationParameter.PlayerParameter[2];
			param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
			param.PlayerParameters[0].Name = "プレイヤー1";
			param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
			param.PlayerParameters[0].Team = 0;
			param.PlayerParameters[0].IsHuman = true;
			param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
			param.PlayerParameters[1].Name = "プレイヤー2";
			param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
			param.PlayerParameters[1].Team = 1;

			// Passed to Main.Run as the only assembly in the array.
			var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");
			// Copies the current Settings values. Unlike the other modes in this class, this one
			// also passes MinimumObjects.
			var renderSettings = new RenderSettings()
			{
				LightweightMode = Settings.LightweightMode,
				LightBloom = Settings.LightBloom,
				AO = Settings.AO,
				MinimumObjects = Settings.MinimumObjects
			};

			// The fourth argument is 0 here and in the host and offline modes, and 1 only in
			// RunOnlineClient. A false result is reported as DirectX not being installed.
			if (!thrts3.Main.Run(renderSettings, new ConnectorForOffline(), 0, param, new System.Reflection.Assembly[] { asm1 }))
			{
				System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
											   "マニュアルを確認し、インストールするようお願いします。");
			}
		}
        // 操作説明
        public static void RunPlain()
        {
            // Three player slots over two teams: players 0 and 2 share team 0, player 1 is on team
            // 1, and only player 0 is marked human.
            int thisId = 0;
            InitializationParameter param = new InitializationParameter();
            param.Mission = "thrts3.PlainMission";
            param.TheNumberOfTeam = 2;
            param.PlayerParameters = new InitializationParameter.PlayerParameter[3];
            param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[0].Name = "プレイヤー1";
            param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[0].Team = 0;
            param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[1].Name = "プレイヤー2";
            param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[1].Team = 1;
            param.PlayerParameters[2] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[2].Name = "プレイヤー3";
            param.PlayerParameters[2].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[2].Team = 0;
            param.PlayerParameters[0].IsHuman = true;

            var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");
            var renderSettings = new RenderSettings()
            {
                LightweightMode = Settings.LightweightMode,
                LightBloom = Settings.LightBloom,
                AO = Settings.AO
            };
            if (!thrts3.Main.Run(renderSettings, new ConnectorForOffline(), thisId, param, new System.Reflection.Assembly[] { asm1 }))
            {
                System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
                                               "マニュアルを確認し、インストールするようお願いします。");
            }

        }

        // オフライン
        public static void RunOffline()
        {
            // Same roster as RunPlain, but on the test mission. thisId goes to Main.Run as the
            // fourth argument.
            int thisId = 0;
            InitializationParameter param = new InitializationParameter();
            param.Mission = "thrts3.TestMission";
            param.TheNumberOfTeam = 2;
            param.PlayerParameters = new InitializationParameter.PlayerParameter[3];
            param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[0].Name = "プレイヤー1";
            param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[0].Team = 0;
            param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[1].Name = "プレイヤー2";
            param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[1].Team = 1;
            param.PlayerParameters[2] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[2].Name = "プレイヤー3";
            param.PlayerParameters[2].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[2].Team = 0;
            param.PlayerParameters[0].IsHuman = true;
            var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");

            var renderSettings = new RenderSettings()
            {
                LightweightMode = Settings.LightweightMode,
                LightBloom = Settings.LightBloom,
                AO = Settings.AO
            };
            if (!thrts3.Main.Run(renderSettings, new ConnectorForOffline(), thisId, param, new System.Reflection.Assembly[] { asm1 }))
            {
                System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
                                               "マニュアルを確認し、インストールするようお願いします。");
            }
        }

        // オンラインのシングルプレイ
        public static void RunOnlineSingle()
        {
            // Plays the test mission through an online connector acting as host on port 12800,
            // with no room registration.
            InitializationParameter param = new InitializationParameter();
            param.Mission = "thrts3.TestMission";
            param.TheNumberOfTeam = 2;
            param.PlayerParameters = new InitializationParameter.PlayerParameter[3];
            param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[0].Name = "プレイヤー1";
            param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[0].Team = 0;
            param.PlayerParameters[0].IsHuman = true;
            param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[1].Name = "プレイヤー2";
            param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[1].Team = 1;
            param.PlayerParameters[2] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[2].Name = "プレイヤー3";
            param.PlayerParameters[2].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[2].Team = 0;

            var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");

            var renderSettings = new RenderSettings()
            {
                LightweightMode = Settings.LightweightMode,
                LightBloom = Settings.LightBloom,
                AO = Settings.AO
            };

            //ネットワーク初期化
            var co_OffHost = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);//通信接続インスタンス作成

            int port = 12800;//ポート設定
            // If the host cannot be created, the game never starts.
            if (co_OffHost.CreatHost(port) == false)//ホスト作成
            {
                System.Windows.MessageBox.Show("Start Online Failed.");//ホスト作成に失敗
                return;
            }
            if (!thrts3.Main.Run(renderSettings, co_OffHost, 0, param, new System.Reflection.Assembly[] { asm1 }))
            {
                System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
                                               "マニュアルを確認し、インストールするようお願いします。");
            }
        }

        // オンラインサーバー
        public static void RunOnlineServer(int port = 12800, string roomName = "testRoom", string roomPass = null)
        {
            // Host roster with players 0 and 1 both human, while player 2 stays non-human on team
            // 0.
            InitializationParameter param = new InitializationParameter();
            param.Mission = "thrts3.TestMission";
            param.TheNumberOfTeam = 2;
            param.PlayerParameters = new InitializationParameter.PlayerParameter[3];
            param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[0].Name = "プレイヤー1";
            param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[0].Team = 0;
            param.PlayerParameters[0].IsHuman = true;
            param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[1].Name = "プレイヤー2";
            param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[1].Team = 1;
            param.PlayerParameters[1].IsHuman = true;
            param.PlayerParameters[2] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[2].Name = "プレイヤー3";
            param.PlayerParameters[2].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[2].Team = 0;

            var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");

            var renderSettings = new RenderSettings()
            {
                LightweightMode = Settings.LightweightMode,
                LightBloom = Settings.LightBloom,
                AO = Settings.AO
            };

            //ネットワーク初期化
            var co_OnHost = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);//通信接続インスタンス作成
            // A null, empty or whitespace password gives a null hash. Otherwise the connector
            // receives the 16-byte MD5 of the password's UTF-8 bytes, hashed the same way
            // RunOnlineClient hashes the password it joins with.
            var serverPass = string.IsNullOrWhiteSpace(roomPass) ? null :
                new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(roomPass));
            if (co_OnHost.CreatHost(port, pass: serverPass) == false)//ホスト作成
            {
                System.Windows.MessageBox.Show("Start Online Failed.");//ホスト作成に失敗
                return;
            }

            // ゲームサーバー作成
            int serverKey = 0;
            // The match is registered only after the host is created. The plain roomPass, not its
            // hash, is passed here, with key 0.
            bool success = thrts3NetworkDLL.Telvovia.Match.Instance.RegisterMatch(port, serverKey, roomName, "testMission", roomPass, 0, false, false);

            if (!thrts3.Main.Run(renderSettings, co_OnHost, 0, param, new System.Reflection.Assembly[] { asm1 }))
            {
                System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
                                               "マニュアルを確認し、インストールするようお願いします。");
            }
        }

        // オンラインのクライアント
        public static void RunOnlineClient(LobbyRoom room, string roomPass = null)
        {
            // A null room ends with the failure message before anything is built.
            if (room == null)
            {
                System.Windows.MessageBox.Show("Start Online Failed.");//ホスト作成に失敗
                return;
            }

            InitializationParameter param = new InitializationParameter();
            param.Mission = "thrts3.TestMission";
            param.TheNumberOfTeam = 2;
            param.PlayerParameters = new InitializationParameter.PlayerParameter[3];
            param.PlayerParameters[0] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[0].Name = "プレイヤー1";
            param.PlayerParameters[0].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[0].Team = 0;
            param.PlayerParameters[0].IsHuman = true;
            param.PlayerParameters[1] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[1].Name = "プレイヤー2";
            param.PlayerParameters[1].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[1].Team = 1;
            param.PlayerParameters[1].IsHuman = true;
            param.PlayerParameters[2] = new InitializationParameter.PlayerParameter();
            param.PlayerParameters[2].Name = "プレイヤー3";
            param.PlayerParameters[2].Faction = "thrts3.Parameter.Faction.Heroine";
            param.PlayerParameters[2].Team = 0;

            var asm1 = System.Reflection.Assembly.LoadFrom("thrts3System.dll");

            var renderSettings = new RenderSettings()
            {
                LightweightMode = Settings.LightweightMode,
                LightBloom = Settings.LightBloom,
                AO = Settings.AO
            };

            //ネットワーク初期化
            var co_OnClient = new ConnectorForOnline(param.TheNumberOfTeam, param.PlayerParameters.Length);

            // The same room key is passed to every connection attempt.
            int roomKey = room.Key;

            // These defaults are overwritten by the first candidate before any attempt is made.
            string address = "localhost";
            int port = 12800;

            // ゲームサーバーの情報を候補をすべて試す
            bool success = false;
            // Any exception while trying candidates is swallowed and leaves success as it was, so
            // the check below reports failure unless a Start succeeded.
            try
            {
                // Candidates are tried from index 0. Each pass reads room.Server and then advances
                // ServerIndex, and the loop stops on the first successful Start or when
                // room.Server is blank.
                room.ServerIndex = 0;
                while (!success && !string.IsNullOrWhiteSpace(room.Server))
                {
                    // A candidate has the form host:port. For example, host:12800 gives address
                    // host and port 12800.
                    string[] serverData = room.Server.Split(':');
                    // A candidate without a port, or with a non-numeric one below, returns at once
                    // with no message and without trying later candidates.
                    if (serverData.Length < 2)
                    {
                        return;
                    }
                    address = serverData[0];
                    if (!Int32.TryParse(serverData[1], out port))
                    {
                        return;
                    }

                    // Hashed as in RunOnlineServer, so matching passwords give identical bytes.
                    var pass = string.IsNullOrWhiteSpace(roomPass) ? null :
                        new System.Security.Cryptography.MD5CryptoServiceProvider().ComputeHash(System.Text.Encoding.UTF8.GetBytes(roomPass));
                    // Start's result decides whether the loop goes on to the next candidate.
                    success = co_OnClient.Start(port, address, roomKey, pass: pass);
                    room.ServerIndex++;
                }
                // Reset so the room is read from its first candidate next time. An exception or
                // early return skips this reset.
                room.ServerIndex = 0;
            }
            catch
            {
            }
            if (!success)
            {
                System.Windows.MessageBox.Show("Start Online Failed.");//ホスト作成に失敗
                return;
            }

            // Passes 1 as the fourth argument, where the host and offline modes pass 0.
            if (!thrts3.Main.Run(renderSettings, co_OnClient, 1, param, new System.Reflection.Assembly[] { asm1 }))
            {
                System.Windows.MessageBox.Show("DirectX最新版がインストールされていません。" + "\n" +
                                               "マニュアルを確認し、インストールするようお願いします。");
            }
        }

        /// <summary>
        /// Reads Environment.CurrentManagedThreadId, a member added in .NET Framework 4.5, and
        /// stores it in ThreadID. Any exception is treated as the runtime being too old.
        /// </summary>
        public static bool Check45()
        {
            try
            {
                ThreadID = System.Environment.CurrentManagedThreadId;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
