/*
 * Sound-effect parameter whose WAV lies directly under thrts3/SE, outside Game.
 */
namespace thrts3.Parameter.SE
{
    public class LEVELUP_FACTION : SEParameter
    {
        public LEVELUP_FACTION()
        {
            Path = "thrts3/SE/LEVELUP_FACTION.wav";
        }
    }
}
