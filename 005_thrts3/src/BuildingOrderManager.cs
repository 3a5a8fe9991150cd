/*
 * Per-frame logic for building combat and resource income. UpdateOrder releases an engaged order
 * the building can no longer carry out, then pulls the next suitable order from the building's
 * queue. UpdateFree or UpdateAttack then chooses TargetEnemy, and UpdateAction runs the firing
 * timeline and the resource ticks. These methods communicate through building fields such as
 * nowBullet, attackingTime, attackTime and bulletcount, which UpdateAction reads as the earlier
 * calls left them.
 */
using asd;
using RTS_CS;
using System;
using System.Linq;

namespace thrts3
{
    class BuildingOrderManager
    {
        public static void UpdateOrder( Building b )
        {
            BuildingOrder o_current = null;

            // The engaged order is checked again first, so a stale order is released this frame
            // and the block below can pick a replacement in the same call.
            if( b.OrderEnagaging != null )
            {
                // 攻撃対象にできなくなった
                if( !b.OrderEnagaging.IsValidFor( b ) )
                {
                    StopOrder( b );
                }
            }

            // オーダーが終了していたら入れ替え
            if( b.OrderEnagaging == null )
            {
                // Dequeues orders until one is valid for this building; invalid ones are thrown
                // away, not re-queued. For example, a queue of [A invalid, B valid] consumes A and
                // engages B. A queue of only [A invalid] empties the queue and leaves o_current
                // null.
                while( o_current == null || !o_current.IsValidFor( b ) )
                {
                    if( o_current != null )
                    {
                        if( !o_current.IsValidFor( b ) )
                        {
                            // オーダーが不適合な場合は排除
                            o_current = null;
                        }
                    }

                    if( b.orders.Count <= 0 )
                    {
                        break;
                    }

                    o_current = b.orders.Dequeue();
                }

                if( o_current != null )
                {
                    // Engaging adds the building to the order's engaging set. StopOrder undoes
                    // this and also removes the building from the order's assigned set.
                    b.OrderEnagaging = o_current;
                    b.OrderEnagaging.AddEngagingBuilding( b );
                }
            }

            
        }

        /// <summary>
        /// Fully detaches the building from its engaged order: it is removed from the engaging set
        /// and the assigned set, then the reference is cleared. Does nothing when no order is
        /// engaged.
        /// </summary>
        public static void StopOrder( Building b )
        {
            if( b.OrderEnagaging != null )
            {
                b.OrderEnagaging.RemoveEnagingBuilding( b );
                b.OrderEnagaging.RemoveBuilding( b );
                b.OrderEnagaging = null;
            }
        }

        /// <summary>
        /// Idle targeting. It refreshes nowBullet and returns early when the building has no
        /// bullet, leaving TargetEnemy as it was.
        /// </summary>
        public static void UpdateFree( Building b )
        {
            // 現在の弾丸
            b.nowBullet = b.GetModifiedBulletParameter();
            if( b.nowBullet == null ) return;

            // 見失った場合の再検索は８フレームに１回行う
            if( b.TargetEnemy == null && b.time % 8 == 0 )
            {
                // 射線が通るかチェック
                WorkObject ene = ActionCollision.GetEnemiesFrom(
                    b.World,
                    b,
                    b.Position.X,
                    b.Position.Z,
                    b.nowBullet.MinRange,
                    b.nowBullet.MaxRange,
                    b.nowBullet.MaxRange + b.Parameter.Size * 16f );

                // ターゲット登録
                if( ene != null )
                {
                    b.TargetEnemy = ene;
                }
            }

            // マトがなかったら何もしない
            if( b.TargetEnemy == null )
            {
                // With no target, attackingTime is parked at int.MaxValue/4, far above any
                // delay-plus-rigor window, so UpdateAction fires nothing. Once a target appears
                // and attackTime exceeds AttackStop, the reset at the top of UpdateAction restarts
                // the cycle at 0.
                b.attackingTime = int.MaxValue / 4;
            }
        }

        /// <summary>
        /// Precondition: OrderEnagaging must be a non-null BuildingOrderAttack. The cast throws for
        /// any other order type. The order's target is copied straight into TargetEnemy, with no
        /// range or team check here.
        /// </summary>
        public static void UpdateAttack( Building b )
        {
            // 現在の弾丸
            b.nowBullet = b.GetModifiedBulletParameter();

            b.TargetEnemy = ( (BuildingOrderAttack)b.OrderEnagaging ).Target;
        }

        public static void UpdateAction( Building b )
        {
            // ストップさせる場合余計に弾を送ってしまうために修正
            if( b.TargetEnemy != null )
            {
                // A new firing cycle starts only after attackTime has passed AttackStop and the
                // current cycle's attackingTime is beyond AttackDelay.
                if( b.nowBullet.AttackStop < b.attackTime )
                {
                    if( b.attackingTime > b.nowBullet.AttackDelay )
                    {
                        b.attackingTime = 0;
                    }
                }
            }

            // 資源獲得
            for( int i = 0; i < b.Parameter.ResourcesSpeed.Count(); i++ )
            {
                if( b.Parameter.ResourcesSpeed[ i ] > 0 )
                {
                    for( int j = 0; j < b.StationList.Count(); j++ )
                    {
                        if( b.StationList[ j ] != null && b.StationList[ j ].Parameter.IsFarmer )
                        {
                            b.StationList[ j ].RFrame++;
                            if( b.StationList[ j ].RFrame >= b.Parameter.ResourcesSpeed[ i ] / b.World.ProgressSpeedRatio )
                            {
                                b.faction.IncResource( i, 1 );
                                b.StationList[ j ].RFrame = 0;
                            }
                        }
                    }
                }
            }

            if( b.TargetEnemy != null )
            {
                // 弾丸数増加計算
                b.bulletcount = (int)( b.Parameter.BulletDefaultCount +
                    b.StationList.FindAll( a => a.Parameter.IsFarmer ).Count() * b.Parameter.BulletFarmerIncCount +
                    b.StationList.FindAll( a => !a.Parameter.IsFarmer ).Count() * b.Parameter.BulletArmyIncCount );
                if( b.bulletcount > b.Parameter.BulletMAXCount ) b.bulletcount = b.Parameter.BulletMAXCount;

                // 攻撃開始から弾丸生成のために予備動作と、複数弾発射のために＋弾丸数（既定：０）
                if( b.attackingTime <= b.nowBullet.AttackDelay + b.nowBullet.AttackRigor + b.bulletcount - 1 )
                {
                    if( b.nowBullet.AttackDelay + b.bulletcount - 1 >= b.attackingTime &&
                        b.attackingTime >= b.nowBullet.AttackDelay &&
                        b.attackingTime <= b.nowBullet.AttackDelay + b.bulletcount - 1 )
                    {
                        // 射撃
                        // もし、死んでたら.
                        if( b.TargetEnemy != null )
                        {
                            if( !b.TargetEnemy.Exists() )
                            {
                                b.TargetEnemy = null;
                            }
                            //逃げてたら
                            else if( b.TargetEnemy is Unit && ( b.TargetEnemy as Unit ).IsEscaping )
                            {
                                b.TargetEnemy = null;
                            }
                            //チームが同じなら
                            else if( Helper.IsSameTeam( b.faction, b.TargetEnemy.faction ) )
                            {
                                b.TargetEnemy = null;
                            }
                            else
                            {
                                //射程外なら
                                float distance = Utls.GetDistance( b, b.TargetEnemy );

                                b.nowBullet = b.GetModifiedBulletParameter();
                                if( b.nowBullet == null || distance > b.nowBullet.MaxRange )
                                {
                                    b.TargetEnemy = null;
                                }
                            }
                        }
                        else
                        {
                            b.TargetEnemy = null;
                            return;
                        }

                        //射線が通るかチェック

                        if( b.TargetEnemy == null && b.nowBullet != null )
                        {
                            WorkObject ene = ActionCollision.GetEnemiesFrom(
                                b.World,
                                b,
                                b.Position.X,
                                b.Position.Z,
                                b.nowBullet.MinRange,
                                b.nowBullet.MaxRange,
                                b.nowBullet.MaxRange + b.Parameter.Size * 16f );
                            if( ene != null )
                            {
                                b.TargetEnemy = ene;
                            }
                        }

                        // ターゲットがいれば射撃
                        if( b.TargetEnemy != null )
                        {
                            b.ShootBullet( b.TargetEnemy );

                            // attackTime is zeroed only on the first shot of a volley, which feeds
                            // the AttackStop check at the top of this method.
                            if( b.attackingTime == b.nowBullet.AttackDelay )
                            {
                                b.attackTime = 0;
                            }
                        }
                    }

                    // Advances on every frame inside the window, including wind-up and recovery
                    // frames that fire nothing.
                    b.attackingTime++;
                }
            }
        }
    }
}
