/*
 * Sound-effect parameter giving only the HIT_SWORD WAV path under Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_SWORD : SEParameter
    {
        public HIT_SWORD()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_SWORD.wav";
        }
    }
}
