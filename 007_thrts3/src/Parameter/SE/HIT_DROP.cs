/*
 * Sound-effect parameter that sets nothing but the HIT_DROP WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_DROP : SEParameter
    {
        public HIT_DROP()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_DROP.wav";
        }
    }
}
