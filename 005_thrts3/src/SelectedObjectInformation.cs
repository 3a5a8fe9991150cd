/*
 * Data for one selected object: its parameter key, image path and focus flag.
 */
namespace thrts3
{
	struct SelectedObjectInformation
	{
		public ObjectParameter Key;
		public string ImagePath;
		public bool IsFocused;
	}
}
