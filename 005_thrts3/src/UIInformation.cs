/*
 * Snapshot of what the battle UI shows: resources, population, time limit, the status panel,
 * command and production buttons, the selection, building placement, mouse-over text, player
 * identity, aims and the help panel. ButtonInformation and StatusInformation are plain field bags
 * with CopyTo. UIInformation.CopyTo fills an existing instance and reuses its button objects and
 * lists, so the target must come from the constructor. Reset clears only hover, command, building,
 * mouse and identity state.
 */
using System;
using System.Collections.Generic;
using thrts3.Model;


namespace thrts3
{
	class ButtonInformation
	{
		public bool IsShown;
		public bool IsEnabled;
		public string ImagePath = string.Empty;
		public bool IsMouseOver;

		public Color GageColor;
		public float GageValue;

		public bool IsNumberShown;
		public int Number;

		/// <summary>
		/// Field-by-field copy into an existing instance; strings are shared by reference.
		/// </summary>
		public void CopyTo(ButtonInformation info)
		{
			info.IsShown = this.IsShown;
			info.IsEnabled = this.IsEnabled;
			info.ImagePath = this.ImagePath;
			info.IsMouseOver = this.IsMouseOver;
			info.GageColor = this.GageColor;
			info.GageValue = this.GageValue;
			info.IsNumberShown = this.IsNumberShown;
			info.Number = this.Number;
		}
	}

	class StatusInformation
	{
		public ObjectType ObjectType;
		public string Name;
		public string ImagePath;
		public string Faction;
		public string PlayerName;
		public int Team;
		public int HP;
		public int MaxHP;
		public int Capacity;
		public float Sight;
		public float Speed;
		public float DEF;
		public float BDEF;
		public float ATK;
		public float Range;
		public float MinRange;

		/// <summary>
		/// Copies all sixteen status fields into an existing instance.
		/// </summary>
		public void CopyTo(StatusInformation info)
		{
			info.ObjectType = this.ObjectType;
			info.Name = this.Name;
			info.ImagePath = this.ImagePath;
			info.Faction = this.Faction;
			info.PlayerName = this.PlayerName;
			info.Team = this.Team;
			info.HP = this.HP;
			info.MaxHP = this.MaxHP;
			info.Capacity = this.Capacity;
			info.Sight = this.Sight;
			info.Speed = this.Speed;
			info.DEF = this.DEF;
			info.BDEF = this.BDEF;
			info.ATK = this.ATK;
			info.Range = this.Range;
			info.MinRange = this.MinRange;
		}
	}

	class UIInformation
	{
		/// <summary>
		/// The kind of object under the mouse, for the mouse-over information.
		/// </summary>
		public enum SelectedObjectType
		{
			None,
			ManaContainer,
			Tree,
			Faith,
		}

		public int FactionLevel;

		/// <summary>
		/// Four resource counts; CopyTo writes them element by element into the target's own array,
		/// so that array needs at least four slots.
		/// </summary>
		public int[] Resources = new int[4];
		public int Poulation;
		public int MaxPopulation;

		public int LimitedTime;

		public StatusInformation Status = new StatusInformation();

		/// <summary>
		/// Six columns by four rows of command buttons, which matches the six-per-row layout of
		/// UIUtils.CalcButtonPosition.
		/// </summary>
		public ButtonInformation[] Buttons = new ButtonInformation[6 * 4];
		/// <summary>
		/// Ten production slots, one for each texture in CommonResource.ProductionFrames.
		/// </summary>
		public ButtonInformation[] Productions = new ButtonInformation[10];

		public List<SelectedObjectInformation> SelectedObjectInformations = new List<SelectedObjectInformation>();

		public string CommandMessage = string.Empty;
		public bool IsOnAlertButton;
		public bool IsOnRetreatButton;
		public bool IsOnCardButton;

		public List<BuildingArea> BuildingAreas = new List<BuildingArea>();
		public int BuildingAreaSize;
		public int mouseX;
		public int mouseY;

		/// <summary>
		/// Starts at -1, and Reset returns it to -1.
		/// </summary>
		public int OnMouseObjectID = -1;
		public string OnMouseObjectName = string.Empty;
		public string OnMouseTexts = string.Empty;

		public int Team = -1;
		public string PlayerName = string.Empty;

		public List<AimInformation> MainAims = new List<AimInformation>();
		public List<AimInformation> BonusAims = new List<AimInformation>();
		public HelpPanelInformation HelpPanel = new HelpPanelInformation();

		public struct BuildingArea
		{
			public bool Enabled;
			public ace.Vector3DF Position;
			public ace.Vector2DI Grid;
		}

		/// <summary>
		/// Fills both button arrays so that CopyTo finds an object in every slot on either side.
		/// </summary>
		public UIInformation()
		{
			for (int i = 0; i < this.Buttons.Length; i++)
			{
				this.Buttons[i] = new ButtonInformation();
			}
			for (int i = 0; i < this.Productions.Length; i++)
			{
				this.Productions[i] = new ButtonInformation();
			}
		}

		public void CopyTo(UIInformation info)
		{
			info.FactionLevel = this.FactionLevel;

			this.Resources.CopyTo(info.Resources, 0);
			info.Poulation = this.Poulation;
			info.MaxPopulation = this.MaxPopulation;

			info.LimitedTime = this.LimitedTime;

			this.Status.CopyTo(info.Status);

			// Copies into the target's existing button objects instead of replacing them.
			for (int i = 0; i < this.Buttons.Length; i++)
			{
				this.Buttons[i].CopyTo(info.Buttons[i]);
			}
			for (int i = 0; i < this.Productions.Length; i++)
			{
				this.Productions[i].CopyTo(info.Productions[i]);
			}
			// Target lists are cleared and refilled, so the list instances themselves stay the
			// same.
			info.SelectedObjectInformations.Clear();
			info.SelectedObjectInformations.AddRange(this.SelectedObjectInformations);

			info.IsOnAlertButton = this.IsOnAlertButton;
			info.IsOnRetreatButton = this.IsOnRetreatButton;
			info.IsOnCardButton = this.IsOnCardButton;
			info.CommandMessage = this.CommandMessage;

			info.BuildingAreas.Clear();
			// BuildingArea is a struct, so each entry is copied by value.
			info.BuildingAreas.AddRange(this.BuildingAreas);
			info.BuildingAreaSize = this.BuildingAreaSize;
			info.mouseX = this.mouseX;
			info.mouseY = this.mouseY;

			info.OnMouseObjectID = this.OnMouseObjectID;
			info.OnMouseObjectName = this.OnMouseObjectName;
			info.OnMouseTexts = this.OnMouseTexts;

			info.Team = this.Team;
			info.PlayerName = this.PlayerName;

			info.MainAims.Clear();
			// Each aim is copied through its own CopyTo into a newly created AimInformation.
			foreach (var aim in this.MainAims)
			{
				var copy = new AimInformation();
				aim.CopyTo(copy);
				info.MainAims.Add(copy);
			}
			info.BonusAims.Clear();
			foreach (var aim in this.BonusAims)
			{
				var copy = new AimInformation();
				aim.CopyTo(copy);
				info.BonusAims.Add(copy);
			}
			this.HelpPanel.CopyTo(info.HelpPanel);
		}

		/// <summary>
		/// Leaves FactionLevel, Resources, population, LimitedTime, Status, Buttons, Productions,
		/// the selected objects, the aims and the help panel untouched.
		/// </summary>
		public void Reset()
		{
			this.IsOnAlertButton = false;
			this.IsOnRetreatButton = false;
			this.IsOnCardButton = false;
			this.CommandMessage = string.Empty;

			this.BuildingAreas.Clear();
			this.BuildingAreaSize = 0;
			this.mouseX = 0;
			this.mouseY = 0;

			OnMouseObjectID = -1;
			OnMouseObjectName = string.Empty;
			OnMouseTexts = string.Empty;

			Team = -1;
			PlayerName = string.Empty;
		}
	}
}
