/*
 * Shape categories for resource objects placed on the field.
 */
namespace thrts3
{
	public enum ResourceShapeType
	{
		Tree,
		Normal,
		Circle,
		Rectangular,
	}
}
