/*
 * Generates the scorched-hell map in stages from one enumerator: the first item is the map size,
 * and advancing runs the world setup. That setup registers hell trees plus Alchohole01 and
 * Faith01, builds each faction's stronghold, units, resources and trees, and reserves space around
 * them. Random resources and stone accessories follow, then a five-chip terrain action, then 0.
 * Every random choice comes from one seeded generator, so reordering calls changes the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Parameter.MapChip;
using thrts3.Parameter.MapAccessory;
using thrts3.Parameter.Resource;

namespace thrts3.Parameter.Map
{
	public class Hell : MapParameter
	{
		private Random rand;
		private List<TreeParameter> TreeParam; 

		public Hell()
		{
			this.Name = "灼熱地獄跡";
		}
		
		public override IEnumerable<object> Generate(World world, MapSize mapsize, int seed)
		{
			Vector2DI size = new Vector2DI( );
			// A MapSize outside these three leaves the default-constructed size.
			if ( mapsize == MapSize.Standard ) { size = new Vector2DI( 192, 192 ); }
			if ( mapsize == MapSize.Large ) { size = new Vector2DI( 256, 256 ); }
			if ( mapsize == MapSize.Huge ) { size = new Vector2DI( 512, 512 ); }
			yield return size;
			
			world.Map.ResourceParameters.Add( "Tree", new thrts3.Parameter.Resource.TreeHell( ) );
			world.Map.ResourceParameters.Add( "Alchohole01", new Alchohole01( ) );			
			world.Map.ResourceParameters.Add( "Faith01", new Faith01( ) );
			
			this.rand = new Random( seed );
			Grid[] reserved = new Grid[ size.X * size.Y ];
			// The array holds size.X * size.Y cells, one Grid each, e.g. 192 * 192 = 36864 for
			// Standard.
			for (int i = 0; i < reserved.Length; i++) { reserved[i] = new Grid(); }
			
			// Create factions
			this.TreeParam = new List<TreeParameter>( );
			// The locations array is read in parallel with world.Factions through the shared index
			// i.
			Vector2DI[] factionLocations = MapUtils.CalculateFactionPosition(world.Factions, size, this.rand);
			for (int i = 0; i < world.Factions.Count(); i++)
			{
				thrts3.Faction faction = world.Factions[i];
				Vector2DI location = factionLocations[i];

				#region Place Stronghold
				// The lowest-ModelLevel stronghold is chosen, and its type's full name selects
				// what BuildingManager.Create builds.
				var buildingparam = faction.BuildingParameters
					.Where(b => b.Value.IsStronghold).OrderBy(b => b.Value.ModelLevel).FirstOrDefault();
				#endregion

				#region Place Farmer
				var unitparam = faction.UnitParameters
					.Where(b => b.Value.IsFarmer).FirstOrDefault();
				#endregion
				
				// Place a stronghold
				thrts3.Building stronghold = world.BuildingManager.Create(buildingparam.Value.GetType().FullName, faction, location, 1000000000, false, null, true);

				// Place sameple unit
				MapUtils.SetReserved(ref reserved, location, 30);
				MapUtils.CreateInitalizeUnits(world, faction, stronghold.Position);
				
				// Place two resource on the left and right.
				world.ResourceManager.CreateRectangular("Alchohole01", location + new Vector2DI(10, 10));
				// The base is reserved with 30 and each resource spot with 20, so later random
				// placement gets these areas in the grid.
				MapUtils.SetReserved(ref reserved, location + new Vector2DI(10, 10), 20);
				world.ResourceManager.CreateRectangular("Faith01", location - new Vector2DI(10, -10));
				MapUtils.SetReserved(ref reserved, location - new Vector2DI(10, -10), 20);
				
				// Create trees.
				Vector2DI treeLocation = new Vector2DI(location.X - 9, location.Y - 9 );
				MapUtils.CreateTrees(world, size.X, treeLocation, this.TreeParam, this.rand);
				MapUtils.SetReserved(ref reserved, treeLocation, 20);
			}
			// The shared rand is drawn here after all per-faction draws.
			MapUtils.RandomCreateResources( ref reserved, size, world, this.TreeParam, this.rand );
			
			// Create accessories
			thrts3.Parameter.MapAccessory.StoneHell Stone = new thrts3.Parameter.MapAccessory.StoneHell( );
			// One StoneHell instance is reused for every call. rand.Next(6) gives a value from 0
			// to 5 per TreeParam entry, and no stones are placed if the list is empty.
			for ( int i=0; i < this.TreeParam.Count; i++ ) {
				MapUtils.CreateMapAccessory(
					world, new thrts3.Parameter.MapAccessory.StoneHell[] { Stone }, 
					rand.Next( 6 ), 32, this.TreeParam[ i ], this.rand );
			}

			System.Action<MapTerrainEditor> action = (MapTerrainEditor e) =>
			{
				var Soil1 = new HellSoil1( );
				var Soil2 = new HellSoil2( );
				var Soil3 = new HellSoil3( );
				var Soil4 = new HellSoil4( );
				var Soil5 = new HellSoil5( );
				
				e.AddChip(Soil1);
				e.AddChip(Soil2);
				e.AddChip(Soil3);
				e.AddChip(Soil4);
				e.AddChip(Soil5);
				
				int Soil1Index = e.GetSurfaceIndex(Soil1);
				int Soil2Chip = e.GetSurfaceIndex(Soil2);
				int Soil3Chip = e.GetSurfaceIndex(Soil3);
				int Soil4Chip = e.GetSurfaceIndex(Soil4);
				int Soil5Chip = e.GetSurfaceIndex(Soil5);

				// Three soils form the first array, while Soil4 and Soil5 fill the two separate
				// arguments; all indices are taken after every chip is added.
				e.DrawTerrain(seed, new int[] { Soil1Index, Soil2Chip, Soil3Chip}, Soil4Chip, Soil5Chip);
			};
			// The lambda captures seed, so DrawTerrain gets the same seed that built rand.
			yield return action;
			yield return 0;
		}
	}
}
