/*
 * Defines the order objects that units carry. Each order keeps the set of units it was given to
 * and a separate set of engaging units. It reports through IsValid whether the manager should keep
 * it, through IsValidFor whether a unit may keep following it, and through GetMakerPosition where
 * its marker sits. Subclasses cover moving, attacking, building, stationing, gathering,
 * patrolling, stopping, holding position, spells and privilege modes; most of them capture a
 * target object plus a fallback 2D position taken when the order is built. ToString gives a short
 * text naming the order kind and its target's ID or coordinates.
 */
using System;
using System.Linq;
using RTS;

namespace thrts3
{
    /// <summary>
    /// In the base order every check returns false and the marker is the origin, so an order of
    /// exactly this type is removed by CheckOrders on its first pass.
    /// </summary>
    class UnitOrder
    {
        /// <summary>
        /// These are HashSets, so adding the same unit twice has no effect and removing a unit that
        /// is absent does nothing.
        /// </summary>
        protected System.Collections.Generic.HashSet<Unit> units { get; private set; }
        /// <summary>
        /// Kept apart from units; only AddEngagingUnit and RemoveEnagingUnit touch this set.
        /// </summary>
        protected System.Collections.Generic.HashSet<Unit> engagingUnits { get; private set; }

        public UnitOrder()
        {
            this.units = new System.Collections.Generic.HashSet<Unit>();
            this.engagingUnits = new System.Collections.Generic.HashSet<Unit>();
        }

        /// <summary>
        /// This adds only to units and leaves the engaging set unchanged.
        /// </summary>
        public void AddUnit(Unit unit)
        {
            this.units.Add(unit);
        }

        public virtual void RemoveUnit(Unit unit)
        {
            this.units.Remove(unit);
        }

        /// <summary>
        /// Per-unit hook; the base does nothing.
        /// </summary>
        public virtual void Update(Unit unit){ }

        public virtual void AddEngagingUnit(Unit unit)
        {
            this.engagingUnits.Add(unit);
        }

        public virtual void RemoveEnagingUnit(Unit unit)
        {
            this.engagingUnits.Remove(unit);
        }

        public virtual bool IsValid()
        {
            return false;
        }

        public virtual bool IsValidFor(Unit unit)
        {
            return false;
        }

        /// <summary>
        /// The base marker is the zero vector.
        /// </summary>
        public virtual Vector3DF GetMakerPosition()
        {
            return new Vector3DF();
        }
    }

    /// <summary>
    /// A move order to a position, unit, building or resource, valid while at least one unit still
    /// holds it.
    /// </summary>
    class UnitOrderMove : UnitOrder
    {
        private bool movesingle;

        /// <summary>
        /// Captured once at construction. For object targets, GetMakerPosition prefers the live
        /// position of the target over this value.
        /// </summary>
        public Vector2DF TargetPosition { get; private set; }
        public Unit TargetUnit { get; private set; }
        public Building TargetBuilding { get; private set; }
        public Resource TargetResource { get; private set; }

        /// <summary>
        /// Set only by the object constructors; the position constructor leaves Target and all
        /// typed targets null.
        /// </summary>
        public Object Target { get; private set; }

        public bool IsAttackMoveMode { get; private set; }

        public Vector2DF Offset { get; set; }

        /// <summary>
        /// Group movement state read by UnitManager.RankUpdate; its rank stays null unless two or
        /// more units receive the order.
        /// </summary>
        public Unit.UnitRank unitrank = new Unit.UnitRank();

        /// <summary>
        /// 移動命令のインスタンスを生成します。
        /// </summary>
        /// <param name="pos">移動対象の座標</param>
        /// <param name="isAttackMoveMode">攻撃移動をするかどうか</param>
        public UnitOrderMove(Vector2DF pos, bool isAttackMoveMode = false)
        {
            // Only TargetPosition is set, so GetMakerPosition and ToString fall through to their
            // position branch.
            this.TargetPosition = pos;
            this.IsAttackMoveMode = isAttackMoveMode;
        }

        /// <summary>
        /// 移動命令のインスタンスを生成します。
        /// </summary>
        /// <param name="target">移動対象</param>
        /// <param name="isAttackMoveMode">攻撃移動をするかどうか</param>
        public UnitOrderMove(Unit target, bool isAttackMoveMode = false)
        {
            this.Target = target;
            this.TargetUnit = target;
            this.TargetPosition = new Vector2DF(this.TargetUnit.Position.X, this.TargetUnit.Position.Y);
            this.IsAttackMoveMode = isAttackMoveMode;
        }

        /// <summary>
        /// 移動命令のインスタンスを生成します。
        /// </summary>
        /// <param name="target">移動対象</param>
        /// <param name="isAttackMoveMode">攻撃移動をするかどうか</param>
        public UnitOrderMove(Building target, bool isAttackMoveMode = false)
        {
            this.Target = target;
            this.TargetBuilding = target;
            this.TargetPosition = new Vector2DF(this.TargetBuilding.Position.X, this.TargetBuilding.Position.Y);
            this.IsAttackMoveMode = isAttackMoveMode;
        }

        /// <summary>
        /// 移動命令のインスタンスを生成します。
        /// </summary>
        /// <param name="target">移動対象</param>
        /// <param name="isAttackMoveMode">攻撃移動をするかどうか</param>
        public UnitOrderMove(Resource target, bool isAttackMoveMode = false)
        {
            this.Target = target;
            this.TargetResource = target;
            this.TargetPosition = new Vector2DF(this.TargetResource.Position.X, this.TargetResource.Position.Y);
            this.IsAttackMoveMode = isAttackMoveMode;
        }



        public override void AddEngagingUnit(Unit unit)
        {
            if (this.TargetUnit != null && this.TargetUnit.Exists() == true ||
                this.TargetBuilding != null && this.TargetBuilding.Exists() == true ||
                this.TargetResource != null && this.TargetResource.Exists() == true)
            {
            }

            // The unit is added to the engaging set whether or not the target check above
            // succeeds.
            base.AddEngagingUnit(unit);
        }

        /// <summary>
        /// True while any unit holds the order; once the last unit is removed, CheckOrders drops
        /// it.
        /// </summary>
        public override bool IsValid()
        {
            return (units.Count > 0);
        }

        /// <summary>
        /// Uses the same test as IsValid and does not look at the given unit.
        /// </summary>
        public override bool IsValidFor(Unit unit)
        {
            return (units.Count > 0);
        }

        /// <summary>
        /// This also takes the unit out of its rank before removing it. Because it is declared with
        /// new, a call through a UnitOrder reference runs the base RemoveUnit instead.
        /// </summary>
        public new virtual void RemoveUnit(Unit unit)
        {
            unit.RTSObject.ResignFromRank();
            this.units.Remove(unit);
        }

        /// <summary>
        /// Targets are checked in the order unit, building, resource. With none set, the stored 2D
        /// position gives X and Y of the result, with Z set to 0.
        /// </summary>
        public override Vector3DF GetMakerPosition()
        {
            if (this.TargetUnit != null)
            {
                return this.TargetUnit.Position;
            }
            else if (this.TargetBuilding != null)
            {
                return this.TargetBuilding.Position;
            }
            else if (this.TargetResource != null)
            {
                return this.TargetResource.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        /// <summary>
        /// For example, a position order to (3,4) prints Move(Position,(3,4)).
        /// </summary>
        public override string ToString()
        {
            if (this.TargetUnit != null)
            {
                return string.Format("Move(Unit,{0})", TargetUnit.ID);
            }
            else if (this.TargetBuilding != null)
            {
                return string.Format("Move(Building,{0})", TargetBuilding.ID);
            }
            else if (this.TargetResource != null)
            {
                return string.Format("Move(Resource,{0})", TargetResource.ID);
            }
            else
            {
                return string.Format("Move(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// An attack on one object, valid for as long as that object exists.
    /// </summary>
    class UnitOrderAttack : UnitOrder
    {
        public Object Target { get; private set; }
        private Vector2DF TargetPosition;

        public UnitOrderAttack(Object target)
        {
            this.Target = target;
            // A null target throws here, because its position is read.
            this.TargetPosition = new Vector2DF(target.Position.X, target.Position.Y);
        }

        public override bool IsValid()
        {
            // Unlike a move order, validity does not depend on how many units hold the order.
            return Target.Exists();
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        /// <summary>
        /// The live target position is preferred over the one captured at construction.
        /// </summary>
        public override Vector3DF GetMakerPosition()
        {
            if (this.Target != null)
            {
                return this.Target.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        /// <summary>
        /// A target that is not a unit, building or resource prints its captured position instead
        /// of an ID.
        /// </summary>
        public override string ToString()
        {
            if (this.Target is Unit)
            {
                return string.Format("Attack(Unit,{0})", (Target as Unit).ID);
            }
            else if (this.Target is Building)
            {
                return string.Format("Attack(Building,{0})", (Target as Building).ID);
            }
            else if (this.Target is Resource)
            {
                return string.Format("Attack(Resource,{0})", (Target as Resource).ID);
            }
            else
            {
                return string.Format("Attack(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// A build order on a building. It stays valid while the building exists and is incomplete, so
    /// it ends once construction finishes.
    /// </summary>
    class UnitOrderBuild : UnitOrder
    {
        public Building Target { get; private set; }
        private Vector2DF TargetPosition;

        public UnitOrderBuild(Building target)
        {
            this.Target = target;
            this.TargetPosition = new Vector2DF(target.Position.X, target.Position.Y);
        }

        /// <summary>
        /// Does nothing per unit.
        /// </summary>
        public override void Update(Unit unit)
        {
        }

        public override bool IsValid()
        {
            return Target.Exists() && !Target.IsComplete;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override Vector3DF GetMakerPosition()
        {
            if (this.Target != null)
            {
                return this.Target.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        public override string ToString()
        {
            if (this.Target != null)
            {
                return string.Format("Build(Building,{0})", Target.ID);
            }
            else
            {
                return string.Format("Build(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// A station order on a work object, valid while that object exists.
    /// </summary>
    class UnitOrderStation : UnitOrder
    {
        public WorkObject Target { get; private set; }
        private Vector2DF TargetPosition;

        public UnitOrderStation(WorkObject target)
        {
            this.Target = target;
            this.TargetPosition = new Vector2DF(target.Position.X, target.Position.Y);
        }

        public override bool IsValid()
        {
            return Target.Exists();
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override Vector3DF GetMakerPosition()
        {
            if (this.Target != null)
            {
                return this.Target.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        /// <summary>
        /// Resources are not checked here, so any target other than a unit or building prints its
        /// captured position.
        /// </summary>
        public override string ToString()
        {
            if (this.Target is Unit)
            {
                return string.Format("Station(Unit,{0})", (Target as Unit).ID);
            }
            else if (this.Target is Building)
            {
                return string.Format("Station(Building,{0})", (Target as Building).ID);
            }
            else
            {
                return string.Format("Station(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// A gather order on a resource or on a position.
    /// </summary>
    class UnitOrderGetResource : UnitOrder
    {
        public Resource Target { get; private set; }
        private Vector2DF TargetPosition;
        public int Type;

        public UnitOrderGetResource(Resource target)
        {
            this.Target = target;
            this.TargetPosition = new Vector2DF(target.Position.X, target.Position.Y);
            // Type copies the resource's RType; when the order is built from a position, Type
            // stays at its default of 0.
            this.Type = target.Parameter.RType;

        }
        /// <summary>
        /// Target stays null here, so IsValid depends on the units holding this order.
        /// </summary>
        public UnitOrderGetResource(Vector2DF pos)
        {
            this.TargetPosition = pos;
        }

        public override void Update(Unit unit)
        {
        }

        public override bool IsValid()
        {
            // With a resource, validity follows whether the resource exists; with only a position,
            // the order lasts while any unit holds it.
            return this.Target != null ? Target.Exists() : (units.Count > 0);
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override Vector3DF GetMakerPosition()
        {
            if (this.Target != null)
            {
                return this.Target.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        public override string ToString()
        {
            if (this.Target != null)
            {
                return string.Format("GetResource(Resource,{0})", Target.ID);
            }
            else
            {
                return string.Format("GetResource(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// A patrol order over a list of targets. It is always valid, so CheckOrders never removes it,
    /// and its marker is the origin.
    /// </summary>
    class UnitOrderPatrol : UnitOrder
    {
        public System.Collections.Generic.List<Target> Targets = new System.Collections.Generic.List<Target>();

        public UnitOrderPatrol()
        {

        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return true;
        }

        public override Vector3DF GetMakerPosition()
        {
            return new Vector3DF(0f, 0f, 0f);
        }

        /// <summary>
        /// For example, targets unit 7 and position (1,2) print Patrol((Unit,7),(1,2)); a comma
        /// goes between targets and the closing parenthesis goes after the last one.
        /// </summary>
        public override string ToString()
        {
            string str = "Patrol(";

            for (int i = 0; i < this.Targets.Count(); i++)
            {
                Target target = this.Targets[i];
                if (target.Obj is Unit)
                {
                    str += string.Format("(Unit,{0})", (target.Obj as Unit).ID);
                }
                else if (target.Obj is Building)
                {
                    str += string.Format("(Building,{0})", (target.Obj as Building).ID);
                }
                else if (target.Obj is Resource)
                {
                    str += string.Format("(Resource,{0})", (target.Obj as Resource).ID);
                }
                else
                {
                    str += string.Format("({0},{1})", target.Position.X, target.Position.Y);
                }

                if (i == this.Targets.Count - 1)
                {
                    str += ")";
                }
                else
                {
                    str += ",";
                }
            }

            return str;
        }

        /// <summary>
        /// One patrol point, either a fixed position or an object; each constructor sets only one
        /// of the two.
        /// </summary>
        public class Target
        {
            public Vector2DF Position;
            public Object Obj;

            public Target(Vector2DF position)
            {
                this.Position = position;
            }

            public Target(Object o)
            {
                this.Obj = o;
            }
        }
    }

    /// <summary>
    /// Stop, hold position and the spell orders without a target are always valid, so CheckOrders
    /// never removes them, and they keep the base marker at the origin.
    /// </summary>
    class UnitOrderStop : UnitOrder
    {
        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            return "Stop";
        }
    }

    class UnitOrderHoldPosition : UnitOrder
    {
        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            return "HoldPosition";
        }
    }

    class UnitSpellInstant : UnitOrder
    {
        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            return "UnitSpellInstant";
        }
    }

    class UnitSpellDirection : UnitOrder
    {

        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            return "UnitSpellDirection";
        }
    }

    /// <summary>
    /// A targeted spell that stores a position or a typed target in the same way as a move order.
    /// It is valid while any unit holds it, and its ToString uses the Move(...) form.
    /// </summary>
    class UnitSpellTarget : UnitOrder
    {
        public Vector2DF TargetPosition { get; private set; }
        public Unit TargetUnit { get; private set; }
        public Building TargetBuilding { get; private set; }
        public Resource TargetResource { get; private set; }

        public Vector2DF Offset { get; set; }

        public UnitSpellTarget(Vector2DF pos)
        {
            this.TargetPosition = pos;
        }

        public UnitSpellTarget(Unit target)
        {
            this.TargetUnit = target;
            this.TargetPosition = new Vector2DF(this.TargetUnit.Position.X, this.TargetUnit.Position.Y);
        }

        public UnitSpellTarget(Building target)
        {
            this.TargetBuilding = target;
            this.TargetPosition = new Vector2DF(this.TargetBuilding.Position.X, this.TargetBuilding.Position.Y);
        }

        public UnitSpellTarget(Resource target)
        {
            this.TargetResource = target;
            this.TargetPosition = new Vector2DF(this.TargetResource.Position.X, this.TargetResource.Position.Y);
        }



        public override bool IsValid()
        {
            return (units.Count > 0);
        }

        public override bool IsValidFor(Unit unit)
        {
            return (units.Count > 0);
        }

        public override Vector3DF GetMakerPosition()
        {
            if (this.TargetUnit != null)
            {
                return this.TargetUnit.Position;
            }
            else if (this.TargetBuilding != null)
            {
                return this.TargetBuilding.Position;
            }
            else if (this.TargetResource != null)
            {
                return this.TargetResource.Position;
            }
            else
            {
                return new Vector3DF(this.TargetPosition.X, this.TargetPosition.Y, 0f);
            }
        }

        public override string ToString()
        {
            if (this.TargetUnit != null)
            {
                return string.Format("Move(Unit,{0})", TargetUnit.ID);
            }
            else if (this.TargetBuilding != null)
            {
                return string.Format("Move(Building,{0})", TargetBuilding.ID);
            }
            else if (this.TargetResource != null)
            {
                return string.Format("Move(Resource,{0})", TargetResource.ID);
            }
            else
            {
                return string.Format("Move(Position,({0},{1}))", this.TargetPosition.X, this.TargetPosition.Y);
            }
        }
    }

    /// <summary>
    /// Privilege-mode orders carry a function that returns a sequence of objects, plus a callback.
    /// This type sets neither; its subclasses assign both in their constructors.
    /// </summary>
    class UnitOrderPrivilegeMode : UnitOrder
    {
        public System.Func<System.Collections.Generic.IEnumerable<object>> Func { get; protected set; }
        public System.Action Finished { get; protected set; }
    }

    /// <summary>
    /// Has no target and is always valid.
    /// </summary>
    class UnitOrderPrivilegeModeNoTarget : UnitOrderPrivilegeMode
    {
        public UnitOrderPrivilegeModeNoTarget(System.Func<System.Collections.Generic.IEnumerable<object>> func, System.Action finished)
        {
            this.Func = func;
            this.Finished = finished;
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            return "Priv(NoTarget)";
        }
    }

    /// <summary>
    /// Targets a 2D position with a minimum and a maximum radius, and is always valid.
    /// </summary>
    class UnitOrderPrivilegeModeTargetPosition : UnitOrderPrivilegeMode
    {
        public float MinRadius { get; private set; }
        public float MaxRadius { get; private set; }
        public Vector2DF Target { get; private set; }

        public UnitOrderPrivilegeModeTargetPosition(System.Func<System.Collections.Generic.IEnumerable<object>> func, System.Action finished, Vector2DF target, float minRadius, float maxRadius)
        {
            this.Func = func;
            this.Finished = finished;
            this.MinRadius = minRadius;
            this.MaxRadius = maxRadius;
            this.Target = target;
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            // For example, target (5,6) with radii 1 and 3 prints Priv(Pos(5,6),1,3).
            return string.Format("Priv(Pos({0},{1}),{2},{3})", this.Target.X, this.Target.Y, this.MinRadius, this.MaxRadius);
        }
    }

    /// <summary>
    /// Targets an object with a radius range, and is always valid, even after the object no longer
    /// exists.
    /// </summary>
    class UnitOrderPrivilegeModeTargetObject : UnitOrderPrivilegeMode
    {
        public float MinRadius { get; private set; }
        public float MaxRadius { get; private set; }
        public Object Target { get; private set; }

        public UnitOrderPrivilegeModeTargetObject(System.Func<System.Collections.Generic.IEnumerable<object>> func, System.Action finished, Object target, float minRadius, float maxRadius)
        {
            this.Func = func;
            this.Finished = finished;
            this.MinRadius = minRadius;
            this.MaxRadius = maxRadius;
            this.Target = target;
        }

        public override bool IsValid()
        {
            return true;
        }

        public override bool IsValidFor(Unit unit)
        {
            return this.IsValid();
        }

        public override string ToString()
        {
            // Checks for a unit, then a building, then a resource; anything else prints fixed text
            // with no ID or radii.
            if (Target is Unit)
            {
                return string.Format("Priv(Unit({0}),{1},{2})", (Target as Unit).ID, this.MinRadius, this.MaxRadius);
            }
            else if (Target is Building)
            {
                return string.Format("Priv(Building({0}),{1},{2})", (Target as Building).ID, this.MinRadius, this.MaxRadius);
            }
            else if (Target is Resource)
            {
                return string.Format("Priv(Resource({0}),{1},{2})", (Target as Resource).ID, this.MinRadius, this.MaxRadius);
            }
            else
            {
                return string.Format("Prive(UnknownTarget)");
            }
        }
    }
}
