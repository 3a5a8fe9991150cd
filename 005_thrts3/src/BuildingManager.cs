/*
 * Creates, tracks, updates and removes buildings. Buildings live in a slot list whose index is
 * given to each building, plus a dictionary from unique ID used for lookups and clicks. Create
 * checks the per-kind limit, takes a slot, turns a grid cell into a world position, builds the
 * Building with the current World.UniqueID and then advances that counter. Update ticks each
 * building's status effects before the building itself, and Remove takes back supply and the kind
 * count before the building vanishes.
 */
using System.Collections.Generic;

namespace thrts3 {
    using RTS;

    /// <summary>
    /// 建物の生成、破棄を行うクラスです。
    /// </summary>
    public class BuildingManager {
        /// <summary>
        /// マネージャに登録された建物を列挙するイテレータを取得します。
        /// </summary>
        public IReadOnlyCollection<Building> Buildings {
            get {
                return this.buildings;
            }
        }

        /// <summary>
        /// 指定されたIDを持つ建物を返します。
        /// </summary>
        /// <param name="id"></param>
        public Building GetBuilding(int id) {
            // Unknown IDs give null instead of throwing.
            return uniqueIDToObject.ContainsKey(id) ? uniqueIDToObject[id] : null;
        }

        /// <summary>
        /// Freed slots for Create to reuse before the list grows.
        /// </summary>
        private Queue<int> emptyIndex = new Queue<int>();


        private List<Building> buildings = new List<Building>();

        public World World {
            get;
            private set;
        }

        private Dictionary<int, Building> uniqueIDToObject = new Dictionary<int, Building>();

        internal BuildingManager(World world) {
            this.World = world;
        }

        /// <summary>
        /// カテゴリから建物を建造します。
        /// </summary>
        /// <param name="categoryname"></param>
        /// <param name="faction"></param>
        /// <param name="position"></param>
        /// <param name="progress"></param>
        /// <param name="belongto"></param>
        /// <returns></returns>
        public Building CreatebyCategory(string categoryname, Faction faction, Vector3DF position,
            float progress = 0f, Faction belongto = null) {
            return null;
        }

        /// <summary>
        /// 指定された場所に建物を建造できるか検証します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="gx"></param>
        /// <param name="gy"></param>
        /// <returns></returns>
        internal BuildingGridState CalcBuildingGridState(BuildingParameter parameter, int gx, int gy) {
            // Any cell outside the grid counts as out of area before the collision test runs.
            if (gx < 0) {
                return BuildingGridState.OutOfArea;
            }
            if (gy < 0) {
                return BuildingGridState.OutOfArea;
            }
            if (gx >= this.World.Map.GridWidthCount) {
                return BuildingGridState.OutOfArea;
            }
            if (gy >= this.World.Map.GridHeightCount) {
                return BuildingGridState.OutOfArea;
            }

            uint g = 1;
            uint m = 1;
            RTS.ObjectAttribute attribute = new RTS.ObjectAttribute(g, m, 0, System.IntPtr.Zero);
            // The test covers one cell centred on its middle: cell (3, 5) is checked at 3.5 and
            // 5.5 grid sizes, one grid size wide and high.
            if (this.World.RTSWorld.IsHitRectangle((gx + 0.5f) * Define.GridSize, (gy + 0.5f) * Define.GridSize, Define.GridSize, Define.GridSize, 0, ref attribute)) {
                return BuildingGridState.Collide;
            }
            return BuildingGridState.Success;
        }

        /// <summary>
        /// 建物を建造します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="faction"></param>
        /// <param name="gridPosition"></param>
        /// <param name="progress"></param>
        /// <param name="belongto"></param>
        /// <returns></returns>
        public Building Create(string parameter, Faction faction, Vector2DI gridPosition,
            float progress = 0f, Faction belongto = null) {
            // belongto defaults to faction before the null check, so a null faction returns null
            // whether or not belongto was given. faction supplies the parameters; belongto owns
            // the building and its count.
            if (belongto == null) {
                belongto = faction;
            }
            if (faction == null) {
                return null;
            }

            BuildingParameter bp = faction.BuildingParameters[parameter];
            // Only kinds already present in BuildingCountByKinds are limited and counted, and the
            // count is raised before the building exists.
            if (belongto.BuildingCountByKinds.ContainsKey(parameter)) {
                if (belongto.BuildingCountByKinds[parameter] >= bp.MaxExists) {
                    return null;
                }
                belongto.BuildingCountByKinds[parameter]++;
            }
            
            int idx = 0;
            // A queued free slot is reused when there is one; otherwise a null placeholder is
            // appended and its index taken.
            if (emptyIndex.Count > 0) {
                idx = emptyIndex.Dequeue();
            } else {
                buildings.Add(null);
                idx = buildings.Count - 1;
            }
            Vector3DF p = new Vector3DF();

            p.X = gridPosition.X * Define.GridSize;
            p.Z = gridPosition.Y * Define.GridSize;
            
            // An odd-sized building is shifted half a cell so its centre sits in the middle of a
            // cell: size 3 at grid (4, 5) is placed at 4.5 and 5.5 grid sizes, while size 2 stays
            // at 4 and 5, on the cell corner.
            if (bp.Size % 2 == 1) { // 奇数なら
                p.X += Define.GridSize / 2;
                p.Z += Define.GridSize / 2;
            }

            p.Y = 0;
            
            // The building takes the current UniqueID, which is advanced only after registration,
            // so its ID and its dictionary key match.
            Building b = new Building(this.World, p, this.World.UniqueID, bp, belongto, progress, idx);

            buildings[idx] = b;
            uniqueIDToObject.Add(b.ID, b);

            this.World.CreatedObjects.Add(b);
            this.World.UniqueID++;

            return b;
        }
        /// <summary>
        /// 指定したパラメータの建物が存在するかを返します。
        /// </summary>
        public bool Exist(BuildingParameter parameter) {
            foreach (var b in this.buildings) {
                // Null slots and buildings that no longer exist do not count; parameters are
                // compared by reference.
                if (b != null && b.Exists() && b.Parameter == parameter) return true;
            }
            return false;
        }

        /// <summary>
        /// 建物を建造します。内容(thrts3System)は、進行度の後に二つの真偽値を渡します。
        /// その意味は呼び出し側から分からないため、まだ読みません。
        /// </summary>
        /// <param name="flag1">内容は常にfalseを渡す</param>
        /// <param name="flag2">マップの拠点と、ストーリーで労働者に建てさせる建物でtrue</param>
        public Building Create(string parameter, Faction faction, Vector2DI gridPosition,
            float progress, bool flag1, Faction belongto = null, bool flag2 = false) {
            return Create(parameter, faction, gridPosition, progress, belongto);
        }

        internal void Update() {
            // Status effects are updated and applied before the building's own Update in the same
            // tick; null slots are skipped.
            foreach (var b in this.buildings) {
                if (b != null) {
                    b.StatusEffectManager_.Update();
                    b.StatusEffectManager_.StatusUpdate();
                    b.Update();
                } else {
                    continue;
                }
            }
        }

        /// <summary>
        /// 壊された建物をゲーム世界から取り除きます。完成していた建物の人口上限は陣営から減ります。
        /// </summary>
        internal void Remove(Building building) {
            // Supply is taken back only from complete buildings, matching where it was added.
            if (building.IsComplete) {
                building.faction.ActualMaxSupply -= building.Parameter.Supply;
            }
            var kind = building.Parameter.GetType().FullName;
            if (building.faction.BuildingCountByKinds.ContainsKey(kind)) {
                building.faction.BuildingCountByKinds[kind]--;
            }
            // Effects are cleared and both registries updated before Vanish, which terminates the
            // building.
            building.StatusEffectManager_.Clear();
            this.buildings.Remove(building);
            this.uniqueIDToObject.Remove(building.ID);
            building.Vanish();
        }

        internal void Terminate() {
            // Each building is terminated, which removes its view and engine object, before the
            // list is emptied.
            foreach (var b in this.buildings) {
                if (b != null) {
                    b.Terminate();
                } else {
                    continue;
                }
            }
            this.buildings.Clear();
        }

        public void ClickPosition(ICollection<int> ids, ace.Vector3DF position, bool isShiftPressed) {
            foreach (var id in ids) {
                if (uniqueIDToObject.ContainsKey(id)) {
                    var b = uniqueIDToObject[id];

                    // Each known ID's engine object is moved to the clicked X and Z; other IDs are
                    // ignored.
                    b.RTSObject.Move(new RTS.PointF(position.X, position.Z));
                }
            }
        }
    }
}
