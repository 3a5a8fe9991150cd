/*
 * Turns one player's mouse and keyboard input into selection, camera movement, view feedback and
 * field commands, in two passes over the same inputs. UpdateASync dequeues the pending inputs and
 * updates preselection, selection, groups, area drag and camera at once. It then fills one
 * UIToViewCommand and logs the inputs. EndUpdating replays the logged inputs through UpdateSync,
 * which fills hover and button data on the FieldToViewCommand and appends UIToFieldCommands, then
 * runs conversation mode and discards the inputs. Both passes share UIState and BattleState.
 * Multi-step button actions keep their button, targets and execute and clickPosition delegates in
 * fields until ResetButtonState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ace;
using thrts3.Input;
using thrts3.Command;
using thrts3.Utils;
using thrts3.Model;
using InputData = thrts3.Input.AsyncInput.InputData;

namespace thrts3.Model.UI
{
	/// <summary>
	/// UIの処理を担当するクラス
	/// </summary>
	class UI
	{
		/// <summary>
		/// 範囲選択を開始するドラッグ距離のしきい値
		/// </summary>
		const int selectingAreaThreshold = 13;

		/// <summary>
		/// UIの状態
		/// </summary>
		UIState UIState { get; set; }

		/// <summary>
		/// 戦闘画面のUIの状態
		/// </summary>
		BattleState BattleState { get; set; }

		/// <summary>
		/// Picking helper queried either with a ray or with a screen rectangle; every GetObject
		/// call here is followed directly by a read of SelectedObjects or AccessoryObjects, and the
		/// code treats those lists as the result of that call.
		/// </summary>
		internal SelectionWorld SelectionWorld { get; private set; }
		
		/// <summary>
		/// マウスホイールの回転角度
		/// 
		/// Viewからキャプチャして，1ステップごとにクリアする
		/// </summary>
		double wheelRotation = 0;

		/// <summary>
		/// Field commands appended by UpdateSync and by the lambdas stored in clickPosition; each
		/// one is popped from World.Game.RecycledUIToFieldCommands and filled before Add.
		/// </summary>
		internal List<UIToFieldCommand> Commands { get; private set; }

		/// <summary>
		/// View commands, one for each UpdateASync call plus one from GenerateInitializingCommand,
		/// each popped from World.Game.RecycledUIToViewCommands.
		/// </summary>
		internal List<UIToViewCommand> UIToViewCommands { get; private set; }
		
		/// <summary>
		/// ドラッグが開始された位置
		/// </summary>
		Vector2DI dragPoint;

		/// <summary>
		/// 範囲選択が有効かどうか
		/// </summary>
		bool enableToSelectArea = false;

		/// <summary>
		/// 範囲選択処理を開始したスクリーン座標
		/// </summary>
		Vector2DI selectingAreaStartingPoint;

		/// <summary>
		/// 範囲選択処理を終了したスクリーン座標
		/// </summary>
		Vector2DI selectingAreaEndingPoint;

		/// <summary>
		/// 選択対象を取得するメソッド
		/// 
		/// Task系で成功か失敗かを判定する
		/// 
		/// Taskで登録したものはコマンド実行完了後にnullにする
		/// </summary>
		Func<bool> execute = null;
		/// <summary>
		/// Receives the chosen ground point in SelectPosition state. It is set together with
		/// execute by the alert, retreat and ExecuteWithPosition cases of UpdateSyncBattleNormal
		/// and cleared by ResetButtonState. The point's X and Z become the command Position's X and
		/// Y.
		/// </summary>
		Action<Vector3DF> clickPosition = null;

		/// <summary>
		/// 会話モードを担当するオブジェクト
		/// </summary>
		Conversation conversation { get; set; }

		/// <summary>
		/// 建築Behaviorにおける建築対象の情報
		/// </summary>
		BuildingParameter buildingParameter = null;

		/// <summary>
		/// クリックされたボタンを格納する
		/// </summary>
		ButtonParameter pressedButton = null;


		/// <summary>
		/// Every input array dequeued by UpdateASync since the last clear; EndUpdating replays them
		/// through UpdateSync and then discards them, and StartUpdating clears the list.
		/// </summary>
		List<InputData[]> inputLogs = new List<InputData[]>();

		/// <summary>
		/// Hover flag for each command-button slot, rewritten by UpdateSync for every input before
		/// UpdateSyncBattleNormal reads it to decide whether a left push hit a button.
		/// </summary>
		bool[] isOnButtons = new bool[24];

		/// <summary>
		/// Selected objects that carry the same enabled button as pressedButton; filled on a button
		/// click and used to build the resulting commands, including the later building command.
		/// </summary>
		List<Object> buttonTargetObjects = new List<Object>();

		/// <summary>
		/// Reused buffer of per-cell preview results; CalcBuildingArea clears and refills it on
		/// each input in Building state before it is appended to command.UI.BuildingAreas.
		/// </summary>
		List<UIInformation.BuildingArea> buildingArea = new List<UIInformation.BuildingArea>();

		/// <summary>
		/// Sound-effect paths added to a command's SoundEffects list: the command sound for orders,
		/// the select sound for selection changes and the click sound for the alert and retreat
		/// buttons.
		/// </summary>
		string SE_CommandObject = "thrts3/SE/COMMAND_OBJECT.wav";
		string SE_SelectObject = "thrts3/SE/SELECT_OBJECT.wav";
		string SE_Click = "thrts3/SE/CLICK.wav";

		#region UIの処理

		/// <summary>
		/// World using field.
		/// </summary>
		internal World World { get; private set; }

		/// <summary>
		/// Starts in battle mode with no pending button action; the conversation object is built
		/// once here and reinitialized by each StartConversation.
		/// </summary>
		public UI(World world)
		{
			World = world;

			SelectionWorld = new SelectionWorld();

			this.Commands = new List<UIToFieldCommand>();

			this.UIToViewCommands = new List<UIToViewCommand>();

			this.conversation = new Conversation( world.Game );

			this.UIState = UIState.Battle;

			this.BattleState = BattleState.Normal;
		}

		public void Terminate()
		{
			SelectionWorld.Terminate();
		}



		#region ハンドラ

		/// <summary>
		/// 非同期側でセットされたViewToModelSyncCommandから，UI側に必要な情報を引っ張ってくる
		/// </summary>
		public void ApplyViewToModelSyncCommand( ViewToModelSync command )
		{
			// Only the first non-zero wheel rotation reported since StartUpdating is kept, and
			// later reports are ignored until StartUpdating sets it back to 0. UpdateCamera reads
			// it for every input, so with a positive rotation and three inputs dequeued,
			// CameraDistance drops by 60.
			if( this.wheelRotation == 0 )
			{
				this.wheelRotation = command.WheelRotation;
			}
		}

		/// <summary>
		/// Switches to conversation mode and pauses the world; EndUpdating then feeds the
		/// conversation each frame, and once it has no commands left it resumes the world and
		/// returns to Battle with Normal state.
		/// </summary>
		public void StartConversation( IEnumerable<Conversation.Command> commands )
		{
			this.UIState = UIState.Conversation;

			this.conversation.Initialize();

			this.conversation.AddCommands( commands );

			this.World.Pause();
		}

		#endregion


		/// <summary>
		/// 1Frameの処理を開始する
		/// </summary>
		public void StartUpdating( PlayerUI playerUI )
		{
			// Once the list is cleared, EndUpdating replays only the inputs logged after this
			// call.
			this.inputLogs.Clear();
			this.wheelRotation = 0;
		}

		/// <summary>
		/// 1Frameを処理する
		/// UpdateASyncはEndUpdatingの前に呼ばれる(Viewは実際には異なるスレッドで動作し，非同期更新ですよとしているものも含まれる)
		/// 
		/// Task系の処理はView側からの入力があるため，こちら側で処理はしない
		/// もしタスクの中に即実行のタスクがあれば，こちらでも処理が動く
		/// 表示上の処理はすべて非同期処理に書く
		/// クライアントの入力に応じたタスクの生成は同期処理に書く
		/// 
		/// 一部自立して動くUIもあるため，それは非同期処理に書く
		/// </summary>
		public void EndUpdating(PlayerUI playerUI, FieldToViewCommand command)
		{
			// Set when any logged input has a left-button Push, and passed to conversation.Update
			// after the replay.
			var isAnyDragReleased = false;
			// Inputs are replayed array by array in the order UpdateASync dequeued them, so hover
			// flags and state transitions follow the same sequence as on the asynchronous side.
			foreach (var inputs in this.inputLogs)
			{
				foreach (var input in inputs)
				{
					// このリリース状態のタイミング情報で，次のDrag状態は変化させる必要がある
					if(input.MouseLeftState == MouseButtonState.Push )
					{
						isAnyDragReleased = true;
					}

					// 操作できない陣営(ストーリーの演出中)は命令を出さない
					if( World.Factions[playerUI.Index].IsControllable ) UpdateSync( input, playerUI, command );
				}
			}

			// Reported every frame. It is set before the conversation block, so a conversation
			// that ends during this frame still reports true for it.
			command.IsConversationMode = this.UIState == UIState.Conversation;

			if( this.UIState == UIState.Conversation )
			{
				// Selection and focus are emptied on every frame of conversation mode, so no
				// selection or focus survives a conversation.
				playerUI.SelectedObjects.Clear();
				playerUI.FocusedObjects.Clear();

				this.conversation.UpdateAlaways();
				this.conversation.Update( isAnyDragReleased );

				this.conversation.AssignCommands( command );

				// When the conversation runs out of commands, world time resumes and BattleState
				// becomes Normal regardless of what it was before.
				if( this.conversation.HasRestCommands() == false )
				{
					this.World.Resume();
					this.UIState = UIState.Battle;
					this.BattleState = BattleState.Normal;
				}
			}

			// 1フレームをすべて処理したら，入力を破棄する
			foreach( var inputs in this.inputLogs )
			{
				// Discarding happens only after the replay, because UpdateSync reads the same
				// arrays the asynchronous pass logged.
				Input.AsyncInput.DiscardInputs( inputs );
			}
			this.inputLogs.Clear();

			return;
		}

		/// <summary>
		/// Synchronous handler for one replayed input; only Battle state is handled, so
		/// conversation mode issues nothing here. In Battle state it first refreshes hover data and
		/// the button panel, then lets the help panel or a story click consume the input, and only
		/// then runs the BattleState-specific logic.
		/// </summary>
		void UpdateSync( InputData input, PlayerUI playerUI, FieldToViewCommand command )
		{
			switch( this.UIState )
			{
				case UIState.Battle:

					// 以下の処理は，UpdateASyncと一致しているべし

					var isOnAlert = UIUtils.IsOnAlertButton( input.MousePosition.X, input.MousePosition.Y );
					var isOnRetreat = UIUtils.IsOnRetreatButton( input.MousePosition.X, input.MousePosition.Y );
					var isOnCardButton = UIUtils.IsOnCardButton( input.MousePosition.X, input.MousePosition.Y );

					command.UI.IsOnAlertButton = isOnAlert;
					command.UI.IsOnRetreatButton = isOnRetreat;
					command.UI.IsOnCardButton = isOnCardButton;

					if( IsInFieldArea(input.MousePosition  ) )
					{
						Vector3DF from, to;
						CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );

						// Hover text goes to the single hit object, or, when the ray hits several
						// objects, to the one GetNearObject picks by smallest Position.Z; with no
						// hit the name and texts are cleared.
						SelectionWorld.GetObject( ref from, ref to, World.Factions[playerUI.Index] );

						if( SelectionWorld.SelectedObjects.Count == 1 )
						{
							SendUIInformation( SelectionWorld.SelectedObjects[0], command );
						}
						else if( SelectionWorld.SelectedObjects.Count > 1 )
						{
							Object nearObject;
							GetNearObject( SelectionWorld.SelectedObjects, out nearObject );

							SendUIInformation( nearObject, command );
						}
						else if( SelectionWorld.SelectedObjects.Count == 0 )
						{
							command.UI.OnMouseObjectName = null;
							command.UI.OnMouseTexts = null;
						}
					}
					else
					{
						command.UI.OnMouseObjectName = null;
						command.UI.OnMouseTexts = null;
					}

					command.UI.mouseX = input.MousePosition.X;
					command.UI.mouseY = input.MousePosition.Y;

					var isOnMinimap = false;
					Vector3DF _;
					// Only the success flag is used; with clampPosition false the test fails
					// anywhere outside the minimap square.
					if( GetFieldPositionWithMinimap( playerUI, input.MousePosition, false, out _ ) )
					{
						isOnMinimap = true;
					}

					// Every slot is reset first, so a slot that no focused object fills stays
					// hidden and disabled; the next loop then sets hover and mirrors it into
					// isOnButtons for UpdateSyncBattleNormal.
					for( int i = 0; i < command.UI.Buttons.Length; i++ )
					{
						command.UI.Buttons[i].IsShown = false;
						command.UI.Buttons[i].IsEnabled = false;
						command.UI.Buttons[i].IsMouseOver = false;
						command.UI.Buttons[i].ImagePath = string.Empty;
						command.UI.Buttons[i].GageColor = Color.White;
						command.UI.Buttons[i].GageValue = 0;
					}

					for( int i = 0; i < command.UI.Buttons.Length; i++ )
					{
						if( UIUtils.IsOnButton( i, input.MousePosition.X, input.MousePosition.Y ) )
						{
							command.UI.Buttons[i].IsMouseOver = true;
							this.isOnButtons[i] = true;
						}
						else
						{
							command.UI.Buttons[i].IsMouseOver = false;
							this.isOnButtons[i] = false;
						}
					}

					// Each focused object's shown buttons are written to their PositionIndex slot;
					// when several focused objects define a button at the same slot, the later one
					// in FocusedObjects overwrites the earlier.
					foreach( var obj in playerUI.FocusedObjects )
					{
						var parameter = obj.GetObjectParameter();
						foreach( var button in parameter.ButtonParameters )
						{
							if( button.IsShown( obj ) )
							{
								command.UI.Buttons[button.PositionIndex].IsShown = true;
								command.UI.Buttons[button.PositionIndex].ImagePath = button.IconPath;
								command.UI.Buttons[button.PositionIndex].IsEnabled = button.IsEnabled( obj );
								command.UI.Buttons[button.PositionIndex].GageColor = button.GetGaugeColor( obj );
								command.UI.Buttons[button.PositionIndex].GageValue = button.GetGaugeValue( obj );
							}
						}
					}

					// ヘルプパネルの表示中は右クリックで閉じ、アイコンの左クリックで開く
					World.Story.UpdateMouseOver( input.MousePosition.X, input.MousePosition.Y );
					// An open help panel swallows the input: a right push closes it and no
					// battle-state handling runs, so no order is issued while it is shown.
					if( World.Story.IsHelpPanelShown )
					{
						if( input.MouseRightState == MouseButtonState.Push ) World.Story.CloseHelpPanel();
						break;
					}
					// A left push that Story.Click accepts is consumed before the state switch, so
					// it neither selects nor issues an order.
					if( input.MouseLeftState == MouseButtonState.Push && World.Story.Click( input.MousePosition.X, input.MousePosition.Y ) ) break;

					// BattleState is shared with the asynchronous pass; there is no SelectArea
					// case, so inputs replayed while an area drag is active only update hover and
					// buttons here.
					switch( this.BattleState )
					{
						case BattleState.Normal:
							UpdateSyncBattleNormal(input, playerUI, command, isOnAlert, isOnRetreat, isOnMinimap );
							break;

						case BattleState.SelectMinimap:
							UpdateSyncBattleSelectMinimap( input );
							break;

						case BattleState.SelectPosition:
							{
								command.UI.CommandMessage = "地面をクリックしてください。";

								// 常に選択すべきかを判定し続ける
								if( execute.Invoke() == false )
								{
									// execute reports whether the pending action can still run,
									// such as whether any target still exists; once it is false
									// the action is dropped before the click is read.
									ResetButtonState();
									break;
								}

								// A left push tries the minimap first, then the field area, and
								// hands the point to clickPosition; ResetButtonState follows
								// either way, so a click that hits neither cancels the action.
								// clickPosition runs before the reset, so lambdas that read
								// pressedButton still see it.
								if( input.MouseLeftState == MouseButtonState.Push )
								{
									Vector3DF p;
									if( GetFieldPositionWithMinimap( playerUI, input.MousePosition, false, out p ) )
									{
										clickPosition( p );
									}
									else if( GetFieldPsitionWithFieldArea( playerUI, input.MousePosition, out p ) )
									{
										clickPosition( p );
									}

									ResetButtonState();
								}
								// A right push cancels the pending position choice without sending
								// anything.
								if( input.MouseRightState == MouseButtonState.Push )
								{
									ResetButtonState();
								}
							}
							break;

						case BattleState.Building:
							{
								command.UI.CommandMessage = "建築位置をクリックしてください。";

								// 現在の位置をプレビューに表示しておく必要がある
								var targetExist = false;
								Vector2DI p;
								// The preview is recomputed for every input so the view can show
								// which cells under the cursor can be built on; targetExist is
								// true only when every cell reports Success.
								if( CalcBuildingPosition( playerUI, input.MousePosition, out p ) )
								{
									int size;
									targetExist = CalcBuildingArea( p, World, World.Factions[playerUI.Index], this.buildingParameter, this.buildingArea, out size );

									command.UI.BuildingAreas.AddRange( this.buildingArea );
									command.UI.BuildingAreaSize = size;
								}

								// 常に選択すべきかを判定し続ける
								if( execute.Invoke() == false )
								{
									ResetButtonState();
									break;
								}

								if( input.MouseLeftState == MouseButtonState.Push )
								{
									// A left push over a spot with any blocked cell is ignored and
									// Building state continues, so the player can click again.
									if( targetExist )
									{
										// One command carries all target IDs; ObjectType comes
										// from the first target only, and ButtonIndex is the slot
										// of the pressed button.
										var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
										command_.Type = UIToFieldCommandType.ExecuteButtonBuilding;
										if( this.buttonTargetObjects.First() is Unit )
										{
											command_.ObjectType = ObjectType.Unit;
										}
										if( this.buttonTargetObjects.First() is Building )
										{
											command_.ObjectType = ObjectType.Building;
										}
										command_.BuildingPosition = p;
										command_.ButtonIndex = this.pressedButton.PositionIndex;
										foreach( var o in this.buttonTargetObjects )
										{
											command_.Objects.Add( o.ID );
										}
										this.Commands.Add( command_ );

										ResetButtonState();
									}
								}
								if( input.MouseRightState == MouseButtonState.Push )
								{
									ResetButtonState();
								}
							}
							break;
					}
					break;
			}
		}


		/// <summary>
		/// Handles a replayed input in Normal state in a fixed priority: minimap, alert button,
		/// retreat button, command buttons, then the field. Only the first matching region acts, so
		/// a right click on the minimap moves units and never reaches the field branch.
		/// </summary>
		void UpdateSyncBattleNormal( InputData input, PlayerUI playerUI, FieldToViewCommand command, bool isOnAlert, bool isOnRetreat, bool isOnMinimap )
		{
			// ミニマップがクリックされた場合はカメラを移動できる

			if( isOnMinimap )
			{
				if( input.MouseLeftState == MouseButtonState.Push )
				{
					// A left push on the minimap enters SelectMinimap; the asynchronous pass then
					// moves the camera focus while the button is held, and
					// UpdateSyncBattleSelectMinimap returns to Normal on release.
					this.BattleState = BattleState.SelectMinimap;
				}
				else if( input.MouseRightState == MouseButtonState.Push )
				{
					// 右クリック時には，クリックした位置に向かって移動する

					Vector3DF fieldPosition;
					// The result flag is not checked because isOnMinimap came from the same test
					// at the same position.
					GetFieldPositionWithMinimap( playerUI, input.MousePosition, false, out fieldPosition );

					CreateCommandClickPosition( input, playerUI, fieldPosition );
				}
			}
			else if( isOnAlert )
			{
				if( input.MouseLeftState == MouseButtonState.Push )
				{
					command.SoundEffects.Add( this.SE_Click );

					// execute always returns true for alert and retreat, so the position choice
					// stays pending until a click or a right push resets it. The lambda stores
					// field X and Z as Position X and Y and records the sender index.
					this.execute = () => { return true; };
					this.clickPosition = p =>
						{
							var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
							command_.Type = UIToFieldCommandType.AlertPosition;
							command_.Position.X = p.X;
							command_.Position.Y = p.Z;
							command_.SenderIndex = playerUI.Index;

							Commands.Add( command_ );
						};
					this.BattleState = BattleState.SelectPosition;
				}
			}
			else if( isOnRetreat )
			{
				if( input.MouseLeftState == MouseButtonState.Push )
				{
					command.SoundEffects.Add( this.SE_Click );

					this.execute = () => { return true; };
					// Same pattern as the alert button, differing only in the command type.
					this.clickPosition = p =>
						{
							var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
							command_.Type = UIToFieldCommandType.RetreatPosition;
							command_.Position.X = p.X;
							command_.Position.Y = p.Z;
							command_.SenderIndex = playerUI.Index;

							Commands.Add( command_ );
						};
					this.BattleState = BattleState.SelectPosition;
				}
			}
			else if( isOnButtons.Any( a => a ) )
			{
				if( input.MouseLeftState == MouseButtonState.Push )
				{
					this.pressedButton = null;
					// The pressed button is searched slot by slot among the focused objects'
					// buttons. The first slot that is hovered and shown, with a focused object
					// whose button there is both shown and enabled, wins, and the loops stop once
					// one is found.
					for( int i = 0; i < this.isOnButtons.Length && this.pressedButton == null; i++ )
					{
						if( this.isOnButtons[i] && command.UI.Buttons[i].IsShown )
						{
							foreach( var obj in playerUI.FocusedObjects )
							{
								var parameter = obj.GetObjectParameter();
								foreach( var button in parameter.ButtonParameters )
								{
									if( button.PositionIndex == i )
									{
										if( button.IsShown( obj ) && button.IsEnabled( obj ) )
										{
											this.pressedButton = button;
											break;
										}
									}
								}

								if( this.pressedButton != null )
								{
									break;
								}
							}
						}
					}

					if( this.pressedButton != null )
					{
						this.buttonTargetObjects.Clear();
						// Targets are the selected objects, not only focused ones, that have the
						// same button, hotkey and behavior at that slot and for which it is shown
						// and enabled; the break adds each object at most once.
						foreach( var obj in playerUI.SelectedObjects )
						{
							var parameter = obj.GetObjectParameter();
							foreach( var button in parameter.ButtonParameters )
							{
								if( button.PositionIndex == this.pressedButton.PositionIndex )
								{
									if( button == this.pressedButton )
									{
										if( button.HotKey == this.pressedButton.HotKey )
										{
											if( button.Behavior == this.pressedButton.Behavior )
											{
												if( button.IsShown( obj ) && button.IsEnabled( obj ) )
												{
													this.buttonTargetObjects.Add( obj );

													break;
												}
											}
										}
									}
								}
							}
						}

						// 実行すべきであるとみなされたオブジェクトでコマンドを構築する
						switch( this.pressedButton.Behavior )
						{
							// These behaviors run immediately: one ExecuteButtonDirectly command
							// per target, carrying that object's ID and type and the button slot.
							// An empty target list sends nothing.
							case ButtonBehavior.ExecuteDirectly:
							case ButtonBehavior.BUILD_AND_CREATE:
							case ButtonBehavior.TECHNOLOGY:
							case ButtonBehavior.TECHNOLOGY_WITH_SELECTOR:
								foreach( var o in this.buttonTargetObjects )
								{
									var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
									command_.Type = UIToFieldCommandType.ExecuteButtonDirectly;
									if( o is Unit )
									{
										command_.ObjectType = ObjectType.Unit;
									}
									if( o is Building )
									{
										command_.ObjectType = ObjectType.Building;
									}
									command_.ObjectID = o.ID;
									command_.ButtonIndex = this.pressedButton.PositionIndex;
									Commands.Add( command_ );
								}
								break;

							case ButtonBehavior.ExecuteWithPosition:
								{
									// targets is a snapshot array, so later selection changes do
									// not alter who receives the order; execute keeps the action
									// alive while at least one target still exists.
									var targets = this.buttonTargetObjects.ToArray();
									var parameter = targets.First().GetObjectParameter();
									this.execute = () =>
										{
											return targets.Any( a => a.Exists() );
										};
									this.clickPosition = pos =>
										{
											foreach( var t in targets )
											{
												var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
												command_.Type = UIToFieldCommandType.ExecuteButtonWithPosition;
												command_.Position.X = pos.X;
												command_.Position.Y = pos.Z;
												if( t is Unit )
												{
													command_.ObjectType = ObjectType.Unit;
												}
												if( t is Building )
												{
													command_.ObjectType = ObjectType.Building;
												}
												command_.ObjectID = t.ID;
												// pressedButton is read when the lambda runs, which
												// is before ResetButtonState clears it in the
												// SelectPosition handler.
												command_.ButtonIndex = this.pressedButton.PositionIndex;
												Commands.Add( command_ );
											}
										};
									this.BattleState = BattleState.SelectPosition;
								}
								break;

							case ButtonBehavior.ExecuteBuilding:
								{
									// The building parameter is looked up in the first target's
									// faction by the button's TargetParameter; if no entry is
									// found, BattleState stays Normal.
									var targets = this.buttonTargetObjects.ToArray();
									var parameter = targets.First();

									BuildingParameter building = null;
									if( parameter is Unit )
									{
										var p = parameter as Unit;
										p.faction.BuildingParameters.TryGetValue( this.pressedButton.TargetParameter, out building );
									}
									else if( parameter is Building )
									{
										var p = parameter as Building;
										p.faction.BuildingParameters.TryGetValue( this.pressedButton.TargetParameter, out building );
									}

									if( building != null )
									{
										this.buildingParameter = building;
										this.execute =
											() =>
											{
												return targets.Any( a => a.Exists() );
											};
										this.BattleState = BattleState.Building;
									}
								}
								break;

						}
					}
				}
			}
			else if( IsInFieldArea( input.MousePosition ) )
			{
				// On a right push in the field, a ray hit on any object gives a ClickObject order
				// for all selected objects; otherwise the ground point becomes a ClickPosition
				// order.
				if( input.MouseRightState == MouseButtonState.Push )
				{
					Vector3DF from, to;
					CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
					this.SelectionWorld.GetObject( ref from, ref to, World.Factions[playerUI.Index] );

					if( this.SelectionWorld.SelectedObjects.Count > 0 )
					{
						var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
						command_.Type = UIToFieldCommandType.ClickObject;
						foreach( var obj in playerUI.SelectedObjects )
						{
							command_.Objects.Add( obj.ID );
						}

						// The target is SelectedObjects[0] of this ray query, and its class
						// chooses TargetObjectType among Unit, Building and Resource; the Shift
						// state travels with the order.
						var obj__ = this.SelectionWorld.SelectedObjects[0];
						if( obj__ is Unit )
						{
							command_.TargetObjectType = ObjectType.Unit;
						}
						if( obj__ is Building )
						{
							command_.TargetObjectType = ObjectType.Building;
						}
						if( obj__ is Resource )
						{
							command_.TargetObjectType = ObjectType.Resource;
						}

						command_.TargetObjectID = obj__.ID;
						command_.IsShiftPressed = this.IsShiftPressed( input );

						this.Commands.Add( command_ );
					}
					else
					{
						// Ground point where the ray meets Y = 0 when from is above it: the
						// segment is scaled to a unit drop in Y and then by from.Y. With from.Y =
						// 100 and to.Y = -100 the segment is scaled by 0.5, landing halfway at Y =
						// 0.
						var p = (to - from) / (float)Math.Abs( (to - from).Y ) * (from.Y) + from;
						// Each axis then goes through MathHelper.Clamp with 8 and half a grid
						// short of the far map edge as bounds before it becomes the move target.
						p.X = MathHelper.Clamp( p.X, (World.Map.GridWidthCount - 0.5f) * Define.GridSize, 8 );
						p.Z = MathHelper.Clamp( p.Z, (World.Map.GridHeightCount - 0.5f) * Define.GridSize, 8 );

						CreateCommandClickPosition( input, playerUI, p );
					}
				}
			}
		}

		/// <summary>
		/// Builds a ClickPosition order for all selected objects, with field X and Z as Position X
		/// and Y and with the Shift state; the target is returned unchanged.
		/// </summary>
		Vector3DF CreateCommandClickPosition( InputData input, PlayerUI playerUI, Vector3DF target )
		{
			var command_ = World.Game.RecycledUIToFieldCommands.PopBuffer();
			command_.Type = UIToFieldCommandType.ClickPosition;
			foreach( var obj in playerUI.SelectedObjects )
			{
				command_.Objects.Add( obj.ID );
			}
			command_.Position.X = target.X;
			command_.Position.Y = target.Z;
			command_.IsShiftPressed = this.IsShiftPressed( input );

			this.Commands.Add( command_ );

			return target;
		}

		/// <summary>
		/// ミニマップ選択状態
		/// 
		/// マウスを離したら，戦闘画面に戻る
		/// </summary>
		void UpdateSyncBattleSelectMinimap( InputData input )
		{
			// Returns to Normal once the left button is released or free; while it is held, the
			// asynchronous pass keeps moving the camera focus.
			if( input.MouseLeftState == MouseButtonState.Release ||
				input.MouseLeftState == MouseButtonState.Free )
			{
				this.BattleState = BattleState.Normal;
			}
		}



		/// <summary>
		/// Clears every pending-action field and returns to Normal; buttonTargetObjects is left as
		/// it is and refilled on the next button click.
		/// </summary>
		void ResetButtonState()
		{
			this.execute = null;
			this.clickPosition = null;
			this.buildingParameter = null;
			this.pressedButton = null;
			this.BattleState = BattleState.Normal;
		}

		/// <summary>
		/// 初期状態のカメラ情報をViewに送るコマンドを生成する
		/// </summary>
		public void GenerateInitializingCommand( PlayerUI playerUI )
		{
			// Gives the view the camera and the minimap viewing area before any input has been
			// processed, using the same calculations as UpdateASync.
			UIToViewCommand command = World.Game.RecycledUIToViewCommands.PopBuffer();

			Vector3DF camFocus, camPos;
			float camFov, camZnear, camZfar;
			CalcCameraParameters( playerUI, out camFocus, out camPos, out camFov, out camZnear, out camZfar );

			command.CameraFocus = camFocus;
			command.CameraPosition = camPos;
			command.CameraFov = camFov;
			command.CameraZfar = camZfar;
			command.CameraZnear = camZnear;
			command.CameraAngle = playerUI.CameraRotation;
			CalcViewingAreaOnMinimap( playerUI, ref command.ViewingAreaOnMinimap );

			UIToViewCommands.Add( command );
		}

		/// <summary>
		/// 建築対象が占めるグリッドを計算し，すべてのグリッドに建築可能かを返す
		/// </summary>
		bool CalcBuildingArea( Vector2DI pos, World world, Faction faction, BuildingParameter bp, List<UIInformation.BuildingArea> area, out int size )
		{
			// Cells cover a size-by-size square around pos, offset by size/2. Size 3 at (10,10)
			// gives grids 9 to 11 on both axes, while size 2 gives 9 to 10, so even sizes extend
			// toward lower indices. Size 0 leaves the area empty and returns true.
			size = bp.Size;
			area.Clear();

			var cell = new UIInformation.BuildingArea();
			for( int y = 0; y < size; y++ )
			{
				for( int x = 0; x < size; x++ )
				{
					var gridX = x - size / 2 + pos.X;
					var gridY = y - size / 2 + pos.Y;

					cell.Enabled = false;
					cell.Grid.X = gridX;
					cell.Grid.Y = gridY;
					cell.Position.X = gridX * Define.GridSize;
					cell.Position.Y = 0f;
					cell.Position.Z = gridY * Define.GridSize;

					// Each cell's state comes from BuildingManager.CalcBuildingGridState, and only
					// Success counts as enabled.
					var state = this.World.BuildingManager.CalcBuildingGridState( bp, gridX, gridY );
					cell.Enabled = state == BuildingGridState.Success;
					area.Add( cell );
				}
			}

			return !area.Any( a => !a.Enabled );
		}

		/// <summary>
		/// 画面更新タイミングでない，描画準備のタイミングで呼ばれる
		/// 更新タスクに登録してもよいし，Inputの債務を消化するのに適切な場所で処理してもよい(フレーム更新開始時に必ず行われる更新処理とする)
		/// 
		/// 遅延はしないので，Viewでも同様の処理をしている必要がある
		/// </summary>
		public void UpdateASync( PlayerUI playerUI, int subframe )
		{
			// Per-subframe entry: it hands the subframe to SelectionWorld, handles each dequeued
			// input at once and logs the array for EndUpdating. It then fills one UIToViewCommand
			// with camera, minimap, selection and on-screen data.
			this.SelectionWorld.SetSubFrame( subframe );

			UIToViewCommand command = World.Game.RecycledUIToViewCommands.PopBuffer();

			// Inputs are dequeued once here; the same array is handled again by UpdateSync in
			// EndUpdating, so it must not be discarded before then.
			InputData[] inputs = AsyncInput.DequeueInputs();
			foreach( var input in inputs )
			{
				UpdateASync( input, playerUI, command, subframe );
			}

			this.inputLogs.Add( inputs );

			command.CameraAngle = playerUI.CameraRotation;


			// Vectorではなく，Vector3DFを使う
			Vector3DF camFocus, camPos;
			float camFov, camZnear, camZfar;
			CalcCameraParameters( playerUI, out camFocus, out camPos, out camFov, out camZnear, out camZfar );

			command.CameraFocus = camFocus;
			command.CameraPosition = camPos;
			command.CameraFov = camFov;
			command.CameraZfar = camZfar;
			command.CameraZnear = camZnear;
			CalcViewingAreaOnMinimap( playerUI, ref command.ViewingAreaOnMinimap );

			command.SelectedObjectType = UIToViewCommand.ObjectType.Unit;
			foreach( var obj in playerUI.SelectedObjects )
			{
				command.SelectedObjectIDs.Add( obj.ID );
			}
			foreach( var obj in playerUI.PreselectedObjects )
			{
				command.PreselectedObjectIDs.Add( obj.ID );
			}
			foreach( var obj in playerUI.FocusedObjects )
			{
				command.FocusedObjectIDs.Add( obj.ID );
			}

			// Viewは無駄ではあるが，RenderAfterで何をしてもらってもよい
			// Command自体では何を送信してきているかは分からない状態にしておく必要がある
			UIToViewCommand.OnScreenObject onScreenObjectInfo;
			// Objects report their own searched and shown state for this player, while accessories
			// use the map's searched and shown areas at their grid index; both go into
			// OnScreenObjects.
			foreach( var obj in playerUI.OnScreenObjects )
			{
				onScreenObjectInfo.ID = obj.ID;
				onScreenObjectInfo.IsSearched = obj.IsSearched( playerUI.Index );
				onScreenObjectInfo.IsShown = obj.IsShown( playerUI.Index );
				command.OnScreenObjects.Add( onScreenObjectInfo );
			}
			UIToViewCommand.OnScreenObject onScreenAccessoryInfo;
			foreach( var accessory in playerUI.OnScreenAccessories )
			{
				onScreenAccessoryInfo.ID = accessory.ID;
				onScreenAccessoryInfo.IsSearched = this.World.Map.IsSearchedArea( this.World.Factions[playerUI.Index], accessory.GridIndex );
				onScreenAccessoryInfo.IsShown = this.World.Map.IsShownArea( this.World.Factions[playerUI.Index], accessory.GridIndex );
				command.OnScreenObjects.Add( onScreenAccessoryInfo );
			}

			// The drag rectangle is sent only in SelectArea state, normalized so start and end can
			// lie in any order. A drag from (300,200) to (100,250) gives X 100, Y 200, Width 200,
			// Height 50.
			if( this.BattleState == BattleState.SelectArea )
			{
				command.SelectingArea.X = Math.Min( this.selectingAreaStartingPoint.X, this.selectingAreaEndingPoint.X );
				command.SelectingArea.Y = Math.Min( this.selectingAreaStartingPoint.Y, this.selectingAreaEndingPoint.Y );
				command.SelectingArea.Width = Math.Abs( this.selectingAreaStartingPoint.X - this.selectingAreaEndingPoint.X );
				command.SelectingArea.Height = Math.Abs( this.selectingAreaStartingPoint.Y - this.selectingAreaEndingPoint.Y );
			}

			UIToViewCommands.Add( command );

			return;
		}

		/// <summary>
		/// Asynchronous dispatch for one input; SelectPosition and Building have no case here, so
		/// selection, area drag and camera scrolling do not run while a position or build site is
		/// being chosen.
		/// </summary>
		void UpdateASync( InputData input, PlayerUI playerUI, UIToViewCommand command, int subframe )
		{
			switch( this.UIState )
			{
				case UIState.Battle:

					switch( this.BattleState )
					{
						case BattleState.Normal:
							UpdateAsyncBattleNormal( input, playerUI, command );
							break;

						case BattleState.SelectMinimap:
							UpdateAsyncBattleSelectMinimap( input, playerUI );
							break;

						case BattleState.SelectArea:
							UpdateAsyncBattleSelectArea( input, playerUI, command );
							break;
					}
					break;
			}
		}

		/// <summary>
		/// 戦闘通常時のクリック選択が可能な状態
		/// 
		/// ユニットをクリックした際・コマンドを出した際の音
		/// 
		/// 同じRect上にいるフレームを選択する場合には，左ダブルクリックをする
		/// </summary>
		void UpdateAsyncBattleNormal( InputData input, PlayerUI playerUI, UIToViewCommand command )
		{
			// マウスカーソル下のオブジェクトを仮選択状態にする
			playerUI.PreselectedObjects.Clear();
			// Preselection is rebuilt from scratch for each input and holds at most the single
			// object under the cursor.
			if( IsInFieldArea( input.MousePosition ) )
			{
				Vector3DF from, to;
				CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
				var preselectedObject = SelectionWorld.GetSingleObject( ref from, ref to, World.Factions[playerUI.Index] );
				if( preselectedObject != null )
				{
					playerUI.PreselectedObjects.Add( preselectedObject );
				}
			}

			// Fires only on the Push state of its key, so holding the key rotates focus once.
			if( IsChangeFocusedPushed( input ) )
			{
				// 優先Unitを変更
				playerUI.ChangeFocusedObjects();
			}

			{
				int i;
				// For group i, key index 8 + i is checked: Ctrl plus Shift calls DecGroup, Ctrl
				// alone calls SetNewGroup, Shift alone calls IncGroup and no modifier calls
				// SelectGroup; a double-tap of the key also calls MoveToGroup.
				for( i = 0; i < playerUI.Groups.Count(); ++i )
				{
					if( IsGroupNumberPushed( input, i ) )
					{
						if( IsGroupPressed( input ) && IsIncAndDecObjectsKeyPressed( input ) )
						{
							playerUI.DecGroup( i );
						}
						else if( IsGroupPressed( input ) )
						{
							playerUI.SetNewGroup( i );
						}
						else if( IsIncAndDecObjectsKeyPressed( input ) )
						{
							playerUI.IncGroup( i );
						}
						else
						{
							playerUI.SelectGroup( i );
						}
					}

					if( IsGroupNumberDoubleClicked( input, i ) )
					{
						playerUI.MoveToGroup( i );
					}
				}
			}

			// A full-screen query with a null faction gathers what is on screen, and playerUI
			// records those objects and accessories for the on-screen lists UpdateASync sends to
			// the view.
			var wholeScreenRect = new Vector2DF( 1280f, 720f );
			var wholeScreenArea = new RectF { X = 0, Y = 0, Width = 1280 - 0, Height = 720 - 0 };
			var projectionMatrix = CalcCameraProjectionMatrix( playerUI );
			this.SelectionWorld.GetObject( ref wholeScreenRect, ref wholeScreenArea, ref projectionMatrix, null );

			playerUI.IncAllOnScreenObjects( SelectionWorld.SelectedObjects );
			playerUI.IncAllOnScreenAccessories( SelectionWorld.AccessoryObjects );

			// クリックされた位置が行きたい地点かどうか
			// CameraRotationにより変化する
			if( IsInFieldArea( input.MousePosition ) )
			{
				// Right-push feedback for the view only, with no field command: a hit object gets
				// the command sound at its position, otherwise the ground point under the cursor
				// is marked. It runs only while something is selected.
				if( playerUI.SelectedObjects.Count > 0 )
				{
					if( input.MouseRightState == MouseButtonState.Push )
					{
						Vector3DF from, to;
						CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
						var obj = SelectionWorld.GetSingleObject( ref from, ref to, World.Factions[playerUI.Index] );
						if( obj != null )
						{
							command.IsClickedOnObject = true;
							command.ClickedPosition = obj.Position;
							command.SoundEffects.Add( this.SE_CommandObject );
						}
						else
						{
							// Intersects the plane Y = 0 by scaling the segment by (0 - from.Y) /
							// (to.Y - from.Y); with from.Y = 100 and to.Y = -100 that factor is
							// 0.5, the midpoint.
							var p = (to - from) / (to.Y - from.Y) * (0 - from.Y) + from;

							CreateAsyncCommandClickPosition( command, p );
						}
					}
				}
			}

			// ミニマップのクリックされた座標を対応する3D座標に変換する
			Vector3DF clickedGroundPosition;
			// A minimap right push also marks the ground point for the view, but unlike the field
			// branch it does not require a selection.
			if( GetFieldPositionWithMinimap( playerUI, input.MousePosition, false, out clickedGroundPosition ) )
			{
				if( input.MouseRightState == MouseButtonState.Push )
				{
					CreateAsyncCommandClickPosition( command, clickedGroundPosition );
				}
			}


			if( IsInFieldArea( input.MousePosition ) )
			{
				// A double click takes the object under the cursor and adds every on-screen object
				// from a query filtered with the player's faction that shares its parameter;
				// IncObjects gets true when Shift is held. Because this branch comes first, a
				// double click skips the single-click handling below.
				if( IsIncSameObjectsKeyPushed( input ) )
				{
					// ダブルクリックした位置から2点射影を行い，オブジェクトが潜るRECTを獲得する

					// 単一オブジェクトレーザー射影
					Vector3DF from, to;
					CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
					SelectionWorld.GetObject( ref from, ref to, World.Factions[playerUI.Index] );

					// その位置のオブジェクトのパラメータを使用し，グループ全体射影
					if( this.SelectionWorld.SelectedObjects.Count > 0 )
					{
						var object_ = this.SelectionWorld.SelectedObjects[0];

						var screenRect = new Vector2DF( 1280f, 720f );
						var screenArea = new RectF { X = 0, Y = 0, Width = 1280 - 0, Height = 720 - 0 };
						var projectionMatrix_ = CalcCameraProjectionMatrix( playerUI );
						SelectionWorld.GetObject( ref screenRect, ref screenArea, ref projectionMatrix_, World.Factions[playerUI.Index] );

						playerUI.IncObjects( this.SelectionWorld.SelectedObjects.Where( a => a.GetObjectParameter() == object_.GetObjectParameter() ), IsIncAndDecObjectsKeyPressed( input ) );

						playerUI.SortSelectedObjectsAndAssignFocusedObjects();

						command.SoundEffects.Add( this.SE_SelectObject );
					}
				}
				else if( input.MouseLeftState == MouseButtonState.Push )
				{
					// Shift plus click toggles the single object under the cursor through
					// IncAndDecObject, while a plain click goes through IncObject with false.
					// Either way the selection is sorted and focus reassigned, and the sound plays
					// only when the ray hit something.
					if( IsIncAndDecObjectsKeyPressed( input ) )
					{
						Vector3DF from, to;
						CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
						var selectionObject = this.SelectionWorld.GetSingleObject( ref from, ref to, World.Factions[playerUI.Index] );
						playerUI.IncAndDecObject( selectionObject );
						playerUI.SortSelectedObjectsAndAssignFocusedObjects();

						if( selectionObject != null )
						{
							command.SoundEffects.Add( this.SE_SelectObject );
						}
					}
					else
					{
						Vector3DF from, to;
						CalcRay( playerUI, input.MousePosition.X, input.MousePosition.Y, out from, out to );
						var selectionObject = this.SelectionWorld.GetSingleObject( ref from, ref to, World.Factions[playerUI.Index] );
						// Incを行うが，UnitがなければUnselect処理をしてしまうし，
						// deadであるものはFocusも効かないので，そちらから除去してしまう
						playerUI.IncObject( selectionObject, false );
						playerUI.SortSelectedObjectsAndAssignFocusedObjects();

						if( selectionObject != null )
						{
							command.SoundEffects.Add( this.SE_SelectObject );
						}
					}
				}
			}



			// A left push records the drag origin; area selection is allowed only if the drag
			// started inside the field area.
			if( input.MouseLeftState == MouseButtonState.Push )
			{
				this.dragPoint = input.MousePosition;

				// 外部画面から始まったらキャンセルする
				this.enableToSelectArea = IsInFieldArea( input.MousePosition );
			}
			if( input.MouseLeftState == MouseButtonState.Hold )
			{
				if( this.enableToSelectArea )
				{
					// SelectArea starts once the cursor moves more than 13 pixels on either axis:
					// from (100,100) to (110,114) the Y difference is 14, so the state changes,
					// while to (110,113) it does not.
					Vector2DI DragArea = this.dragPoint - input.MousePosition;
					if( Math.Abs( DragArea.X ) > 13 ||
						Math.Abs( DragArea.Y ) > 13 )
					{
						this.selectingAreaStartingPoint = this.dragPoint;
						this.selectingAreaEndingPoint = input.MousePosition;
						this.ChangeBattleState( BattleState.SelectArea );
					}
				}
			}

			// Camera scrolling, wheel zoom and rotation run only through this Normal-state path,
			// after the selection handling for the same input.
			UpdateCamera( input, playerUI );

		}

		/// <summary>
		/// 地面がクリックされたことをViewに通知する
		/// </summary>
		void CreateAsyncCommandClickPosition( UIToViewCommand command, Vector3DF target )
		{
			command.IsClickedOnGround = true;
			command.ClickedPosition = target;
			command.SoundEffects.Add( this.SE_CommandObject );
		}

		/// <summary>
		/// ビュー画面上でドラッグされた時に，対応する矩形を変形させる
		/// </summary>
		void UpdateAsyncBattleSelectArea( InputData input, PlayerUI playerUI, UIToViewCommand command )
		{
			// The preselection uses the rectangle from before this input's end point is stored, so
			// the preview trails the cursor by one input; resources are left out of it.
			playerUI.PreselectedObjects.Clear();
			var screenRect = new Vector2DF( 1280f, 720f );
			var area = new RectF
			{
				X = Math.Min( this.selectingAreaStartingPoint.X, this.selectingAreaEndingPoint.X ),
				Y = Math.Min( this.selectingAreaStartingPoint.Y, this.selectingAreaEndingPoint.Y ),
				Width = Math.Abs( this.selectingAreaStartingPoint.X - this.selectingAreaEndingPoint.X ),
				Height = Math.Abs( this.selectingAreaStartingPoint.Y - this.selectingAreaEndingPoint.Y ),
			};
			var projectionMatrix = CalcCameraProjectionMatrix( playerUI );
			SelectionWorld.GetObject( ref screenRect, ref area, ref projectionMatrix, World.Factions[playerUI.Index] );
			foreach( var obj in SelectionWorld.SelectedObjects )
			{
				if( !( obj is Resource ) )
				{
					playerUI.PreselectedObjects.Add( obj );
				}
			}

			this.selectingAreaEndingPoint = input.MousePosition;

			// On release the rectangle is rebuilt with the updated end point and its objects go to
			// IncObjects, with the Shift state as the second argument; the select sound plays only
			// when IncObjects returns true, and the state returns to Normal.
			if( input.MouseLeftState == MouseButtonState.Release )
			{
				var screenRect_ = new Vector2DF( 1280f, 720f );
				var area_ = new RectF
				{
					X = Math.Min( this.selectingAreaStartingPoint.X, this.selectingAreaEndingPoint.X ),
					Y = Math.Min( this.selectingAreaStartingPoint.Y, this.selectingAreaEndingPoint.Y ),
					Width = Math.Abs( this.selectingAreaStartingPoint.X - this.selectingAreaEndingPoint.X ),
					Height = Math.Abs( this.selectingAreaStartingPoint.Y - this.selectingAreaEndingPoint.Y ),
				};
				var projectionMatrix_ = CalcCameraProjectionMatrix( playerUI );
				SelectionWorld.GetObject( ref screenRect_, ref area_, ref projectionMatrix_, World.Factions[playerUI.Index] );
				var isSelectedObjects = playerUI.IncObjects( SelectionWorld.SelectedObjects, IsIncAndDecObjectsKeyPressed( input ) );

				// リソースはSelectedにもPreselectedにもならない

				if( isSelectedObjects )
				{
					command.SoundEffects.Add( this.SE_SelectObject );
				}

				playerUI.SortSelectedObjectsAndAssignFocusedObjects();


				// 通常に戻る
				this.ChangeBattleState( BattleState.Normal );
			}
		}

		/// <summary>
		/// ミニマップにおけるクリックおよび押し続けで，対応するゲームフィールドの位置を指定する
		/// マウスを離すと，BattleStateが戻る
		/// </summary>
		void UpdateAsyncBattleSelectMinimap( InputData input, PlayerUI playerUI )
		{
			Vector3DF clickedGroundPosition;
			// With clampPosition true the focus keeps moving when the cursor leaves the minimap,
			// pinned to the minimap edge along its rotated axes.
			if( GetFieldPositionWithMinimap( playerUI, input.MousePosition, true, out clickedGroundPosition ) )
			{
				playerUI.CameraFocus.X = clickedGroundPosition.X;
				playerUI.CameraFocus.Z = clickedGroundPosition.Z;
			}
		}
		#endregion

		#region カメラ移動
		/// <summary>
		/// カメラを移動させる
		/// </summary>
		void UpdateCamera( InputData input, PlayerUI playerUI )
		{
			// 子ウィンドウがActiveであるときには，MainWindowでActivateが呼ばれる時だけ遅延してカメラが動く
			// 両方Deactiveなら，あるいはMainWindowだけアクティブなら，カメラは動く
			// Mouse位置とWheel回転力はViewからコマンドでもらってくる

			// カメラを操作できない間(ストーリーの演出中)は，陣営の目標へ追従する
			var faction = World.Factions[playerUI.Index];
			// While the faction forbids camera control, focus, distance and rotation each move a
			// fixed fraction of the way to the faction's targets per input; with a tracing speed
			// of 0.1, distance 1000 and target 800 becomes 980. Edge scrolling, clamping and the
			// wheel are skipped.
			if( !faction.IsCameraControlable )
			{
				playerUI.CameraFocus += ( faction.TargetCameraFocus - playerUI.CameraFocus ) * faction.CameraTracingSpeed;
				playerUI.CameraDistance += ( faction.TargetCameraDistance - playerUI.CameraDistance ) * faction.CameraTracingSpeed;
				playerUI.CameraRotation += ( faction.TargetCameraRotation - playerUI.CameraRotation ) * faction.CameraTracingSpeed;
				return;
			}

			// Edge scrolling: within 10 pixels of a screen edge the camera moves 2 units per input
			// on that axis, and CameraUtils.CalcMoving turns this into field X and Z for the
			// current rotation.
			if( Main.IsWindowActive )
			{
				var speed = 2f;
				var dx = 0f;
				var dy = 0f;
				if( input.MousePosition.X < 10 ) dx -= speed;
				if( input.MousePosition.X > 1280 - 10 ) dx += speed;
				if( input.MousePosition.Y < 10 ) dy -= speed;
				if( input.MousePosition.Y > 720 - 10 ) dy += speed;

				var mx = 0f;
				var my = 0f;
				CameraUtils.CalcMoving( playerUI.CameraRotation, dx, dy, out mx, out my );

				playerUI.CameraFocus.X += mx;
				playerUI.CameraFocus.Z += my;
			}

			// X軸，Y軸は損失がないため，これでクランプされる
			// 地面にいた場合のカメラ位置はこのように制限される
			if( playerUI.CameraFocus.X < 0 ) playerUI.CameraFocus.X = 0;
			if( playerUI.CameraFocus.Z < 0 ) playerUI.CameraFocus.Z = 0;
			// After scrolling, the focus is kept between 0 and the map size in field units on X
			// and Z.
			if( playerUI.CameraFocus.X > World.Map.GridWidthCount * Define.GridSize ) playerUI.CameraFocus.X = World.Map.GridWidthCount * Define.GridSize;
			if( playerUI.CameraFocus.Z > World.Map.GridHeightCount * Define.GridSize ) playerUI.CameraFocus.Z = World.Map.GridHeightCount * Define.GridSize;

			// With Shift held the wheel rotates by 2 per input, otherwise it zooms by 20 per
			// input; a positive rotation lowers the value in both cases.
			if( wheelRotation != 0 )
			{
				if( IsCameraRotationPressed( input ) )
				{
					if( wheelRotation > 0 )
					{
						playerUI.CameraRotation -= 2;
					}
					if( wheelRotation < 0 )
					{
						playerUI.CameraRotation += 2;
					}
				}
				else
				{
					if( wheelRotation > 0 )
					{
						playerUI.CameraDistance -= 20;
					}
					if( wheelRotation < 0 )
					{
						playerUI.CameraDistance += 20;
					}

					// Distance is limited to half and one and a half times 800, that is 400 to
					// 1200; rotation has no limit.
					const float defaultCameraDistance = 800;
					if( playerUI.CameraDistance > 1.5f * defaultCameraDistance ) playerUI.CameraDistance = 1.5f * defaultCameraDistance;
					if( playerUI.CameraDistance < 0.5f * defaultCameraDistance ) playerUI.CameraDistance = 0.5f * defaultCameraDistance;
				}
			}
		}
		#endregion

		#region 状態
		/// <summary>
		/// 戦闘画面のUIの状態を変更する
		/// </summary>
		void ChangeBattleState( BattleState state )
		{
			this.BattleState = state;
		}
		#endregion


		#region 入力状態
		/// <summary>
		/// Camera rotation, selection toggling and the IsShiftPressed flag on orders all use the
		/// same Shift test, so Shift plus wheel rotates instead of zooming.
		/// </summary>
		bool IsCameraRotationPressed( InputData input )
		{
			return IsShiftPressed( input );
		}


		/// <summary>
		/// どれかを押したら増減を切り替えることも可能な場合，Incの時にShiftを押していればdecで解釈するようにしたい
		/// </summary>
		bool IsIncAndDecObjectsKeyPressed( InputData input )
		{
			return IsShiftPressed( input );
		}



		/// <summary>
		/// 同じフレームを画面選択
		/// </summary>
		bool IsIncSameObjectsKeyPushed( InputData input )
		{
			return input.MouseLeftDoubleClicked;
		}

		/// <summary>
		/// Fires only on the Push state of key index 53, not while the key is held.
		/// </summary>
		bool IsChangeFocusedPushed( InputData input )
		{
			return input.KeyStates[53] == KeyState.Push;
		}

		bool IsGroupPressed( InputData input )
		{
			return IsCtrlPressed( input );
		}

		bool IsGroupNumberPushed( InputData input, int index )
		{
			// Group i uses key index 8 + i, so group 0 is index 8; only Push counts here, and the
			// same index is used for double-click detection.
			return input.KeyStates[8 + index] == KeyState.Push;
		}

		bool IsGroupNumberDoubleClicked( InputData input, int index )
		{
			return input.KeyDoubleClicked[8 + index];
		}

		/// <summary>
		/// Shift is pressed.
		/// </summary>
		bool IsShiftPressed( InputData input )
		{
			// keyStates[112]...Shift
			return
				input.KeyStates[112] == KeyState.Hold ||
				input.KeyStates[112] == KeyState.Push ||
				input.KeyStates[116] == KeyState.Hold ||
				input.KeyStates[116] == KeyState.Push;
		}

		/// <summary>
		/// Ctrl is pressed.
		/// </summary>
		bool IsCtrlPressed( InputData input )
		{
			// Either of the two key indices counts, in Hold or in Push state, so a modifier
			// pressed in the same input already applies.
			return
				input.KeyStates[113] == KeyState.Hold ||
				input.KeyStates[113] == KeyState.Push ||
				input.KeyStates[117] == KeyState.Hold ||
				input.KeyStates[117] == KeyState.Push;
		}
		#endregion

		#region 座標の変換

		/// <summary>
		/// 指定した座標がFieldArea内であるかを計算する
		/// </summary>
		bool IsInFieldArea( Vector2DI screenPosition )
		{
			// ヘルプパネルのアイコンと表示中の説明はフィールドを覆う
			if( World.Story.IsHelpPanelShown || World.Story.IsMouseOver( screenPosition.X, screenPosition.Y ) ) return false;
			// 記述が面倒なので実装を簡単にしている
			if( screenPosition.X < 340 ) return screenPosition.Y < 480;
			else if( screenPosition.X < 925 ) return screenPosition.Y < 520;
			else return screenPosition.Y < 475;
		}

		/// <summary>
		/// 指定したスクリーン座標がFieldArea上にあったときのグリッド座標を推測する
		/// </summary>
		bool CalcBuildingPosition( PlayerUI playerUI, Vector2DI screenPosition, out Vector2DI gridPosition )
		{
			// Grid indices are field X and Z divided by GridSize and truncated toward zero, so a
			// point 2.7 grid sizes along X gives grid X 2. Outside the field area it returns
			// false.
			gridPosition = new Vector2DI();

			Vector3DF fieldPosition = new Vector3DF();
			if( GetFieldPsitionWithFieldArea( playerUI, screenPosition, out fieldPosition ) )
			{
				gridPosition.X = (int)(fieldPosition.X / Define.GridSize);
				gridPosition.Y = (int)(fieldPosition.Z / Define.GridSize);
				return true;
			}

			return false;
		}

		/// <summary>
		/// 視錐台3D座標をミニマップ座標に変換する
		/// </summary>
		void CalcViewingAreaOnMinimap( PlayerUI playerUI, ref Vector2DF[] area )
		{
			// Casts rays through the four screen corners (0,0), (1280,0), (0,720) and (1280,720)
			// in that order, meets each with Y = 0 and converts the point to minimap coordinates
			// for the current rotation; area needs at least four elements.
			for( int i = 0; i < 4; i++ )
			{
				var x = (i % 2) * 1280;
				var y = (i / 2) * 720;
				Vector3DF from, to;
				CalcRay( playerUI, x, y, out from, out to );

				var diff = to - from;
				// Dividing by diff.Y gives a vector whose Y is 1, so subtracting it times from.Y
				// lands exactly on Y = 0.
				diff /= diff.Y;

				var p = from - diff * from.Y;

				Vector2DF minimapPosition;
				Helper.GetMinimapPositionWithFieldPosition( World.Map.GridWidthCount, World.Map.GridHeightCount, playerUI.CameraRotation, p, out minimapPosition );

				area[i] = minimapPosition;
			}
		}

		bool GetFieldPsitionWithFieldArea( PlayerUI playerUI, Vector2DI screenPosition, out Vector3DF fieldPosition )
		{
			fieldPosition = new Vector3DF();

			// Outside the field area nothing is computed and fieldPosition stays default; inside,
			// the result is the ray's point at Y = 0 for a downward ray, as in
			// UpdateSyncBattleNormal.
			if( !IsInFieldArea( screenPosition ) )
			{
				return false;
			}


			Vector3DF from, to;
			CalcRay( playerUI, screenPosition.X, screenPosition.Y, out from, out to );

			fieldPosition = (to - from) / (float)Math.Abs( (to - from).Y ) * (from.Y) + from;

			return true;
		}
		
		/// <summary>
		/// ミニマップ内部のクリック座標を対応する3D座標に返還する
		/// </summary>
		bool GetFieldPositionWithMinimap( PlayerUI playerUI, Vector2DI screenPosition, bool clampPosition, out Vector3DF fieldPosition )
		{
			fieldPosition = new Vector3DF();

			const float minimapRadius = 60;
			// Offset from the minimap center. The quick test rejects points farther away than the
			// corner of a square with half-width 61, that is 61² + 61² = 7442 squared pixels,
			// unless clamping is requested.
			var temp = new Vector2DF( screenPosition.X, screenPosition.Y ) - Define.MinimapPosition;
			// 矩形判定
			if( temp.SquaredLength > (minimapRadius + 1) * (minimapRadius + 1) + (minimapRadius + 1) * (minimapRadius + 1) && clampPosition == false )
			{
				return false;
			}

			var temp2 = temp;
			{
				// Rotates the offset by the camera rotation in degrees, using 3.14 for pi, so the
				// minimap axes line up with the map's grid axes.
				var angle = playerUI.CameraRotation / 180 * 3.14f;
				temp2.X = (float)Math.Cos( angle ) * temp.X + (float)Math.Sin( angle ) * temp.Y;
				temp2.Y = -(float)Math.Sin( angle ) * temp.X + (float)Math.Cos( angle ) * temp.Y;
			}
			// Outside the ±60 square on a rotated axis, the point is clamped to the edge or
			// rejected depending on clampPosition.
			if( Math.Abs( temp2.X ) > minimapRadius )
			{
				if( clampPosition )
				{
					if( temp2.X > minimapRadius ) temp2.X = minimapRadius;
					if( temp2.X < -minimapRadius ) temp2.X = -minimapRadius;
				}
				else
				{
					return false;
				}
			}
			if( Math.Abs( temp2.Y ) > minimapRadius )
			{
				if( clampPosition )
				{
					if( temp2.Y > minimapRadius ) temp2.Y = minimapRadius;
					if( temp2.Y < -minimapRadius ) temp2.Y = -minimapRadius;
				}
				else
				{
					return false;
				}
			}

			// Maps -60 to 60 onto 0 to 1 and then into field units: the center gives half the map
			// width and height, and +60 on X gives the full width GridWidthCount * GridSize. Y is
			// 0 in the result.
			var widthRatio = (temp2.X + minimapRadius) / (2 * minimapRadius);
			var heightRatio = (temp2.Y + minimapRadius) / (2 * minimapRadius);
			var ax = World.Map.GridWidthCount * Define.GridSize * widthRatio;
			var az = World.Map.GridHeightCount * Define.GridSize * heightRatio;

			fieldPosition = new Vector3DF( ax, 0, az );

			return true;
		}

		/// <summary>
		/// スクリーン中央を通る地面が含まれるレイの情報
		/// </summary>
		void CalcRay( PlayerUI playerUI, float x, float y, out Vector3DF from, out Vector3DF to )
		{
			// Unprojects the screen point through the inverted camera matrix: pixels become -1 to
			// 1 with Y flipped, and depth 0 and 1 give from and to. The screen center (640,360)
			// maps to (0,0) and (0,0) maps to (-1,1). The 1280 by 720 size is fixed.
			var projectionMatrix_ = CalcCameraProjectionMatrix( playerUI );
			projectionMatrix_.SetInverted();

			var start_ = new Vector3DF( x / 1280 * 2 - 1, -(y / 720 * 2 - 1), 0 );
			var end_ = new Vector3DF( x / 1280 * 2 - 1, -(y / 720 * 2 - 1), 1 );

			from = projectionMatrix_.Transform3D( start_ );
			to = projectionMatrix_.Transform3D( end_ );
		}
		#endregion

		#region カメラ
		/// <summary>
		/// カメラのProjectionMatrixを計算する
		/// </summary>
		Matrix44 CalcCameraProjectionMatrix( PlayerUI playerUI )
		{
			Vector3DF camFocus, camPos;
			float camFov, camZnear, camZfar;
			this.CalcCameraParameters( playerUI, out camFocus, out camPos, out camFov, out camZnear, out camZfar );

			// Built from the same CalcCameraParameters values that UpdateASync sends to the view,
			// so picking and the view share one camera.
			return CameraUtils.CalcCameraProjectionMatrix( ref camFocus, ref camPos, ref camFov, ref camZnear, ref camZfar );
		}

		/// <summary>
		/// カメラの各種情報を計算する
		/// </summary>
		void CalcCameraParameters( PlayerUI playerUI, out Vector3DF focus, out Vector3DF position, out float fov, out float znear, out float zfar )
		{
			CameraUtils.CalcCameraParameters( playerUI.CameraFocus, playerUI.CameraDistance, playerUI.CameraRotation, out focus, out position, out fov, out znear, out zfar );
		}
		#endregion

		/// <summary>
		/// より近いオブジェクトを返す
		/// Distance2ではないので注意
		/// </summary>
		void GetNearObject( IEnumerable<Object> objects, out Object obj )
		{
			// Chooses the object with the smallest Position.Z, not the nearest by distance; an
			// empty sequence leaves obj null, and on equal Z the first one wins.
			obj = null;
			float distance = float.MaxValue;
			foreach( var o in objects )
			{
				if( distance > o.Position.Z )
				{
					obj = o;
					distance = o.Position.Z;
				}
			}
		}

		/// <summary>
		/// マウスオーバー時の表示をビューに送信する
		/// </summary>
		/// <param name="o"></param>
		/// <param name="command"></param>
		void SendUIInformation( Object o, FieldToViewCommand command )
		{
			// Fills the name for each kind, plus the owner's player name and team for units and
			// buildings. When Description is null, OnMouseTexts keeps whatever it already held,
			// and resources leave PlayerName and Team untouched. The ID is set for every kind.
			if( o is Unit )
			{
				Unit u = (Unit)o;
				command.UI.OnMouseObjectName = u.Parameter.Name;
				if( u.Parameter.Description != null )
				{
					command.UI.OnMouseTexts = u.Parameter.Description;
				}
				command.UI.PlayerName = u.faction.PlayerName;
				command.UI.Team = u.faction.Team;
			}
			else if( o is Building )
			{
				Building b = (Building)o;
				command.UI.OnMouseObjectName = b.Parameter.Name;
				if( b.Parameter.Description != null )
				{
					command.UI.OnMouseTexts = b.Parameter.Description;
				}
				command.UI.PlayerName = b.faction.PlayerName;
				command.UI.Team = b.faction.Team;
			}
			else if( o is Resource )
			{
				Resource r = (Resource)o;
				command.UI.OnMouseObjectName = r.Parameter.Name;
				if( r.Parameter.Description != null )
				{
					command.UI.OnMouseTexts = r.Parameter.Description;
				}
			}
			command.UI.OnMouseObjectID = o.ID;
		}
	}
}
