/*
 * Contract for objects that can return to their initial state through Reset.
 */
namespace thrts3.Utils
{
	interface IResettable
	{
		void Reset();
	}
}
