/*
 * Sound-effect parameter holding only a WAV path under SE/Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_ARROW : SEParameter
    {
        public ATTACK_ARROW()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_ARROW.wav";
        }
    }
}
