/*
 * Holds the field layer, the UI layer, the BGM and the shared UI information. ApplyFieldCommand
 * copies the UI information first, so both layers and the BGM see this command's values.
 */
using System;
using System.Collections.Generic;
using thrts3.Command;

namespace thrts3.View
{
	/// <summary>
	/// ワールド(描画のレイヤー分け)
	/// </summary>
	class World
	{
		public Map Map { get; set; }
		public FieldLayer FieldLayer;
		public UILayer UILayer;
		public thrts3.Scene.Game Game { get; private set; }
		public BGM BGM = new BGM();
		public UIInformation UI = new UIInformation();

		public World(thrts3.Scene.Game game)
		{
			this.Game = game;
			// Both layers receive this world so they can reach the shared UI information.
			this.FieldLayer = new FieldLayer(this);
			this.UILayer = new UILayer(this);
		}

		public void ApplyFieldCommand(FieldToViewCommand fc)
		{
			fc.UI.CopyTo(this.UI);
			this.FieldLayer.ApplyCommands(fc);
			this.UILayer.ApplyCommands(fc);
			this.BGM.ApplyCommands(fc);
		}
	}
}
