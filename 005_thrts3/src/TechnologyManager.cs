/*
 * Tracks a faction's research by technology name: which technologies are in progress, which object
 * started each, and which are finished. TryGetTechnology builds a fresh Technology from a
 * registered parameter. CanExec checks that the technology is neither running nor done and that
 * age, unit, building and prerequisite requirements hold. Add starts the research, and OnComplete
 * or Cancel ends it. Because all state is keyed by name, at most one research of a given name can
 * run at a time.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace thrts3
{
    public class TechnologyManager
    {
        public World World
        {
            get;
            private set;
        }

        public Faction Faction
        {
            get;
            private set;
        }

        /// <summary>
        /// 研究の発生源
        /// </summary>
        private Dictionary<string, WorkObject> Owners = new Dictionary<string, WorkObject>();

        /// <summary>
        /// 研究中の名前
        /// </summary>
        private List<string> InProgressTechnologyNames = new List<string>();

        /// <summary>
        /// 完成した名前
        /// </summary>
        private List<string> FinishedTechnologyNames = new List<string>();


        /// <summary>
        /// テクノロジーパラメータ取得
        /// </summary>
        public Dictionary<string, TechnologyParameter> TechnologyParameters =
            new Dictionary<string, TechnologyParameter>();

        /// <summary>
        /// テクノロジ初期化
        /// </summary>
        /// <param name="world"></param>
        /// <param name="faction"></param>
        internal TechnologyManager( World world, Faction faction )
        {
            World = world;
            Faction = faction;
        }

        /// <summary>
        /// 名前からテクノロジーを取得
        /// </summary>
        /// <param name="name"></param>
        /// <param name="t"></param>
        /// <returns></returns>
        public bool TryGetTechnology( string name, out Technology t )
        {
            TechnologyParameter tp;
            if( !TechnologyParameters.TryGetValue( name, out tp ) )
            {
                t = null;
                return false;
            }

            // Each call returns a new Technology with SelectedIndex -1, so a research choice is
            // kept on that instance, not in the manager.
            t = new Technology( tp );
            return true;
        }

        /// <summary>
        /// テクノロジーを開発する。
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="tech"></param>
        public void Add( WorkObject owner, Technology tech )
        {
            // Owners.Add throws ArgumentException if the same name is already in progress;
            // checking CanExec first avoids this.
            Owners.Add( tech.Name, owner );
            InProgressTechnologyNames.Add( tech.Name );
        }

        /// <summary>
        /// テクノロジーが研究可能か
        /// </summary>
        /// <param name="tech"></param>
        /// <returns></returns>
        public bool CanExec( Technology tech )
        {
            // 同テクノロジー処理中
            if( IsProgressing( tech ) ) return false;

            // すでに完成してる
            if( IsFinished( tech ) ) return false;

            // テクノロジーの必要条件を満たしているか
            if( !MeetRequirements( tech ) ) return false;

            return true;
        }

        /// <summary>
        /// テクノロジーを開発中か
        /// </summary>
        /// <param name="tech">テクノロジー</param>
        /// <returns>開発中ならtrue</returns>
        private bool IsProgressing( Technology tech )
        {
            if( InProgressTechnologyNames.Contains( tech.Name ) ) return true;
            return false;
        }

        /// <summary>
        /// 研究は完成しているか
        /// </summary>
        /// <param name="tech"></param>
        /// <returns></returns>
        public bool IsFinished( Technology tech )
        {
            if( FinishedTechnologyNames.Contains( tech.Name ) ) return true;
            return false;
        }

        /// <summary>
        /// 必要条件を満たしてるか
        /// </summary>
        /// <param name="tech">テクノロジー</param>
        /// <returns>必要条件を満たす場合はtrue</returns>
        public bool MeetRequirements( Technology tech )
        {
            TechnologyParameter param = tech.Parameter;

            // All requirements must hold. A low age, a unit or building name unknown to the
            // faction or absent from the world, or an unfinished prerequisite each fail the check.
            // Empty requirement lists pass.
            if( Faction.Age < param.RequireAge ) return false;

            UnitParameter u;
            foreach( string req in param.RequireUnits )
            {
                if( !Faction.UnitParameters.TryGetValue( req, out u ) ) return false;
                if( !World.UnitManager.Exist( u ) ) return false;
            }

            BuildingParameter b;
            foreach( string req in param.RequireBuildings )
            {
                if( !Faction.BuildingParameters.TryGetValue( req, out b ) ) return false;
                if( !World.BuildingManager.Exist( b ) ) return false;
            }

            foreach( string req in param.RequireTechnologies )
            {
                if( !FinishedTechnologyNames.Contains( req ) ) return false;
            }

            return true;
        }

        /// <summary>
        /// テクノロジーがすべて完了した場合の処理
        /// </summary>
        /// <param name="tech"></param>
        public bool OnComplete( Technology tech )
        {
            bool result = false;


            // A non-negative SelectedIndex picks the TechAction overload that takes the selection,
            // and -1 uses the plain one. The result is returned after the bookkeeping below.
            if( tech.SelectedIndex >= 0 )
            {
                // Precondition: the technology must be in progress. The Owners lookup throws
                // KeyNotFoundException for a name that was never added or has been cancelled.
                result = tech.Parameter.TechAction( Owners[ tech.Name ].faction, tech.SelectedIndex );
            }
            else
            {
                result = tech.Parameter.TechAction( Owners[ tech.Name ].faction );
            }

            World.SoundManager.PlaySE( tech.Parameter.SEOnCreating, Owners[ tech.Name ].Position );
            // Finds the owner's button whose TargetParameter equals the full name of the
            // parameter's runtime type, then removes it. FirstOrDefault yields null when no button
            // matches.
            ButtonParameter button = Owners[ tech.Name ].GetObjectParameter().ButtonParameters.
                Where( a => a.TargetParameter == tech.Parameter.GetType().FullName ).FirstOrDefault();
            Owners[ tech.Name ].GetObjectParameter().ButtonParameters.Remove( button );
            // The name moves from in-progress to finished. From then on CanExec rejects it, and it
            // counts toward other technologies' RequireTechnologies.
            Owners.Remove( tech.Name );
            InProgressTechnologyNames.Remove( tech.Name );
            FinishedTechnologyNames.Add( tech.Name );

            if( tech.Parameter.IsUpgradingFactionLevel )
            {
                // A faction-level upgrade resets FactionLevelProgress to 0 before the parameters
                // reload.
                Faction.FactionLevelProgress = 0;
            }

            Faction.ReloadParameters();

            return result;
        }

        /// <summary>
        /// テクノロジーをキャンセルする場合の処理
        /// </summary>
        /// <param name="tech"></param>
        public void Cancel( Technology tech )
        {
            // Cancel only forgets the name and owner, and leaves the owner's buttons alone. A name
            // that is not in progress is ignored, because Remove on the Dictionary and on the List
            // then returns false.
            Owners.Remove( tech.Name );
            InProgressTechnologyNames.Remove( tech.Name );
        }

        /// <summary>
        /// テクノロジーをキャンセルする場合の処理
        /// </summary>
        /// <param name="techName"></param>
        public void Cancel( string techName )
        {
            Owners.Remove( techName );
            InProgressTechnologyNames.Remove( techName );
        }
    }
}
