/*
 * Sound-effect parameter holding only the UNIQUE_CREATED WAV path in SE/Game.
 */
namespace thrts3.Parameter.SE
{
    public class UNIQUE_CREATED : SEParameter
    {
        public UNIQUE_CREATED()
        {
            Path = "thrts3/SE/Game/UNIQUE_CREATED.wav";
        }
    }
}
