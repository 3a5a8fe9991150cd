/*
 * Sound-effect parameter whose Path is a WAV directly under SE/Game.
 */
namespace thrts3.Parameter.SE
{
    public class BUILDING_CREATED : SEParameter
    {
        public BUILDING_CREATED()
        {
            Path = "thrts3/SE/Game/BUILDING_CREATED.wav";
        }
    }
}
