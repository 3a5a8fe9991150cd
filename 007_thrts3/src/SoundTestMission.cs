/*
 * Mission for the sound test. On initialization it registers three resource kinds and spawns three
 * copies of a unit chosen through world.AnyData for faction 0. It then centres the camera on one
 * of those units, starts the prairie BGM and places a house for faction 1. OnUpdate does nothing.
 */
using System.Collections.Generic;
using thrts3.Parameter.Resource;
using thrts3.Parameter.BGM;
using thrts3.Parameter.SE;
using thrts3.Parameter;
using thrts3.Parameter.Faction;
using thrts3.Parameter.Unit;
using thrts3.Parameter.Bullet;
using thrts3.Parameter.Button;
using thrts3.Parameter.Map;
using thrts3.Parameter.Building;


namespace thrts3
{
    public class SoundTestMission : Mission
    {
        Unit u ;


        public SoundTestMission()
        {
            // Only SoundTestMap can be picked for this mission.
            SelectableMaps = new[]
            {
                typeof(SoundTestMap).FullName,
            };
        }

        public override void OnInitialize(World world)
        {
            world.Map.ResourceParameters.Add("Tree01", new TreePlain());
            world.Map.ResourceParameters.Add("Alchohole01", new Alchohole01());
            world.Map.ResourceParameters.Add("Faith01", new Faith01());

            // world.AnyData must be a Dictionary<string, object> whose "Unit" entry is a unit
            // parameter name. A different type throws InvalidCastException, and a missing key
            // throws KeyNotFoundException.
            Unit unit = world.UnitManager.Create(((Dictionary<string, object>)world.AnyData)["Unit"] as string, world.Factions[0], new Vector3DF(480, 0, 480));
            // The three units share x = 480 and sit at z = 416, 480 and 544, 64 apart, with the
            // first one created in the middle.
            world.UnitManager.Create(((Dictionary<string, object>)world.AnyData)["Unit"] as string, world.Factions[0], new Vector3DF(480, 0, 544));
            world.UnitManager.Create(((Dictionary<string, object>)world.AnyData)["Unit"] as string, world.Factions[0], new Vector3DF(480, 0, 416));

            // The camera focuses on the middle unit at (480, 0, 480).
            world.Factions[0].CameraFocus = unit.Position;

            world.SoundManager.PlayBGM(0, typeof(Map_Prairie).FullName, 2);
            // A building for the second faction, so the scene has a unit from another faction
            // present.
            world.BuildingManager.Create(typeof(Parameter.Building.HouseEast).FullName, world.Factions[1], new Vector2DI(40, 30), 1000000000,false);

        }

        /// <summary>
        /// Nothing is scripted after setup.
        /// </summary>
        public override void OnUpdate(World world)
        {
        }
    }
}
