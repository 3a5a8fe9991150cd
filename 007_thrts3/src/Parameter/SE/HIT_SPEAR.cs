/*
 * Sound-effect parameter that sets Path to the HIT_SPEAR WAV alone.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_SPEAR : SEParameter
    {
        public HIT_SPEAR()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_SPEAR.wav";
        }
    }
}
