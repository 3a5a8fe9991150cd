namespace thrts3.Renderer
{
	/// <summary>
	/// タイルの種類
	/// </summary>
	public enum MapTipType
	{
		/// <summary>
		/// 通常地面1
		/// </summary>
		Plain,

		/// <summary>
		/// 木
		/// </summary>
		Tree,
	}
}
