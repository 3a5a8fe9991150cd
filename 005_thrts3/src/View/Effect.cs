using ace;

namespace thrts3.View
{
    /// <summary>
    /// Effect placed by the field model. It moves between the positions of two field ticks by the
    /// field's sub-frame value, like the units.
    /// </summary>
    class Effect : thrts3.Renderer.Effect
    {
        Vector3DF positionFrom;
        Vector3DF positionTo;

        public FieldLayer Field { get; private set; }

        public Effect(FieldLayer fieldLayer, string path)
            : base(fieldLayer)
        {
            Field = fieldLayer;
            Load(path);
        }

        /// <summary>
        /// The effect is placed at the start position at once, so it is not played at the origin.
        /// </summary>
        public void SetParameters(Vector3DF from, Vector3DF to)
        {
            positionFrom = from;
            positionTo = to;
            this.Position = positionFrom;
        }

        /// <summary>
        /// Makes the target position the new start point.
        /// </summary>
        public void Fix()
        {
            positionFrom = positionTo;
        }

        protected override void OnUpdate()
        {
            Vector3DF pos;
            MathUtils.Lerp(out pos, ref positionFrom, ref positionTo, Field.SubFrame);
            this.Position = pos;
        }
    }
}
