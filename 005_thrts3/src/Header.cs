namespace thrts3
{
    /// <summary>
    /// 弾のダメージの種類
    /// </summary>
    public enum BulletDamageType
    {
        //近距離
        Melee,
        //遠距離
        Ranged,
        //錬金
        Spell,
        //物理
        Physical,
        //魔法
        Magical,
        //星
        Star,
        //射撃
        Shoot,
        //通常
        Normal,
        //なし
        Non,
    }

    /// <summary>
    /// ボタン範囲の動作
    /// </summary>
    public enum ButtonAreaBehavior
    {
        //クリックした時点のユニットに対してのみ実行
        ExecuteOneUnit,
        //クリックした時点以降の選択したユニットについて実行
        ExecuteAllUnit,
        //通常(ExecuteOneUnit)
        NORMAL = ExecuteOneUnit,
    }

    /// <summary>
    /// COMの強さ
    /// </summary>
    public enum ComDifficulty
    {
        /// <summary>
        /// The order of the values fixes their integer values, so inserting new ones shifts any
        /// stored or compared numbers.
        /// </summary>
        Easy,
        Normal,
        Hard,
        Lunatic,
        //練習(RTSs)
        Practice,
    }

    //カーソルの種類
    enum CursorMode
    {
        /// <summary>
        /// The names follow a Cursor prefix pattern; if they match texture names, renaming a value
        /// would also mean renaming that texture.
        /// </summary>
        Cursor,
        CursorAlcohol,
        CursorAttack,
        CursorBuild,
        CursorFaith,
        CursorIn,
        CursorWood,
    }

}
