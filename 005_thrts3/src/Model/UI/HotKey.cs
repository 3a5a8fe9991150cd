/*
 * Turns pushed keys into battle UI calls by looking up key bindings by name. UpdateSync handles
 * the Alert and Retreat keys and the first matching command button of the focused objects.
 * UpdateAsync handles the numbered group keys, where Ctrl and Shift choose which group call runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using asd;

namespace thrts3.Model.UI
{
	class HotKey
	{
		private UI ui;
		private Dictionary<string, Keys> hotKeys = new Dictionary<string, Keys>();

		public HotKey(UI ui)
		{
			this.ui = ui;
		}

		public void SetHotKeys(Dictionary<string, Keys> hotKeys)
		{
			this.hotKeys.Clear();
			foreach (var kv in hotKeys)
			{
				this.hotKeys.Add(kv.Key, kv.Value);
			}
		}

		public void UpdateSync(Input.AsyncInput.InputData input, PlayerUI playerUI, Command.FieldToViewCommand command)
		{
			Keys key;
			if (hotKeys.TryGetValue("Alert", out key) && input.KeyStates[(int)key] == KeyState.Push)
			{
				ui.Button_ClickAlert(playerUI, command);
			}
			if (hotKeys.TryGetValue("Retreat", out key) && input.KeyStates[(int)key] == KeyState.Push)
			{
				ui.Button_ClickRetreat(playerUI, command);
			}
			
			// Stops at the first button, scanning focused objects in order, that is shown, enabled
			// and whose bound key was pushed, so at most one button is clicked per call even when
			// several share a key.
			ButtonParameter hotButton = null;
			foreach (var obj in playerUI.FocusedObjects)
			{
				var objPara = obj.GetObjectParameter();
				foreach (var button in objPara.ButtonParameters)
				{
					if (!string.IsNullOrEmpty(button.HotKey) && button.IsShown(obj) && button.IsEnabled(obj) && 
						hotKeys.TryGetValue(button.HotKey, out key) && input.KeyStates[(int)key] == KeyState.Push)
					{
						hotButton = button;
						break;
					}
				}
				if (hotButton != null)
				{
					break;
				}
			}
			if (hotButton != null)
			{
				ui.Button_ClickButton(playerUI, command, hotButton);
			}
			
		}
		
		public void UpdateAsync(Input.AsyncInput.InputData input, PlayerUI playerUI)
		{
			for (int i = 0; i < playerUI.Groups.Count(); i++)
			{
				Keys key;
				// Names run Group1, Group2 and so on, up to the group count; a name without a
				// binding is skipped.
				if (hotKeys.TryGetValue("Group" + (i + 1).ToString(), out key))
				{
					if (input.KeyStates[(int)key] == KeyState.Push)
					{
						// Ctrl+Shift calls Group_DecGroup, Ctrl alone calls Group_SetNewGroup,
						// Shift alone calls Group_IncGroup and no modifier calls
						// Group_SelectGroup; the combined case is tested first so it isn't taken
						// as Ctrl alone.
						if (IsGroupPressed(input) && IsIncAndDecObjectsKeyPressed(input))
						{
							ui.Group_DecGroup(playerUI, i);
						}
						else if (IsGroupPressed(input))
						{
							ui.Group_SetNewGroup(playerUI, i);
						}
						else if (IsIncAndDecObjectsKeyPressed(input))
						{
							ui.Group_IncGroup(playerUI, i);
						}
						else
						{
							ui.Group_SelectGroup(playerUI, i);
						}
					}
					// This is checked apart from the push, so a double click can run one of the
					// calls above in the same frame.
					if (input.KeyDoubleClicked[(int)key])
					{
						ui.Group_MoveToGroup(playerUI, i);
					}
				}
			}
		}

		private bool IsIncAndDecObjectsKeyPressed(Input.AsyncInput.InputData input)
		{
			return IsShiftPressed(input);
		}

		private bool IsGroupPressed(Input.AsyncInput.InputData input)
		{
			return IsCtrlPressed(input);
		}

		/// <summary>
		/// A modifier counts as pressed on either the left or the right key, whether it was just
		/// pushed or is held.
		/// </summary>
		private bool IsCtrlPressed(Input.AsyncInput.InputData input)
		{
			return input.KeyStates[(int)Keys.LeftControl] == KeyState.Hold || input.KeyStates[(int)Keys.LeftControl] == KeyState.Push ||
				input.KeyStates[(int)Keys.RightControl] == KeyState.Hold || input.KeyStates[(int)Keys.RightControl] == KeyState.Push;
		}

		private bool IsShiftPressed(Input.AsyncInput.InputData input)
		{
			return input.KeyStates[(int)Keys.LeftShift] == KeyState.Hold || input.KeyStates[(int)Keys.LeftShift] == KeyState.Push ||
				input.KeyStates[(int)Keys.RightShift] == KeyState.Hold || input.KeyStates[(int)Keys.RightShift] == KeyState.Push;
		}
	}
}
