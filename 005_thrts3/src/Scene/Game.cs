using System.Collections.Generic;
using System.Linq;
using RTS;
using ace;
using thrts3.Command;
using thrts3.Script;
using thrts3.View;
using thrts3.Utils;
using thrts3.Renderer;
using System.Threading;
using libNetTrans.ConnectLayer;

namespace thrts3.Scene
{
	/// <summary>
	/// Scene that owns the simulation World, its view, and the queues and buffer pools that carry
	/// commands between the model thread and the render thread.
	/// </summary>
	internal class Game : ace.Scene
	{
		Thread updateModelThread;

		World world;

		public GameState State { get; private set; }

		public ThreadSafeQueue<FieldToViewCommand> FieldToViewCommands { get; private set; }

		public ThreadSafeQueue<UIToViewCommand> UIToViewCommands { get; private set; }

		public ThreadSafeQueue<ViewToModelSync> ViewToModelSyncCommands { get; private set; }

		public RecycleContainer<FieldToViewCommand> RecycledFieldToViewCommands { get; private set; }

		public RecycleContainer<UIToViewCommand> RecycledUIToViewCommands { get; private set; }

		public RecycleContainer<FieldToViewCommand.ObjectCommand> RecycledFieldToViewObjectCommands { get; private set; }

		public RecycleContainer<UIToFieldCommand> RecycledUIToFieldCommands { get; private set; }

		public RecycleContainer<ImageCommand> RecycledImageCommands { get; private set; }

		public RecycleContainer<ViewToModelSync> RecycledViewToModelSyncCommands { get; private set; }

		public RecycleContainer<FieldToViewCommand.MinimapCommand> RecycledMinimapCommandCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.ViewingAreaCommand> RecycledViewingAreaCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.MessageCommand> RecycledMessageCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.PingCommand> RecycledPingCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.MapAccessoryCommand> RecycledMapAccessoryCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.BulletCommand> RecycledBulletCommands { get; private set; }
		public RecycleContainer<FieldToViewCommand.EffectCommand> RecycledEffectCommands { get; private set; }

		public Renderer.RenderSettings RenderSetting
		{
			get;
			private set;
		}
		View.World viewWorld;

		/// <summary>
		/// Carries this player's commands to the others and brings back every player's; set by
		/// Main before Initialize.
		/// </summary>
		internal Network.Connector Connector;

		/// <summary>
		/// この端末のプレイヤー(陣営)の番号
		/// </summary>
		internal int PlayerIndex;

		/// <summary>
		/// Bloom is turned on only when lightweight mode is off and the setting asks for it.
		/// </summary>
		public Game(Renderer.RenderSettings renderSetting)
		{
			RenderSetting = renderSetting;

			State = GameState.Initializing;

			FieldToViewCommands = new ThreadSafeQueue<FieldToViewCommand>();
			UIToViewCommands = new ThreadSafeQueue<UIToViewCommand>();
			ViewToModelSyncCommands = new ThreadSafeQueue<ViewToModelSync>();

			RecycledFieldToViewCommands = new RecycleContainer<FieldToViewCommand>();
			RecycledFieldToViewObjectCommands = new RecycleContainer<FieldToViewCommand.ObjectCommand>();
			RecycledUIToViewCommands = new RecycleContainer<UIToViewCommand>();
			RecycledUIToFieldCommands = new RecycleContainer<UIToFieldCommand>();
			RecycledImageCommands = new RecycleContainer<ImageCommand>();
			RecycledViewToModelSyncCommands = new RecycleContainer<ViewToModelSync>();

			RecycledMinimapCommandCommands = new RecycleContainer<FieldToViewCommand.MinimapCommand>();
			RecycledViewingAreaCommands = new RecycleContainer<FieldToViewCommand.ViewingAreaCommand>();
			RecycledMessageCommands = new RecycleContainer<FieldToViewCommand.MessageCommand>();
			RecycledPingCommands = new RecycleContainer<FieldToViewCommand.PingCommand>();
			RecycledMapAccessoryCommands = new RecycleContainer<FieldToViewCommand.MapAccessoryCommand>();

			RecycledBulletCommands = new RecycleContainer<FieldToViewCommand.BulletCommand>();
			RecycledEffectCommands = new RecycleContainer<FieldToViewCommand.EffectCommand>();

			if (!RenderSetting.LightweightMode && RenderSetting.LightBloom)
			{
				HDRMode = true;
			}
		}

		/// <summary>
		/// Coroutine stepped once per engine update; each yield lets one frame draw so the loading
		/// screen keeps animating.
		/// </summary>
		private IEnumerable<object> Load()
		{
			int loadingCount = 0;
			foreach (var it in world.Load())
			{
				loadingCount++;
				// The loading screen switches to its Loading state on the 60th step, whether that
				// step comes from world loading or from the padding loop below.
				if (loadingCount == 60)
				{
					loadingLayer.State = LoadingLayer.StateType.Loading;
				}
				yield return 0;
			}

			// Pads short loads up to 60 steps so the Loading state is always reached before the
			// fade-out starts.
			while (loadingCount < 60)
			{
				loadingCount++;
				if (loadingCount == 60)
				{
					loadingLayer.State = LoadingLayer.StateType.Loading;
				}
				yield return 0;
			}

			viewWorld.FieldLayer.Initialize(world.Map.GridWidthCount, world.Map.GridHeightCount);
			// Applies the first field command, which is expected to exist once the field layer
			// knows the grid size.
			ApplyViewCommand();
			yield return 0;

			List<MapTipType> mapTips;
			int xCount;
			int zCount;
			world.Map.GenerateMapTips(out mapTips, out xCount, out zCount);

			viewWorld.FieldLayer.World.Map.DrawTerrain(mapTips, xCount, zCount);
			yield return 0;

			loadingLayer.State = LoadingLayer.StateType.FadeOut;
			loadingLayer.StartRemoving();
			yield break;
		}

		IEnumerator<object> loadingEnumerator;

		LoadingLayer loadingLayer;

		/// <summary>
		/// Only builds the model World; view objects are created later in StartLoading on the first
		/// update.
		/// </summary>
		public bool Initialize(InitializationParameter initParam)
		{
			var missionSource = Cache.GetCache<Mission>(initParam.Mission);
			var mission = missionSource.Create();

			world = new World(this, initParam, mission);
			world.PlayerUI.Index = PlayerIndex;
			world.ChangeShownPlayer(PlayerIndex);

			return true;
		}

		private void StartLoading()
		{
			State = GameState.Loading;

			loadingEnumerator = Load().GetEnumerator();

			viewWorld = new thrts3.View.World(this);

			AddLayer(viewWorld.FieldLayer);
			AddLayer(viewWorld.UILayer);

			loadingLayer = new LoadingLayer(this);
			AddLayer(loadingLayer);
		}

		/// <summary>
		/// The model thread starts only after loading finishes, so World.Update never runs
		/// alongside World.Load.
		/// </summary>
		private void StartPlaying()
		{
			isModelThreadRunning = true;
			updateModelThread = new Thread(UpdateModel);
			// A game the title started (Main.CreateScene) is never terminated; the thread must not
			// keep the process alive once the engine has closed.
			updateModelThread.IsBackground = true;
			updateModelThread.Start();

			Input.AsyncInput.Start();

			fps = new Utils.FPSMeasure("View");
		}

		/// <summary>
		/// Stops the model thread and waits for it before terminating the world, so Update never
		/// runs on a terminated world.
		/// </summary>
		public void Terminate()
		{
			if (isModelThreadRunning)
			{
				isModelThreadRunning = false;
				updateModelThread.Join();
				updateModelThread = null;
			}

			Input.AsyncInput.End();

			if (world != null)
			{
				world.Terminate();
				world = null;
			}
		}

		/// <summary>
		/// -1 means no view command has been applied yet; ApplyViewCommand handles that first call
		/// separately.
		/// </summary>
		int currentFrame = -1;

		Utils.FPSMeasure fps;

		volatile bool isModelThreadRunning;

		/// <summary>
		/// Runs on its own thread. RTS.Utils.GetTime is read as microseconds here, so 50 * 1000
		/// gives a 50 ms step, about 20 model updates a second.
		/// </summary>
		private void UpdateModel()
		{
			long frame_length = 50 * 1000;
			long now = 0;

			while (isModelThreadRunning == true)
			{
				if (RTS.Utils.GetTime() - now < frame_length)
				{
					// Sleeps in milliseconds, one less than what remains, so the spin loop below
					// covers sleep overshoot. Example: 12,400 µs left gives 12 - 1 = 11 ms.
					long wait = ((frame_length - (RTS.Utils.GetTime() - now)) / 1000) - 1;

					if (wait > 0)
					{
						Thread.Sleep((int)wait);
					}
				}

				// Busy-waits out the remainder so each step starts as close to the period as Sleep
				// alone would allow.
				while (RTS.Utils.GetTime() - now <= frame_length)
				{
					;
				}

				now = RTS.Utils.GetTime();

				if (world.CanProgressGames() == true)
				{
					// networkCommands is filled by SendCommand at the end of the previous
					// World.Update on this thread; commands are applied only when the world allows
					// progress and stay queued otherwise.
					foreach (var uitofieldCommand in networkCommands)
					{
						world.ApplyUIToFieldCommand(uitofieldCommand);
						// Each applied command goes back to its pool, so it must not be touched
						// after this.
						RecycledUIToFieldCommands.DiscardBuffer(uitofieldCommand);
					}
					networkCommands.Clear();
				}

				world.Update();
			}
		}

		/// <summary>
		/// State machine stepped once per frame: Initializing → Loading → WaitLoading → Playing.
		/// </summary>
		protected override void OnUpdating()
		{
			if (State == GameState.Initializing)
			{
				StartLoading();
			}
			else if (State == GameState.Loading)
			{
				Connector.TranslateOnLoading();
				if (loadingEnumerator.MoveNext())
				{
					return;
				}
				else
				{
					// WaitLoading waits for every human player before the model thread starts.
					State = GameState.WaitLoading;
				}
			}
			else if (State == GameState.WaitLoading)
			{
				// Tells the others this player has loaded, and starts when every human has.
				bool startPlaying;
				Connector.TranslateOnWaitStarting(PlayerIndex, out startPlaying);
				if (startPlaying)
				{
					State = GameState.Playing;
					StartPlaying();
				}
			}
			else if (State == GameState.Playing)
			{
				SendViewToModelSyncCommands();
				ApplyViewCommand();
				fps.Update();
			}
		}

		private List<UIToFieldCommand> networkCommands = new List<UIToFieldCommand>();

		private void SendViewToModelSyncCommands()
		{
			var d2mCommand = RecycledViewToModelSyncCommands.PopBuffer();
			d2mCommand.WheelRotation = Engine.Mouse.MiddleButton.WheelRotation;

			ViewToModelSyncCommands.Enqueue(d2mCommand);
		}

		/// <summary>
		/// Hands the command to the view, then returns every nested command and the command itself
		/// to their pools; the view must not keep references to them.
		/// </summary>
		private void ApplyFieldCommand(FieldToViewCommand fc)
		{
			viewWorld.ApplyFieldCommand(fc);

			foreach (var e in fc.MapAccessoryCommands)
			{
                RecycledMapAccessoryCommands.DiscardBuffer(e);
			}

			foreach (var e in fc.ObjectCommands)
			{
				RecycledFieldToViewObjectCommands.DiscardBuffer(e);
			}

			foreach (var e in fc.ConversationImageCommands)
			{
				RecycledImageCommands.DiscardBuffer(e);
			}

			foreach (var e in fc.MessageCommands)
			{
				RecycledMessageCommands.DiscardBuffer(e);
			}

			foreach (var e in fc.PingCommands)
			{
				RecycledPingCommands.DiscardBuffer(e);
			}

			foreach (var e in fc.BulletCommands)
			{
				RecycledBulletCommands.DiscardBuffer(e);
			}

			if (fc.MinimapCommand_ != null)
			{
                RecycledMinimapCommandCommands.DiscardBuffer(fc.MinimapCommand_);
			}

			if (fc.ViewingAreaCommand_ != null)
			{
				RecycledViewingAreaCommands.DiscardBuffer(fc.ViewingAreaCommand_);
			}

			RecycledFieldToViewCommands.DiscardBuffer(fc);
		}

		private void ApplyUICommand(UIToViewCommand uc)
		{
			viewWorld.FieldLayer.ApplyCommands(uc);
			viewWorld.UILayer.ApplyCommands(uc);

			RecycledUIToViewCommands.DiscardBuffer(uc);
		}

		/// <summary>
		/// Blocks the calling thread, polling every 1 ms, until the queue returns a non-null item;
		/// it never returns null.
		/// </summary>
		T ForceToDeque<T>(ThreadSafeQueue<T> queue)
		{
			T deque = default(T);


			while (deque == null)
			{
				deque = queue.TryDequeue();

				if (deque == null)
				{
					System.Threading.Thread.Sleep(1);
				}
			}

			return deque;
		}

		/// <summary>
		/// On the first call it takes exactly one field command and one UI command. After that it
		/// drains UI commands in groups that end with a StopOrder command, and pulls a field
		/// command on every third view frame.
		/// </summary>
		private void ApplyViewCommand()
		{
			if (currentFrame == -1)
			{
				var fc = ForceToDeque(FieldToViewCommands);
				ApplyFieldCommand(fc);

				var uc = UIToViewCommands.TryDequeue();
				// TryDequeue may return null here, and ApplyUICommand does not check for it.
				ApplyUICommand(uc);

				currentFrame = currentFrame + 1;
			}
			else
			{
				int count = 0;
				while (true)
				{
					UIToViewCommand uc = null;

					if (count == 0)
					{
						// The first UI command of each call blocks, so the view never runs ahead
						// of the UI producer.
						uc = ForceToDeque(UIToViewCommands);
					}
					else
					{
						uc = UIToViewCommands.TryDequeue();
					}

					if (uc == null) break;
					bool stopOrder = uc.StopOrder;
					ApplyUICommand(uc);

					// A group with no StopOrder is read to its end, blocking for each command, so
					// a frame is never applied in part.
					if (!stopOrder)
					{
						while (true)
						{
							uc = ForceToDeque(UIToViewCommands);

							stopOrder = uc.StopOrder;
							ApplyUICommand(uc);

							if (stopOrder) break;
						}
					}

					// Field commands arrive once per three view frames. Frame 0 is skipped because
					// the first call already used one.
					if (currentFrame != 0 && (currentFrame % 3) == 0)
					{
						var fc = ForceToDeque(FieldToViewCommands);
						ApplyFieldCommand(fc);
					}

					currentFrame = currentFrame + 1;
					count++;
				}
			}
		}

		/// <summary>
		/// Called by World.Update once a model tick: sends this player's commands through the
		/// connector and keeps every player's commands it hands back; UpdateModel applies and
		/// pools those. The sent commands go back to their pool here.
		/// </summary>
		public void SendCommand(IEnumerable<UIToFieldCommand> commands)
		{
			var sent = commands.ToList();
			int recvFrame;
			Connector.TranslateOnPlaying(PlayerIndex, world.CurrentTime, sent, out recvFrame, networkCommands);

			foreach (var command in sent)
			{
				RecycledUIToFieldCommands.DiscardBuffer(command);
			}
		}
	}
}
