/*
 * Shared tuning values for units and bullets: speed and radius, two priority orders, difficulty
 * multipliers, click box size, bullet speeds and gravity, and the cost, motion and delay for
 * unique units. It also has a preset that turns a bullet into a single-shot hit on its target.
 */
namespace thrts3.Parameter
{
    internal class ConstParam
    {
        public const float Speed = 1f;
        public const float Radius = 7.5f;

        /// <summary>
        /// Members take their values from their order, Scout = 0 up to Farmer = 11, so inserting or
        /// moving one renumbers every member after it.
        /// </summary>
        public enum RankPriority
        {
            Scout = 0,
            Cavalry,
            UniqueMelee,
            Spear,
            Wing,
            Doll,
            Archer,
            UniqueRange,
            Grimoire_Area,
            Mage,
            Grimoire_Break,
            Farmer,
        }
        public enum SelectPriority:byte
        {
            Unique=0,
            Farmer,
            Army,
        }

        /////////////難易度
        //難易度ごとに倍率変更
        public const int army_NH = 133334;
        /// <summary>
        /// Each multiplier is written as its digits, with the first digit as the units place, so
        /// Helper.Multiply_Parameter reads 125 as ×1.25, 14 as ×1.4 and 133334 as ×1.33334.
        /// </summary>
        public const int army_HL = 125;
        public const int army_LP = 14;

        //難易度ごとに倍率変更
        public const int unique_NH = 15;
        public const int unique_HL = 166667;
        public const int unique_LP = 16;

        public static Vector3DF ClickedSize = new Vector3DF( 24f, 24f, 24f );

        public static float BulletNormalSpeed = 20f;

        public static float BulletBuildingSpeed = 30f;

        //通常弾重力
        public static float BulletNormalGravity = 2.5f;


        //固有コスト
        public static int UniqueCost = 50;

        //固有モーション
        public static int UniqueMotion = 4;

        //固有ディレイ
        public static int UniqueDelay = 9;

        /// <summary>
        /// Overwrites every field listed here, so any per-bullet changes to these fields must come
        /// after this call or they are lost.
        /// </summary>
        public static void SetBullet_OneShot( BulletParameter param )
        {
            param.AttackType = BulletAttackType.OneShot;

            param.CollisionType = BulletCollisionType.OnlyTarget;
            param.DoesHitOnlyTarget = true;
            param.Duration = 0;
            param.HitType = BulletHitType.ToOne;
            param.Radius = 8f;
            param.Exact = BulletExact.NonTargeting;
            param.Again = 0;
        }

    }
}
