/*
 * Defines a test effect parameter whose only setting is the path to a click-object effect file.
 */
using thrts3;

namespace thrts3
{
    /// <summary>
    /// エフェクト作成テスト用クラス
    /// </summary>
    public class EffectTest : EffectParameter
    {
        public EffectTest()
        {
            // 各パラメータ
            EffectPath = "thrts3/Effect/UI_ClickObject.efk";

        }
    }
}
