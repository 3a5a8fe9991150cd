/*
 * Sound-effect parameter whose WAV comes from SE/Other rather than SE/Game.
 */
namespace thrts3.Parameter.SE
{
    public class SPELL : SEParameter
    {
        public SPELL()
        {
            Path = "thrts3/SE/Other/SPELL.wav";
        }
    }
}
