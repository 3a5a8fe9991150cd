/*
 * Camera move whose target is the snapshot currently held in the EventManager. C# evaluates the
 * base constructor arguments before the base constructor runs, so the old snapshot is read before
 * the base overwrites it with the faction's current camera.
 */
namespace thrts3.Story
{
    public class CameraRestoreEvent : CameraMoveEvent
    {
        /// <summary>
        /// カメラをイベントマネージャーの位置に戻します。
        /// </summary>
        /// <param name="eventManager">イベントマネージャー</param>
        /// <param name="faction">陣営</param>
        /// <param name="time">移動にかかる時間</param>
        public CameraRestoreEvent(EventManager eventManager, Faction faction,  int time)
            : base(eventManager, faction, eventManager.CameraFocus, eventManager.CameraDistance, eventManager.CameraRotation, time)
        {
        }
   }

}
