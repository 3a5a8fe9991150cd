/*
 * Holds one player's selection and camera state: selected objects, a focused subset sharing one
 * object parameter, nine saved groups, and the objects and accessories currently on screen.
 * Selection methods add, toggle or replace entries in SelectedObjects. They add an object to
 * FocusedObjects only when its parameter matches the previously focused one.
 * SortSelectedObjectsAndAssignFocusedObjects reorders the selection and rebuilds the focus, and
 * ChangeFocusedObjects cycles it. Selecting a Resource through IncObject clears everything else,
 * and IncAndDecObject and IncObjects clear such a selection before adding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using thrts3.Command;

namespace thrts3.Model.UI
{
	class PlayerUI
	{
		/// <summary>
		/// プレイヤーの陣営ID
		/// </summary>
		public int Index;

		/// <summary>
		/// カメラの注視点
		/// </summary>
		public ace.Vector3DF CameraFocus = new ace.Vector3DF(0, 0, 0);

		/// <summary>
		/// カメラの距離
		/// </summary>
		public float CameraDistance = 600;

		/// <summary>
		/// カメラの中心Y軸からの回転度
		/// </summary>
		public float CameraRotation = 45;

		public List<Object> SelectedObjects
		{
			get;
			private set;
		}

		public List<Object> PreselectedObjects
		{
			get;
			private set;
		}

		public List<Object> FocusedObjects
		{
			get;
			private set;
		}

		public List<Object> OnScreenObjects
		{
			get;
			private set;
		}

		public List<MapAccessory> OnScreenAccessories
		{
			get;
			private set;
		}

		public List<Object>[] Groups
		{
			get;
			private set;
		}

		public PlayerUI()
		{
			PreselectedObjects = new List<Object>();
			SelectedObjects = new List<Object>();
			FocusedObjects = new List<Object>();
			OnScreenObjects = new List<Object>();
			OnScreenAccessories = new List<MapAccessory>();
			// Nine saved groups, indexed 0 to 8; methods taking a group index expect it in that
			// range.
			Groups = new List<Object>[9];
			for (int i = 0; i < Groups.Count(); i++)
			{
				Groups[i] = new List<Object>();
			}
		}

		/// <summary>
		/// Resources are kept out of groups. The query is lazy and reads SelectedObjects when
		/// enumerated.
		/// </summary>
		IEnumerable<Object> GetSelectedEnableObjectsInGroup()
		{
			return SelectedObjects.Where(a => !(a is Resource));
		}

		public void SetNewGroup(int index)
		{
			var objs = GetSelectedEnableObjectsInGroup();
			Groups[index].Clear();
			Groups[index].AddRange(objs);
		}

		/// <summary>
		/// Appends selected non-resource objects not already in the group and keeps existing
		/// members.
		/// </summary>
		public void IncGroup(int index)
		{
			var objs = GetSelectedEnableObjectsInGroup();
			foreach (var o in objs)
			{
				if (!Groups[index].Contains(o))
				{
					Groups[index].Add(o);
				}
			}
		}

		public void DecGroup(int index)
		{
			foreach (var o in SelectedObjects)
			{
				Groups[index].Remove(o);
			}
		}

		/// <summary>
		/// Focus is cleared first so the sort picks the first parameter group of the restored
		/// selection as focus.
		/// </summary>
		public void SelectGroup(int index)
		{
			SelectedObjects.Clear();
			FocusedObjects.Clear();

			SelectedObjects.AddRange(Groups[index]);
			SortSelectedObjectsAndAssignFocusedObjects();
		}

		/// <summary>
		/// Centres the camera on the group's average X and Z on the ground plane; for example,
		/// objects at X 0 and 100 give 50. An empty group returns early, which avoids dividing by
		/// zero.
		/// </summary>
		public void MoveToGroup(int index)
		{
			if (Groups[index].Count() == 0) return;

			var sumX = 0.0f;
			var sumY = 0.0f;
			foreach (var o in Groups[index])
			{
				var pos = o.Position;
				sumX += pos.X;
				sumY += pos.Z;
			}

			sumX /= Groups[index].Count();
			sumY /= Groups[index].Count();

			CameraFocus = new ace.Vector3DF(sumX, 0, sumY);
		}

		/// <summary>
		/// Toggles one object. preItem is read before the change, so an added object joins the
		/// focus only if its parameter equals that of the focus's first member. A null object still
		/// clears a resource selection.
		/// </summary>
		public void IncAndDecObject(Object o)
		{
			if (SelectedObjects.Count > 0 && SelectedObjects[0] is Resource)
			{
				SelectedObjects.Clear();
				FocusedObjects.Clear();
			}

			if (o == null) return;

			var preItem = FocusedObjects.FirstOrDefault();

			if (SelectedObjects.Contains(o))
			{
				SelectedObjects.Remove(o);
				FocusedObjects.Remove(o);
			}
			else
			{
				SelectedObjects.Add(o);
				if (preItem != null && preItem.GetObjectParameter() == o.GetObjectParameter())
				{
					FocusedObjects.Add(o);
				}
			}
		}

		/// <summary>
		/// Same toggle for many objects, with focus compared against the focus as it was on entry;
		/// resources are not filtered here.
		/// </summary>
		public void IncAndDecObjects(IEnumerable<Object> objects)
		{
			var preItem = FocusedObjects.FirstOrDefault();

			foreach (var o in objects)
			{
				if (SelectedObjects.Contains(o))
				{
					SelectedObjects.Remove(o);
					FocusedObjects.Remove(o);
				}
				else
				{
					SelectedObjects.Add(o);
					if (preItem != null && preItem.GetObjectParameter() == o.GetObjectParameter())
					{
						FocusedObjects.Add(o);
					}
				}
			}
		}

		public void IncObject(Object o, bool append)
		{
			// Read before the optional clear, so a replacement object with the previous focus's
			// parameter is still focused.
			var preItem = FocusedObjects.FirstOrDefault();

			if (!append)
			{
				SelectedObjects.Clear();
				FocusedObjects.Clear();
			}

			if (o == null) return;

			// A resource replaces the whole selection and is not added to the focus.
			if (o is Resource)
			{
				SelectedObjects.Clear();
				FocusedObjects.Clear();
				SelectedObjects.Add(o);
				return;
			}

			if (!SelectedObjects.Contains(o))
			{
				SelectedObjects.Add(o);
				if (preItem != null && preItem.GetObjectParameter() == o.GetObjectParameter())
				{
					FocusedObjects.Add(o);
				}
			}
		}

		/// <summary>
		/// Returns true if any object was newly added. With append false the selection is cleared
		/// first, so reselecting the same objects still reports a change.
		/// </summary>
		public bool IncObjects(IEnumerable<Object> objects, bool append)
		{
			var changed = false;

			if (SelectedObjects.Count > 0 && SelectedObjects[0] is Resource)
			{
				SelectedObjects.Clear();
				FocusedObjects.Clear();
			}

			var os = objects.Where(a => !(a is Resource));

			var preItem = FocusedObjects.FirstOrDefault();

			if (!append)
			{
				SelectedObjects.Clear();
				FocusedObjects.Clear();
			}

			foreach (var o in os)
			{
				if (!SelectedObjects.Contains(o))
				{
					SelectedObjects.Add(o);
					changed = true;

					if (preItem != null && preItem.GetObjectParameter() == o.GetObjectParameter())
					{
						FocusedObjects.Add(o);
					}
				}
			}

			return changed;
		}

		/// <summary>
		/// Orders units before buildings, each grouped by Parameter, with groups sorted by
		/// SelectPriority and members by ID. Objects of other types are dropped when two or more
		/// are selected. A single object is kept and becomes the focus.
		/// </summary>
		public void SortSelectedObjectsAndAssignFocusedObjects()
		{
			if (SelectedObjects.Count == 0)
			{
				FocusedObjects.Clear();
				return;
			}
			if (SelectedObjects.Count == 1)
			{
				FocusedObjects.Clear();
				FocusedObjects.Add(SelectedObjects[0]);
				return;
			}

			var units = SelectedObjects.OfType<Unit>().OrderBy(a => a.ID);
			var buildings = SelectedObjects.OfType<Building>().OrderBy(a => a.ID);

			var unitGroup = units.GroupBy(a => a.Parameter);
			var buildingGroup = buildings.GroupBy(a => a.Parameter);

			unitGroup = unitGroup.OrderBy(a => a.First().Parameter.SelectPriority);
			buildingGroup = buildingGroup.OrderBy(a => a.First().Parameter.SelectPriority);

			var units2 = unitGroup.SelectMany(a => a).ToArray();
			var buildings2 = buildingGroup.SelectMany(a => a).ToArray();

			// unitGroup and buildingGroup are lazy and are enumerated again below against the
			// rebuilt list, which holds the same units and buildings, so the groups come out
			// unchanged.
			SelectedObjects.Clear();
			SelectedObjects.AddRange(units2);
			SelectedObjects.AddRange(buildings2);

			if (FocusedObjects.Count == 0)
			{
				if (unitGroup.Count() > 0)
				{
					FocusedObjects.AddRange(unitGroup.First());
				}
				else if (buildingGroup.Count() > 0)
				{
					FocusedObjects.AddRange(buildingGroup.First());
				}
			}
			else
			{
				// Keeps focus on the group containing the first previously focused object, falling
				// back to the first unit group, then the first building group.
				var fo = FocusedObjects.First();
				var ugrp = unitGroup.FirstOrDefault(grp => grp.Any(o => o == fo));
				var bgrp = buildingGroup.FirstOrDefault(grp => grp.Any(o => o == fo));

				if (ugrp != null)
				{
					FocusedObjects.Clear();
					FocusedObjects.AddRange(ugrp);
				}
				else if (bgrp != null)
				{
					FocusedObjects.Clear();
					FocusedObjects.AddRange(bgrp);
				}
				else if (unitGroup.Count() > 0)
				{
					FocusedObjects.Clear();
					FocusedObjects.AddRange(unitGroup.First());
				}
				else if (buildingGroup.Count() > 0)
				{
					FocusedObjects.Clear();
					FocusedObjects.AddRange(buildingGroup.First());
				}
			}
		}

		/// <summary>
		/// Moves focus to the next parameter group in selection order, wrapping around; with three
		/// groups and focus in the last, index 3 mod 3 picks the first. Expects FocusedObjects to
		/// be non-empty when two or more objects are selected.
		/// </summary>
		public void ChangeFocusedObjects()
		{
			if (SelectedObjects.Count() == 0) return;
			if (SelectedObjects.Count() == 1) return;

			var head = FocusedObjects.First();
			var grouped = SelectedObjects.GroupBy(a => a.GetObjectParameter()).ToArray();

			if (grouped.Count() == 0) return;

			var beforeIndex = -1;
			for (int i = 0; i < grouped.Count(); i++)
			{
				if (grouped[i].First().GetObjectParameter() == head.GetObjectParameter())
				{
					beforeIndex = i;
					break;
				}
			}
			if (beforeIndex == -1) return;

			beforeIndex++;
			beforeIndex %= grouped.Count();

			FocusedObjects.Clear();
			FocusedObjects.AddRange(grouped[beforeIndex]);
		}

		/// <summary>
		/// 画面内にあるオブジェクトをすべて登録します。ソート処理はしません。
		/// </summary>
		public void IncAllOnScreenObjects(IEnumerable<Object> objects)
		{
			// Replaces the list on each call and skips duplicates in the input.
			OnScreenObjects.Clear();
			foreach (var o in objects)
			{
				if (!OnScreenObjects.Contains(o))
				{
					OnScreenObjects.Add(o);
				}
			}
		}

		/// <summary>
		/// Same replacement with duplicate skipping, for map accessories.
		/// </summary>
		public void IncAllOnScreenAccessories(IEnumerable<MapAccessory> objects)
		{
			OnScreenAccessories.Clear();
			foreach (var o in objects)
			{
				if (!OnScreenAccessories.Contains(o))
				{
					OnScreenAccessories.Add(o);
				}
			}
		}
	}
}
