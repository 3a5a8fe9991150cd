/*
 * Carries the mouse wheel rotation from the view to the model; Reset sets it back to zero.
 */
using thrts3.Utils;
using thrts3.View;


namespace thrts3.Command
{
	class ViewToModelSync : IResettable
	{
		public double WheelRotation;

		public void Reset()
		{
			this.WheelRotation = 0;
		}
	}
}
