/*
 * Per-batch package of commands sent from the field simulation to the view. It holds lists of
 * create, change and dispose orders for bullets, effects, map accessories and objects, along with
 * messages, pings, minimap and viewing-area data, conversation state, sound effects, a cut-in
 * path, UI and judgement information, and BGM callbacks. Most nested commands carry start and end
 * values as From/To pairs. Reset empties the package so the same instance can be filled again for
 * the next batch.
 */
using System;
using System.Collections.Generic;
using thrts3.Utils;
using thrts3.View;


namespace thrts3.Command
{
	class FieldToViewCommand : IResettable
	{
		#region Subclasses

		/// <summary>
		/// Order to place a map accessory model at a position; Create is its only command type, and
		/// Reset does nothing.
		/// </summary>
		public class MapAccessoryCommand : IResettable
		{
			public enum CommandType
			{
				Create,
			}

			public CommandType Command;

			public string ModelPath = string.Empty;
			public ace.Vector3DF Position;

			public int ID;

			public void Reset()
			{
			}
		}

		/// <summary>
		/// Bullet order keyed by ID, with a model path, start and end positions, and the
		/// CurrentTime and ExistingTime counters; Reset leaves every field as it is.
		/// </summary>
		public class BulletCommand : IResettable
		{
			public enum CommandType
			{
				/// <summary>
				/// 弾を生成する。
				/// </summary>
				Create,

				/// <summary>
				/// 弾を座標指定によって変更する。
				/// </summary>
				Change,

				/// <summary>
				/// 弾を破棄する。
				/// </summary>
				Dispose,
			}

			public int ID;
			public CommandType Command;

			public string Path = string.Empty;
			public ace.Vector3DF PositionFrom;
			public ace.Vector3DF PositionTo;
			public int CurrentTime;
			public int ExistingTime;

			public void Reset()
			{
			}
		}

		/// <summary>
		/// Effect order keyed by ID, with an effect path and start and end positions; Reset leaves
		/// every field as it is.
		/// </summary>
		public class EffectCommand : IResettable
		{
			public enum CommandType
			{
				/// <summary>
				/// エフェクトを生成する。
				/// </summary>
				Create,

				/// <summary>
				/// エフェクトを座標指定によって変更する。
				/// </summary>
				Change,


				/// <summary>
				/// エフェクトを停止する。
				/// </summary>
				Stop,

				/// <summary>
				/// エフェクトを停止する。
				/// </summary>
				StopRoot,
			}

			public int ID;
			public CommandType Command;

			public string Path = string.Empty;
			public ace.Vector3DF PositionFrom;
			public ace.Vector3DF PositionTo;

			public void Reset()
			{
			}
		}

		/// <summary>
		/// Object order keyed by ID. Each transform value comes as a From/To pair, and Radius,
		/// Width, Height and HpBarHeight give the hit and display sizes.
		/// </summary>
		public class ObjectCommand : IResettable
		{
			public enum CommandType
			{
				/// <summary>
				/// オブジェクトを生成する。
				/// </summary>
				Create,

				/// <summary>
				/// オブジェクトを座標、回転、大きさ指定によって変更する。
				/// </summary>
				Change,

				/// <summary>
				/// オブジェクトのHPを変更する。
				/// </summary>
				HPChange,

				/// <summary>
				/// オブジェクトを破棄する。
				/// </summary>
				Dispose,
			}

			public ObjectCommand.CommandType Command;

			public ObjectType Object;

			/// <summary>
			/// モデルのパス。
			/// </summary>
			public string ModelPath = string.Empty;

			/// <summary>
			/// 識別ID。
			/// </summary>
			public int ID;

			public ace.Vector3DF PositionFrom;
			public ace.Vector3DF PositionTo;
			public ace.Vector3DF RotationFrom;
			public ace.Vector3DF RotationTo;
			public ace.Vector3DF ScaleFrom;
			public ace.Vector3DF ScaleTo;
			public float FrontAngleFrom;
			public float FrontAngleTo;

			public bool IsMassModel = true;

			public MotionState MotionState;
			public int ModelLevel;

			/// <summary>
			/// 地面に対する当たり判定の半径。
			/// </summary>
			public float Radius;

			/// <summary>
			/// ピッキングに対する当たり判定の幅。
			/// </summary>
			public float Width;

			/// <summary>
			/// ピッキングに対する当たり判定の高さ。
			/// </summary>
			public float Height;

			/// <summary>
			/// HPバーの高さ。
			/// </summary>
			public float HpBarHeight;

			/// <summary>
			/// 勢力。
			/// </summary>
			public int Team;

			/// <summary>
			/// HP。
			/// </summary>
			public int hp;

			/// <summary>
			/// 最大HP。
			/// </summary>
			public int maxHP;

			/// <summary>
			/// Only ModelPath is cleared, and it is set to null rather than back to the empty
			/// string it starts with; every other field keeps its value until overwritten.
			/// </summary>
			public void Reset()
			{
				this.ModelPath = null;
			}
		}

		public class MinimapCommand : IResettable
		{
			/// <summary>
			/// Fixed 240 × 240 byte buffer, 57,600 bytes, allocated once per instance.
			/// </summary>
			public byte[] Data = new byte[240 * 240];

			public void Reset()
			{
			}
		}

		/// <summary>
		/// Width and Height give the size of the Data block; Data itself is not allocated here.
		/// </summary>
		public class ViewingAreaCommand : IResettable
		{
			public int Width;
			public int Height;

			public byte[] Data
			{
				get;
				set;
			}

			public void Reset()
			{
			}
		}

		public class MessageCommand : IResettable
		{
			public string Name = string.Empty;
			public string Path = string.Empty;
			public string Message = string.Empty;
			public Color TextColor = new Color(255, 255, 255, 255);

			/// <summary>
			/// Restores the empty strings and the opaque white colour the fields start with.
			/// </summary>
			public void Reset()
			{
				this.Name = string.Empty;
				this.Path = string.Empty;
				this.Message = string.Empty;
				TextColor = new Color(255, 255, 255, 255);
			}
		}

		/// <summary>
		/// Ping marker at a position; its type starts as PingType.Warning.
		/// </summary>
		public class PingCommand : IResettable
		{
			public Vector3DF Position;
			public PingType Ping = PingType.Warning;

			public void Reset()
			{
			}
		}


		#endregion

		public int CurrentTime;

		/// <summary>
		/// 最後の時刻だったか
		/// </summary>
		public bool IsProggressed;

		public List<BulletCommand> BulletCommands = new List<BulletCommand>();
		public List<EffectCommand> EffectCommands = new List<EffectCommand>();
		public List<MapAccessoryCommand> MapAccessoryCommands = new List<MapAccessoryCommand>();
		public List<ObjectCommand> ObjectCommands = new List<ObjectCommand>();

		public List<MessageCommand> MessageCommands = new List<MessageCommand>();
		public List<PingCommand> PingCommands = new List<PingCommand>();

		/// <summary>
		/// ミニマップを変更する。
		/// </summary>
		public MinimapCommand MinimapCommand_;

		public ViewingAreaCommand ViewingAreaCommand_;

		public bool IsConversationMode;
		public int ConversationMoon;

		public string ConversationName = string.Empty;
		public string ConversationMessage = string.Empty;
		public bool ConversationShowNext;
		/// <summary>
		/// Conversation images, each described by an ImageCommand.
		/// </summary>
		public List<ImageCommand> ConversationImageCommands = new List<ImageCommand>();

		public List<string> SoundEffects = new List<string>();

		/// <summary>
		/// 表示するカットインの画像へのパス(無ければnull)
		/// </summary>
		public string CutinPath;

		public UIInformation UI = new UIInformation();
		public JudgedInformation Judged = new JudgedInformation();

		/// <summary>
		/// BGM changes are stored as callbacks that take a BGM object.
		/// </summary>
		public List<Action<BGM>> BGMs = new List<Action<BGM>>();

		/// <summary>
		/// Clears the per-batch lists, the conversation state, the sound effects and the cut-in,
		/// and runs UIInformation.Reset on UI. CurrentTime, IsProggressed and Judged keep their
		/// values.
		/// </summary>
		public void Reset()
		{
			this.EffectCommands.Clear();
			this.BulletCommands.Clear();
			this.MapAccessoryCommands.Clear();
			this.ObjectCommands.Clear();

			this.MinimapCommand_ = null;
			this.ViewingAreaCommand_ = null;

			this.MessageCommands.Clear();
			this.PingCommands.Clear();

			this.IsConversationMode = false;
			this.ConversationMoon = 0;
			this.ConversationName = string.Empty;
			this.ConversationMessage = string.Empty;
			this.ConversationShowNext = false;
			this.ConversationImageCommands.Clear();

			this.SoundEffects.Clear();
			this.CutinPath = null;

			this.UI.Reset();

			this.BGMs.Clear();
		}
	}
}
