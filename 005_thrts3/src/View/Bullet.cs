/*
 * Moves an effect from a start point to an end point over a number of simulation frames. The
 * effect is loaded from the field layer's container when the bullet is created.
 */
using ace;

namespace thrts3.View
{
    class Bullet : EffectObject3D
    {
        Vector3DF positionFrom;
        Vector3DF positionTo;

        int during;
        int currentTime;

        ace.Effect effect;

        public FieldLayer Field { get; private set; }

        public Bullet(FieldLayer fieldLayer, string path)
        {
            Field = fieldLayer;

            effect = Field.EffectContainer.Load(path);

            this.SetEffect(effect);
        }

        public void SetParameters(Vector3DF posFrom, Vector3DF posTo, int during, int currentTime)
        {
            this.positionFrom = posFrom;
            this.positionTo = posTo;
            this.during = during;
            this.currentTime = currentTime;
        }

        protected override void OnUpdate()
        {
            CalcPosition();
        }

        internal void Fix()
        {
            CalcPosition();
        }

        private void CalcPosition()
        {
            Vector3DF pos;
            // Progress is (SubFrame + currentTime) / during, and during must be nonzero. With
            // during 10, currentTime 4 and SubFrame 0.5, progress is 0.45.
            MathUtils.Lerp(out pos, ref positionFrom, ref positionTo, (Field.SubFrame + currentTime) / during);
            this.Position = pos;
        }

    }
}
