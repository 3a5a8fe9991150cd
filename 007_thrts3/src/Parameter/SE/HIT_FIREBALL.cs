/*
 * Sound-effect parameter configured solely with the HIT_FIREBALL WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_FIREBALL : SEParameter
    {
        public HIT_FIREBALL()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_FIREBALL.wav";
        }
    }
}
