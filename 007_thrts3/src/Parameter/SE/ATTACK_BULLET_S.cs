/*
 * Sound-effect parameter whose WAV sits directly under thrts3/SE, not Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_BULLET_S : SEParameter
    {
        public ATTACK_BULLET_S()
        {
            Path = "thrts3/SE/ATTACK_BULLET_S.wav";
        }
    }
}
