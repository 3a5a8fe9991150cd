/*
 * Field view of a unit that supports several animation states. Each frame it interpolates position
 * and yaw between a from/to snapshot using the field layer's SubFrame. SetFrameValues supplies new
 * snapshots and HP, Fix collapses the snapshot onto its target, and SetMotionState cross-fades to
 * the animation of a newly requested state.
 */
using System.Linq;
using ace;
using thrts3.Renderer;

namespace thrts3.View
{
	class UniqueUnit : thrts3.Renderer.UniqueUnit, IUnit
	{
		/// <summary>
		/// Last requested state. Its default is Idle (the first member), so an initial request for
		/// Idle plays no cross-fade.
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

		public UniqueUnit(FieldLayer fieldLayer)
			: base(fieldLayer)
		{
			this.Field = fieldLayer;
		}

		/// <summary>
		/// With isInitialized the unit snaps to the from values at once instead of waiting for the
		/// next OnUpdate.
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
		/// HP is clamped to the maximum: hp 120 with max 100 stores 100. The one-argument overload
		/// below does not clamp.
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
		/// After this call, OnUpdate interpolates between equal values, so the unit holds at its
		/// target until new frame values arrive.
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
			// Only a change of state starts a cross-fade; repeating the current state does
			// nothing.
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
				else if (motionState == MotionState.Destroyed)
				{
					this.Destroyed();
				}
				else if (motionState == MotionState.Build)
				{
					this.Build();
				}
				else if (motionState == MotionState.GetResource0)
				{
					this.GetResource0();
				}
				else if (motionState == MotionState.GetResource1)
				{
					this.GetResource1();
				}
				else if (motionState == MotionState.GetResource2)
				{
					this.GetResource2();
				}
			}

			this.motionState = motionState;
		}

		protected override void OnUpdate()
		{
			Vector3DF v;
			// Interpolates position and yaw by the field's SubFrame between the stored snapshots.
			MathUtils.Lerp(out v, ref this.positionFrom, ref this.positionTo, this.Field.SubFrame);
			this.Position = v;

			float a;
			MathUtils.Lerp(out a, ref this.angleFrom, ref this.angleTo, this.Field.SubFrame);
			this.Rotation = new Vector3DF(0.0f, a, 0.0f);
		}

		public void Idle()
		{
			// Each state cross-fades on animation layer 0 over 0.2.
			this.CrossFadeAnimation(0, "IDLE", 0.2f);
		}

		public void Move()
		{
			this.CrossFadeAnimation(0, "MOVE", 0.2f);
		}

		public void Destroyed()
		{
			this.CrossFadeAnimation(0, "DESTROYED", 0.2f);
		}

		public void Build()
		{
			this.CrossFadeAnimation(0, "BUILD", 0.2f);
		}

		public void GetResource0()
		{
			this.CrossFadeAnimation(0, "GET_RESOURCE0", 0.2f);
		}

		public void GetResource1()
		{
			this.CrossFadeAnimation(0, "GET_RESOURCE1", 0.2f);
		}

		public void GetResource2()
		{
			this.CrossFadeAnimation(0, "GET_RESOURCE2", 0.2f);
		}

		/// <summary>
		/// Explicit IObject implementation that forwards to the renderer base Position.
		/// </summary>
		ace.Vector3DF IObject.Position
		{
			get { return this.Position; }
			set { this.Position = value; }
		}
	}
}
