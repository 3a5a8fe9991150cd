/*
 * Sound-effect parameter whose constructor assigns only the HIT_BULLET_S WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_BULLET_S : SEParameter
    {
        public HIT_BULLET_S()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_BULLET_S.wav";
        }
    }
}
