/*
 * Scripts the second main-story mission. It has an opening cutscene, a tutorial chain of aims and
 * help panels, and a battle against faction 1 that is won once Shinmyoumaru falls. OnInitialize
 * finds the Reimu and Shinmyoumaru units and registers event groups with eventManager. OnUpdate
 * advances eventManager and then comManager every frame, and makes faction 0 lose when none of its
 * units exist. The battle starts when either trigger group sets isBattleStart; after that, attack
 * components on the enemy squares act through comManager. Win clears faction 1's NeverLose before
 * calling Lose, which ends the mission.
 */
using System;
using System.Linq;
using System.IO;

using thrts3.Parameter.Unit.Kishinjyou;
using thrts3.Parameter.Unit.Heroine;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Building;
using thrts3.Parameter.Building.Heroine;
using thrts3.Parameter.Effect;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.SE;
using thrts3.Parameter.Faction;

namespace thrts3.Story
{
    public partial class Main02 : Mission
    {
        /// <summary>
        /// Defence-aura visual attached to a unit by SetUpAfterCutscene; it reuses the barrier effect at a
        /// third of the spell's 1.5 scale and follows its target.
        /// </summary>
        public class Aura : ScriptEffectBullet
        {
            public Aura()
            {
                this.name = typeof(Main02.Aura).FullName;
                this.EffectName = typeof(REIMU_NIZYUU).FullName;
                this.Scale = 0.5f;
                this.IsTrack = true;
                this.IsStopEffectRootOnVanish = true;
            }
        }

        /// <summary>
        /// Set in OnInitialize to the first faction-0 unit whose parameter is Reimu. It is read
        /// only to focus the starting camera.
        /// </summary>
        private Unit reimu;
        /// <summary>
        /// The first faction-1 Shinmyoumaru unit. Its position places the cutscene camera, the
        /// view, the smoke and the aura, and its HP decides the knock-down aim.
        /// </summary>
        private Unit shinmyoumaru;

        /// <summary>
        /// Next aim index to hand out. Each Show*Aim method takes the current value and then
        /// increments it, so indices follow the order in which the aims are shown. The two
        /// knock-down Finish methods check the fixed indices 0 and 1 instead.
        /// </summary>
        private int aimNum = 0;
        private int resourceAimNum = 0;
        private int createWorkerAimNum = 0;
        private int showCreateHouseAimNum = 0;
        private int showLevelupAimNum = 0;
        private int showCreateSquareAimNum = 0;
        private int showCreateSoldierAimNum = 0;

        /// <summary>
        /// Runs every event group registered in OnInitialize, FinishAimEvents and ForceToWin. It is
        /// updated once per frame in OnUpdate.
        /// </summary>
        private EventManager eventManager = new EventManager();
        /// <summary>
        /// Holds the attack components added by StartEnemiesAtack. It is updated each frame after
        /// eventManager.
        /// </summary>
        private ComManager comManager = new ComManager();

        /// <summary>
        /// Main02Map is the only selectable map.
        /// </summary>
        public Main02()
        {
            SelectableMaps = new string[] { typeof(Main02Map).FullName };
        }

        /// <summary>
        /// Records the index handed out so that FinishResourceAim checks the same aim later. The
        /// other Show/Finish pairs below work the same way. A Finish that runs before its Show
        /// checks index 0, the field's starting value.
        /// </summary>
        private void ShowResourceAim(World world)
        {
            this.resourceAimNum = this.aimNum++;
            world.Story.AddMainAim(this.resourceAimNum, "酒を10集める");
        }
        private void ShowCreateWorkerAim(World world)
        {
            this.createWorkerAimNum = this.aimNum++;
            world.Story.AddMainAim(this.createWorkerAimNum, "作業妖精を生産する");
        }
        private void ShowCreateHouseAim(World world)
        {
            this.showCreateHouseAimNum = this.aimNum++;
            world.Story.AddMainAim(this.showCreateHouseAimNum, "家を建築する");
        }
        private void ShowLevelupAim(World world)
        {
            this.showLevelupAimNum = this.aimNum++;
            world.Story.AddMainAim(this.showLevelupAimNum, "勢力レベルを上げる");
        }
        private void ShowCreateSquareAim(World world)
        {
            this.showCreateSquareAimNum = this.aimNum++;
            world.Story.AddMainAim(this.showCreateSquareAimNum, "魔方陣を作る");
        }
        private void ShowCreateSoldierAim(World world)
        {
            this.showCreateSoldierAimNum = this.aimNum++;
            world.Story.AddMainAim(this.showCreateSoldierAimNum, "兵士を生産して針妙丸を倒す");
        }
        /// <summary>
        /// Uses the fixed index 0, not a value taken from aimNum. finishBattle waits for this same
        /// index to be checked.
        /// </summary>
        private void FinishKnockDownShinmyoumaruAim(World world)
        {
            world.Story.CheckMainAim(0);
        }
        /// <summary>
        /// Uses the fixed index 1. It is checked only on the way to Win.
        /// </summary>
        private void FinishKnockDownReimuAim(World world)
        {
            world.Story.CheckMainAim(1);
        }
        private void FinishResourceAim(World world)
        {
            world.Story.CheckMainAim(this.resourceAimNum);
        }
        private void FinishCreateWorkerAim(World world)
        {
            world.Story.CheckMainAim(this.createWorkerAimNum);
        }
        private void FinishCreateHouseAim(World world)
        {
            world.Story.CheckMainAim(this.showCreateHouseAimNum);
        }
        private void FinishLevelupAim(World world)
        {
            world.Story.CheckMainAim(this.showLevelupAimNum);
        }
        private void FinishCreateSquareAim(World world)
        {
            world.Story.CheckMainAim(this.showCreateSquareAimNum);
        }
        private void FinishCreateSoldierAim(World world)
        {
            world.Story.CheckMainAim(this.showCreateSoldierAimNum);
        }
        /// <summary>
        /// Registers a group that waits until Shinmyoumaru's HP drops to 0 or below and then checks
        /// aim 0. It runs as the only action of aimEvents, so the group is added once eventManager
        /// reaches that action.
        /// </summary>
        private void FinishAimEvents(World world)
        {
            var shinmyoumaruDeath = new ConditionEvent(() =>
            {
                if (this.shinmyoumaru.HP <= 0.0 || this.shinmyoumaru == null)
                {
                    return true;
                }
                return false;
            }, 1);
            var events = new Event[]{
                shinmyoumaruDeath,
                new ActionEvent(world, FinishKnockDownShinmyoumaruAim, 1),
                new EndEvent(),
            };
            eventManager.AddEventGroup(events);
        }
        /// <summary>
        /// Each help panel is added from an icon image path and a full panel image path.
        /// </summary>
        private void ShowCreateResourceHelpPanel(World world)
        {
            world.Story.AddHelpPanel("thrts3/Image/Icon/HelpPanelGatherResource.png", "thrts3/Image/HelpPanel/GatherResource.png");
        }
        private void ShowCreateWorkerHelpPanel(World world)
        {
            world.Story.AddHelpPanel("thrts3/Image/Icon/HelpPanelCreateWorker.png", "thrts3/Image/HelpPanel/CreateWorker.png");
        }
        private void ShowCreateHouseHelpPanel(World world)
        {
            world.Story.AddHelpPanel("thrts3/Image/Icon/HelpPanelBuildHouse.png", "thrts3/Image/HelpPanel/BuildHouse.png");
        }
        private void ShowLevelupHelpPanel(World world)
        {
            world.Story.AddHelpPanel("thrts3/Image/Icon/HelpPanelUpgradeFaction.png", "thrts3/Image/HelpPanel/UpgradeFaction.png");
        }
        private void ShowCreateSquareAndSoldierHelpPanel(World world)
        {
            world.Story.AddHelpPanel("thrts3/Image/Icon/HelpPanelCreateArmy.png", "thrts3/Image/HelpPanel/CreateArmy.png");
        }
        /// <summary>
        /// Cutscene setup. It makes the player's HomeCenter build five times faster for the
        /// scripted build and strengthens Shinmyoumaru's stats and bullet. RestoreHomeCenterMakingTime must later undo
        /// the MakingTime change.
        /// </summary>
        private void SetUpAfterCutscene(World world)
        {
            // Integer or float division by 5. RestoreHomeCenterMakingTime multiplies by 5 to restore it, so with
            // integer truncation the value may not return exactly.
            world.Factions[0].BuildingParameters[typeof(Parameter.Building.Heroine.HomeCenter).FullName].MakingTime /= 5;
            // Strengthens faction 1 for the battle. Shinmyoumaru's HP doubles, for example from
            // 500 to 1000. BDEF and SDEF each rise by 0.1, and its bullet attack is multiplied by
            // 2.2. ReloadParameters is called after all of these edits.
            world.Factions[1].UnitParameters[typeof(Shinmyoumaru).FullName].HP *= 2;
            world.Factions[1].UnitParameters[typeof(Shinmyoumaru).FullName].BDEF += (float)0.1;
            world.Factions[1].UnitParameters[typeof(Shinmyoumaru).FullName].SDEF += (float)0.1;
            world.Factions[1].BulletParameters[typeof(BulletShinmyoumaru).FullName].Attack *= (float)2.2;
            world.Factions[1].ReloadParameters();
            //霊夢パワー☆
            world.EffectBulletManager.Create(new Aura(), 0, this.shinmyoumaru.Position, this.shinmyoumaru);
            //入力を受け付ける☆
            world.Factions[0].BuildingParameters[typeof(Parameter.Building.Heroine.HomeCenter).FullName].ButtonParameters.FindAll(b =>
            {
                // Only HomeCenter buttons that have at least one selector are switched to
                // Observed.
                return b.Selectors.Length > 0;
            }
            ).ForEach(b =>
            {
                b.Behavior = ButtonBehavior.Observed;
            });
            // Adds 1, 2 and 3 to faction 0's SelectedNum list.
            world.Factions[0].SelectedNum.Add(1);
            world.Factions[0].SelectedNum.Add(2);
            world.Factions[0].SelectedNum.Add(3);
        }
        /// <summary>
        /// Restores the HomeCenter build time that SetUpAfterCutscene divided by 5.
        /// </summary>
        private void RestoreHomeCenterMakingTime(World world)
        {
            world.Factions[0].BuildingParameters[typeof(Parameter.Building.Heroine.HomeCenter).FullName].MakingTime *= 5;
        }

        /// <summary>
        /// Spawns six STORY_SMOKE effects at fixed offsets from Shinmyoumaru's position; the first,
        /// for example, is at +80 X, -50 Y, -100 Z.
        /// </summary>
        private void CreateSmokeEffect(World world)
        {
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(80, -50, -100), 0, 1);
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(-30, -50, -90), 0, 1);
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(40, -50, -200), 0, 1);
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(60, 150, -140), 0, 1);
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(-100, 40, -200), 0, 1);
            world.EffectManager.Create(typeof(STORY_SMOKE).FullName, this.shinmyoumaru.Position + new Vector3DF(-20, 40, -270), 0, 1);
        }
        /// <summary>
        /// Places one row of four units in front of each faction-1 square: Archers for
        /// InfantrySquareEast, Mages for MageSquareEast. The outer loop runs only for i = 3. With
        /// center at +16 and j from -2 to 1, the units land at X offsets -16, 0, 16 and 32 and at a
        /// Z offset of 16 + 48 = 64 from the square.
        /// </summary>
        private void SummonInitializedEnemies(World world)
        {
            //兵舎の手前にアーチャーを配置☆
            var squares = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(InfantrySquareEast).FullName).ToArray();
            foreach (var s in squares)
            {
                var center = s.Position;
                center += new Vector3DF(16, 0, 16);
                for (var i = 3; i < 4; i++)
                {
                    for (var j = -2; j <= 1; j++)
                    {
                        var pos = center + new Vector3DF(j * 16, 0, i * 16);
                        world.UnitManager.Create(typeof(Archer).FullName, world.Factions[1], pos);
                    }
                }
            }

            {
                var mkSquares = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(MageSquareEast).FullName).ToArray();
                foreach (var s in mkSquares)
                {
                    var center = s.Position;
                    center += new Vector3DF(16, 0, 16);
                    for (var i = 3; i < 4; i++)
                    {
                        for (var j = -2; j <= 1; j++)
                        {
                            var pos = center + new Vector3DF(j * 16, 0, i * 16);
                            world.UnitManager.Create(typeof(Mage).FullName, world.Factions[1], pos);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one InfantrySquareEast next to the first faction-1 BreweryEast and one next to the
        /// first ChurchEast. With squareNum = 1, i is only ever 0. World positions are turned into
        /// grid cells by dividing by Define.GridSize. For example, a brewery at X 800, Z 480 with a
        /// grid size of 16 puts its square at cell (58, 38).
        /// </summary>
        private void CreateSquareByDifficulty(World world)
        {
            var squareNum = 1;
            var brewery = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(BreweryEast).FullName).FirstOrDefault();
            var church = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(ChurchEast).FullName).FirstOrDefault();
            for (var i = 0; i < squareNum; i++)
            {
                world.BuildingManager.Create(typeof(InfantrySquareEast).FullName, world.Factions[1], new Vector2DI((int)(brewery.Position.X / Define.GridSize) + 8 - i * 8, (int)(brewery.Position.Z / Define.GridSize) + 8), 1000000000, false);
            }
            for (var i = 0; i < squareNum; i++)
            {
                world.BuildingManager.Create(typeof(InfantrySquareEast).FullName, world.Factions[1], new Vector2DI((int)(church.Position.X / Define.GridSize) + 8, (int)(church.Position.Z / Define.GridSize) - i * 9), 1000000000, false);
            }
        }
        /// <summary>
        /// Queries the squares when it runs, so squares added earlier by CreateSquareByDifficulty
        /// are included. Each InfantrySquareEast gets a component with Lancer, and each
        /// MageSquareEast gets one with Mage.
        /// </summary>
        private void StartEnemiesAtack(World world)
        {
            var squares = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(InfantrySquareEast).FullName);
            foreach (var s in squares)
            {
                var atk = new SimpleAttackingBuildingComponent(this.comManager, s, typeof(Lancer).FullName, 20, 2);
                this.comManager.Add(atk);
            }
            squares = world.BuildingManager.Buildings.Where(b => b.faction == world.Factions[1] && b.Parameter.GetType().FullName == typeof(MageSquareEast).FullName);
            foreach (var s in squares)
            {
                var atk = new SimpleAttackingBuildingComponent(this.comManager, s, typeof(Mage).FullName, 20, 2);
                this.comManager.Add(atk);
            }
        }
        private void PlayBGM(World world)
        {
            // Plays the Map_Prairie BGM on channel 0. bgmStart runs this once during the cutscene.
            world.SoundManager.PlayBGM(0, typeof(thrts3.Parameter.BGM.Map_Prairie).FullName, 2);
        }
        /// <summary>
        /// Does nothing when the world has only one faction. Otherwise NeverLose must be cleared
        /// first, because OnInitialize set it and it would keep faction 1 from losing.
        /// </summary>
        private void Win(World world)
        {
            if (world.Factions.Count() > 1)
            {
                world.Factions[1].NeverLose = false;
                world.Factions[1].Lose();
            }
        }
        /// <summary>
        /// Adds 100 to each of faction 1's resource slots 0 to 3, so a slot at 50 becomes 150.
        /// </summary>
        public void SupplyEnemiesResources(World world)
        {
            for (var i = 0; i < 4; i++)
            {
                world.Factions[1].Resources[i] += 100;
            }
        }
        /// <summary>
        /// Set by BattleStart from either startBattleByUnitEvents or startBattleByAttackedEvents.
        /// startBattleEvents waits on this flag, so whichever trigger fires first starts the
        /// battle, and a later call changes nothing.
        /// </summary>
        private bool isBattleStart = false;
        public void BattleStart(World world)
        {
            this.isBattleStart = true;
        }
        public override void OnInitialize(World world)
        {
            // Both factions are protected from losing by the default rules. The result is then
            // decided by Win and by the annihilation check in OnUpdate. The count check skips
            // worlds with only one faction.
            if (world.Factions.Count() > 1)
            {
                world.Factions[0].NeverLose = true;
                world.Factions[1].NeverLose = true;
            }

            // Both lookups must find a unit. Reimu's Position is read right away for the camera,
            // and Shinmyoumaru's position is read while the cutscene group is being built.
            this.reimu = world.UnitManager.Units.Where(b => b.faction == world.Factions[0] && b.Parameter is thrts3.Parameter.Unit.Heroine.Reimu).FirstOrDefault();
            this.shinmyoumaru = world.UnitManager.Units.Where(b => b.faction == world.Factions[1] && b.Parameter is Shinmyoumaru).FirstOrDefault();

            world.Factions[0].CameraFocus = this.reimu.Position;

            // Caps faction 0's supply at 10 for this mission, which makes the house tutorial
            // reachable.
            world.Factions[0].ActualMaxSupply = 10;

            var bgmStart = new Event[] {
                new ActionEvent(world, PlayBGM),
                new EndEvent(),
            };

            // House tutorial: once population reaches supply, it shows the house aim and help
            // panel, waits for one HouseEast and then checks the aim. The cutscene group adds it
            // only at the end, after control is restored.
            var createHouseEvents = new Event[] {
                new ConditionEvent(()=>{return world.Factions[0].Population >= world.Factions[0].Supply;}),
                new ActionEvent(world, this.ShowCreateHouseAim, 1),
                new ActionEvent(world, this.ShowCreateHouseHelpPanel,1),
                new EnoughCreateBuildingEvent(world, world.Factions[0], typeof(HouseEast).FullName, 1),
                new ActionEvent(world, this.FinishCreateHouseAim, 1),
                new EndEvent(),
            };

            // The opening cutscene. Input is disabled first and re-enabled near the end. SetUpAfterCutscene
            // must run before the scripted HomeCenter build and RestoreHomeCenterMakingTime after it, or the
            // build-time change leaks into play.
            var createHouseSupplyEvents = new Event[] {
                new PlayerControlableEvent(world, 0, false),
                new ActionEvent(world, CreateSquareByDifficulty, 1),
                new ActionEvent(world, SummonInitializedEnemies),
                new ConversationEvent(world, "thrts3/Conversation/Main/2-1.conv", 1),
                new DelayEvent(20),

                new AddEventGroupEvent(eventManager, 1, bgmStart),
                new ActionEvent(world, CreateSmokeEffect),
                new AddViewEvent(world.Factions[0], this.shinmyoumaru.Position, 240f),
                new CameraMoveEvent(this.eventManager, world.Factions[0], this.shinmyoumaru.Position, world.Factions[0].CameraDistanceMin * 3, 45, 30),
                new DelayEvent(20),
                new ConversationEvent(world, "thrts3/Conversation/Main/2-2.conv", 1),
                new DelayEvent(1),
                new CameraRestoreEvent(this.eventManager, world.Factions[0], 30),
                new RemoveViewEvent(world.Factions[0], this.shinmyoumaru.Position, 240f),

                new ActionEvent(world, SetUpAfterCutscene),

                new CreateBuildingEvent(world, world.Factions[0], typeof(Parameter.Building.Heroine.HomeCenter).FullName, new Vector2DI(102, 94), 60),

                new ActionEvent(world, RestoreHomeCenterMakingTime),

                new ConversationEvent(world, "thrts3/Conversation/Main/2-3.conv", 1),

                new ActionEvent(world,ShowMainAims),
                new ActionEvent(world, this.ShowResourceAim, 1),
                new ActionEvent(world, this.ShowCreateResourceHelpPanel, 1),

                new PlayerControlableEvent(world, 0, true),

                new AddEventGroupEvent(this.eventManager, 1, createHouseEvents),

                new EndEvent(),
            };

            // One of the two battle triggers. It passes faction 0 with 20 and 10 to
            // OverPopulationWhereSoldiersEvent, then only sets the flag through BattleStart.
            var startBattleByUnitEvents = new Event[] {
                new OverPopulationWhereSoldiersEvent(world, world.Factions[0], 20, 10),
                new ActionEvent(world,BattleStart),
                new EndEvent(),
            };

            // The second trigger. It watches faction 1 through OnStartBattleEvent, then sets the
            // same flag.
            var startBattleByAttackedEvents = new Event[] {
                new OnStartBattleEvent(world, world.Factions[1], 10),
                new ActionEvent(world, BattleStart),
                new EndEvent(),
            };

            // Waits for the flag, plays conversation 2-4 and then, after a delay of 20, attaches
            // the enemy attack components a single time.
            var startBattleEvents = new Event[] {
                new ConditionEvent(() => {return this.isBattleStart;}),
                new ConversationEvent(world, "thrts3/Conversation/Main/2-4.conv", 1),
                new DelayEvent(20),
                new ActionEvent(world, this.StartEnemiesAtack),
                new EndEvent(),
            };

            // Each pass gives faction 1 another 100 of every resource and then waits 100.
            var enemySupplyEvents = new Event[]{
                new ActionEvent(world, SupplyEnemiesResources),
                new DelayEvent(100),
            };

            // Its only action registers the Shinmyoumaru death group.
            var aimEvents = new Event[] {
                new ActionEvent(world, this.FinishAimEvents),
            };

            //城下町レベル1達成
            var finishTownLv1 = new ConditionEvent(() => {return world.Factions[0].GetAge() == 2;}, 10);

            // The tutorial chain, in order: acquire 10 of resource slot 0, produce one Worker,
            // reach faction age 2, then build any one of the three square types. Each step checks
            // the previous aim and shows the next aim and help panel. The square aim and the
            // soldier aim are shown back to back, so their indices are consecutive.
            var resourceEvents = new Event[] {
                new ReachAcquisitionResourceEvent(world, world.Factions[0], new int[] {10,0,0,0},10),
                new ActionEvent(world, this.FinishResourceAim, 1),
                new ActionEvent(world, this.ShowCreateWorkerAim, 1),
                new ActionEvent(world, this.ShowCreateWorkerHelpPanel, 1),
                new EnoughCreateUnitEvent(world, world.Factions[0], typeof(Worker).FullName, 1),
                new ActionEvent(world, this.FinishCreateWorkerAim, 1),
                new ActionEvent(world, this.ShowLevelupAim, 1),
                new ActionEvent(world, this.ShowLevelupHelpPanel, 1),
                finishTownLv1,
                new ActionEvent(world, this.FinishLevelupAim, 1),
                new ActionEvent(world, this.ShowCreateSquareAim, 1),
                new ActionEvent(world, this.ShowCreateSoldierAim, 1),
                new ActionEvent(world, this.ShowCreateSquareAndSoldierHelpPanel, 1),
                new EnoughCreateBuildingEvent(world, world.Factions[0], new string[] { typeof(CavalrySquareEast).FullName, typeof(InfantrySquareEast).FullName, typeof(MageSquareEast).FullName }, 1),
                new ActionEvent(world, this.FinishCreateSquareAim, 1),
            };

            // Ends the mission once aim 0 is checked by the death group. It plays conversation
            // 2-5, checks aim 1 and calls Win.
            var finishBattle = new Event[] {

                new ConditionEvent(() => {return world.Story.GetIsCheckedMainAim(0);}),
                new DelayEvent(20),
                new ConversationEvent(world, "thrts3/Conversation/Main/2-5.conv", 1),
                new DelayEvent(20),
                new ActionEvent(world, this.FinishKnockDownReimuAim),
                new ActionEvent(world, this.Win),
                new EndEvent(),
            };







            eventManager.AddEventGroup(createHouseSupplyEvents);

            //エンドで終了させる
            eventManager.AddEventGroup(startBattleEvents);
            // Both battle triggers are registered, and either one can set the flag first.
            eventManager.AddEventGroup(startBattleByAttackedEvents);
            eventManager.AddEventGroup(startBattleByUnitEvents);
            eventManager.AddEventGroup(enemySupplyEvents);
            eventManager.AddEventGroup(aimEvents);
            eventManager.AddEventGroup(resourceEvents);
            eventManager.AddEventGroup(finishBattle);
        }
        /// <summary>
        /// Returns true when no faction-0 unit reports Exists, and also when faction 0 has no units
        /// at all. Only units are checked, not buildings. For example, if two units both report
        /// false, ans stays false and the result is true.
        /// </summary>
        private Boolean CheckAnnihilation(World world)
        {

            var ans = false;
            var unitsOfFaction0 = world.UnitManager.Units.Where(b => b.faction == world.Factions[0]);
            foreach (var u in unitsOfFaction0)
            {
                ans |= u.Exists();
            }
            return !ans;
        }

        /// <summary>
        /// The events and components are updated before the annihilation check. When the check
        /// passes, NeverLose is cleared before Lose because OnInitialize set it.
        /// </summary>
        public override void OnUpdate(World world)
        {
            this.eventManager.Update();
            this.comManager.Update();
            if (CheckAnnihilation(world))
            {
                world.Factions[0].NeverLose = false;
                world.Factions[0].Lose();
            }
        }

        /// <summary>
        /// Skips the battle condition and queues the same ending as finishBattle: conversation 2-5,
        /// then aim 1, then Win. Aim 0 is not checked on this path.
        /// </summary>
        public override void ForceToWin(World world)
        {
            var events = new Event[] {
                new DelayEvent(20),
                new ConversationEvent(world, "thrts3/Conversation/Main/2-5.conv", 1),
                new DelayEvent(20),
                new ActionEvent(world, this.FinishKnockDownReimuAim),
                new ActionEvent(world, this.Win),
                new EndEvent(),
            };
            eventManager.AddEventGroup(events);
        }
    }
}
