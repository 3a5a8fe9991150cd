/*
 * Sound-effect parameter pointing Path at the UNIT_DESTROYED WAV in SE/Game.
 */
namespace thrts3.Parameter.SE
{
    public class UNIT_DESTROYED : SEParameter
    {
        public UNIT_DESTROYED()
        {
            Path = "thrts3/SE/Game/UNIT_DESTROYED.wav";
        }
    }
}
