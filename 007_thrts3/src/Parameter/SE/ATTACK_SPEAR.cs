/*
 * Sound-effect parameter naming just the ATTACK_SPEAR WAV file in Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_SPEAR : SEParameter
    {
        public ATTACK_SPEAR()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_SPEAR.wav";
        }
    }
}
