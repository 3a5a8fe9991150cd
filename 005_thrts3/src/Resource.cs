/*
 * A resource object in the field, either a circle (Radius above zero) or a square of Size grid
 * cells. Its constructor registers it with the RTS engine as a colliding object with speed 0,
 * reads back the engine's resulting position, and caches the grid cell used by IsSearched and
 * IsShown. HP changes are reported to World.HPChangedObjects, and IsHit tests a circle against the
 * square footprint.
 */
using System;

namespace thrts3
{
    public class Resource : Object
    {
        /// <summary>
        /// The four resource slots (Faction.Resources, Costs), by index.
        /// </summary>
        public enum Kind
        {
            Wood,
            Stone,
            Point,
            Item,
        }

        internal ResourceParameter Parameter;

        /// <summary>
        /// 大きさの倍率と、見た目(モデル)を選ぶための乱数
        /// </summary>
        public float Scale = 1;
        public int Variation;
        int hp = 0;
        /// <summary>
        /// Every branch ends the same way: values above zero are stored, anything else stores 0,
        /// and the resource is listed in World.HPChangedObjects even when the value is unchanged.
        /// </summary>
        public int HP { set {
            if (hp > 0)
            {
                if (value > 0)
                {
                    hp = value;
                    World.HPChangedObjects.Add(this);
                }
                else
                {
                    hp = 0;
                    World.HPChangedObjects.Add(this);
                }
            }
            else
            {
                if (value > 0)
                {
                    hp = value;
                    World.HPChangedObjects.Add(this);
                }
                else
                {
                    hp = 0;
                    World.HPChangedObjects.Add(this);
                }
            }
        } get { return hp; } }
        /// <summary>
        /// この資源がある、グリッド位置(i行j列)を取得
        /// </summary>
        Vector2DI gridIndex;

        internal Resource(World world, Vector3DF position, int id, ResourceParameter param)
            : base(world, position, id)
        {
            // Radius wins when both are set; with neither positive, no RTS shape is chosen here.
            if (param.Radius > 0)
            {
                ChangeToMovableObject(param.Radius);
            }
            else if (param.Size > 0)
            {
                ChangeToFixedObject(param.Size * Define.GridSize);
            }
            RTSObject.SetCollisionGroup(1);
            RTSObject.SetCollisionMask(1);
            var mask = 1u;
            RTSObject.SetPathfindingIndex(0);
            RTSObject.SetPathfindingMask(mask);
            RTSObject.SetHit(true);
            RTSObject.SetSpeed(0);

            // 実際に反映された座標で、X(i), Y(j)座標を更新
            RTSObject.Update();
            var pos = RTSObject.GetPosition();
            // The engine's position is two-dimensional, so its Y becomes Z and height is fixed at
            // 0.
            Position = new Vector3DF(pos.X, 0.0f, pos.Y);

            // 自分がいる、グリッドを計算する
            gridIndex.X = (int)(Position.X / Define.GridSize);
            gridIndex.Y = (int)(Position.Z / Define.GridSize);

            // HP is assigned before Parameter; the setter needs only World from the base class.
            HP = param.HP;

            Parameter = param;
        }

        internal override thrts3.ObjectParameter GetObjectParameter()
        {
            return Parameter;
        }

        internal override bool IsSearched(int factionIndex)
        {
            return World.Map.IsSearchedArea(World.Factions[factionIndex], gridIndex);
        }

        internal override bool IsShown(int factionIndex)
        {
            return World.Map.IsShownArea(World.Factions[factionIndex], gridIndex);
        }

        /// <summary>
        /// The footprint is a square of side Size * GridSize centred on Position, tested in X and
        /// Z: past a corner the circle must reach that corner, past one side it must reach that
        /// side. Example with Size 2 (half side 16): a point 20 past the centre in X only is 4
        /// beyond the edge, so radius 5 hits; 20 past in both axes is 4 and 4 from the corner,
        /// squared distance 32, so radius 6 hits and 5 does not.
        /// </summary>
        public bool IsHit(float posX, float posY, float radius)
        {
            // 矩形
            var distX = Position.X - posX;
            // Uses Position.Z as the second axis.
            var distY = Position.Z - posY;
            var size = (float)Parameter.Size * Define.GridSize;

            if (distX >= size / 2.0f && distY >= size / 2.0f)
            {
                distX = distX - size / 2.0f;
                distY = distY - size / 2.0f;
                return (distX * distX + distY * distY < radius * radius);
            }

            if (distX <= -size / 2.0f && distY >= size / 2.0f)
            {
                distX = distX + size / 2.0f;
                distY = distY - size / 2.0f;
                return (distX * distX + distY * distY < radius * radius);
            }

            if (distX >= size / 2.0f && distY <= -size / 2.0f)
            {
                distX = distX - size / 2.0f;
                distY = distY + size / 2.0f;
                return (distX * distX + distY * distY < radius * radius);
            }

            if (distX <= -size / 2.0f && distY <= -size / 2.0f)
            {
                distX = distX + size / 2.0f;
                distY = distY + size / 2.0f;
                return (distX * distX + distY * distY < radius * radius);
            }

            if (distX <= -size / 2.0f)
            {
                distX = distX + size / 2.0f;
                return distX > -radius;
            }

            if (distX >= size / 2.0f)
            {
                distX = distX - size / 2.0f;
                return distX < radius;
            }

            if (distY <= -size / 2.0f)
            {
                distY = distY + size / 2.0f;
                return distY > -radius;
            }

            if (distY >= size / 2.0f)
            {
                distY = distY - size / 2.0f;
                return distY < radius;
            }

            // Reached only when the point lies within the square.
            return true;
        }
    }
}
