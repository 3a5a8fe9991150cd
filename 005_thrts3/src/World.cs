/*
 * Runs one match of a real-time strategy game on the model side and hands the results to the view
 * through recycled command objects. Load is an iterator that builds the native world, the factions
 * and the map contents in steps. After that, each Update applies queued view input, runs the
 * mission, the computer players and the managers, and fills one FieldToViewCommand for the game's
 * queue. During each Update a BackgroundWorker runs the model-side UI three times on another
 * thread, paced to 60 per second, and Update waits until it ends. Sets of created, changed and
 * removed objects, bullets and effects collect each tick's changes until SyncInformations turns
 * them into commands and clears them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.ComponentModel;
using thrts3.Command;

using thrts3.Model.UI;

using thrts3.Script;
using thrts3.Utils;

namespace thrts3
{
    /// <summary>
    /// Load must be enumerated to its end before Update is called, because Update reads Factions,
    /// coms, teamCount, RTSWorld and the FPS measures that Load creates.
    /// </summary>
    public class World
    {
        /// <summary>
        /// UIの更新/objの更新。
        /// 60FPS想定なら、UIPerObjを一にして、objの更新も60FPSにする。
        /// </summary>
        internal const int UpdateObjectsPerUpdateUI = 3;
        /// <summary>
        /// UI updates per second; this sets the length of updateUITime.
        /// </summary>
        internal const int UpdateUIPerSec = 60;

        /// <summary>
        /// Length of one UI period in RTS.Utils.GetTime units; the integer division gives 1,000,000
        /// / 60 = 16666. UpdateUIAsyncLoop divides what remains of it by 1000 before passing the
        /// result to Thread.Sleep as milliseconds.
        /// </summary>
        internal long updateUITime = (1000 * 1000 / UpdateUIPerSec);

        /// <summary>
        /// Change sets filled while the model runs and turned into FieldToViewCommand entries by
        /// SyncInformations, which clears all of them at its end. Because they are HashSets, an
        /// element added twice before that yields only one command of each kind.
        /// </summary>
        internal HashSet<Effect> CreatedEffects = new HashSet<Effect>();
        internal HashSet<Effect> ChangedEffects = new HashSet<Effect>();
        internal HashSet<Effect> StoppedEffects = new HashSet<Effect>();
        internal HashSet<Effect> StoppedRootEffects = new HashSet<Effect>();
        /// <summary>
        /// RemovedObjects is also read by Update after the managers run, to find factions that may
        /// have lost and to drop removed objects from the selection and groups, so the sets must
        /// not be cleared before that point.
        /// </summary>
        internal HashSet<Object> CreatedObjects = new HashSet<Object>();
        internal HashSet<Object> PositionChangedObjects = new HashSet<Object>();
        internal HashSet<Object> HPChangedObjects = new HashSet<Object>();
        internal HashSet<Object> RemovedObjects = new HashSet<Object>();
        internal HashSet<Bullet> CreatedBullets = new HashSet<Bullet>();
        internal HashSet<Bullet> ChangedBullets = new HashSet<Bullet>();
        internal HashSet<Bullet> RemovedBullets = new HashSet<Bullet>();
        /// <summary>
        /// Accessories created since the last sync; SyncInformations adds each to the selection
        /// world and sends one map-accessory command for it.
        /// </summary>
        internal HashSet<MapAccessory> CreatedMapAccessaries = new HashSet<MapAccessory>();

        /// <summary>
        /// Set to null by Terminate, while Update, Load and the worker thread dereference it, so
        /// none of them may run after Terminate.
        /// </summary>
        internal UI UI { get; private set; }
        internal PlayerUI PlayerUI { get; private set; }

        public UnitManager UnitManager { get; private set; }
        public BuildingManager BuildingManager { get; private set; }
        public ResourceManager ResourceManager { get; private set; }
        public BulletManager BulletManager { get; private set; }
        public EffectManager EffectManager { get; private set; }
        public MessageManager MessageManager { get; private set; }
        public SoundManager SoundManager { get; private set; }
        public EffectBulletManager EffectBulletManager { get; private set; }

        /// <summary>
        /// ミッションの目的とヘルプパネル
        /// </summary>
        public Story Story { get; private set; }

        /// <summary>
        /// ミッションに渡す任意のデータ
        /// </summary>
        public object AnyData { get; set; }

        /// <summary>
        /// Created by Load with one entry per player parameter; its index is the faction index
        /// shared by coms, the RTS fields, command SenderIndex and the map file's FactionIndex.
        /// </summary>
        public Faction[] Factions { get; private set; }

        public Map Map { get; private set; }
        /// <summary>
        /// Mapは、モデルクラスだが、Minimapは、ビュークラスのため、Initializeは、モデルのそのタイミングで。
        /// </summary>
        internal Minimap Minimap { get; private set; }

        /// <summary>
        /// Runs UpdateUIAsyncLoop during Update. RunWorkerAsync throws if the worker is still busy,
        /// so Update spins on IsBusy before it returns.
        /// </summary>
        BackgroundWorker asyncThread = new BackgroundWorker();
        /// <summary>
        /// Start of the current pacing period; written by Update and by the worker loop, which
        /// resets it before each UI update.
        /// </summary>
        long updateStartTime;

        /// <summary>
        /// Model tick counter starting at 0. It rises by one at the end of each Update in which the
        /// game could progress, so it stands still while paused or once a winner is judged.
        /// </summary>
        public int CurrentTime { get; private set; }
        /// <summary>
        /// Index of the UI update within the current model tick. It is reset to 0 at the start of
        /// Update and raised after each UI update, so it runs 0, 1, 2 across one tick.
        /// </summary>
        internal int CurrentUITimeOnModelTime { get; private set; }

        internal thrts3.Scene.Game Game { get; private set; }
        internal RTS.World RTSWorld { get; private set; }

        /// <summary>
        /// Created at the end of Load; Update and UpdateUIASync call them without null checks, so
        /// both need Load to have finished.
        /// </summary>
        FPSMeasure fpsField, fpsUI;

        internal int UniqueID;

        /// <summary>
        /// Command being filled for the current tick. It is popped from the game's recycled pool,
        /// handed to Game.FieldToViewCommands when complete and then set to null, so it is non-null
        /// only inside Load and Update. SyncMinimap, SyncViewingArea and SyncInformations write
        /// into it.
        /// </summary>
        internal thrts3.Command.FieldToViewCommand FieldToViewCommand;

        /// <summary>
        /// Equals the player count, because Load gives teamCount one slot per player.
        /// </summary>
        public int TeamCount
        {
            get
            {
                return teamCount.Length;
            }
        }
        /// <summary>
        /// Scratch counts of remaining factions per team, reset and refilled by every GetWinner
        /// call.
        /// </summary>
        int[] teamCount;

        InitializationParameter initParam;
        Mission mission;

        /// <summary>
        /// 人間でないファクションのCOM(添字はファクションと同じ。人間ならnull)。
        /// </summary>
        Com[] coms;

        /// <summary>
        /// Returns the team of the first non-neutral faction in Win state. Otherwise it counts
        /// Normal factions per team and returns the one team that has any, or null while two or
        /// more teams have one. If no team has any, winner stays int.MinValue and that negative
        /// value is returned, which Update reports as a draw. Example: factions 0, 1, 2 with teams
        /// 0, 1, 1, where faction 1 is neither Win nor Normal, give counts [1, 1] and return null;
        /// if faction 2 were also out, counts [1, 0] would return 0.
        /// </summary>
        public System.Nullable<int> GetWinner()
        {
            // Reset first because teamCount is reused across calls.
            for (var i = 0; i < teamCount.Length; i++)
            {
                teamCount[i] = 0;
            }
            for (var i = 0; i < Factions.Length; i++)
            {
                // Neutral factions neither win nor keep a team alive.
                if (Factions[i].IsNeutral) continue;

                if (Factions[i].State == FactionState.Win)
                {
                    return Factions[i].Team;
                }
                else if (Factions[i].State == FactionState.Normal)
                {
                    teamCount[Factions[i].Team]++;
                }
            }

            // int.MinValue marks that no team has been found yet. It stays negative, so both the
            // test below and the draw check in Update treat it as none.
            int winner = int.MinValue;
            for (var i = 0; i < teamCount.Length; i++)
            {
                if (teamCount[i] > 0)
                {
                    if (winner < 0)
                    {
                        winner = i;
                    }
                    else
                    {
                        // 二つ以上のチームが残留している。
                        return null;
                    }
                }
            }

            return winner;
        }

        /// <summary>
        /// True both for a real winner and for the draw value, because GetWinner returns a value
        /// unless two or more teams remain; CanProgressGames uses this to stop the model.
        /// </summary>
        public bool HasJudgedWinner()
        {
            return GetWinner().HasValue;
        }

        /// <summary>
        /// 会話を開始する。
        /// </summary>
        /// <param name="path"></param>
        /// <returns>成功すればtrueを返す。</returns>
        public bool StartConversation(string path)
        {
            // The path is resolved under the Data folder relative to the process's current
            // directory; a missing file returns false without reading anything.
            var path_ = "Data/" + path;
            if (System.IO.File.Exists(path_))
            {
                var bytes = System.IO.File.ReadAllBytes(path_);
                var commands = thrts3.Model.UI.Conversation.LoadCommands(bytes);
                // A file that yields no commands counts as a failure and leaves the UI untouched.
                if (commands.Length == 0) return false;

                UI.StartConversation(commands);
                return true;
            }
            else
            {
                return false;
            }
        }

        #region ゲーム状態に関する処理

        /// <summary>
        /// Requested states, written at any time by Pause/Resume, PauseWithSystem/ResumeWithSystem
        /// and ChangeShownPlayer. They are copied into the live states only at the end of Update,
        /// so a request changes nothing in the tick already running.
        /// </summary>
        bool isPausedNext = false;
        bool isPausedWithSystemNext = false;
        int shownPlayerIndex = 0;
        int shownPlayerIndexNext = 0;
        /// <summary>
        /// True when the shown player changed at the last tick boundary. It starts true, so the
        /// first minimap StartUpdate is told of a change.
        /// </summary>
        bool isChangedShownPlayer = true;

        public void Pause()
        {
            this.isPausedNext = true;
        }

        public void Resume()
        {
            this.isPausedNext = false;
        }

        internal void PauseWithSystem()
        {
            this.isPausedWithSystemNext = true;
        }

        internal void ResumeWithSystem()
        {
            this.isPausedWithSystemNext = false;
        }

        internal bool IsPaused { get; private set; }

        /// <summary>
        /// ゲーム内の様々な都合でモデルを進行させてはいけない時。
        /// </summary>
        internal bool IsPausedWithSystem { get; private set; }

        /// <summary>
        /// Gate for all model progress: false while paused by the player or the system, or once
        /// GetWinner yields a value. Each call runs GetWinner and rewrites teamCount.
        /// </summary>
        internal bool CanProgressGames()
        {
            if (this.IsPaused) return false;

            if (this.IsPausedWithSystem) return false;


            if (this.HasJudgedWinner()) return false;

            return true;
        }

        /// <summary>
        /// Takes effect at the end of the next Update. The index chooses which faction's resources,
        /// messages, cut-in and minimap the view gets, and it must be a valid faction index because
        /// Update indexes Factions with it.
        /// </summary>
        internal void ChangeShownPlayer(int playerIndex)
        {
            shownPlayerIndexNext = playerIndex;
        }

        #endregion

        #region 生成・終了

        /// <summary>
        /// True for ticks that redraw the minimap; set at the start of Update and cleared at its
        /// end, so it is false outside Update.
        /// </summary>
        internal bool DrawMinimap { get; private set; }

        /// <summary>
        /// Creates the managers and view helpers with a back reference to this world but builds no
        /// map, factions or RTS world; Load does that. The worker's DoWork runs UpdateUIAsyncLoop
        /// on a thread-pool thread each time Update starts it.
        /// </summary>
        internal World(thrts3.Scene.Game game, InitializationParameter initParam, Mission mission)
        {
            this.Game = game;
            this.mission = mission;


            UI = new UI(this);
            UnitManager = new UnitManager(this);
            BuildingManager = new BuildingManager(this);
            BulletManager = new BulletManager(this);
            MessageManager = new MessageManager(this);
            EffectManager = new EffectManager(this);
            ResourceManager = new ResourceManager(this);
            SoundManager = new SoundManager(this);
            EffectBulletManager = new EffectBulletManager(this);
            Story = new Story(this);
            Map = new Map();
            Minimap = new Minimap(this);
            PlayerUI = new PlayerUI();

            this.initParam = initParam;

            asyncThread.DoWork += (sender, e) =>
            {
                UpdateUIAsyncLoop();
            };
        }



        /// <summary>
        /// Stops the managers, then disposes the native RTS world and terminates the UI, nulling
        /// both so a repeated call skips them; the managers' Terminate runs again on every call.
        /// </summary>
        internal void Terminate()
        {
            UnitManager.Terminate();
            BuildingManager.Terminate();
            BulletManager.Terminate();
            EffectManager.Terminate();

            if (RTSWorld != null)
            {
                RTSWorld.Dispose();
                RTSWorld = null;
            }

            if (UI != null)
            {
                UI.Terminate();
                UI = null;
            }
        }


        #endregion 生成・終了

        /// <summary>
        /// Iterator that builds the match step by step; the caller enumerates it and gets control
        /// back at each yield. It reads the map file, creates the native world and the factions,
        /// steps the map generator once per yield, places the file's units and buildings,
        /// initialises the mission and computer players, and then sends the first field and UI
        /// commands.
        /// </summary>
        public IEnumerable<object> Load()
        {
            var playerCount = initParam.PlayerParameters.Length;

            // Only the first selectable map is used.
            var mapParameter = Cache.GetCache<MapParameter>(mission.SelectableMaps[0]).Create();

            // マップファイル(陣営の種類、ユニット、建物、イベント範囲)
            var file = new MapParameterFile() { Factions = new MapParameterFile.Faction[0] };
            // With no parameter file, file keeps the empty Factions array set above, so the
            // override loop does nothing, and the units, buildings and event areas further down
            // are skipped.
            if (mapParameter.ParameterFilePath != string.Empty) file.Load(ace.Engine.File.CreateStaticFile(mapParameter.ParameterFilePath).Buffer);
            // Faction kinds from the file override the launcher's choice for the first min(file
            // factions, players) players. Example: 3 file factions and 2 players override players
            // 0 and 1 only, and an entry with an empty Kind keeps the launcher's kind.
            for (var i = 0; i < file.Factions.Length && i < playerCount; i++)
            {
                if (file.Factions[i].Kind != string.Empty) initParam.PlayerParameters[i].Faction = file.Factions[i].Kind;
            }

            // The map's generator first yields the size; it fills the world when it is stepped
            // on, after the factions exist. Every peer uses the same seed, so the maps agree.
            var generator = mapParameter.Generate(this, MapSize.Standard, 0).GetEnumerator();
            generator.MoveNext();
            // The first yielded value must be a Vector2DI; otherwise the cast throws.
            var mapSize = (Vector2DI)generator.Current;

            // Created from the generator's size, before the map is initialised with the same size
            // and before the factions exist.
            RTSWorld = RTS.World.Create(mapSize.X, mapSize.Y, Define.GridSize, playerCount, Define.MinimapSize, Define.MinimapSize);

            Map.Initialize(this, mapParameter, mapSize.X, mapSize.Y);

            // プレイヤーの数だけフィールドを使うように設定する。
            for (var i = 0; i < playerCount; i++)
            {
                RTSWorld.EnableField(i);
            }

            // ファクションを作る。
            Factions = new Faction[playerCount];
            // coms shares its indices with Factions. An entry stays null for a human faction or
            // for a faction whose parameter names no Com, and every loop over coms skips nulls.
            coms = new Com[playerCount];
            for (var i = 0; i < Factions.Length; i++)
            {
                Factions[i] = new Faction(PlayerUI);
                Factions[i].World = this;
                // Teams later index teamCount, which has one slot per player, so team numbers must
                // lie below the player count.
                Factions[i].Load(i, initParam.PlayerParameters[i].Team);

                var factionParameter = Cache.GetCache<FactionParameter>(initParam.PlayerParameters[i].Faction).Create();
                Factions[i].Parameter = factionParameter;
                Factions[i].PlayerName = initParam.PlayerParameters[i].Name;
                Factions[i].Name = factionParameter.Name;
                Factions[i].IsNeutral = factionParameter.IsNeutral;
                Factions[i].IsHuman = initParam.PlayerParameters[i].IsHuman;
                if (!Factions[i].IsHuman && factionParameter.Com != "") coms[i] = Cache.GetCache<Com>(factionParameter.Com).Create();

                foreach (var path in factionParameter.Units)
                {
                    var obj = Cache.GetCache<UnitParameter>(path).Create();
                    obj.Inheritance(initParam.PlayerParameters[i].Faction);
                    Factions[i].UnitParameters.Add(path, obj);
                    // The count for each listed unit kind starts at 0.
                    Factions[i].UnitCountByKinds[path] = 0;
                    // Bullet parameters are kept per faction: a bullet used by several units or
                    // buildings is created only once, guarded by ContainsKey.
                    foreach (var b in obj.Bullets) if (!Factions[i].BulletParameters.ContainsKey(b)) Factions[i].BulletParameters.Add(b, Cache.GetCache<BulletParameter>(b).Create());

                    // ユニットのスペルを陣営のスペル管理に登録する
                    foreach (var spellName in obj.Spells.Where(s => !Factions[i].SpellManager.SpellParameters.ContainsKey(s)))
                    {
                        // The Where is evaluated element by element as the loop runs, after
                        // earlier additions, so a spell named twice, by one unit or by several, is
                        // registered and given a Spell only once.
                        var spellParameter = Cache.GetCache<SpellParameter>(spellName).Create();
                        Factions[i].SpellManager.SpellParameters.Add(spellName, spellParameter);
                        Factions[i].SpellManager.Spells.Add(new Spell(spellName, spellParameter, Factions[i]));
                    }
                }

                foreach (var path in factionParameter.Technologies)
                {
                    Factions[i].TechnologyManager.TechnologyParameters.Add(path, Cache.GetCache<TechnologyParameter>(path).Create());
                }

                foreach (var path in factionParameter.Buildings)
                {
                    var obj = Cache.GetCache<BuildingParameter>(path).Create();
                    Factions[i].BuildingParameters.Add(path, obj);
                    Factions[i].BuildingCountByKinds[path] = 0;
                    foreach (var b in obj.Bullets) if (!Factions[i].BulletParameters.ContainsKey(b)) Factions[i].BulletParameters.Add(b, Cache.GetCache<BulletParameter>(b).Create());
                }
            }

            // Sized by player count; GetWinner indexes it by team.
            teamCount = new int[playerCount];

            // Do NOT move this line !!
            Minimap.Initialize();

            // Popped before the generator places objects and before the file adds its own, so
            // everything created during loading is written into this pre-game command by
            // SyncInformations below.
            FieldToViewCommand = Game.RecycledFieldToViewCommands.PopBuffer();
            // Time -1 puts this command before the first Update, whose command carries time 0.
            FieldToViewCommand.CurrentTime = -1;

            // The map places its objects, then yields its terrain painter and 0. The painter is
            // for a terrain editor this renderer does not have: the view paints the terrain from
            // the map tips (Game.Load).
            while (generator.MoveNext())
            {
                // Hands control back to the caller after each generator step.
                yield return null;
            }

            if (mapParameter.ParameterFilePath != string.Empty)
            {
                // File positions are 2D; their Y becomes Z of the 3D position at height 0.
                // Buildings are created complete, and FactionIndex must name a created faction.
                foreach (var u in file.Units) UnitManager.Create(u.Kind, Factions[u.FactionIndex], new Vector3DF(u.Position.X, 0, u.Position.Y));
                foreach (var b in file.Buildings) BuildingManager.Create(b.Kind, Factions[b.FactionIndex], b.Position, Define.ProgressComplete);
                Map.EventAreas.AddRange(file.EventAreas.Select(a => new EventArea { Name = a.Name, Starting = a.Starting, Ending = a.Ending }));
            }

            // The mission initialises after the map and the file objects exist, and the computer
            // players after the mission, all at Normal difficulty.
            mission.OnInitialize(this);
            // The launcher chooses no difficulty for computer players.
            for (var i = 0; i < coms.Length; i++) if (coms[i] != null) coms[i].OnInitialize(this, Factions[i], ComDifficulty.Normal);

            // Turns everything created during loading into commands in the pre-game command and
            // clears the change sets, so the first Update starts with them empty.
            SyncInformations();

            // Ownership passes to the game's queue; nulling the field keeps later code from
            // writing into a command that is already queued.
            Game.FieldToViewCommands.Enqueue(FieldToViewCommand);
            FieldToViewCommand = null;


            // The initial UI commands are stamped and queued the same way UpdateUIASync does it,
            // with StopOrder true only on the last one; for example, three commands get false,
            // false, true.
            UI.GenerateInitializingCommand(PlayerUI);

            {
                // UI同期
                var uiCommands = UI.UIToViewCommands;

                for (var i = 0; i < uiCommands.Count; i++)
                {
                    var command = uiCommands[i];
                    command.CurrentTime = CurrentTime;
                    command.CurrentUITimeOnModelTime = CurrentUITimeOnModelTime;
                    command.IsProggressed = CanProgressGames();
                    command.StopOrder = (i == uiCommands.Count - 1);
                    Game.UIToViewCommands.Enqueue(command);
                }

                UI.UIToViewCommands.Clear();

                // Created last, so they exist only once the iterator has been enumerated this far.
                fpsField = new FPSMeasure("Field");
                fpsUI = new FPSMeasure("UI");
            }

            yield return null;
        }

        /// <summary>
        /// Applies one command sent from the UI to the field model, dispatching on its Type; None
        /// and types not listed do nothing. Objects are looked up by ID when the command is
        /// applied, and lookups that find nothing are skipped.
        /// </summary>
        internal void ApplyUIToFieldCommand(thrts3.Command.UIToFieldCommand command)
        {
            if (command.Type == UIToFieldCommandType.None) return;

            if (command.Type == UIToFieldCommandType.ClickPosition)
            {
                // Map positions are 2D; Y is used as Z at height 0, as in every positional command
                // here.
                UnitManager.ClickPosition(command.Objects, new Vector3DF(command.Position.X, 0, command.Position.Y), command.IsShiftPressed);
            }
            else if (command.Type == UIToFieldCommandType.ClickObject)
            {
                // A target of any other object type stays null, and the click is ignored.
                Object targetObject = null;
                if (command.TargetObjectType == ObjectType.Unit)
                {
                    targetObject = UnitManager.GetUnit(command.TargetObjectID);
                }
                else if (command.TargetObjectType == ObjectType.Building)
                {
                    targetObject = BuildingManager.GetBuilding(command.TargetObjectID);
                }
                else if (command.TargetObjectType == ObjectType.Resource)
                {
                    targetObject = ResourceManager.GetResource(command.TargetObjectID);
                }

                if (targetObject != null)
                {
                    UnitManager.ClickObject(command.Objects, targetObject, command.IsShiftPressed);
                }
            }
            else if (command.Type == UIToFieldCommandType.AlertPosition)
            {
                // SenderIndex must be a valid faction index; the ping goes to that faction's
                // allies.
                var sender = Factions[command.SenderIndex];
                MessageManager.SendAlertPing(sender, TargetableTeamType.Ally, new Vector3DF(command.Position.X, 0, command.Position.Y));
            }
            else if (command.Type == UIToFieldCommandType.RetreatPosition)
            {
                var sender = Factions[command.SenderIndex];
                MessageManager.SendRetreatPing(sender, TargetableTeamType.Ally, new Vector3DF(command.Position.X, 0, command.Position.Y));
            }
            else if (command.Type == UIToFieldCommandType.ExecuteButtonDirectly)
            {
                // ボタンを直接押す

                Object targetObject = null;
                // ObjectType selects one lookup; other types leave the target null.
                if (command.ObjectType == ObjectType.Unit)
                {
                    targetObject = UnitManager.GetUnit(command.ObjectID);
                }
                if (command.ObjectType == ObjectType.Building)
                {
                    targetObject = BuildingManager.GetBuilding(command.ObjectID);
                }

                if (targetObject != null)
                {
                    // The loop does not stop at the first match: every button at this position
                    // index that qualifies runs.
                    foreach (var button in targetObject.GetObjectParameter().ButtonParameters)
                    {
                        if (button.PositionIndex == command.ButtonIndex && button.Behavior == ButtonBehavior.ExecuteDirectly)
                        {
                            button.ExecuteDirectly(targetObject);
                        }
                        // Production and research buttons are sent as direct buttons; their work goes into
                        // the building's queue.
                        else if (button.PositionIndex == command.ButtonIndex && targetObject is Building && button.IsShown(targetObject) && button.IsEnabled(targetObject))
                        {
                            // The two behaviour checks are separate ifs, so a button whose
                            // behaviour is neither of them starts nothing.
                            if (button.Behavior == ButtonBehavior.BUILD_AND_CREATE)
                            {
                                (targetObject as Building).StartCreatingUnit(button.TargetParameter);
                            }
                            if (button.Behavior == ButtonBehavior.TECHNOLOGY || button.Behavior == ButtonBehavior.TECHNOLOGY_WITH_SELECTOR)
                            {
                                (targetObject as Building).StartResearching(button);
                            }
                        }
                    }
                }
            }
            else if (command.Type == UIToFieldCommandType.ExecuteButtonWithPosition)
            {
                // ボタンを座標指定で押す

                Object targetObject = null;
                if (command.ObjectType == ObjectType.Unit)
                {
                    targetObject = UnitManager.GetUnit(command.ObjectID);
                }
                if (command.ObjectType == ObjectType.Building)
                {
                    targetObject = BuildingManager.GetBuilding(command.ObjectID);
                }

                if (targetObject != null)
                {
                    foreach (var button in targetObject.GetObjectParameter().ButtonParameters)
                    {
                        // Only ExecuteWithPosition buttons react; other behaviours at that index
                        // are ignored.
                        if (button.PositionIndex == command.ButtonIndex && button.Behavior == ButtonBehavior.ExecuteWithPosition)
                        {
                            button.ExecuteWithPosition(targetObject, new Vector3DF(command.Position.X, 0, command.Position.Y));
                        }
                    }
                }
            }
            else if (command.Type == UIToFieldCommandType.ExecuteButtonBuilding)
            {
                // 建造

                // 建築者は複数選択されてるかもしれない。

                Faction faction = null;
                ButtonParameter buttonParameter = null;

                // ボタンが押されたのは、一つの可能性が高いので、それを探す
                foreach (var id in command.Objects)
                {
                    Object targetObject = null;

                    if (command.ObjectType == ObjectType.Unit)
                    {
                        targetObject = UnitManager.GetUnit(id);
                    }
                    if (command.ObjectType == ObjectType.Building)
                    {
                        targetObject = BuildingManager.GetBuilding(id);
                    }
                    // A selected builder may have died since the command was sent.
                    if (targetObject == null) continue;

                    foreach (var button in targetObject.GetObjectParameter().ButtonParameters)
                    {
                        if (button.PositionIndex == command.ButtonIndex && button.Behavior == ButtonBehavior.ExecuteBuilding)
                        {
                            if (command.ObjectType == ObjectType.Unit)
                            {
                                // The faction is taken from the object that holds the button, and
                                // that faction pays all costs below.
                                faction = (targetObject as Unit).faction;
                            }
                            if (command.ObjectType == ObjectType.Building)
                            {
                                faction = (targetObject as Building).faction;
                            }

                            buttonParameter = button;

                            // Stops at the first selected object whose button at this index
                            // builds. The faction and button of that object are used for the whole
                            // order.
                            goto SearchBuildingFinished;
                        }
                    }
                }
            SearchBuildingFinished:;
                // None of them is left to build it.
                if (faction == null) return;


                // 候補が出たら、建てる。

                Vector2DI buildingCoord;
                // The coordinates are copied field by field into a grid coordinate.
                buildingCoord.X = command.BuildingPosition.X;
                buildingCoord.Y = command.BuildingPosition.Y;

                // Costs come from the faction's own building table, keyed by the button's
                // TargetParameter.
                var parameter = faction.BuildingParameters[buttonParameter.TargetParameter];
                // Nothing is built unless every resource covers its cost, compared index by index.
                // Example: resources 100, 50, 0, 0 against costs 80, 60, 0, 0 fail on index 1, so
                // the order is dropped without paying.
                if (faction.Resources.Where((r, i) => r < parameter.Costs[i]).Any()) return;

                float buildingProgress = 0;
                if (buttonParameter.IsBuildingCompleted)
                {
                    // A building marked as completed is created with this progress instead of 0.
                    buildingProgress = Define.ProgressComplete;
                }

                // A null result means no building was made; then nothing is paid and no builder is
                // sent.
                var building = BuildingManager.Create(buttonParameter.TargetParameter, faction, buildingCoord, buildingProgress, null);
                if (building != null)
                {
                    // 建設費を払う
                    for (int i = 0; i < 4; i++) faction.Resources[i] -= parameter.Costs[i];
                }

                // The selected units are sent to the new site as if it had been clicked, unless
                // the building was created complete or the order came from buildings.
                if (building != null && !buttonParameter.IsBuildingCompleted && command.ObjectType == ObjectType.Unit)
                {
                    UnitManager.ClickObject(command.Objects, building, command.IsShiftPressed);
                }
            }
        }


        /// <summary>
        /// One model tick, and the order of steps matters. The field command is popped first
        /// because the minimap, sync and UI steps write into it. Queued view input is applied
        /// before the mission and computer players run. The UI worker runs alongside the manager
        /// updates and must finish before the selection clean-up and the UI export.
        /// SyncInformations runs after all model changes, and pause and shown-player requests apply
        /// only at the very end.
        /// </summary>
        internal void Update()
        {

            // The minimap is redrawn when CurrentTime is a multiple of 40, or when a redraw is
            // already requested; the viewing area syncs on multiples of 20. Example: CurrentTime
            // 80 does both, and 60 does only the viewing area. While time stands still on such a
            // value, as when paused, every call repeats them.
            DrawMinimap = DrawMinimap || CurrentTime % 40 == 0;
            bool syncViewingArea = CurrentTime % 20 == 0;

            FieldToViewCommand = Game.RecycledFieldToViewCommands.PopBuffer();
            FieldToViewCommand.CurrentTime = CurrentTime;
            // IsProggressed records whether this tick advances, taken before this tick changes any
            // state.
            FieldToViewCommand.IsProggressed = CanProgressGames();

            this.CurrentUITimeOnModelTime = 0;



            // Start of pacing; the worker overwrites it when it begins.
            this.updateStartTime = RTS.Utils.GetTime();

            // UI.StartUpdating here and UI.EndUpdating near the end bracket the tick.
            UI.StartUpdating(PlayerUI);

            if (DrawMinimap)
            {
                // Minimap StartUpdate and EndUpdate bracket the whole tick, with fixed and movable
                // objects drawn before the model moves.
                this.RTSWorld.Minimap.StartUpdate(shownPlayerIndex, isChangedShownPlayer);
                Minimap.DrawFixedObjects(shownPlayerIndex);
                Minimap.DrawMovableObjects(shownPlayerIndex);
            }

            // Every view-to-model sync command queued so far is applied and its buffer returned to
            // the pool, leaving the queue empty.
            while (Game.ViewToModelSyncCommands.Count > 0)
            {
                var viewToModelCommand = Game.ViewToModelSyncCommands.Dequeue();
                UI.ApplyViewToModelSyncCommand(viewToModelCommand);
                Game.RecycledViewToModelSyncCommands.DiscardBuffer(viewToModelCommand);
            }

            // The mission runs first, then the computer players in faction order, all before the
            // worker starts and the managers move.
            if (CanProgressGames())
            {
                mission.OnUpdate(this);
                for (var i = 0; i < coms.Length; i++) if (coms[i] != null) coms[i].OnUpdate(this, Factions[i]);
            }

            // From here the worker runs UI updates on another thread while the field updates
            // below; both read CanProgressGames and CurrentTime.
            asyncThread.RunWorkerAsync();

            // モデルの更新
            if (CanProgressGames())
            {
                // 人口は生きているユニットの重みの和
                foreach (var faction in Factions)
                {
                    // Population is recomputed from scratch each tick as the sum of
                    // PopulationWeight over the faction's units; for example, three units of
                    // weight 1 and one of weight 2 give 5.
                    faction.Population = UnitManager.Units.Where(u => u.faction == faction).Sum(u => u.Parameter.PopulationWeight);
                }
                foreach (var faction in Factions)
                {
                    faction.SpellManager.Update();
                }
                UnitManager.Update();
                BuildingManager.Update();
                BulletManager.Update();
                // 体力の尽きたユニットと建物は取り除き、それで何も残らなくなった陣営(中立を除く)は負ける
                foreach (var unit in UnitManager.Units.Where(u => u.HP <= 0).ToList()) UnitManager.Remove(unit);
                foreach (var building in BuildingManager.Buildings.Where(b => b.HP <= 0).ToList()) BuildingManager.Remove(building);
                // Only factions that lost a WorkObject this tick are checked, each once. A
                // non-neutral one with neither units nor buildings left loses.
                foreach (var faction in RemovedObjects.OfType<WorkObject>().Select(o => o.faction).Distinct().ToList())
                {
                    if (!faction.IsNeutral && !UnitManager.Units.Any(u => u.faction == faction) && !BuildingManager.Buildings.Any(b => b.faction == faction)) faction.Lose();
                }
                // The native world updates after the managers and the removals.
                RTSWorld.Update();
                MessageManager.Update();
                EffectManager.Update();
                EffectBulletManager.Update();
                Story.Update();
            }

            // Sleeps in 1 ms steps until the worker's UI loop has ended. After this, both threads
            // are done with the shared UI state for the tick, and RunWorkerAsync can be called
            // again next tick.
            while (asyncThread.IsBusy)
            {
                System.Threading.Thread.Sleep(1);
            }

            // 取り除かれたオブジェクトは、選択と編成から外す
            if (PlayerUI.SelectedObjects.RemoveAll(o => RemovedObjects.Contains(o)) > 0) PlayerUI.SortSelectedObjectsAndAssignFocusedObjects();
            foreach (var group in PlayerUI.Groups) group.RemoveAll(o => RemovedObjects.Contains(o));

            if (DrawMinimap)
            {
                this.RTSWorld.Minimap.EndUpdate();
                // EndUpdate comes before SyncMinimap, so the copied image is the finished one.
                SyncMinimap();
            }

            if (syncViewingArea)
            {
                SyncViewingArea();
            }

            UI.EndUpdating(PlayerUI, FieldToViewCommand);
            // Messages and the cut-in go out only for the faction at shownPlayerIndex.
            this.MessageManager.Export(Factions[shownPlayerIndex], FieldToViewCommand);
            // A cut-in is handed on once, and only the shown faction's.
            FieldToViewCommand.CutinPath = Factions[shownPlayerIndex].CutinPath;
            // Cleared on every faction, so cut-ins set this tick by the other factions are
            // dropped.
            foreach (var faction in Factions) faction.CutinPath = null;

            // The view receives the shown faction's four resources, population, supply and age;
            // LimitedTime is set to int.MaxValue.
            FieldToViewCommand.UI.Resources[0] = Factions[shownPlayerIndex].Resources[0];
            FieldToViewCommand.UI.Resources[1] = Factions[shownPlayerIndex].Resources[1];
            FieldToViewCommand.UI.Resources[2] = Factions[shownPlayerIndex].Resources[2];
            FieldToViewCommand.UI.Resources[3] = Factions[shownPlayerIndex].Resources[3];
            FieldToViewCommand.UI.Poulation = Factions[shownPlayerIndex].Population;
            FieldToViewCommand.UI.MaxPopulation = Factions[shownPlayerIndex].Supply;
            FieldToViewCommand.UI.LimitedTime = int.MaxValue;
            FieldToViewCommand.UI.FactionLevel = Factions[shownPlayerIndex].Age;
            Story.Export(FieldToViewCommand.UI.MainAims, FieldToViewCommand.UI.BonusAims, FieldToViewCommand.UI.HelpPanel);

            var playerUI = PlayerUI;

            var selectedObjectsGroup = playerUI.SelectedObjects.GroupBy(p => p.GetObjectParameter());
            var focusedObjects = playerUI.FocusedObjects;

            FieldToViewCommand.UI.SelectedObjectInformations.Clear();

            // With exactly one focused object, the status panel shows its details and its queue.
            // With none or several, it shows the list of selected objects and hides production.
            if (focusedObjects.Count == 1)
            {
                // フォーカスされているオブジェクトが一つの時は、それを詳しく出す。

                var focusedObject = focusedObjects.First();
                var objectParameter = focusedObject.GetObjectParameter();
                var statusInformation = FieldToViewCommand.UI.Status;
                statusInformation.Name = objectParameter.Name;
                statusInformation.ImagePath = objectParameter.ThumbnailPath;
                statusInformation.Speed = focusedObject.RTSObject.GetSpeed();


                if (focusedObject is Unit)
                {
                    var unit = (Unit)focusedObject;
                    statusInformation.Faction = unit.faction.Name;
                    statusInformation.PlayerName = unit.faction.PlayerName;
                    statusInformation.Team = unit.faction.Team;
                }

                if (focusedObject is Building)
                {
                    var building = (Building)focusedObject;
                    statusInformation.Faction = building.faction.Name;
                    statusInformation.PlayerName = building.faction.PlayerName;
                    statusInformation.Team = building.faction.Team;
                }

                // The stats come from the object's parameter, not from the live object; only Speed
                // comes from its RTS object, and faction data from its faction.
                if (objectParameter is UnitParameter)
                {
                    var unitParameter = (UnitParameter)objectParameter;
                    statusInformation.ObjectType = ObjectType.Unit;
                    statusInformation.HP = (int)unitParameter.HP;
                    statusInformation.MaxHP = (int)unitParameter.HP;
                    statusInformation.Sight = unitParameter.Sight;
                    statusInformation.DEF = (float)unitParameter.DEF;
                    statusInformation.BDEF = (float)unitParameter.BDEF;
                    statusInformation.ATK = unitParameter.ATK;
                    statusInformation.Range = unitParameter.Range;
                    statusInformation.MinRange = unitParameter.Range;
                    statusInformation.Capacity = unitParameter.Capacity;
                }

                if (objectParameter is BuildingParameter)
                {
                    var buildingParameter = (BuildingParameter)objectParameter;
                    statusInformation.ObjectType = ObjectType.Building;
                    statusInformation.HP = (int)buildingParameter.HP;
                    statusInformation.MaxHP = (int)buildingParameter.HP;
                    statusInformation.Sight = buildingParameter.Sight;
                    statusInformation.DEF = (float)buildingParameter.DEF;
                    statusInformation.BDEF = (float)buildingParameter.BDEF;
                    statusInformation.ATK = buildingParameter.ATK;
                    statusInformation.Range = buildingParameter.Range;
                    statusInformation.MinRange = buildingParameter.Range;
                    statusInformation.Capacity = buildingParameter.Capacity;
                }

                if (objectParameter is ResourceParameter)
                {
                    var resourceParameter = (ResourceParameter)objectParameter;
                    statusInformation.ObjectType = ObjectType.Resource;
                    statusInformation.HP = resourceParameter.HP;
                    statusInformation.MaxHP = resourceParameter.HP;
                }

                // The focused building's work queue fills the production slots in queue order, each with
                // the unit's or the technology's icon and its progress.
                var queue = focusedObject is Building ? ((Building)focusedObject).QueueCollection.ToArray() : new ActionQueueElement[0];
                // Example: a queue of 2 with 5 slots shows slots 0 and 1 with icon and progress,
                // while slots 2 to 4 are hidden and disabled, with an empty path and a zero gauge.
                // A queue longer than the slots shows only its first entries.
                for (int i = 0; i < FieldToViewCommand.UI.Productions.Length; i++)
                {
                    var production = FieldToViewCommand.UI.Productions[i];
                    production.IsShown = production.IsEnabled = i < queue.Length;
                    // Queue entries that are not ProductionQueueElement are read as
                    // ResearchQueueElement.
                    production.ImagePath = i >= queue.Length ? string.Empty
                        : queue[i] is ProductionQueueElement ? ((UnitParameter)((ProductionQueueElement)queue[i]).UnitParam).IconPath
                        : ((Technology)((ResearchQueueElement)queue[i]).Research).Parameter.IconPath;
                    production.GageColor = Color.White;
                    production.GageValue = i < queue.Length ? queue[i].GetProgress() : 0;
                }
            }
            else
            {
                // フォーカスされているオブジェクトが複数か0。

                // 選択オブジェクトの表示
                {
                    // The status fields are reset to empty values; Team -1 matches no team.
                    var statusInformation = FieldToViewCommand.UI.Status;
                    statusInformation.ImagePath = string.Empty;
                    statusInformation.Name = string.Empty;
                    statusInformation.Team = -1;
                    statusInformation.HP = 0;
                    statusInformation.MaxHP = 0;
                    statusInformation.Speed = 0;
                    statusInformation.DEF = 0;
                    statusInformation.BDEF = 0;
                    statusInformation.ATK = 0;
                    statusInformation.Range = 0;
                    statusInformation.MinRange = 0;
                    statusInformation.Faction = string.Empty;
                    statusInformation.PlayerName = string.Empty;
                    statusInformation.Capacity = 0;
                }

                foreach (var o in playerUI.SelectedObjects)
                {
                    var v = new SelectedObjectInformation();
                    v.Key = o.GetObjectParameter();
                    v.ImagePath = o.GetObjectParameter().IconPath;
                    // Reference equality decides whether a selected object is also focused.
                    v.IsFocused = focusedObjects.Any(p => p == o);
                    FieldToViewCommand.UI.SelectedObjectInformations.Add(v);
                }

                // Production slots are only hidden here; their other values stay as they were.
                foreach (var p in FieldToViewCommand.UI.Productions)
                {
                    p.IsShown = false;
                }
            }





            // A negative winner is the draw value from GetWinner. SelfTeam is the team of
            // PlayerUI.Index, not of the shown player.
            var winner = GetWinner();
            FieldToViewCommand.Judged.HasJudged = winner.HasValue;
            if (FieldToViewCommand.Judged.HasJudged)
            {
                FieldToViewCommand.Judged.IsDrawn = winner.Value < 0;
                FieldToViewCommand.Judged.SelfTeam = Factions[PlayerUI.Index].Team;
                FieldToViewCommand.Judged.WinnerTeam = winner.Value;
            }


            // Writes this tick's changes into the command and clears the change sets, including
            // the RemovedObjects used above.
            SyncInformations();

            // Ownership passes to the game's queue, and the field is nulled so nothing else writes
            // into it.
            Game.FieldToViewCommands.Enqueue(FieldToViewCommand);
            FieldToViewCommand = null;

            // The UI's commands for the game are handed over and the list is cleared, so each one
            // is sent once.
            Game.SendCommand(UI.Commands);
            UI.Commands.Clear();

            // Checked after this tick's changes, so the tick that judges a winner does not advance
            // time.
            if (CanProgressGames())
            {
                CurrentTime += 1;
            }



            fpsField.Update();

            // Requests become live here, at the tick boundary. isChangedShownPlayer is compared
            // before shownPlayerIndex takes the new value, so it is true for exactly the one tick
            // after a change.
            DrawMinimap = false;
            isChangedShownPlayer = shownPlayerIndex != shownPlayerIndexNext;

            this.IsPaused = isPausedNext;
            this.IsPausedWithSystem = isPausedWithSystemNext;
            this.shownPlayerIndex = shownPlayerIndexNext;
        }

        /// <summary>
        /// One model-side UI update on the worker thread. It advances the UI, stamps each produced
        /// command with the model time, the UI step within the tick and whether the game
        /// progresses, marks the last one with StopOrder, queues them for the game and clears the
        /// list.
        /// </summary>
        private void UpdateUIASync()
        {
            UI.UpdateASync(PlayerUI, CurrentUITimeOnModelTime);

            var uiCommands = UI.UIToViewCommands;
            for (var i = 0; i < uiCommands.Count; i++)
            {
                var command = uiCommands[i];
                command.CurrentTime = CurrentTime;
                command.CurrentUITimeOnModelTime = CurrentUITimeOnModelTime;
                command.IsProggressed = CanProgressGames();
                command.StopOrder = (i == uiCommands.Count - 1);
                Game.UIToViewCommands.Enqueue(command);
            }

            UI.UIToViewCommands.Clear();

            // Raised after stamping, so the commands of a tick's first UI step carry 0.
            this.CurrentUITimeOnModelTime += 1;

            fpsUI.Update();
        }

        /// <summary>
        /// モデル側のUIの更新をする。
        /// </summary>
        private void UpdateUIAsyncLoop()
        {
            // Runs the first UI update at once, then UpdateObjectsPerUpdateUI - 1 more, each at
            // least updateUITime after the previous one began.
            this.updateStartTime = RTS.Utils.GetTime();
            UpdateUIASync();

            for (var i = 0; i < UpdateObjectsPerUpdateUI - 1; i++)
            {
                if (RTS.Utils.GetTime() - this.updateStartTime < updateUITime)
                {
                    // Sleeps for most of the remaining time and leaves about a millisecond for the
                    // spin below, which ends the period precisely. Example: 4000 units elapsed
                    // leave 12666, and 12666 / 1000 - 1 = 11 ms of sleep.
                    var t = (updateUITime - (RTS.Utils.GetTime() - this.updateStartTime)) / 1000 - 1;
                    if (t > 0)
                    {
                        System.Threading.Thread.Sleep((int)t);
                    }
                }

                // Busy-waits until the period has passed; the test is strict, so it ends just
                // after updateUITime.
                while (true)
                {
                    if (RTS.Utils.GetTime() - this.updateStartTime > updateUITime)
                    {
                        break;
                    }
                }

                // The new period starts from the actual time, so a late update is not caught up.
                this.updateStartTime = RTS.Utils.GetTime();
                UpdateUIASync();
            }
        }

        /// <summary>
        /// モデル側の情報を描画側に同期させる。
        /// </summary>
        unsafe void SyncMinimap()
        {
            // Copies the native minimap image into a pooled buffer. The copy length is the
            // buffer's own size, so the image must hold at least command.Data.Length bytes.
            var command = Game.RecycledMinimapCommandCommands.PopBuffer();
            // fixed pins the managed array so its address stays valid for the native copy.
            fixed (byte* p = &command.Data[0])
            {
                Unmanaged.CopyMemory(new IntPtr(p), RTSWorld.Minimap.GetImage(), command.Data.Length);
            }
            FieldToViewCommand.MinimapCommand_ = command;
        }

        unsafe void SyncViewingArea()
        {
            var command = Game.RecycledViewingAreaCommands.PopBuffer();
            var width = RTSWorld.Map.GetWidthCount();
            var height = RTSWorld.Map.GetHeightCount();
            // The light map for PlayerUI.Index is sent, not the one for shownPlayerIndex.
            var viewFrame = RTSWorld.Map.GetLightMap(PlayerUI.Index);

            // A buffer is sized only on first use, at width * height bytes; for example, 128 by 96
            // cells give 12288. Reused buffers keep their first size and are copied by that
            // length.
            if (command.Data == null)
            {
                command.Data = new byte[width * height];
                command.Width = width;
                command.Height = height;
            }

            fixed (byte* p = &command.Data[0])
            {
                Unmanaged.CopyMemory(new IntPtr(p), viewFrame, command.Data.Length);
            }

            FieldToViewCommand.ViewingAreaCommand_ = command;
        }

        /// <summary>
        /// Turns the tick's change sets into selection-world updates and view commands, then clears
        /// every set. Sync information is refreshed first, because both the selection world and the
        /// commands read SyncInfo. The selection world's changing objects are cleared before new
        /// changes are added.
        /// </summary>
        private void SyncInformations()
        {
            foreach (var p in PositionChangedObjects)
            {
                p.UpdateSyncInformation();
            }
            foreach (var p in ChangedBullets)
            {
                p.UpdateSyncInformation();
            }
            foreach (var p in ChangedBullets)
            {
                p.UpdateSyncInformation();
            }


            UI.SelectionWorld.ClearChangingObjects();

            // Created objects enter the selection world with their parameter's clicked size; the
            // values are copied to locals because the calls take them by ref.
            foreach (var p in CreatedObjects)
            {
                var from = p.SyncInfo.From;
                var to = p.SyncInfo.To;
                var clickedSize = default(ace.Vector3DF);
                clickedSize = p.GetObjectParameter().ClickedSize;

                UI.SelectionWorld.AddObject(p, ref from, ref to, ref clickedSize);
            }

            foreach (var p in PositionChangedObjects)
            {
                var from = p.SyncInfo.From;
                var to = p.SyncInfo.To;

                UI.SelectionWorld.ChangeObject(p, ref from, ref to);
            }

            foreach (var p in RemovedObjects)
            {
                UI.SelectionWorld.RemoveObject(p);
            }

            // Map accessories enter the selection world at once, with their visible size.
            foreach (var p in CreatedMapAccessaries)
            {
                // 固定のものはすぐに入れる。
                var position = default(ace.Vector3DF);
                position = p.Position;
                var size = default(ace.Vector3DF);
                size = p.Parameter.VisibleSize;

                UI.SelectionWorld.AddObject(p, ref position, ref size);
            }

            foreach (var p in CreatedMapAccessaries)
            {
                var c = Game.RecycledMapAccessoryCommands.PopBuffer();
                c.Position = p.Position;
                // A parameter with several models shows the one picked for this accessory.
                c.ModelPath = p.Parameter.ModelPaths.Length > 0 ? p.Parameter.ModelPaths[p.ModelIndex] : p.Parameter.ModelPath;
                c.ID = p.ID;
                FieldToViewCommand.MapAccessoryCommands.Add(c);
            }

            // Create commands carry the full model data for each kind. An object that is not a
            // Unit, Building or Resource gets only its ID, position and angles.
            foreach (var p in CreatedObjects)
            {
                var fc = Game.RecycledFieldToViewObjectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.ObjectCommand.CommandType.Create;
                fc.ID = p.ID;

                if (p is Unit)
                {
                    var pu = p as Unit;
                    fc.Object = ObjectType.Unit;
                    fc.ModelPath = pu.Parameter.ModelPath;
                    fc.Radius = pu.Radius;
                    fc.IsMassModel = pu.Parameter.IsMassModel;
                    fc.HpBarHeight = pu.Parameter.HpBarHeight;
                    fc.hp = pu.HP;
                    fc.maxHP = pu.maxHP;
                    fc.Team = pu.faction.Team;
                }
                if (p is Building)
                {
                    var pb = p as Building;
                    fc.Object = ObjectType.Building;

                    // The building model depends on construction state: planned model, constructed
                    // model, or the finished model with its level. Other states set no model here.
                    if (pb.State == BuildingStatus.ConstructionPlanned)
                    {
                        fc.ModelPath = pb.Parameter.PlannedModelPath;
                        fc.ModelLevel = 0;
                    }
                    else if (pb.State == BuildingStatus.UnderConstruction)
                    {
                        fc.ModelPath = pb.Parameter.ConstructedModelPath;
                        fc.ModelLevel = 0;
                    }
                    else if (pb.State == BuildingStatus.Build)
                    {
                        fc.ModelPath = pb.Parameter.ModelPath;
                        fc.ModelLevel = pb.Parameter.ModelLevel;
                    }

                    // Footprint in world units: size in grid cells times Define.GridSize.
                    fc.Width = pb.Parameter.Size * Define.GridSize;
                    fc.Height = pb.Parameter.Size * Define.GridSize;
                    fc.HpBarHeight = pb.Parameter.HpBarHeight;

                    fc.hp = pb.HP;
                    fc.maxHP = pb.maxHP;
                    fc.Team = pb.faction.Team;
                }
                if (p is Resource)
                {
                    var pb = p as Resource;
                    fc.Object = ObjectType.Resource;
                    fc.ModelPath = pb.Parameter.ModelPath;
                    fc.Radius = pb.Parameter.Radius;

                    fc.Width = pb.Parameter.Size * Define.GridSize;
                    fc.Height = pb.Parameter.Size * Define.GridSize;
                }

                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                fc.FrontAngleFrom = p.SyncInfo.FrontAngleFrom;
                fc.FrontAngleTo = p.SyncInfo.FrontAngleTo;

                FieldToViewCommand.ObjectCommands.Add(fc);
            }
            // Change commands carry position, angles and motion. Buildings also resend their
            // model, so a change between planned, under construction and built reaches the view.
            foreach (var p in PositionChangedObjects)
            {
                var fc = Game.RecycledFieldToViewObjectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.ObjectCommand.CommandType.Change;
                fc.ID = p.ID;

                if (p is Unit)
                {
                    var pu = p as Unit;

                    fc.Object = ObjectType.Unit;
                }
                if (p is Building)
                {
                    var pb = p as Building;

                    if (pb.State == BuildingStatus.ConstructionPlanned)
                    {
                        fc.ModelPath = pb.Parameter.PlannedModelPath;
                        fc.ModelLevel = 0;
                    }
                    else if (pb.State == BuildingStatus.UnderConstruction)
                    {
                        fc.ModelPath = pb.Parameter.ConstructedModelPath;
                        fc.ModelLevel = 0;
                    }
                    else if (pb.State == BuildingStatus.Build)
                    {
                        fc.ModelPath = pb.Parameter.ModelPath;
                        fc.ModelLevel = pb.Parameter.ModelLevel;
                    }

                    fc.Object = ObjectType.Building;
                }
                if (p is Resource)
                {
                    fc.Object = ObjectType.Resource;
                }

                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                fc.FrontAngleFrom = p.SyncInfo.FrontAngleFrom;
                fc.FrontAngleTo = p.SyncInfo.FrontAngleTo;
                fc.MotionState = p.MotionState;

                FieldToViewCommand.ObjectCommands.Add(fc);
            }
            // HP commands carry HP values only for units and buildings.
            foreach (var p in HPChangedObjects)
            {
                var fc = Game.RecycledFieldToViewObjectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.ObjectCommand.CommandType.HPChange;
                fc.ID = p.ID;

                if (p is Unit)
                {
                    var pu = p as Unit;
                    fc.Object = ObjectType.Unit;
                    fc.hp = pu.HP;
                    fc.maxHP = pu.maxHP;
                }
                if (p is Building)
                {
                    var pb = p as Building;
                    fc.Object = ObjectType.Building;
                    fc.hp = pb.HP;
                    fc.maxHP = pb.maxHP;
                }
                if (p is Resource)
                {
                    fc.Object = ObjectType.Resource;
                }

                FieldToViewCommand.ObjectCommands.Add(fc);
            }
            // Dispose commands keep the last position and angles.
            foreach (var p in RemovedObjects)
            {
                var fc = Game.RecycledFieldToViewObjectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.ObjectCommand.CommandType.Dispose;
                fc.ID = p.ID;

                if (p is Unit)
                {
                    fc.Object = ObjectType.Unit;
                }
                if (p is Building)
                {
                    fc.Object = ObjectType.Building;
                }
                if (p is Resource)
                {
                    fc.Object = ObjectType.Resource;
                }

                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                fc.FrontAngleFrom = p.SyncInfo.FrontAngleFrom;
                fc.FrontAngleTo = p.SyncInfo.FrontAngleTo;

                FieldToViewCommand.ObjectCommands.Add(fc);
            }
            foreach (var p in CreatedBullets)
            {
                var fc = Game.RecycledBulletCommands.PopBuffer();
                fc.Command = FieldToViewCommand.BulletCommand.CommandType.Create;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                // From and To span one update.
                fc.ExistingTime = 1;
                FieldToViewCommand.BulletCommands.Add(fc);
            }
            foreach (var p in ChangedBullets)
            {
                var fc = Game.RecycledBulletCommands.PopBuffer();
                fc.Command = FieldToViewCommand.BulletCommand.CommandType.Change;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                fc.ExistingTime = 1;
                FieldToViewCommand.BulletCommands.Add(fc);
            }
            // Dispose commands set no ExistingTime here.
            foreach (var p in RemovedBullets)
            {
                var fc = Game.RecycledBulletCommands.PopBuffer();
                fc.Command = FieldToViewCommand.BulletCommand.CommandType.Dispose;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                FieldToViewCommand.BulletCommands.Add(fc);
            }
            // Only create commands send the effect path; later commands refer to the effect by ID.
            foreach (var p in CreatedEffects)
            {
                var fc = Game.RecycledEffectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.EffectCommand.CommandType.Create;
                fc.Path = p.Parameter.EffectPath;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                FieldToViewCommand.EffectCommands.Add(fc);
            }
            foreach (var p in ChangedEffects)
            {
                var fc = Game.RecycledEffectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.EffectCommand.CommandType.Change;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                FieldToViewCommand.EffectCommands.Add(fc);
            }
            foreach (var p in StoppedEffects)
            {
                var fc = Game.RecycledEffectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.EffectCommand.CommandType.Stop;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                FieldToViewCommand.EffectCommands.Add(fc);
            }
            foreach (var p in StoppedRootEffects)
            {
                var fc = Game.RecycledEffectCommands.PopBuffer();
                fc.Command = FieldToViewCommand.EffectCommand.CommandType.StopRoot;
                fc.ID = p.ID;
                fc.PositionFrom = p.SyncInfo.From;
                fc.PositionTo = p.SyncInfo.To;
                FieldToViewCommand.EffectCommands.Add(fc);
            }



            // All sets are cleared together at the end, so each change is reported in exactly one
            // FieldToViewCommand.
            CreatedMapAccessaries.Clear();
            CreatedObjects.Clear();
            PositionChangedObjects.Clear();
            HPChangedObjects.Clear();
            RemovedObjects.Clear();
            CreatedBullets.Clear();
            ChangedBullets.Clear();
            RemovedBullets.Clear();
            CreatedEffects.Clear();
            ChangedEffects.Clear();
            StoppedEffects.Clear();
            StoppedRootEffects.Clear();
        }
    }
}
