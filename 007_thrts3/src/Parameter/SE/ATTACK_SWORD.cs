/*
 * Sound-effect parameter whose Path is the ATTACK_SWORD WAV, with nothing else set.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_SWORD : SEParameter
    {
        public ATTACK_SWORD()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_SWORD.wav";
        }
    }
}
