/*
 * Sound-effect parameter that only points Path at the ATTACK_JAVELIN WAV.
 */
namespace thrts3.Parameter.SE
{
    public class ATTACK_JAVELIN : SEParameter
    {
        public ATTACK_JAVELIN()
        {
            Path = "thrts3/SE/Game/ATTACK/ATTACK_JAVELIN.wav";
        }
    }
}
