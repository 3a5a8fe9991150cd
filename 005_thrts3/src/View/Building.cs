/*
 * Renders a building whose position, rotation and health come from simulation frames. Position and
 * rotation are blended between the previous and next frame by the field layer's SubFrame fraction.
 * The caller sets start and end values with SetFrameValues and OnUpdate blends them each tick. Fix
 * copies the end values into the start, so the next frame continues from where this one ended.
 */
using System.Linq;

using ace;

namespace thrts3.View
{
    class Building : thrts3.Renderer.Building
    {
        

        Vector3DF positionFrom;
        Vector3DF positionTo;
        float angleFrom;
        float angleTo;

        public float Hp { get; set; }
        public float maxHp { get; set; }
        public int Team { get; set; }

        public FieldLayer Field { get; private set; }

        public bool IsSelected { get; set; }

        protected Vector3DF Offset;

        public Building(FieldLayer fieldLayer)
            : base(fieldLayer)
        {
            Field = fieldLayer;

            // Raises the drawn model one unit above the simulated position.
            Offset = new Vector3DF(0, 1, 0);
        }

        public void SetFrameValues(ref Vector3DF from, ref Vector3DF to, float angleFrom, float angleTo, bool isInitialized)
        {
            this.positionFrom = from;
            this.positionTo = to;
            this.angleFrom = angleFrom;
            this.angleTo = angleTo;

            // On initialization the building jumps straight to the start pose instead of waiting
            // for the next update.
            if (isInitialized)
            {
                this.Position = positionFrom + Offset;
                this.Rotation = new Vector3DF(0, angleFrom, 0);
            }
        }

        public void SetFrameValues(float hp, float max_hp)
        {
            Hp = hp;
            maxHp = max_hp;
            // Clamps health to the maximum; the single-argument overload below does not clamp.
            if (Hp > maxHp) Hp = maxHp;
        }

        public void SetFrameValues(float hp)
        {
            Hp = hp;
        }

        public void Fix()
        {
            positionFrom = positionTo;
            angleFrom = angleTo;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnUpdate()
        {
            Vector3DF pos;
            MathUtils.Lerp(out pos, ref positionFrom, ref positionTo, Field.SubFrame);
            this.Position = pos + Offset;

            float angle;
            MathUtils.Lerp(out angle, ref angleFrom, ref angleTo, Field.SubFrame);
            this.Rotation = new Vector3DF(0, angle, 0);
        }
    }



}
