/// <summary>
/// The names 005's Unit.cs compares GetState() with. Idle is Free and Moving is Move;
/// RTS.Object.GetState reports Detour as Move, so a detouring object counts as moving.
/// </summary>
public static class RTSObjectStateNames {
	extension(RTS.ObjectState) {
		public static RTS.ObjectState Idle => RTS.ObjectState.Free;
		public static RTS.ObjectState Moving => RTS.ObjectState.Move;
	}
}
