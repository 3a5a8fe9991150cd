/*
 * Unit settings for the farmer unit, which gathers resources and constructs buildings. It costs 50
 * in the first cost slot, has no practical limit on count and fires BulletWorker. The constructor
 * adds eight building buttons that every faction shares. Inheritance then records the buildings
 * the worker can make and adds a faction-specific home-center button, along with Alice's house for
 * the Heroine faction.
 */
using System.Linq;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Faction;
using thrts3.Parameter.Button;
using thrts3.Parameter.Building;
using thrts3.Parameter.Building.Heroine;
using thrts3.Parameter.Building.Kishinjyou;

namespace thrts3.Parameter.Unit
{
    public class Worker : UnitParameter
    {
        public Worker()
        {
            Name = "作業妖精";
            Description = "農民\n資源の収集、建築等を行う。\n";
            ModelPath = "thrts3/Model/UNIT/WORKER_FAIRLY";
            IsMassModel = true;
            ClickedSize = ConstParam.ClickedSize;
            Radius = 7.5f;
            HpBarHeight = 26.0f;
            IconPath = "thrts3/Image/Icon/WORKER.png";
            ThumbnailPath = "thrts3/Image/Thumbnail/WORKER.png";
            ParameterFilePath = "thrts3/Parameter/WORKER.dat";
            EffectOnDestroyed = typeof(Effect.UNIT_DESTROYED_WHITE).FullName;
            SEOnDestroyed = typeof(SE.UNIT_DESTROYED).FullName;

            IsUnique = false;
            // int.MaxValue leaves the number of workers effectively unbounded, unlike the unique
            // units' limit of 1.
            MaxExists = int.MaxValue;
            SelectPriority = 1;
            IsFarmer = true;
            // Workers are both farmers and battle units, so they can fight with their 2-attack
            // bullet.
            IsBattle = true;
            HP = 360;
            Speed = 2.5f;
            Sight = 160.0f;
            DEF = 0.0;
            BDEF = 0.1;
            SDEF = 0.2;
            Costs[0] = 50;
            Costs[1] = 0;
            Costs[2] = 0;
            Costs[3] = 0;
            // Build time of Define.FPS * 15 frames, which is half the 30-second time of the unique
            // units.
            MakingTime = Define.FPS * 15;
            PopulationWeight = 1;
            RankPriority = 11;
            Bullets = new[] { typeof(BulletWorker).FullName };
            Tag = new[] { "作業兵" };

            // The helpers run first, so the eight building buttons added below come after whatever
            // buttons they add.
            Helper.SetParameterToNormalUnit(this);
            Helper.SetWorkerButton(this);
            ButtonParameters.Add(new BuldingHouse());
            ButtonParameters.Add(new BuldingBrewery());
            ButtonParameters.Add(new BuldingBunsha());
            ButtonParameters.Add(new BuldingLaboratory());
            ButtonParameters.Add(new BuldingInfantrySquare());
            ButtonParameters.Add(new BuldingCavalrySquare());
            ButtonParameters.Add(new BuldingMageSquare());
            ButtonParameters.Add(new BuldingTower());
        }

        /// <summary>
        /// factionname is compared against faction type full names. A name that matches neither
        /// faction gets only the eight common buildings and no home-center button.
        /// </summary>
        public override void Inheritance(string factionname)
        {

            // These eight East building names form the shared list of buildings a worker can make,
            // added for every faction.
            BuildingsMade.Add(typeof(HouseEast).FullName);
            BuildingsMade.Add(typeof(BreweryEast).FullName);
            BuildingsMade.Add(typeof(ChurchEast).FullName);
            BuildingsMade.Add(typeof(LaboratoryEast).FullName);
            BuildingsMade.Add(typeof(InfantrySquareEast).FullName);
            BuildingsMade.Add(typeof(CavalrySquareEast).FullName);
            BuildingsMade.Add(typeof(MageSquareEast).FullName);
            BuildingsMade.Add(typeof(TowerEast).FullName);
            // The comparison is against the type's FullName, so callers must pass the full type
            // name string, not a short name.
            if (factionname == typeof(Faction.Heroine).FullName)
            {
                ButtonParameters.Add(new BuldingHomeCenter());
                // Last() picks the button just added. The same BuldingHomeCenter button class is
                // reused for both factions, and its target is set here to the Heroine HomeCenter.
                ButtonParameters.Last().TargetParameter = typeof(Building.Heroine.HomeCenter).FullName;
                // Only the Heroine faction also gets Alice's house, as both a button and a
                // buildable type.
                ButtonParameters.Add(new Button.Heroine.BuldingAlicesHouse());
                BuildingsMade.Add(typeof(Building.Heroine.HomeCenter).FullName);
                BuildingsMade.Add(typeof(Building.Heroine.AlicesHouse).FullName);
            }
            if (factionname == typeof(Faction.Kishinjyou).FullName)
            {
                ButtonParameters.Add(new BuldingHomeCenter());
                // Same pattern as above, but the target is the Kishinjyou HomeCenter, which a
                // plain BuldingHomeCenter would not otherwise point at.
                ButtonParameters.Last().TargetParameter = typeof(Building.Kishinjyou.HomeCenter).FullName;
                BuildingsMade.Add(typeof(Building.Kishinjyou.HomeCenter).FullName);
            }
        }
    }
}
