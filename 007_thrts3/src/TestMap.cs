/*
 * Describes a test map whose only setting beyond its base parameters is a fixed 128 by 128 map
 * size.
 */
using thrts3;

using thrts3.Parameter.Resource;

namespace thrts3
{
    /// <summary>
    /// テスト用マップ
    /// </summary>
    public class TestMap : MapParameter
    {
        public TestMap()
        {           
        }

        public override Vector2DI GetMapSize()
        {
            return new Vector2DI(128, 128);
        }
        
    }
}
