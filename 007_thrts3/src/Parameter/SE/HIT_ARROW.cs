/*
 * Sound-effect parameter set only through the HIT_ARROW WAV path in Game/ATTACK.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_ARROW : SEParameter
    {
        public HIT_ARROW()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_ARROW.wav";
        }
    }
}
