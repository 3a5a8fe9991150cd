/*
 * Generates the magical-forest map through an iterator that yields the size, then a terrain
 * action, then 0. The world work happens between the first two yields. That work registers forest
 * trees and the two other resource types, places each faction's stronghold, starting units, paired
 * resources and trees, and reserves their surroundings. It then scatters resources randomly and
 * adds plant accessories for each TreeParam entry. A single Random seeded from the seed feeds
 * every step in sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Parameter.MapChip;
using thrts3.Parameter.MapAccessory;
using thrts3.Parameter.Resource;

namespace thrts3.Parameter.Map
{
	public class MagicalForest : MapParameter
	{
		private Random rand;
		private List<TreeParameter> TreeParam; 

		public MagicalForest()
		{
			this.Name = "魔法の森";
		}
		
		public override IEnumerable<object> Generate(World world, MapSize mapsize, int seed)
		{
			Vector2DI size = new Vector2DI( );
			// Unlisted MapSize values keep the parameterless Vector2DI.
			if ( mapsize == MapSize.Standard ) { size = new Vector2DI( 192, 192 ); }
			if ( mapsize == MapSize.Large ) { size = new Vector2DI( 256, 256 ); }
			if ( mapsize == MapSize.Huge ) { size = new Vector2DI( 512, 512 ); }
			yield return size;
			
			world.Map.ResourceParameters.Add( "Tree", new thrts3.Parameter.Resource.TreeMagicalForest( ) );
			world.Map.ResourceParameters.Add( "Alchohole01", new Alchohole01( ) );			
			world.Map.ResourceParameters.Add( "Faith01", new Faith01( ) );
			
			this.rand = new Random( seed );
			Grid[] reserved = new Grid[ size.X * size.Y ];
			// This fills the reservation grid so every cell has a Grid object.
			for (int i = 0; i < reserved.Length; i++) { reserved[i] = new Grid(); }
			
			// Create factions
			this.TreeParam = new List<TreeParameter>( );
			// The factions are assigned these positions by index.
			Vector2DI[] factionLocations = MapUtils.CalculateFactionPosition(world.Factions, size, this.rand);
			for (int i = 0; i < world.Factions.Count(); i++)
			{
				thrts3.Faction faction = world.Factions[i];
				Vector2DI location = factionLocations[ i ];

				#region Place Stronghold
				// The stronghold type used is the one with the smallest ModelLevel.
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
				MapUtils.SetReserved(ref reserved, location + new Vector2DI(10, 10), 20);
				world.ResourceManager.CreateRectangular("Faith01", location - new Vector2DI(10, -10));
				MapUtils.SetReserved(ref reserved, location - new Vector2DI(10, -10), 20);
				
				// Create trees.
				Vector2DI treeLocation = new Vector2DI(location.X - 9, location.Y - 9 );
				// The tree anchor is offset by (-9,-9), so a base at (50,50) gives (41,41) to
				// CreateTrees and reserves 20 there.
				MapUtils.CreateTrees(world, size.X, treeLocation, this.TreeParam, this.rand);
				MapUtils.SetReserved(ref reserved, treeLocation, 20);
			}
			// This receives the grid after every faction's areas are reserved.
			MapUtils.RandomCreateResources( ref reserved, size, world, this.TreeParam, this.rand );
			
			// Create accessories
			thrts3.Parameter.MapAccessory.PlantMagicalForest Plant = new thrts3.Parameter.MapAccessory.PlantMagicalForest( );
			// rand.Next(8) gives 0 to 7 for each TreeParam entry; with an empty list this loop
			// places nothing.
			for ( int i=0; i < this.TreeParam.Count; i++ ) {
				MapUtils.CreateMapAccessory(
					world, new thrts3.Parameter.MapAccessory.PlantMagicalForest[] { Plant }, 
					rand.Next( 8 ), 32, this.TreeParam[ i ], this.rand );
			}

			System.Action<MapTerrainEditor> action = (MapTerrainEditor e) =>
			{
				var Grass = new MagicalForestGrass( );
				var GrassAndSoil = new MagicalForestGrassAndSoil( );
				var Soil = new MagicalForestSoil( );
				
				e.AddChip(Grass);
				e.AddChip(GrassAndSoil);
				e.AddChip(Soil);
				
				int GrassIndex = e.GetSurfaceIndex(Grass);
				int GrassAndSoilIndex = e.GetSurfaceIndex(GrassAndSoil);
				int SoilChipIndex = e.GetSurfaceIndex(Soil);

				// Grass is the only entry in the array, while soil and the mixed chip fill the
				// last two arguments in that order.
				e.DrawTerrain(seed, new int[] { GrassIndex }, SoilChipIndex, GrassAndSoilIndex);
			};
			yield return action;
			// The sequence ends with 0 after the terrain action.
			yield return 0;
		}
	}
}
