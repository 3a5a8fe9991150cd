/*
 * Scripts the first main story mission. Main01Map names its map file, and Main01 builds event
 * sequences when the mission initializes, then advances them and checks for defeat on each update.
 * OnInitialize locates Reimu, sets supply, weakens the enemy's attacks and registers five event
 * groups; the later groups open with area events. The selection-help and music groups are queued
 * by the first group. The methods passed to ActionEvent share the reimu, shanghai and mouseMarker
 * fields, so each Hide marker method depends on its matching Show having run first.
 */
using System;
using System.Linq;

namespace thrts3.Story
{
	public class Main01Map : MapParameter
	{
		public Main01Map()
		{
			ParameterFilePath = "thrts3/Map/Story/Main01Map.map";
		}
	}

	public class Main01 : Mission
	{
		Unit reimu;
		/// <summary>
		/// Set by SummonAlice; after it runs, this holds the last doll created, which the Alice
		/// conversation's camera targets.
		/// </summary>
		Unit shanghai;
		Unit alice;
		/// <summary>
		/// Marker effect shared by the Show and Hide methods; Hide stops it and sets it to null.
		/// </summary>
		Effect mouseMarker;

		EventManager eventManager = new EventManager();

		// シーンを強制的に終了させるかどうか
		bool doForceToWin = false;

		public Main01()
		{
			SelectableMaps = new string[]{
				typeof(Main01Map).FullName
			};
		}

		void ShowAims( World world )
		{
			world.Story.AddMainAim( 0, "森を抜ける。" );
			world.Story.AddMainAim( 1, "全滅しないようにする。" );
		}

		void FinishAims( World world )
		{
			// A forced win skips checking off aim 0.
			if( doForceToWin )
			{
				return;
			}

			world.Story.CheckMainAim( 0 );
		}

		void PlayBGM( World world )
		{
			world.SoundManager.PlayBGM( 0, typeof(thrts3.Parameter.BGM.Map_ForestOfMagic).FullName, 2.0f );
		}

		void ShowHelpPanelSelect( World world )
		{
			world.Story.AddHelpPanel( "thrts3/Image/Icon/HelpPanelSelect.png",
				"thrts3/Image/HelpPanel/Select.png" );
		}

		void ShowHelpPanelSelectOther( World world )
		{
			world.Story.AddHelpPanel( "thrts3/Image/Icon/HelpPanelSelectOther.png",
				"thrts3/Image/HelpPanel/SelectOther.png" );
		}

		void ShowMouseMarkerLeft( World world )
		{
			// The marker is placed one unit above Reimu's position.
			var pos = reimu.Position;

			mouseMarker = world.EffectManager.Create( typeof(thrts3.Parameter.Effect.UI_MOUSE_MARKER_LEFT).FullName,
				pos + new Vector3DF( 0.0f, 1.0f, 0.0f ), 0, 1 );
		}

		void HideMouseMarkerLeft( World world )
		{
			mouseMarker.Stop();
			mouseMarker = null;
		}

		void ShowMouseMarkerRight( World world )
		{
			// The map must contain an area named moving, or First throws. The X and Y of the
			// area's 2D center become the marker's X and Z.
			var moveArea = world.Map.EventAreas.Where( b => b.Name == "moving" ).First();
			var center   = moveArea.Center;

			mouseMarker = world.EffectManager.Create( typeof(thrts3.Parameter.Effect.UI_MOUSE_MARKER_RIGHT).FullName,
				new Vector3DF( center.X, 1.0f, center.Y ), 0, 1 );
		}

		void HideMouseMarkerRight( World world )
		{
			mouseMarker.Stop();
			mouseMarker = null;
		}

		// アリスの登場させる
		void SummonAlice( World world )
		{
			// Both areas must exist; the X and Y of their 2D centers become world X and Z.
			var aliceArea1 = world.Map.EventAreas.Where( b => b.Name == "aliceArea1" ).FirstOrDefault();
			var aliceArea2 = world.Map.EventAreas.Where( b => b.Name == "aliceArea2" ).FirstOrDefault();

			var areaCenter1 = aliceArea1.Center;
			var areaCenter2 = aliceArea2.Center;

			// アリスを配置する
			var pos = new Vector3DF( areaCenter1.X, 0.0f, areaCenter1.Y );
			// The Alice unit is first stored in shanghai, and each doll created below then
			// overwrites it.
			shanghai = world.UnitManager.Create( typeof(thrts3.Parameter.Unit.Heroine.Alice).FullName, world.Factions[0], pos, null );
			shanghai.FrontAngle = 90.0f;

			// 上海人形のパラメータを設定する
			world.Factions[0].UnitParameters[typeof(thrts3.Parameter.Unit.Heroine.ShanghaiDoll).FullName].HP = 100.0;
			// These faction-wide doll settings, including clearing the creation sound, are changed
			// before any doll below is created.
			world.Factions[0].BulletParameters[typeof(thrts3.Parameter.Bullet.BulletShanghai_Doll).FullName].Attack = 10.0;
			world.Factions[0].BulletParameters[typeof(thrts3.Parameter.Bullet.BulletShanghai_Doll).FullName].MaxRange = 48.0f;
			world.Factions[0].UnitParameters[typeof(thrts3.Parameter.Unit.Heroine.ShanghaiDoll).FullName].SEOnCreating = string.Empty;

			// 複数の上海人形を配置する
			for( var z = 0; z < 6; ++z )
			{
				// Builds a grid of 3 columns by 6 rows, 18 dolls spaced 32 apart: x offsets of
				// -32, 0 and 32, and z offsets from -32 to 128, around the second area's center.
				for( var x = 0; x < 3; ++x )
				{
					pos = new Vector3DF( areaCenter2.X + ( x - 1 )*16.0f*2, 0.0f, areaCenter2.Y + ( z - 1 )*16.0f*2 );
					shanghai = world.UnitManager.Create( typeof(thrts3.Parameter.Unit.Heroine.ShanghaiDoll).FullName, world.Factions[0], pos, null );
					shanghai.FrontAngle = 90.0f;
				}
			}
		}

		void Win( World world )
		{
			// With only one faction, nothing happens; otherwise the NeverLose flag set in
			// OnInitialize is cleared before Lose is called.
			if( world.Factions.Count() > 1 )
			{
				world.Factions[1].NeverLose = false;
				world.Factions[1].Lose();
			}
		}

		// アリスの登場後に発動するイベントを追加する
		void AddAliceConversationEvent( World world )
		{
			// shanghai.Position is read when this array is built, so SummonAlice must run first
			// and the camera targets the last doll.
			var events = new Event[]
			{
				new CameraMoveEvent( eventManager, world.Factions[0], shanghai.Position, world.Factions[0].CameraDistanceMin, 60.0f, 30 ),

				new ConversationEvent( world, "thrts3/Conversation/Main/1-2.conv", 1 ),
				new DelayEvent( 1 ),

				new CameraRestoreEvent( eventManager, world.Factions[0], 30 ),

				new EndEvent()
			};

			eventManager.AddEventGroup( events );
		}

		// シーンの終了後に発動するイベントを追加する
		void AddFinishConversationEvent( World world )
		{
			// Checks aims first, then moves the camera to Reimu, plays conversation 1-3, restores
			// the camera and ends with Win.
			var events = new Event[]
			{
				new ActionEvent( world, FinishAims, 1 ),

				new CameraMoveEvent( eventManager, world.Factions[0], reimu.Position, world.Factions[0].CameraDistanceMin, 45.0f, 30 ),

				new ConversationEvent( world, "thrts3/Conversation/Main/1-3.conv", 1 ),
				new DelayEvent( 1 ),

				new CameraRestoreEvent( eventManager, world.Factions[0], 30 ),

				new ActionEvent( world, Win, 1 ),

				new EndEvent()
			};

			eventManager.AddEventGroup( events );
		}

		public override void OnInitialize( World world )
		{
			if( world.Factions.Count() > 1 )
			{
				// Win clears this flag later, just before making this faction lose.
				world.Factions[1].NeverLose = true;
			}

			//配置したユニット(博麗霊夢)を取得
			reimu = world.UnitManager.Units.Where( b => b.faction == world.Factions[0] && b.Parameter is thrts3.Parameter.Unit.Heroine.Reimu ).FirstOrDefault();
			// Assumes the map places a Reimu unit in the first faction; FirstOrDefault gives null
			// otherwise.
			world.Factions[0].CameraFocus = reimu.Position;

			// 最大食糧数を設定する
			world.Factions[0].ActualMaxSupply = 40;

			// 敵の攻撃を弱める
			foreach( var bul in world.Factions[1].BulletParameters )
			{
				// Multiplies every bullet attack of the second faction by 0.8; for example, 10
				// becomes 8.
				bul.Value.Attack *= 0.8f;
			}

			// パートを取得して、シーケンスを登録する
			var startPart    = new Event[]
			{
				new ActionEvent( world, PlayBGM, 1 ),

				new EndEvent()
			};

			// Waits for Reimu to be selected and then for Reimu to enter the moving area, each
			// wait bracketed by showing and hiding its marker.
			var selectPart    = new Event[]
			{
				new ActionEvent( world, ShowHelpPanelSelect, 1 ),
				new ActionEvent( world, ShowMouseMarkerLeft, 1 ),
				new ConditionEvent( world, w => w.Factions[0].IsObjectSelected( reimu ), 1 ),
				new ActionEvent( world, HideMouseMarkerLeft, 1 ),

				new ActionEvent( world, ShowMouseMarkerRight, 1 ),
				new AreaEvent( world, "moving", reimu ),
				new ActionEvent( world, HideMouseMarkerRight, 1 ),
				new ActionEvent( world, ShowHelpPanelSelectOther, 1 ),

				new EndEvent()
			};

			// Queues the selection-help and music groups only after conversation 1-1 and its
			// delay.
			var firstPart = new Event[]
			{ 
				new ConversationEvent( world, "thrts3/Conversation/Main/1-1.conv", 1 ), 
				new DelayEvent( 20 ),

				new AddEventGroupEvent( eventManager, 1, selectPart ),
				new AddEventGroupEvent( eventManager, 1, startPart ),

				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/MARISA.png", "霧雨魔理沙", "私の家も無事だったし、これからどうするんだ？", 25, 1 ),
				new DelayEvent( 80 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/REIMU.png", "博霊霊夢", "とりあえず森から出ましょ、\nそれで怪しいところからしらみつぶしよ", 30, 1 ),
				new DelayEvent( 100 ),
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/REIMU.png", "博霊霊夢", "妖精たちも武器のおかげではしゃいでるし、\nこれはやっぱり異変かしらね", 35, 1 ), 
				new DelayEvent( 20 ), 

				new ActionEvent( world, ShowAims, 1 ), 

				new EndEvent()
			}; 
			// This part and the next two open with an AreaEvent checked every 4 calls against any
			// first-faction unit; lastPart instead waits for Reimu alone.
			var secondPart = new Event[]
			{ 
				new AreaEvent( world, "firstEnemy", world.Factions[0], 4 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/MARISA.png", "霧雨魔理沙", "いいかお前達、落ち着いてよく狙って戦うんだぞ", 30, 1 ), 
				new DelayEvent( 100 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/REIMU.png", "博霊霊夢", "あんたは戦わないわけ？", 22, 1 ), 
				new DelayEvent( 70 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/MARISA.png", "霧雨魔理沙", "妖精マスターだからな、後ろで偉そうにしてるのが仕事だぜ", 30, 1 ), 
				new EndEvent() 
			}; 
			var thirdPart  = new Event[]
			{ 
				new AreaEvent( world, "alice", world.Factions[0], 4 ), 

				new ActionEvent( world, SummonAlice, 1 ), 

				new ActionEvent( world, AddAliceConversationEvent, 1 ), 

				new EndEvent() 
			}; 
			var fourthPart = new Event[]
			{ 
				new AreaEvent( world, "battleconversation", world.Factions[0], 4 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/MARISA.png", "霧雨魔理沙", "大勢でドンパチしてると河童のサバイバルゲームみたいだぜ\n妖精たちの戦争ごっこと言ったところか？", 40, 1 ), 
				new DelayEvent( 130 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/Alice.png", "アリス・マーガトロイド", "………ごっこで済めばいいのだけれど", 30, 1 ), 
				new DelayEvent( 70 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/REIMU.png", "博霊霊夢", "………？\nアリス、なにか言った？", 22, 1 ), 
				new DelayEvent( 70 ), 
				new MessageEvent( world, world.Factions[0], "thrts3/Image/Thumbnail/Alice.png", "アリス・マーガトロイド", "気にしないで、独り言よ\n油断せず集中攻撃、各個撃破していきましょう", 30, 1 ), 
				new EndEvent() 
			}; 
			var lastPart   = new Event[]
			{
				new AreaEvent( world, "finish", reimu ), 

				new ActionEvent( world, AddFinishConversationEvent, 1 ),

				new EndEvent()
			};

			eventManager.AddEventGroup( firstPart );
			eventManager.AddEventGroup( secondPart );
			eventManager.AddEventGroup( thirdPart );
			eventManager.AddEventGroup( fourthPart );
			eventManager.AddEventGroup( lastPart );
		}

		bool CheckAnnihilation( World world )
		{
			// 自陣営のユニットを調べる
			var units = world.UnitManager.Units.Where( b => b.faction == world.Factions[0] );
			// Only units whose Exists() is true are counted, and having no units at all also
			// counts as annihilation.
			int count = 0;

			foreach( var u in units )
			{
				if( u.Exists() )
				{
					++count;
				}
			}

			// 全滅しているかどうか
			bool isDestroy = ( count == 0 );

			return isDestroy;
		}

		/// <summary>
		/// Updates the event groups before the defeat check; Lose is called on every update while
		/// the count is zero.
		/// </summary>
		public override void OnUpdate( World world )
		{
			// 会話管理の更新
			eventManager.Update();

			// 全滅判定
			bool isDestroy = CheckAnnihilation( world );
			if( isDestroy )
			{
				world.Factions[0].Lose();
			}
		}

		public override void ForceToWin( World world )
		{
			// Sets the flag so that FinishAims skips aim 0, then queues a group that builds the
			// finish conversation.
			doForceToWin = true;

			// 会話管理に登録を出す
			var events = new Event[]
			{
				new ActionEvent( world, AddFinishConversationEvent, 1 ),
				new EndEvent()
			};

			eventManager.AddEventGroup( events );
		}
	}
}
