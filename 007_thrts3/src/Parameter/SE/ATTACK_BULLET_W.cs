/*
 * Sound-effect parameter set up solely by its WAV path in Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_BULLET_W : SEParameter
    {
        public ATTACK_BULLET_W()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_BULLET_W.wav";
        }
    }
}
