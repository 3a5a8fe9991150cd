/*
 * Match outcome: whether it has been judged, whether it was a draw, the own team and the winning
 * team; CopyTo copies all four fields into another instance.
 */
namespace thrts3
{
	class JudgedInformation
	{
		public bool HasJudged;

		public bool IsDrawn;

		public int SelfTeam;
		public int WinnerTeam;

		public void CopyTo(JudgedInformation info)
		{
			info.HasJudged = this.HasJudged;
			info.IsDrawn = this.IsDrawn;
			info.SelfTeam = this.SelfTeam;
			info.WinnerTeam = this.WinnerTeam;
		}
	}
}
