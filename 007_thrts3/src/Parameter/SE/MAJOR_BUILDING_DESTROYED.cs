/*
 * Sound-effect parameter set only by a WAV path under SE/Game.
 */
namespace thrts3.Parameter.SE
{
    public class MAJOR_BUILDING_DESTROYED : SEParameter
    {
        public MAJOR_BUILDING_DESTROYED()
        {
            Path = "thrts3/SE/Game/MAJOR_BUILDING_DESTROYED.wav";
        }
    }
}
