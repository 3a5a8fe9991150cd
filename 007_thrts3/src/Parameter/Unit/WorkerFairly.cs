/*
 * Defines the worker unit type by filling the inherited UnitParameter fields in its constructor
 * with fixed stats, model and motion names.
 */
using thrts3;

namespace thrts3.Parameter.Unit
{
    public class WorkerFairly : UnitParameter
    {
        public WorkerFairly()
        {
            // モーション情報
            MoveMotionNames = new[] { "0001_motion_n_walk", "0002_motion_n_walk" };
            // Attack and work reuse the same two walk motion names as movement.
            AttackMotionNames = new[] { "0001_motion_n_walk", "0002_motion_n_walk"};
            WorkMotionNames = new[] { "0001_motion_n_walk", "0002_motion_n_walk" };

            // 各パラメータ
            Name = "作業妖精";
            Description = "農民\n資源の収集、建築等を行う。\n";
            ModelPath = "thrts3/Model/UNIT/WORKER_FAIRLY";
            IsMassModel = false;

            ClickedSize = new Vector3DF(16, 16, 16);
            Radius = 8;
            HpBarHeight = 26;
            HP = 50;
            Speed = 4;
            Sight = 128;

            // Marks the unit as a farmer, in line with the gathering and building role in its
            // description.
            IsFarmer = true;
        }
    }
}
