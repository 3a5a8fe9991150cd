namespace thrts3.Story
{
    public class RemoveViewEvent : ViewEvent
    {
        /// <summary>
        /// 陣営の視界を削減します。
        /// </summary>
        /// <param name="faction">陣営</param>
        /// <param name="position">視界の座標</param>
        /// <param name="radius">視界の半径</param>
        public RemoveViewEvent(Faction faction, Vector3DF position, float radius)
            : base(faction, position, radius)
        {
            // Binding the faction method here means the view is removed when Execute runs.
            action = faction.RemoveView;
        }
    }

}
