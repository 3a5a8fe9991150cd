/*
 * Sound-effect parameter whose Path names the UNIQUE_DESTROYED WAV, with nothing else set.
 */
namespace thrts3.Parameter.SE
{
    public class UNIQUE_DESTROYED : SEParameter
    {
        public UNIQUE_DESTROYED()
        {
            Path = "thrts3/SE/Game/UNIQUE_DESTROYED.wav";
        }
    }
}
