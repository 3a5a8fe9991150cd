/*
 * Field view of a basic unit. Each frame it interpolates position and yaw between a from/to
 * snapshot using the field layer's SubFrame. Only Idle and Move produce animations; other motion
 * states are recorded but trigger no cross-fade.
 */
using System.Linq;
using ace;
using thrts3.Renderer;

namespace thrts3.View
{
	class Unit : thrts3.Renderer.Unit, IUnit
	{
		/// <summary>
		/// Defaults to Idle, so an initial Idle request plays nothing.
		/// </summary>
		MotionState motionState;

		/// <summary>
		/// HP
		/// </summary>
		public float Hp {get; set;}

		/// <summary>
		/// 最大HP
		/// </summary>
		public float MaxHp {get; set;}

		/// <summary>
		/// チーム番号
		/// </summary>
		public int Team { get; set; }

		/// <summary>
		/// フィールドレイヤー
		/// </summary>
		public FieldLayer Field { get; private set; }

		/// <summary>
		/// HPバーの高さ
		/// </summary>
		public float HpBarHeight { get; set; }

		ace.Vector3DF positionFrom;
		ace.Vector3DF positionTo;
		float angleFrom;
		float angleTo;

		public bool IsSelected { get; set; }

		public Unit(FieldLayer fieldLayer)
			: base(fieldLayer)
		{
			this.Field = fieldLayer;
		}

		/// <summary>
		/// With isInitialized the unit snaps to the from values immediately.
		/// </summary>
		public void SetFrameValues(ref Vector3DF from, ref Vector3DF to, float angleFrom, float angleTo, bool isInitialized)
		{
			this.positionFrom = from;
			this.positionTo = to;
			this.angleFrom = angleFrom;
			this.angleTo = angleTo;

			if (isInitialized)
			{
				this.Position = this.positionFrom;
				this.Rotation = new Vector3DF(0.0f, angleFrom, 0.0f);
			}
		}

		/// <summary>
		/// Clamps HP to the new maximum; the single-value overload does not.
		/// </summary>
		public void SetFrameValues(float hp, float max_hp)
		{
			this.Hp = hp;
			this.MaxHp = max_hp;

			if (hp > this.MaxHp)
			{
				this.Hp = this.MaxHp;
			}
		}

		public void SetFrameValues(float hp)
		{
			this.Hp = hp;
		}

		/// <summary>
		/// Collapses the snapshot so interpolation holds at the target.
		/// </summary>
		public void Fix()
		{
			this.positionFrom = this.positionTo;
			this.angleFrom = this.angleTo;
		}

		public Vector3DF GetPosition()
		{
			return this.Position;
		}

		public void SetMotionState(MotionState motionState)
		{
			// Only Idle and Move are handled here; any other state is stored without animating.
			if (this.motionState != motionState)
			{
				if (motionState == MotionState.Idle)
				{
					this.Idle();
				}
				else if (motionState == MotionState.Move)
				{
					this.Move();
				}
			}

			this.motionState = motionState;
		}

		protected override void OnUpdate()
		{
			Vector3DF v;
			// Interpolates by the field's SubFrame between the stored snapshots.
			MathUtils.Lerp(out v, ref this.positionFrom, ref this.positionTo, this.Field.SubFrame);
			this.Position = v;

			float a;
			MathUtils.Lerp(out a, ref this.angleFrom, ref this.angleTo, this.Field.SubFrame);
			this.Rotation = new Vector3DF(0.0f, a, 0.0f);
		}

		public void Idle()
		{
			// Cross-fades over 0.2; unlike UniqueUnit, no layer index is passed.
			this.CrossFadeAnimation("IDLE", 0.2f);
		}

		public void Move()
		{
			this.CrossFadeAnimation("MOVE", 0.2f);
		}

		ace.Vector3DF IObject.Position
		{
			get { return this.Position; }
			set { this.Position = value; }
		}
	}
}
