/*
 * Builds a list of hotkey entries from XML. Load walks each child of the given node and reads its
 * Summary, Description, Target and Key sub-elements, and it appends an entry only when Target and
 * Key are present and Key parses as a Keys value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ace;

namespace thrts3
{
	class KeyConfig
	{
		/// <summary>
		/// ホットキー情報
		/// </summary>
		public class Hotkey
		{
			/// <summary>
			/// アイコンやホットキー一覧で表示するテキスト
			/// </summary>
			public string Summary = string.Empty;
			/// <summary>
			/// フレーム前景に表示するキー一覧用のテキスト
			/// </summary>
			public string Description = string.Empty;
			/// <summary>
			/// パラメータを使用するキーは使われるパラメータ名を指定し、それ以外はBattleUIで定義された名称を使用する
			/// </summary>
			public string Target = string.Empty;
			/// <summary>
			/// 入力するキー
			/// </summary>
			public Keys Key = (Keys)122;
		}

		/// <summary>
		/// Load appends without clearing, so loading twice keeps the earlier entries and can hold
		/// the same Target more than once.
		/// </summary>
		public List<Hotkey> Hotkeys = new List<Hotkey>();

		/// <summary>
		/// Xmlを読み込む
		/// </summary>
		/// <param name="node">親となるXmlのノード</param>
		public void Load(XmlNode node)
		{
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				var summaryNode = node.ChildNodes[i]["Summary"];
				var descriptionNode = node.ChildNodes[i]["Description"];
				var targetNode = node.ChildNodes[i]["Target"];
				var keyNode = node.ChildNodes[i]["Key"];

				var summary = summaryNode != null ? summaryNode.InnerXml : string.Empty;
				var description = descriptionNode != null ? descriptionNode.InnerXml : string.Empty;
				var target = targetNode != null ? targetNode.InnerXml : string.Empty;
				var key = keyNode != null ? keyNode.InnerXml : string.Empty;

				Keys k;
				// Enum.TryParse is case-sensitive here, so the Key text must match a Keys member
				// name, or its number, exactly.
				if (!string.IsNullOrEmpty(target) && !string.IsNullOrEmpty(key) && Enum.TryParse<Keys>(key, out k))
				{
					var hotkey = new Hotkey();
					hotkey.Summary = summary;
					hotkey.Description = description;
					hotkey.Target = target;
					hotkey.Key = k;
					Hotkeys.Add(hotkey);
				}
			}
		}
	}
}
