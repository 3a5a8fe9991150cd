/*
 * Two-dimensional layer that owns every on-screen UI widget and is driven by two ApplyCommands
 * overloads. The UI-to-view overload copies camera values, advances SubFrame and the conversation
 * counters, and stores the drag-selection rectangle that OnDrawAdditionally outlines. The
 * field-to-view overload picks and switches between battle and conversation mode, then feeds the
 * active mode its data: minimap, messages, pings and cut-ins in battle, or images and text in
 * conversation. Each mode's widgets exist only while that mode is active; leaving a mode vanishes
 * them and nulls the fields, so a member may touch them only after checking Mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;
using thrts3.Command;

namespace thrts3.View
{
	using thrts3.View.Battle;

	class UILayer : Layer2D
	{
		#region 列挙型
		/// <summary>
		/// Stays None until the first field-to-view command selects Battle or Conversation.
		/// </summary>
		enum LayerMode
		{
			None = 0,
			Conversation,
			Battle,
		}
		#endregion

		/// <summary>
		/// Owner of this layer; battle widgets are built from its shared World.UI information.
		/// </summary>
		public World World { get; private set; }

		/// <summary>
		/// モード
		/// </summary>
		LayerMode Mode = LayerMode.None;

		/// <summary>
		/// ゲーム終了のための判定情報
		/// </summary>
		public JudgedInformation Judged = null;

		/// <summary>
		/// SubFrame
		/// </summary>
		public float SubFrame
		{
			// Written only by the UI-to-view ApplyCommands overload.
			get;
			private set;
		}

		#region カメラの値を同期し、2DのUIレイヤーに適用する値群
		/// <summary>
		/// Overwritten on every UI-to-view command; nothing else in this class writes them.
		/// </summary>
		public ace.Vector3DF CameraFocus;
		public ace.Vector3DF CameraPosition;
		public float CameraZfar;
		public float CameraZnear;
		public float CameraFov;
		public float CameraAngle;
		#endregion

		/// <summary>
		/// A zero width or height means no selection is drawn.
		/// </summary>
		RectI selectingArea;
		
		#region バトルで使用するレイヤー
		/// <summary>
		/// Slots 0 to 23, each created with its own index when battle starts and set back to null
		/// when it ends.
		/// </summary>
		Button[] batButtons = new Button[24];
		/// <summary>
		/// These battle widgets are null outside battle mode, so every use of them sits behind a
		/// Mode == Battle check.
		/// </summary>
		Base batBase = null;
		Minimap batMinimap = null;
		MessageManager batMessageMng = null;
		FPS batFPS = null;
		Battle.Resource batResource0 = null;
		Battle.Resource batResource1 = null;
		Battle.Resource batResource2 = null;
		Battle.Resource batResource3 = null;
		Population batPopulation = null;
		Status batStatus = null;
		FactionLevel batFactonLevel = null;
		MultiSelected batMultiSelected = null;
		AlertButton batAlertButton = null;
        RetreatButton batRetreatButton = null;
		CardButton batCardButton = null;
		CommandMessage batCommandMessage = null;
		Production batProduction = null;
		HpBar hpBar = null;
		MouseOverText mouseOverText = null;
		Aims batAims = null;
		HelpPanel batHelpPanel = null;
		/// <summary>
		/// Created at most once, when a judgment first arrives; EndBattleMode neither vanishes nor
		/// clears it.
		/// </summary>
		Result batresultResult = null;
		#endregion

		#region 会話で使用するレイヤー
		/// <summary>
		/// Conversation widgets are non-null only between StartConversationMode and
		/// EndConversationMode.
		/// </summary>
		Conversation.Base convBase = null;
		Conversation.DateBase convDateBase = null;
		Conversation.Moon convMoon = null;
		Conversation.ConversationText convConvText = null;
		Conversation.NameText convNameText = null;
		Conversation.Next convNext = null;
		/// <summary>
		/// Texture cache keyed by image path, emptied when conversation mode ends.
		/// </summary>
		internal Dictionary<string, Texture2D> ConvImages = new Dictionary<string, Texture2D>();
		/// <summary>
		/// Pool of image objects reused by index; it only grows during a conversation, and surplus
		/// entries are hidden rather than removed.
		/// </summary>
		List<Conversation.Image> convObjects = new List<Conversation.Image>();
		/// <summary>
		/// -1 means inactive; StartConversationMode sets it to 0 and each UI-to-view command then
		/// adds one. The out counter behaves the same after EndConversationMode.
		/// </summary>
		int conversationInCount = -1;
		int conversationOutCount = -1;
		#endregion

		/// <summary>
		/// Creates no widgets; the first field-to-view command builds those of the chosen mode.
		/// </summary>
		public UILayer(World world)
		{
			this.World = world;
		}

		/// <summary>
		/// Viewの適用を行う。
		/// </summary>
		public void ApplyCommands(UIToViewCommand uiToViewCommands)
		{
			// SubFrame is the UI time measured in model time, divided by three; for example a
			// value of 1.5 gives 0.5.
			this.SubFrame = uiToViewCommands.CurrentUITimeOnModelTime / 3.0f;

			// Counters advance only once their mode change has started, that is, once they are no
			// longer -1.
			if (conversationOutCount >= 0)
			{
				conversationOutCount++;
			}

			if (conversationInCount >= 0)
			{
				conversationInCount++;
			}

			this.CameraFocus = uiToViewCommands.CameraFocus;
			this.CameraPosition = uiToViewCommands.CameraPosition;
			this.CameraZfar = uiToViewCommands.CameraZfar;
			this.CameraZnear = uiToViewCommands.CameraZnear;
			this.CameraFov = uiToViewCommands.CameraFov;
			this.CameraAngle = uiToViewCommands.CameraAngle;

			// The minimap exists only in battle mode, so it is updated only there.
			if (Mode == LayerMode.Battle)
			{
				this.batMinimap.SetAngle(uiToViewCommands.CameraAngle);
				this.batMinimap.SetViewingArea(uiToViewCommands.ViewingAreaOnMinimap);
			}
			else if (Mode == LayerMode.Conversation)
			{
				// Lets each conversation image follow the current SubFrame.
				foreach (Conversation.Image item in this.convObjects)
				{
					item.SetSubframe(SubFrame);
				}
			}

			// Adds 0.5 per UI command while the date panel exists, so 720 commands add 360.
			if (convDateBase != null)
			{
				convDateBase.Angle += 0.5f;
			}

			// Stored here and drawn later by OnDrawAdditionally.
			this.selectingArea = uiToViewCommands.SelectingArea;
		}

		/// <summary>
		/// フィールドに関する適用を行う
		/// </summary>
		public void ApplyCommands(FieldToViewCommand fieldToViewCommands)
		{
			// The first command decides the starting mode. Start sets Mode at once, so the
			// branches below also process this same command in the new mode.
			if (this.Mode == LayerMode.None)
			{
				if (fieldToViewCommands.IsConversationMode)
				{
					this.StartConversationMode();
				}
				else
				{
					this.StartBattleMode();
				}
			}

			// In battle, a conversation request tears down the battle widgets before the
			// conversation widgets are built; otherwise the command's battle data is applied.
			if (this.Mode == LayerMode.Battle)
			{
				if (fieldToViewCommands.IsConversationMode)
				{
					this.EndBattleMode();
					this.StartConversationMode();
				}
				else
				{
					// Minimap data is optional per command; without it the minimap keeps its
					// previous data.
					if (fieldToViewCommands.MinimapCommand_ != null)
					{
						this.batMinimap.SetData(fieldToViewCommands.MinimapCommand_.Data);
					}

					// Existing messages are updated before this command's new ones are added, so
					// new messages are not advanced on the frame they arrive.
					batMessageMng.Update();
					batMessageMng.AddMessages(fieldToViewCommands.MessageCommands);

					// Each ping adds a new marker object at its position; the three checks are
					// independent.
					foreach (var item in fieldToViewCommands.PingCommands)
					{
						if (item.Ping == PingType.Alert)
						{
							var batAlert = new thrts3.View.Battle.Alert(this.World, item.Position);
							this.AddObject(batAlert);
						}
						if (item.Ping == PingType.Retreat)
						{
							var batRetreat = new thrts3.View.Battle.Retreat(this.World, item.Position);
							this.AddObject(batRetreat);
						}
						if (item.Ping == PingType.Warning)
						{
							var batWarning = new thrts3.View.Battle.Warning(this.World, item.Position);
							this.AddObject(batWarning);
						}
					}

					// A non-null path adds one cut-in object for this command.
					if (fieldToViewCommands.CutinPath != null)
					{
						this.AddObject(new Cutin(fieldToViewCommands.CutinPath));
					}
				}
			}
			else if (this.Mode == LayerMode.Conversation)
			{
				if (fieldToViewCommands.IsConversationMode)
				{
					this.UpdateConversation(fieldToViewCommands);
				}
				else
				{
					this.EndConversationMode();
					this.StartBattleMode();
				}
			}

			// The judgment is copied into a new object owned by this layer and the result screen
			// is added only on the first judged command. Later commands cannot replace it.
			if (this.Judged == null && fieldToViewCommands.Judged.HasJudged)
			{
				this.Judged = new JudgedInformation();
				fieldToViewCommands.Judged.CopyTo(this.Judged);

				this.batresultResult = new Result(this.Judged);
				this.AddObject(this.batresultResult);
			}
		}

		/// <summary>
		/// Sets the moon, loads any new image textures, fits the image pool to the command list,
		/// and then sets the name, message and next-indicator.
		/// </summary>
		private void UpdateConversation(FieldToViewCommand fieldToViewCommands)
		{
			int moon = fieldToViewCommands.ConversationMoon;
			this.convMoon.SetMoon(moon);

			List<ImageCommand> command = fieldToViewCommands.ConversationImageCommands;
			foreach (var item in command)
			{
				// Skips empty paths and paths already cached; a texture is cached only if creation
				// returned non-null, so a failed load is retried on the next command.
				if (item.Path != string.Empty && !this.ConvImages.ContainsKey(item.Path))
				{
					Texture2D img = Engine.Graphics.CreateTexture2D(item.Path);
					if (img != null)
					{
						this.ConvImages.Add(item.Path, img);
					}
				}
			}

			{
				// Pool fitting: with 3 commands and 5 pooled images, entries 0 to 2 are reused and
				// 3 and 4 are hidden; with 2 pooled images, entries 0 and 1 are reused and entry 2
				// is created.
				for (int i = 0; i < command.Count; i++)
				{
					Conversation.Image img = null;
					if (this.convObjects.Count <= i)
					{
						img = new Conversation.Image(this);
						this.convObjects.Add(img);
						this.AddObject(img);
					}
					else
					{
						img = this.convObjects[i];
					}

					img.IsDrawn = true;
					img.SetCommand(command[i]);
				}

				for (int i = command.Count; i < this.convObjects.Count; i++)
				{
					this.convObjects[i].IsDrawn = false;
				}

				// Resets every image's subframe to 0 when new conversation data arrives;
				// UI-to-view commands then advance it.
				foreach (var item in this.convObjects)
				{
					item.SetSubframe(0.0f);
				}

				// These widgets exist because Mode is Conversation, which StartConversationMode
				// set together with creating them.
				convNameText.Text = fieldToViewCommands.ConversationName;
				convConvText.Text = fieldToViewCommands.ConversationMessage;
				convNext.IsDrawn = fieldToViewCommands.ConversationShowNext;
			}
		}

		/// <summary>
		/// Widgets update themselves; the layer has no per-frame logic of its own.
		/// </summary>
		protected override void OnUpdating()
		{
			
		}

		/// <summary>
		/// Outlines the selection with four quads, each one pixel thick, in opaque white with no
		/// texture. For an area at (10,20) of size 100x50, the top edge covers y 20 to 21, the
		/// bottom y 69 to 70, the left x 10 to 11 and the right x 109 to 110.
		/// </summary>
		protected override void OnDrawAdditionally()
		{
			if (selectingArea.Width != 0 && selectingArea.Height != 0)
			{
				Color color = new Color(255, 255, 255, 255);
				Vector2DF zeroUV = new Vector2DF();

				// 上の横線
				this.DrawSpriteAdditionally(
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y + 1),
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y + 1),
					color, color, color, color,
					zeroUV, zeroUV, zeroUV, zeroUV,
					null,
					AlphaBlendMode.Blend,
					0);

				// 下の横線
				this.DrawSpriteAdditionally(
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y + this.selectingArea.Height - 1),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y + this.selectingArea.Height - 1),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y + this.selectingArea.Height),
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y + this.selectingArea.Height),
					color, color, color, color,
					zeroUV, zeroUV, zeroUV, zeroUV,
					null,
					AlphaBlendMode.Blend,
					0);

				// 左の縦線
				this.DrawSpriteAdditionally(
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + 1, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + 1, this.selectingArea.Y + this.selectingArea.Height),
					new Vector2DF(this.selectingArea.X, this.selectingArea.Y + this.selectingArea.Height),
					color, color, color, color,
					zeroUV, zeroUV, zeroUV, zeroUV,
					null,
					AlphaBlendMode.Blend,
					0);

				// 右の縦線
				this.DrawSpriteAdditionally(
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width - 1, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width, this.selectingArea.Y + this.selectingArea.Height),
					new Vector2DF(this.selectingArea.X + this.selectingArea.Width - 1, this.selectingArea.Y + this.selectingArea.Height),
					color, color, color, color,
					zeroUV, zeroUV, zeroUV, zeroUV,
					null,
					AlphaBlendMode.Blend,
					0);
			}
		}

		#region バトルモード
		/// <summary>
		/// Sets Mode first, then creates every battle widget and adds it to the layer, with Base
		/// added first and the 24 buttons last. The message manager is created but not added as an
		/// object.
		/// </summary>
		private void StartBattleMode()
		{
			this.Mode = LayerMode.Battle;
			
			this.batBase = new Base();
			this.batMinimap = new Minimap();
			this.batMessageMng = new MessageManager(this);
			this.batFPS = new FPS();
			this.batResource0 = new Battle.Resource(this.World.UI, 0);
			this.batResource1 = new Battle.Resource(this.World.UI, 1);
			this.batResource2 = new Battle.Resource(this.World.UI, 2);
			this.batResource3 = new Battle.Resource(this.World.UI, 3);
			this.batPopulation = new Population(this.World.UI);
			this.batStatus = new Status(this.World.UI);
			this.batFactonLevel = new FactionLevel(this.World.UI);
			this.batMultiSelected = new MultiSelected(this.World.UI);
			this.batAlertButton = new AlertButton(this.World.UI);
            this.batRetreatButton = new RetreatButton(this.World.UI);
			this.batCardButton = new CardButton(World.UI);
			this.batCommandMessage = new CommandMessage(this.World.UI);
			this.batProduction = new Production(this.World.UI);
			this.hpBar = new HpBar(World);
			this.mouseOverText = new MouseOverText(World.UI);
			this.batAims = new Aims(this.World.UI);
			this.batHelpPanel = new HelpPanel(this.World.UI);

			for (int i = 0; i < this.batButtons.Length; i++)
			{
				this.batButtons[i] = new Button(this.World.UI, i);
			}

			this.AddObject(this.batBase);

			this.AddObject(this.batMinimap);
			this.AddObject(this.batFPS);

			this.AddObject(this.batResource0);
			this.AddObject(this.batResource1);
			this.AddObject(this.batResource2);
			this.AddObject(this.batResource3);
			this.AddObject(this.batPopulation);
			this.AddObject(this.batStatus);
			this.AddObject(this.batFactonLevel);
			this.AddObject(this.batMultiSelected);
			
			this.AddObject(this.batAlertButton);
			this.AddObject(this.batRetreatButton);
			this.AddObject(this.batCardButton);
			this.AddObject(this.batCommandMessage);
			this.AddObject(this.batProduction);
			this.AddObject(this.hpBar);
			this.AddObject(this.mouseOverText);
			this.AddObject(this.batAims);
			this.AddObject(this.batHelpPanel);

			for (int i = 0; i < this.batButtons.Length; i++)
			{
				this.AddObject(this.batButtons[i]);
			}
		}

		/// <summary>
		/// Vanishes every widget that StartBattleMode added and resets the message manager, then
		/// nulls all the fields. Mode is left unchanged; the caller sets it through
		/// StartConversationMode.
		/// </summary>
		private void EndBattleMode()
		{
			this.batBase.Vanish();
			this.batMinimap.Vanish();
			this.batMessageMng.Reset();
			this.batFPS.Vanish();

			this.batResource0.Vanish();
			this.batResource1.Vanish();
			this.batResource2.Vanish();
			this.batResource3.Vanish();
			this.batPopulation.Vanish();
			this.batStatus.Vanish();
			this.batFactonLevel.Vanish();
			this.batMultiSelected.Vanish();

			this.batAlertButton.Vanish();
			this.batRetreatButton.Vanish();
			this.batCardButton.Vanish();
			this.batCommandMessage.Vanish();
			this.batProduction.Vanish();
			this.hpBar.Vanish();
			this.mouseOverText.Vanish();
			this.batAims.Vanish();
			this.batHelpPanel.Vanish();

			for (int i = 0; i < this.batButtons.Length; i++)
			{
				this.batButtons[i].Vanish();
			}

			this.batBase = null;
			this.batMinimap = null;
			this.batMessageMng = null;
			this.batFPS = null;

			this.batResource0 = null;
			this.batResource1 = null;
			this.batResource2 = null;
			this.batResource3 = null;
			this.batPopulation = null;
			this.batStatus = null;
			this.batFactonLevel = null;
			this.batMultiSelected = null;

			this.batAlertButton = null;
			this.batRetreatButton = null;
			this.batCardButton = null;
			this.batCommandMessage = null;
			this.batProduction = null;
			this.hpBar = null;
			this.mouseOverText = null;
			this.batAims = null;
			this.batHelpPanel = null;

			for (int i = 0; i < this.batButtons.Length; i++)
			{
				this.batButtons[i] = null;
			}
		}
		#endregion

		#region 会話モード
		/// <summary>
		/// Restarts the in counter at 0 and stops the out counter, then creates and adds the six
		/// conversation widgets.
		/// </summary>
		private void StartConversationMode()
		{
			this.Mode = LayerMode.Conversation;

			conversationInCount = 0;
			conversationOutCount = -1;

			this.convBase = new Conversation.Base();
			this.convDateBase = new Conversation.DateBase();
			this.convMoon = new Conversation.Moon();
			this.convConvText = new Conversation.ConversationText();
			this.convNameText = new Conversation.NameText();
			this.convNext = new Conversation.Next();

			this.AddObject(this.convBase);
			this.AddObject(this.convDateBase);
			this.AddObject(this.convMoon);
			this.AddObject(this.convConvText);
			this.AddObject(this.convNameText);
			this.AddObject(this.convNext);
		}

		/// <summary>
		/// Starts the out counter, empties the texture cache and the image pool, and vanishes and
		/// nulls the conversation widgets. Mode is left unchanged; the caller follows with
		/// StartBattleMode.
		/// </summary>
		private void EndConversationMode()
		{
			conversationInCount = -1;
			conversationOutCount = 0;

			this.ConvImages.Clear();
			foreach (var item in this.convObjects)
			{
				item.Vanish();
			}
			this.convObjects.Clear();

			this.convBase.Vanish();
			this.convDateBase.Vanish();
			this.convMoon.Vanish();
			this.convConvText.Vanish();
			this.convNameText.Vanish();
			this.convNext.Vanish();

			this.convBase = null;
			this.convDateBase = null;
			this.convMoon = null;
			this.convConvText = null;
			this.convNameText = null;
			this.convNext = null;
		}
		#endregion
	}
}
