/*
 * Ping kinds; UILayer spawns an Alert, Retreat or Warning marker for each.
 */
namespace thrts3
{
	enum PingType
	{
		Alert,
		Retreat,
		Warning,
	}
}
