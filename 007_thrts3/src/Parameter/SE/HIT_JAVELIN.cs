/*
 * Sound-effect parameter whose only value is the HIT_JAVELIN WAV path.
 */
namespace thrts3.Parameter.SE
{
    public class HIT_JAVELIN : SEParameter
    {
        public HIT_JAVELIN()
        {
            Path = "thrts3/SE/Game/ATTACK/HIT_JAVELIN.wav";
        }
    }
}
