/*
 * Supplies the map parameter whose ParameterFilePath names the Main02 story map file.
 */
namespace thrts3.Story
{
	public class Main02Map : MapParameter
	{
		public Main02Map()
		{
			ParameterFilePath = "thrts3/Map/Story/Main02Map.map";
		}
	}
}
