/*
 * Pairs a name with a path string, both empty until set.
 */
using ace;

namespace thrts3
{
	public class SEParameter
	{
		public string Name = string.Empty;
		public string Path = string.Empty;
	}
}
