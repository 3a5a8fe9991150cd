using System;

namespace thrts3.Story
{
    /// <summary>
    /// The constructor snapshots the faction's camera into the EventManager for CameraRestoreEvent
    /// to use. Execute then steers the faction's camera to the target focus, distance and rotation
    /// over time frames, with player camera control locked.
    /// </summary>
    public class CameraMoveEvent : Event
    {
        Faction faction;
        Vector3DF focus;
        float distance;
        float rotation;

        int time ;
        int count;

        float tracingSpeed = 1.0f;

        /// <summary>
        /// カメラを指定した座標へ移動させます。
        /// </summary>
        /// <param name="eventManager">イベントマネージャー、カメラの初期値として使います</param>
        /// <param name="faction">陣営</param>
        /// <param name="focus">座標</param>
        /// <param name="distance">距離</param>
        /// <param name="rotation">回転</param>
        /// <param name="time">移動にかかる時間</param>
        public CameraMoveEvent(EventManager eventManager, Faction faction, Vector3DF focus, float distance, float rotation, int time)
        {
            this.faction = faction;
            this.focus = focus;
            this.distance = distance;
            this.rotation = rotation;
            // time is the number of frames between setting the targets and snapping to the exact
            // values.
            this.time = time;

            // The snapshot is taken when the event is constructed, not when it runs. Constructing
            // another CameraMoveEvent with the same manager overwrites it.
            eventManager.CameraDistance = faction.CameraDistance;
            eventManager.CameraFocus = faction.CameraFocus;
            eventManager.CameraRotation = faction.CameraRotation;

            // The faction's tracing speed is saved here so it can be put back on the final frame.
            tracingSpeed = faction.CameraTracingSpeed;
        }

        public override bool Execute()
        {
            // Timeline for time = 60: call 1 (count 0) sets the targets, calls 2 to 60 wait, call
            // 61 (count 60) snaps and unlocks, and call 62 first returns true. That holds the
            // group for time + 1 calls in total.
            if (count > time)
                return true;
            
            // This branch is checked before count == 0, so time = 0 jumps straight to the final
            // values and never sets targets or the tracing-speed formula below.
            if(time - count == 0)
            {
                faction.CameraDistance = distance;
                faction.CameraFocus = focus;
                faction.CameraRotation = rotation;

                faction.CameraTracingSpeed = tracingSpeed;
                faction.IsCameraControlable = true;
            }
            else  if(count == 0)
            {
                faction.TargetCameraDistance = distance;
                faction.TargetCameraFocus = focus;
                faction.TargetCameraRotation = rotation;

                // s = 1 - 0.001^(1 / (3 * time)) satisfies (1 - s)^(3 * time) = 0.001. For time =
                // 60 this gives s ≈ 0.0377. The branch is reached only for time > 0, so there is
                // no division by zero.
                faction.CameraTracingSpeed = (float)(1.0 - Math.Pow(0.001, 1.0 / (time * 3)));
                faction.IsCameraControlable = false;
            }

            count ++;
            return false;
        }

        public override bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Only the frame count is reset. The manager's camera snapshot and the faction's camera
        /// state are left as they are.
        /// </summary>
        public override void Reset()
        {
            count = 0; 
        }
    }

}
