/*
 * Kind of field object: a unit, a building or a resource.
 */
namespace thrts3
{
	public enum ObjectType
	{
		Unit,
		Building,
		Resource,
	}
}
