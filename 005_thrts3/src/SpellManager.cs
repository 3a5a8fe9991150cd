/*
 * Holds a faction's spells and its spell parameters by name. Update ticks every spell's timers,
 * then advances casting for spells in use. A spell ended inside its own Update therefore skips
 * SpellUpdate that frame.
 */
using System.Collections.Generic;

namespace thrts3
{
    /// <summary>
    /// スペルマネージャ (Factionクラスが保持)
    /// </summary>
    public class SpellManager
    {
        /// <summary>
        /// スペルの取得
        /// </summary>
        public List<Spell> Spells = new List<Spell>();

        /// <summary>
        /// スペルパラメータ取得
        /// </summary>
        public Dictionary<string, SpellParameter> SpellParameters = new Dictionary<string, SpellParameter>();

        /// <summary>
        /// クールタイムを更新する。
        /// </summary>
        public void Update()
        {
            foreach( var it in Spells )
            {
                it.Update();
                if( it.IsUsing )
                {
                    it.SpellUpdate();
                }
            }
        }
    }
}
