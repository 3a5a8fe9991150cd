/*
 * Points an effect parameter at one effect file, and sets nothing else.
 */
namespace thrts3.Parameter.Effect
{
  public class BUILDING_CREATED8 : EffectParameter
  {
    public BUILDING_CREATED8()
    {
      EffectPath = "thrts3/Effect/BUILDING_CREATED8.efk";
    }
  }
}
