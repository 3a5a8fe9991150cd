namespace thrts3
{
	/// <summary>
	/// 生成するマップの大きさ。各マップは順に192、256、512マスとして読みます。
	/// </summary>
	public enum MapSize
	{
		Standard,
		Large,
		Huge,
	}
}
