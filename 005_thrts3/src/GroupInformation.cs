/*
 * Holds a group's member count, image path and hot key; CopyTo writes all three into another
 * instance.
 */
namespace thrts3
{
    class GroupInformation
    {
        public int Count = 0;
        public string ImagePath = string.Empty;
        public string HotKey = string.Empty;

        public void CopyTo(GroupInformation info)
        {
            info.ImagePath = ImagePath;
            info.Count = Count;
            info.HotKey = HotKey;
        }
    }
}
