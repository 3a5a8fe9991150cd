/*
 * Launcher window that copies Settings into its checkboxes and lists online rooms fetched as XML.
 * Each button press becomes an action queued on Program.QueueActions, after which the window
 * closes itself. The queued delegates capture values read from the controls at click time. Closing
 * the window by any route writes the control states back to Settings and saves them.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using thrts3network = thrts3NetworkDLL;
using System.IO;

namespace thrts3
{
	public partial class MainWindow : Window
	{
		private readonly ObservableCollection<LobbyRoom> _roomList = new ObservableCollection<LobbyRoom>();

		/// <summary>
		/// The setter discards its value, so the list view bound in the constructor always points
		/// at this one collection, which ReloadLobby refreshes in place.
		/// </summary>
		public ObservableCollection<LobbyRoom> RoomList
		{
			get { return _roomList; }
			set { }
		}

		public MainWindow()
		{
			this.InitializeComponent();

			Settings.Load();

			cb_lw.IsChecked = Settings.LightweightMode;
			cb_lb.IsChecked = Settings.LightBloom;
			cb_ao.IsChecked = Settings.AO;
			cb_mo.IsChecked = Settings.MinimumObjects;

			LobbyListView.ItemsSource = RoomList;
			this.ReloadLobby();

		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// This also runs after every launch button, since each one calls Close, so the chosen
			// settings are saved before the queued action runs.
			Settings.LightweightMode = cb_lw.IsChecked.Value;
			Settings.LightBloom = cb_lb.IsChecked.Value;
			Settings.AO = cb_ao.IsChecked.Value;
			Settings.MinimumObjects = cb_mo.IsChecked.Value;
			Settings.SelectedStories = cb_story.SelectedIndex;

			Settings.Save();
		}

		private void btn_run_normal_Click(object sender, RoutedEventArgs e)
		{
			Program.QueueActions.Enqueue(Program.RunOffline);
			this.Close();
		}

		private void btn_run_plain_Click(object sender, RoutedEventArgs e)
		{
			Program.QueueActions.Enqueue(Program.RunPlain);
			this.Close();
		}

		private void btn_run_title_Click(object sender, RoutedEventArgs e)
		{
			Program.QueueActions.Enqueue(Program.RunTitle);
			this.Close();
		}

		private void btn_run_story_Click(object sender, RoutedEventArgs e)
		{
			// The story value is read into a local now, so the queued lambda does not touch the
			// control after the window has closed.
			var selectedObj = (int)cb_story.Items[cb_story.SelectedIndex];
			Program.QueueActions.Enqueue(() => { Program.RunStory(selectedObj); });
			this.Close();
		}

		private void btn_run_online_Click(object sender, RoutedEventArgs e)
		{
			Program.QueueActions.Enqueue(Program.RunOnlineSingle);
			this.Close();
		}


		private void btn_run_online_server_Click(object sender, RoutedEventArgs e)
		{
			// The 12800 is overwritten by TryParse. If the text is not a number, nothing is queued
			// and the window stays open.
			int port = 12800;
			if (int.TryParse(PortTextBox.Text, out port))
			{
				// A blank room name falls back to "testRoom", and a blank password becomes null.
				string roomName = string.IsNullOrWhiteSpace(RoomTextBox.Text) ? "testRoom" : RoomTextBox.Text;
				string roomPass = string.IsNullOrWhiteSpace(RoomPassTextBox.Text) ? null : RoomPassTextBox.Text;

				Program.QueueActions.Enqueue(() => { Program.RunOnlineServer(port, roomName, roomPass); });
				this.Close();
			}
		}

		private void btn_run_online_client_Click(object sender, RoutedEventArgs e)
		{
			var selectedRoom = LobbyListView.SelectedItem as LobbyRoom;
			// A room can be joined only when its currently indexed address is non-blank.
			if (selectedRoom == null || string.IsNullOrWhiteSpace(selectedRoom.Server)) return;

			string roomPass = string.IsNullOrWhiteSpace(ConnectRoomPassTextBox.Text) ? null : ConnectRoomPassTextBox.Text;

			Program.QueueActions.Enqueue(() => { Program.RunOnlineClient(selectedRoom, roomPass); });
			this.Close();
		}

		private void btn_reload_lobby_Click(object sender, RoutedEventArgs e)
		{
			this.ReloadLobby();
		}

		private void ReloadLobby()
		{
			var root = GetLoungeXml();
			// When the fetch or parse fails, the existing list is kept rather than cleared.
			if (root == null) return;

			// Matching on LocalName accepts match elements in any namespace.
			var Rooms = from xml in root.Elements() where xml.Name.LocalName == "match" select xml;

			if (this.RoomList != null)
			{
				this.RoomList.Clear();

				foreach (var xml in Rooms)
				{
					try
					{
						// A room with a missing or non-numeric field throws here and is skipped,
						// so one bad entry doesn't stop the rest. Locked is true only for the
						// exact text "true".
						this.RoomList.Add(new LobbyRoom(
							int.Parse(xml.Attribute("id").Value),
							int.Parse(xml.Attribute("key").Value),
							xml.Element("server").Value,
							xml.Element("version").Value,
							xml.Element("name").Value,
							xml.Element("category").Value,
							xml.Element("mode").Value,
							xml.Element("note").Value,
							xml.Element("locked").Value == "true"));
					}
					catch
					{
					}
				}
			}
		}

		private static XElement GetLoungeXml()
		{
			try
			{
				var x = thrts3network.Telvovia.Match.Instance.GetLoungeXml();
				if (string.IsNullOrEmpty(x)) return null;

				// DTDs are prohibited and no resolver is set, so parsing cannot pull in external
				// entities.
				var settings = new System.Xml.XmlReaderSettings { DtdProcessing = System.Xml.DtdProcessing.Prohibit, XmlResolver = null };
				using (var reader = System.Xml.XmlReader.Create(new StringReader(x), settings))
				{
					return XElement.Load(reader);
				}
			}
			catch
			{
				// Any failure, whether from the network call or the parse, reaches ReloadLobby as
				// null.
				return null;
			}
		}
	}
}
