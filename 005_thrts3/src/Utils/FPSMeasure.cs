using System.Diagnostics;

namespace thrts3.Utils
{
	/// <summary>
	/// Counts the Update calls of one loop per second of wall-clock time and writes the rate to
	/// the debug output under the loop's name.
	/// </summary>
	class FPSMeasure
	{
		string name;
		int count = 0;
		Stopwatch stopwatch = Stopwatch.StartNew();

		public FPSMeasure(string name)
		{
			this.name = name;
		}

		public void Update()
		{
			count++;

			var elapsed = stopwatch.ElapsedMilliseconds;
			if (elapsed >= 1000)
			{
				Debug.WriteLine(string.Format("{0} FPS : {1:F1}", name, count * 1000.0f / elapsed));
				count = 0;
				stopwatch.Restart();
			}
		}
	}
}
