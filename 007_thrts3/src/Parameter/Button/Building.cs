/*
 * Build buttons: BuildingButtonBase decides whether a building kind can be placed for the faction
 * of the selected unit or building, and each subclass only fills in display and target fields in
 * its constructor. TargetParameter holds a building class's full type name and is the key into the
 * faction's BuildingParameters and BuildingCountByKinds dictionaries, so it must match the keys
 * those tables are filled with. IsEnabled refuses when the kind is unknown to the faction, when
 * any of the four resource amounts is below its cost, or when the existing count has reached
 * MaxExists.
 */
using System;

namespace thrts3.Parameter.Button
{
    class BuildingButtonBase : ButtonParameter
    {
        /// <summary>
        /// Unit and Building go through the same three checks on their faction. An object that is
        /// neither, null included, skips both blocks and falls through to true.
        /// </summary>
        public override bool IsEnabled(Object o)
        {
            if (o as thrts3.Unit != null)
            {
                thrts3.Unit unit = o as thrts3.Unit;
                BuildingParameter parameter = null;

                // A kind missing from the faction's table cannot be built at all, so this returns
                // false before Costs is read.
                if (!unit.faction.BuildingParameters.TryGetValue(TargetParameter, out parameter))
                {
                    return false;
                }


                // Compares the four resource slots in index order and fails on the first
                // shortfall. For example, Costs {100, 50, 0, 0} against Resources {120, 40, 0, 0}
                // passes slot 0 and returns false at slot 1. Both arrays need at least four
                // entries.
                for (int i = 0; i < 4; i++)
                {
                    if (unit.faction.Resources[i] < parameter.Costs[i])
                    {
                        return false;
                    }
                }

                int count = 0;
                // TryGetValue leaves count at 0 when the kind has no entry yet, so a faction that
                // has built none is compared against 0.
                unit.faction.BuildingCountByKinds.TryGetValue(TargetParameter, out count);

                // The limit is inclusive: with MaxExists 1 and one already standing, 1 <= 1
                // disables the button, and MaxExists 0 disables it even before the first is built.
                if (parameter.MaxExists <= count)
                {
                    return false;
                }
            }
            else if (o as thrts3.Building != null)
            {
                // Same three checks as the Unit branch, read through the building's faction.
                thrts3.Building building = o as thrts3.Building;
                BuildingParameter parameter = null;

                if (!building.faction.BuildingParameters.TryGetValue(TargetParameter, out parameter))
                {
                    return false;
                }


                for (int i = 0; i < 4; i++)
                {
                    if (building.faction.Resources[i] < parameter.Costs[i])
                    {
                        return false;
                    }
                }

                int count = 0;
                building.faction.BuildingCountByKinds.TryGetValue(TargetParameter, out count);

                if (parameter.MaxExists <= count)
                {
                    return false;
                }
            }


            return true;
        }
    }

    class BuldingHouse : BuildingButtonBase
    {
        public BuldingHouse()
        {
            Name = "家の建築";
            PositionIndex = 0;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_H.png";
            Behavior = ButtonBehavior.BUILD;
            // typeof(...).FullName gives the namespace-qualified class name, so renaming or moving
            // HouseEast changes the key looked up in the faction's tables.
            TargetParameter = typeof(Building.HouseEast).FullName;
            HotKey = "House";
        }
    }

    class BuldingBrewery : BuildingButtonBase
    {
        public BuldingBrewery()
        {
            Name = "醸造所の建築";
            PositionIndex = 1;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_B.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.BreweryEast).FullName;
            HotKey = "Brewery";
        }
    }

    class BuldingBunsha : BuildingButtonBase
    {
        public BuldingBunsha()
        {
            Name = "分社の建築";
            PositionIndex = 2;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_C.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.ChurchEast).FullName;
            // RequireAge is not read by the IsEnabled override above.
            RequireAge = 2;
            HotKey = "Bunsha";
        }
    }

    class BuldingLaboratory : BuildingButtonBase
    {
        public BuldingLaboratory()
        {
            Name = "研究所の建築";
            PositionIndex = 3;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_L.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.LaboratoryEast).FullName;
            HotKey = "Lab";
        }
    }


    class BuldingInfantrySquare : BuildingButtonBase
    {
        public BuldingInfantrySquare()
        {
            Name = "歩兵魔方陣の建築";
            PositionIndex = 6;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_IS.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.InfantrySquareEast).FullName;
            RequireAge = 1;
            HotKey = "InfantrySquare";
        }
    }

    class BuldingCavalrySquare : BuildingButtonBase
    {
        public BuldingCavalrySquare()
        {
            Name = "機動兵魔方陣の建築";
            PositionIndex = 7;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_CS.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.CavalrySquareEast).FullName;
            RequireAge = 1;
            HotKey = "CavalrySquare";
        }
    }

    class BuldingMageSquare : BuildingButtonBase
    {
        public BuldingMageSquare()
        {
            Name = "魔兵魔方陣の建築";
            PositionIndex = 8;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_MS.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.MageSquareEast).FullName;
            RequireAge = 3;
            HotKey = "MageSquare";
        }
    }

    class BuldingTower : BuildingButtonBase
    {
        public BuldingTower()
        {
            Name = "塔の建築";
            PositionIndex = 14;
            IconPath = Common.ResPath + "Image/Icon/BL_EAST_T.png";
            Behavior = ButtonBehavior.BUILD;
            TargetParameter = typeof(Building.TowerEast).FullName;
            RequireAge = 2;
            HotKey = "Tower";
        }
    }

    class BuldingHomeCenter : BuildingButtonBase
    {
        public BuldingHomeCenter()
        {
            Name = "拠点の建築";
            PositionIndex = 15;
            IconPath = Common.ResPath + "Image/Icon/BL_HER_HC.png";
            Behavior = ButtonBehavior.BUILD;
            // The target is Building.HomeCenter rather than one of the ...East building classes
            // used by the other buttons in this file.
            TargetParameter = typeof(Building.HomeCenter).FullName;
            HotKey = "B";
        }
    }
}
