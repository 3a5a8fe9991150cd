/*
 * Holds one player's state: resources, supply, team masks, counters, camera and win or lose state.
 * The constructor wires in the player's UI, which may be null; camera getters then return defaults
 * and setters do nothing. Load must run after World is set, since it builds the TechnologyManager
 * from World and fixes the PlayerID and team masks used by views and team checks. View methods
 * turn a field position into an RTS view owned by this player's bit, and ReloadParameters pushes
 * edited parameters back onto this faction's existing units and buildings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3
{
    public class Faction
    {
        int Score;
        public int PlayerID { get; private set; }
        public bool IsNeutral { get; set; }
        public FactionParameter Parameter { get; internal set; }
        public World World { get; internal set; }
        /// <summary>
        /// プレイヤーによって操作されているかどうからを表す値を取得、または設定します。
        /// </summary>
        public bool IsHuman { get; set; }
        public FactionState State { get; internal set; }

        public int ActualMaxSupply { get; set; }
        /// <summary>
        /// Supply is ActualMaxSupply clamped below at zero and above at Parameter.MaxSupply, or at
        /// 200 without a parameter; for example ActualMaxSupply 250 with MaxSupply 200 gives 200,
        /// and -5 gives 0.
        /// </summary>
        public int Supply
        {
            get
            {
                if (Parameter != null)
                {
                    return Math.Min(Parameter.MaxSupply, Math.Max(ActualMaxSupply, 0));
                }
                else
                {
                    return Math.Min(200, Math.Max(ActualMaxSupply, 0));
                }
            }
        }
        public int Population { get; set; }

        public string PlayerName = "";
        public string Name = "";

        /// <summary>
        /// Four slots, indexed by Resource.Kind; IncResource ignores indexes outside them.
        /// </summary>
        public int[] Resources = new int[4];
        /// <summary>
        /// Goes negative when Population exceeds the clamped Supply.
        /// </summary>
        public int FreeSupply { get { return Supply - Population; } }
        internal int Age = 1;
        /// <summary>
        /// 勢力レベルの研究の進み具合
        /// </summary>
        public int FactionLevelProgress;
        public int UnitCount { get; set; }
        public Dictionary<string, int> UnitCountByKinds { get; private set; }
        public int BuildingCount { get; set; }
        int TeamID;
        public int BuildingPlannedCount { get; set; }
        public Dictionary<string, int> BuildingCountByKinds { get; private set; }
        public Dictionary<string, UnitParameter> UnitParameters = new Dictionary<string, UnitParameter>();
        public Dictionary<string, BuildingParameter> BuildingParameters = new Dictionary<string, BuildingParameter>();
        public Dictionary<string, BulletParameter> BulletParameters = new Dictionary<string, BulletParameter>();
        /// <summary>
        /// Setting Team alone changes only TeamID; TeamFriend and TeamOthers are recomputed only by
        /// Load.
        /// </summary>
        public int Team { get { return TeamID; } set { TeamID = value; } }
        /// <summary>
        /// Bit masks over the eight team bits of Define; see Load.
        /// </summary>
        public uint TeamFriend, TeamOthers;
        public bool AbleToSeeAllObjects { get; set; }

        internal thrts3.Model.UI.PlayerUI UI { get; private set; }

        /// <summary>
            /// 作業速度の倍率
            /// </summary>
        public int WorkSpeed = 1;

        /// <summary>
        /// クールダウン速度の倍率
        /// </summary>
        public int CoolDownSpeed = 1;

        public int pointx;
        public int pointy;

        public Graph[] Graphs;

        public struct Graph
        {
            public int[] Economy;
            public int[] Military;
            public int[] Score;
        }

        public int WinLose;

        /// <summary>
        /// 負けない(Loseの判定をしない)陣営かどうか
        /// </summary>
        public bool NeverLose;

        /// <summary>
        /// プレイヤーがユニットに命令を出せるかどうか、カメラを操作できるかどうか
        /// </summary>
        public bool IsControllable = true;

        public bool IsCameraControlable = true;

        /// <summary>
        /// カメラの注視点、距離、回転(UIのカメラ)
        /// </summary>
        public Vector3DF CameraFocus
        {
            // Without a UI, reads return a zero vector and writes go through SetCameraFocus, which
            // ignores them.
            get { return UI == null ? new Vector3DF() : UI.CameraFocus; }
            set { SetCameraFocus(value); }
        }

        public float CameraDistance
        {
            get { return UI == null ? 0 : UI.CameraDistance; }
            set { if (UI != null) UI.CameraDistance = value; }
        }

        public float CameraRotation
        {
            get { return UI == null ? 0 : UI.CameraRotation; }
            set { if (UI != null) UI.CameraRotation = value; }
        }

        public float CameraDistanceMin { get { return Utils.CameraUtils.CameraDistanceMin; } }

        /// <summary>
        /// カメラが目標へ毎回近づく割合(1で即座)と、その目標
        /// </summary>
        public float CameraTracingSpeed = 1.0f;

        public Vector3DF TargetCameraFocus;

        public float TargetCameraDistance;

        public float TargetCameraRotation;

        /// <summary>
        /// 選択肢付きの研究で選んだ番号
        /// </summary>
        public List<int> SelectedNum = new List<int>();

        /// <summary>
        /// 資源ごとの累計の獲得量
        /// </summary>
        public int[] TotalAcquisitionResource = new int[4];

        /// <summary>
        /// 表示を求められたカットインの画像へのパス
        /// </summary>
        public string CutinPath { get; internal set; }

        public SpellManager SpellManager { get; private set; }

        public TechnologyManager TechnologyManager { get; private set; }

        internal Faction(thrts3.Model.UI.PlayerUI playerUI)
        {
            BuildingCountByKinds = new Dictionary<string, int>();
            UnitCountByKinds = new Dictionary<string, int>();
            IsNeutral = false;
            State = FactionState.Normal;
            UI = playerUI;
            SpellManager = new SpellManager();
        }

        /// <summary>
        /// Example: tnum 2 gives TeamFriend 0x04 and TeamOthers 0xFF ^ 0x04 = 0xFB; a tnum of 8 or
        /// more sets a bit outside TeamMaskAll, leaving TeamOthers at 0xFF. World must already be
        /// assigned because the TechnologyManager is given it here.
        /// </summary>
        public void Load(int pnum, int tnum)
        {
            PlayerID = pnum;
            TeamID = tnum;
            TeamFriend = (uint)(1 << tnum);
            TeamOthers = Define.TeamMaskAll ^ TeamFriend;
            TechnologyManager = new TechnologyManager(World, this);
        }

        public int GetAge()
        {
            return Age;
        }

        /// <summary>
        /// 勢力レベルを一つ上げます。
        /// </summary>
        /// <returns>常にtrue</returns>
        public bool LevelupAge()
        {
            Age++;
            return true;
        }

        /// <summary>
        /// プレイヤーがユニットを選択しているかどうかを取得します。
        /// </summary>
        public bool IsObjectSelected(Unit unit)
        {
            // Without a UI this is always false.
            return UI != null && UI.SelectedObjects.Contains(unit);
        }

        public void ShowCutin(string path)
        {
            CutinPath = path;
        }

        /// <summary>
        /// 指定した位置の周りを見えるようにします。
        /// </summary>
        public void AddView(Vector3DF position, float radius)
        {
            var view = GetView(position, radius);
            World.RTSWorld.Map.AddView(ref view);
        }

        /// <summary>
        /// AddViewで加えた視界を取り除きます。
        /// </summary>
        public void RemoveView(Vector3DF position, float radius)
        {
            // Changing the view to one that no player owns takes it away.
            var none = new RTS.ViewRangeParameter();
            var view = GetView(position, radius);
            World.RTSWorld.Map.ChangeView(ref none, ref view);
        }

        /// <summary>
        /// The field's X and Z become the view centre's X and Y, and Players holds only this
        /// faction's bit, 1 &lt;&lt; PlayerID, so AddView and RemoveView with the same arguments
        /// describe the same view.
        /// </summary>
        RTS.ViewRangeParameter GetView(Vector3DF position, float radius)
        {
            var view = new RTS.ViewRangeParameter();
            view.Center.X = position.X;
            view.Center.Y = position.Z;
            view.Radius = radius;
            view.Players = 1 << PlayerID;
            return view;
        }

        public void Win()
        {
            State = FactionState.Win;
        }

        /// <summary>
        /// NeverLose makes Lose a no-op, while Win always applies and can replace an earlier Lose.
        /// </summary>
        public void Lose()
        {
            if (NeverLose) return;
            State = FactionState.Lose;
        }

        /// <summary>
        /// フォーカスしているカメラを操作します。
        /// </summary>
        /// <param name="position"></param>
        public void SetCameraFocus(Vector3DF position)
        {
            if (UI == null) return;
            UI.CameraFocus = position;
        }

        /// <summary>
        /// Gives the faction's units and buildings the values of their edited parameters that
        /// they copied when made: the maximum HP, a unit's speed, defences and bullets.
        /// </summary>
        public void ReloadParameters()
        {
            // Null entries and other factions' objects are skipped; only maximum HP is reassigned,
            // current HP is left as it is, and the float HP is truncated by the int cast.
            foreach (var unit in World.UnitManager.Units)
            {
                if (unit == null || unit.faction != this) continue;
                unit.maxHP = (int)unit.Parameter.HP;
                unit.RTSObject.SetSpeed(unit.Parameter.Speed);
                unit.LoadParameters();
            }

            foreach (var building in World.BuildingManager.Buildings)
            {
                if (building == null || building.faction != this) continue;
                building.maxHP = (int)building.Parameter.HP;
                building.DEF = building.Parameter.DEF;
                building.BDEF = building.Parameter.BDEF;
                building.SDEF = building.Parameter.SDEF;
            }
        }

        /// <summary>
        /// Negative values spend the resource with no lower bound and are not counted in
        /// TotalAcquisitionResource; e.g. IncResource(0, 50) then IncResource(0, -30) leaves
        /// Resources[0] up by 20 and the total up by 50.
        /// </summary>
        public void IncResource(int index, int value)
        {
            if (index < 0 || index >= Resources.Length)
            {
                return;
            }

            Resources[index] += value;
            if (value > 0) TotalAcquisitionResource[index] += value;
        }
    }
}
