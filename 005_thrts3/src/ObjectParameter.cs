using System.Collections.Generic;

namespace thrts3
{
	/// <summary>
	/// ゲーム上に存在するオブジェクトのパラメータを格納したクラスです。
	/// </summary>
	public class ObjectParameter
	{
		/// <summary>
		/// クリックなどで選択する際の優先度を格納したプロパティです。
		/// </summary>
		public byte SelectPriority = 0;

		/// <summary>
		/// Offsets by kind in steps of 255, so any building outranks any unit and any resource
		/// outranks any building; for example a unit at 200 gives 455 and a building at 0 gives
		/// 510.
		/// </summary>
		internal int CalcSelectPriority()
		{
			var result = (int)SelectPriority;
			if (this is UnitParameter) result += 255;
			if (this is BuildingParameter) result += 255 * 2;
			if (this is ResourceParameter) result += 255 * 3;
			return result;
		}

		/// <summary>
		/// 名称を格納したのプロパティです。
		/// </summary>
		public string Name = "";

		/// <summary>
		/// 説明を格納したのプロパティです。
		/// </summary>
		public string Description = "";

		/// <summary>
		/// アイコンへのパスを格納したプロパティです。
		/// </summary>
		public string IconPath = "";
		
		/// <summary>
		/// サムネイルを格納したのプロパティです。
		/// </summary>
		public string ThumbnailPath = "";

		/// <summary>
		/// 3Dモデルへのパスを格納したプロパティです。
		/// </summary>
		public string ModelPath = "";

		/// <summary>
		/// パラメータファイルへのパスを格納したプロパティです。
		/// </summary>
		public string ParameterFilePath = "";

		/// <summary>
		/// 破壊時のエフェクトの名称を格納したプロパティです。
		/// </summary>
		public string EffectOnDestroyed = "";

		/// <summary>
		/// 破壊時の効果音の名称を格納したプロパティです。
		/// </summary>
		public string SEOnDestroyed = "";

		/// <summary>
		/// 描画後のクリック判定用モデルの大きさを格納したプロパティです。
		/// </summary>
		public Vector3DF ClickedSize = new Vector3DF();

		/// <summary>
		/// 操作UIのボタンのパラメータを格納したプロパティです。
		/// </summary>
		public List<ButtonParameter> ButtonParameters = new List<ButtonParameter>();

		/// <summary>
		/// 強化の段階を格納したプロパティです。
		/// </summary>
		public int Upgrade;

		/// <summary>
		/// 段階ごとの強化後のパラメータ名を格納したプロパティです。
		/// </summary>
		public string[] UpgradeList = new string[0];

		/// <summary>
		/// 強化後のパラメータの値を写します。強化の段階と強化後のパラメータ名は残します。
		/// </summary>
		/// <param name="upgraded">強化後のパラメータ</param>
		public void UpgradeParamater(ObjectParameter upgraded)
		{
			foreach (var field in GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
			{
				if (field.Name == "Upgrade" || field.Name == "UpgradeList" || !field.DeclaringType.IsInstanceOfType(upgraded)) continue;
				field.SetValue(this, field.GetValue(upgraded));
			}
		}
	}
}
