/*
 * Sound-effect parameter whose constructor only assigns the ATTACK_DROP WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_DROP : SEParameter
    {
        public ATTACK_DROP()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_DROP.wav";
        }
    }
}
