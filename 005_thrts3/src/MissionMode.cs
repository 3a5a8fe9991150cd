/*
 * Mission game modes; Competition is only an alias of VS.
 */
namespace thrts3
{
	public enum MissionMode
	{
		Story,
		VS,
		Competition = VS,
	}
}
