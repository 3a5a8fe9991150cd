/*
 * Sound-effect parameter pointing at a WAV in SE/Game, its only setting.
 */
namespace thrts3.Parameter.SE
{
    public class BUILDING_DESTROYED : SEParameter
    {
        public BUILDING_DESTROYED()
        {
            Path = "thrts3/SE/Game/BUILDING_DESTROYED.wav";
        }
    }
}
