/*
 * Generates a bamboo-forest map as a lazy sequence: it first yields the map size, and only when
 * the caller advances does it register the tree, Alchohole01 and Faith01 resource types, set up
 * each faction's base, scatter more resources and add plant and stone accessories. It then yields
 * a terrain-drawing action and finally 0. A per-cell reservation grid records the areas claimed
 * around each base before random placement. One Random built from the seed drives every draw, so
 * the call order fixes the layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Parameter.MapChip;
using thrts3.Parameter.MapAccessory;
using thrts3.Parameter.Resource;

namespace thrts3.Parameter.Map
{
	public class BambooForest : MapParameter
	{
		private Random rand;
		private List<TreeParameter> TreeParam; 

		public BambooForest()
		{
			this.Name = "竹林";
		}
		
		public override IEnumerable<object> Generate(World world, MapSize mapsize, int seed)
		{
			// Only the three listed sizes assign a value; any other MapSize leaves size as the
			// parameterless Vector2DI.
			Vector2DI size = new Vector2DI( );
			if ( mapsize == MapSize.Standard ) { size = new Vector2DI( 192, 192 ); }
			if ( mapsize == MapSize.Large ) { size = new Vector2DI( 256, 256 ); }
			if ( mapsize == MapSize.Huge ) { size = new Vector2DI( 512, 512 ); }
			// Nothing below runs until the enumerator is advanced past this size.
			yield return size;
			
			world.Map.ResourceParameters.Add( "Tree", new thrts3.Parameter.Resource.TreeBambooForest( ) );
			world.Map.ResourceParameters.Add( "Alchohole01", new Alchohole01( ) );			
			world.Map.ResourceParameters.Add( "Faith01", new Faith01( ) );
			
			this.rand = new Random( seed );
			Grid[] reserved = new Grid[ size.X * size.Y ];
			// Each cell gets its own Grid before any reservation is written into the array.
			for (int i = 0; i < reserved.Length; i++) { reserved[i] = new Grid(); }
			
			// Create factions
			this.TreeParam = new List<TreeParameter>( );
			// Positions are indexed in faction order, so entry i belongs to world.Factions[i].
			Vector2DI[] factionLocations = MapUtils.CalculateFactionPosition(world.Factions, size, this.rand);
			for (int i = 0; i < world.Factions.Count(); i++)
			{
				thrts3.Faction faction = world.Factions[i];
				Vector2DI location = factionLocations[ i ];

				#region Place Stronghold
				// Ordering by ModelLevel before FirstOrDefault picks the lowest-level stronghold
				// type; its full type name is what BuildingManager.Create receives.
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
				// For a base at (50,50), Alchohole01 goes to (60,60), and Faith01 goes to (50-10,
				// 50+10) = (40,60); each spot is reserved with 20.
				MapUtils.SetReserved(ref reserved, location + new Vector2DI(10, 10), 20);
				world.ResourceManager.CreateRectangular("Faith01", location - new Vector2DI(10, -10));
				MapUtils.SetReserved(ref reserved, location - new Vector2DI(10, -10), 20);
				
				// Create trees.
				Vector2DI treeLocation = new Vector2DI(location.X - 9, location.Y - 9 );
				MapUtils.CreateTrees(world, size.X, treeLocation, this.TreeParam, this.rand);
				MapUtils.SetReserved(ref reserved, treeLocation, 20);
			}
			// This runs after every base has been reserved, so it receives the finished
			// reservation grid.
			MapUtils.RandomCreateResources( ref reserved, size, world, this.TreeParam, this.rand );
			
			// Create accessories
			thrts3.Parameter.MapAccessory.StoneBambooForest Stone = new thrts3.Parameter.MapAccessory.StoneBambooForest( );
			thrts3.Parameter.MapAccessory.PlantBambooForest Plant = new thrts3.Parameter.MapAccessory.PlantBambooForest( );
			// There is one pass per TreeParam entry, and an empty list places no plants.
			// rand.Next(5) yields 0 to 4 and is drawn before the call uses the same generator.
			for ( int i=0; i < this.TreeParam.Count; i++ ) {
				MapUtils.CreateMapAccessory(
					world, new thrts3.Parameter.MapAccessory.PlantBambooForest[] { Plant }, 
					rand.Next( 5 ), 96, this.TreeParam[ i ], this.rand );
			}
			for ( int i=0; i < this.TreeParam.Count; i++ ) {
				MapUtils.CreateMapAccessory(
					world, new thrts3.Parameter.MapAccessory.StoneBambooForest[] { Stone }, 
					rand.Next( 2 ), 32, this.TreeParam[ i ], this.rand );
			}

			System.Action<MapTerrainEditor> action = (MapTerrainEditor e) =>
			{
				var ParrentGrass = new BambooForestGrass( );
				var Soil = new BambooForestSoil( );
				
				e.AddChip(ParrentGrass);
				e.AddChip(Soil);
				
				int ParrentGrassIndex = e.GetSurfaceIndex(ParrentGrass);
				int SoilChipIndex = e.GetSurfaceIndex(Soil);

				// Chip indices are read only after both chips are added; the soil index fills both
				// trailing arguments.
				e.DrawTerrain(seed, new int[] { ParrentGrassIndex }, SoilChipIndex, SoilChipIndex);
			};
			yield return action;
			yield return 0;
		}
	}
}
