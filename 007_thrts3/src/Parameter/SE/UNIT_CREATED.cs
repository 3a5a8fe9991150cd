/*
 * Sound-effect parameter whose only setting is the UNIT_CREATED WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class UNIT_CREATED : SEParameter
    {
        public UNIT_CREATED()
        {
            Path = "thrts3/SE/Game/UNIT_CREATED.wav";
        }
    }
}
