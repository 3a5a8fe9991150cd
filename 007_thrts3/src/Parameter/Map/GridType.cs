/*
 * Marks a map grid cell as None, Player or Reserved.
 */
namespace thrts3.Parameter.Map
{
	public enum GridType
	{
		None,
		Player,
		Reserved,
	}
}
