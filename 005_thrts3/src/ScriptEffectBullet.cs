/*
 * An EffectBullet subtype that adds no members and behaves like its base.
 */
namespace thrts3
{
    public class ScriptEffectBullet : EffectBullet
    {

    }
}
