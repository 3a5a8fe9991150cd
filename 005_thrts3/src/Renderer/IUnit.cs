namespace thrts3.Renderer
{
	/// <summary>
	/// A unit drawn on the field: the shape the field layer knows of every object, taken by Unit
	/// and UniqueUnit.
	/// </summary>
	interface IUnit : IObject
	{
	}
}
