/*
 * An attack order against one target. It is valid while the target exists and buildings remain
 * assigned. It is valid for a given building only if the target is not itself a building and lies
 * within that building's current bullet MaxRange.
 */
using asd;
using RTS_CS;
using System;
using System.Linq;

namespace thrts3
{
    class BuildingOrderAttack : BuildingOrder
    {
        public WorkObject Target
        {
            get;
            private set;
        }

        public BuildingOrderAttack( Object target )
        {
            Target = target as WorkObject;
        }

        public override bool IsValid()
        {
            // ターゲットが存在しない場合は終了
            if( !Target.Exists() )
            {
                return false;
            }

            // 建物の末端にいた場合は終了
            if( buildings.Count <= 0 )
            {
                return false;
            }

            return true;
        }

        public override bool IsValidFor( Building building )
        {
            // ターゲットが存在しない場合は終了
            if( !Target.Exists() )
            {
                return false;
            }

            // 敵が建物なら無効
            if( Target is Building ) return false;

            float distance = Utls.GetDistance( building, Target );

            // A building with no modified bullet parameter can never take this order. Otherwise,
            // for example, a distance of 120 against a MaxRange of 100 returns false.
            BulletParameter nowBullet = building.GetModifiedBulletParameter();
            if( nowBullet != null )
            {
                float maxrange = nowBullet.MaxRange;

                // 届かない場合は終了
                if( distance > maxrange )
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
