/*
 * Represents a placed effect whose changes are reported to the world rather than acted on here:
 * moving it lists it in World.ChangedEffects, and Stop or StopRoot flag it and list it in the
 * matching world collection. SyncInfo starts with From and To both at the creation position.
 * Update and Terminate are empty virtual hooks that EffectManager calls.
 */
using ace;

namespace thrts3
{
    public class Effect
    {
        /// <summary>
        /// Only a differing value lists the effect, so setting the same position again adds
        /// nothing.
        /// </summary>
        public Vector3DF Position { set { if (position != value) World.ChangedEffects.Add(this); position = value; } get { return position; } }
        public bool IsStopped { get; private set; }
        public bool IsRootStopped { get; private set; }
        public int ID { get; private set; }
        public World World { get; private set; }
        public EffectParameter Parameter { get; private set; }
        protected Vector3DF position;

        internal Effect(World world, Vector3DF position, int id, EffectParameter parameter)
        {
            World = world;
            this.position = position;
            ID = id;
            Parameter = parameter;
            IsStopped = false;
            IsRootStopped = false;

            SyncInfo = new SyncInformation();
            SyncInfo.From = position;
            SyncInfo.To = position;
        }

        public void Stop()
        {
            IsStopped = true;
            World.StoppedEffects.Add(this);
        }

        public void StopRoot()
        {
            IsRootStopped = true;
            World.StoppedRootEffects.Add(this);
        }

        internal virtual void Terminate()
        {
        }

        internal virtual void Update()
        {
        }

        internal SyncInformation SyncInfo { get; private set; }

        internal class SyncInformation
        {
            public ace.Vector3DF From;
            public ace.Vector3DF To;
        }
    }
}
