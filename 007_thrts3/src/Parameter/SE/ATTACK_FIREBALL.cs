/*
 * Sound-effect parameter whose sole setting is the ATTACK_FIREBALL WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_FIREBALL : SEParameter
    {
        public ATTACK_FIREBALL()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_FIREBALL.wav";
        }
    }
}
