using System.Xml.Serialization;

namespace thrts3
{
    /// <summary>
    /// Base computer player. Both hooks are empty, so a subclass overrides them to act.
    /// </summary>
    public class Com
    {

        /// <summary>
        /// 初期化処理。
        /// </summary>
        /// <param name="world">操作対象のワールド。</param>
        /// <param name="faction">操作対象のファクション。</param>
        /// <param name="difficulty">適用する難易度。</param>
        public virtual void OnInitialize( World world, Faction faction, ComDifficulty difficulty )
        {
        }

        /// <summary>
        /// 思考を行う。
        /// </summary>
        /// <param name="world">操作対象のワールド。</param>
        /// <param name="faction">操作対象のファクション。</param>
        public virtual void OnUpdate( World world, Faction faction )
        {
        }
    }
}
