/*
 * Represents one row of a rebinding menu for a single Rewired action, or one half of an axis, and
 * shows the inputs currently mapped to it. Refresh rebuilds actionMaps from the player's keyboard
 * and mouse maps, the active joystick's maps, or a fallback joystick map instance. It then writes
 * either an unmapped or not-applicable key, or the glyph text of the maps, into its SettingUI.
 * ReplaceOldMaps applies a newly captured binding. The owning RebindMenu supplies the player
 * details and controller.
 */
using System.Collections.Generic;
using Rewired;
using Rewired.Data.Mapping;
using Rewired.Utils;
using Rewired.Platforms;
using Rewired.ComponentControls;
using Rewired.ComponentControls.Data;
using Rewired.Data.Mapping.Extension;
using Rewired.UI;
using Rewired.UI.ControlMapper;

using UnityEngine;

[System.Serializable]
public class RebindableMenuOption : SettingsButton
{
	public RemapButton remapButton;
	public SettingUI settingUI;

	/// <summary>
	/// These keys are set after SetValueDontLocalise(false), whereas glyph text in Refresh is set
	/// after SetValueDontLocalise(true).
	/// </summary>
	public static string PROMPT_STRING = "REBIND_PROMPT";
	public static string UNMAPPED_STRING = "REBIND_UNMAPPED";
	public static string NOTAPPLICABLE_STRING = "REBIND_NOTAPPLICABLE";

	public int action;
	public AxisRange axisRange;
	public Pole axisPole;

	public List<ActionElementMap> actionMaps;

	RebindMenu rebindMenu;

	bool isKeyboard;

	public RebindableMenuOption(RebindMenu rebindMenu, int action, string label, bool isKeyboard = false, AxisRange axisRange = AxisRange.Full)
	{
		this.rebindMenu = rebindMenu;
		this.axisRange = axisRange;
		this.action = action;
		this.isKeyboard = isKeyboard;
		labelString = label;
	}

	public List<ActionElementMap> GetActionMaps()
	{
		return actionMaps;
	}

	/// <summary>
	/// If any stored map shares the new map's element, every stored map for this option is deleted
	/// from its controller map, not only the matching one. The new map is then appended, and if
	/// that makes three, the oldest at index 0 is deleted, so at most two bindings remain. E.g.
	/// [A,B] plus C on another element gives [A,B,C], then [B,C].
	/// </summary>
	public void ReplaceOldMaps(ActionElementMap map)
	{
		bool removeOldMaps = false;

		if(actionMaps.Count > 0)
		{
			for(int m = 0; m < actionMaps.Count; m++)
			{
				removeOldMaps |= CheckSharedElement(actionMaps[m], map);
			}
		}

		if(removeOldMaps)
		{
			for(int m = actionMaps.Count - 1; m >= 0; m--)
			{
				actionMaps[m].controllerMap.DeleteElementMap(actionMaps[m].id);
				actionMaps.RemoveAt(m);
			}
		}

		

		actionMaps.Add(map);
		if(actionMaps.Count > 2)
		{
			actionMaps[0].controllerMap.DeleteElementMap(actionMaps[0].id);
			actionMaps.RemoveAt(0);
		}

		// Refresh re-reads actionMaps from the player's maps, so the displayed text reflects the
		// maps actually stored.
		Refresh();
	}

	/// <summary>
	/// Replaces the list on each call. Keyboard options read both keyboard and mouse maps, and with
	/// a half axis range keep only maps whose axisContribution is the matching pole. Joystick
	/// options read the active joystick, or the fallback map instance when none is present.
	/// </summary>
	public void RefreshActionMaps()
	{
		PlayerControlDetails details = rebindMenu.playerControlDetails;
		Player.ControllerHelper.MapHelper mapHelper = details.player.controllers.maps;
		actionMaps = new List<ActionElementMap>();

		if(isKeyboard)
		{
			List<ActionElementMap> kbaems = new List<ActionElementMap>();
			kbaems.AddRange(mapHelper.ElementMapsWithAction(ControllerType.Keyboard, action, false));
			kbaems.AddRange(mapHelper.ElementMapsWithAction(ControllerType.Mouse, action, false));

			foreach(ActionElementMap aem in kbaems)
			{
				if(axisRange != AxisRange.Full)
				{
					if((aem.axisContribution == Pole.Positive && axisRange == AxisRange.Positive) ||
						(aem.axisContribution == Pole.Negative && axisRange == AxisRange.Negative)) {
						actionMaps.Add(aem);
					}
				}
				else
				{
					actionMaps.Add(aem);
				}
			}
		}
		else
		{
			if(details.hasJoystick)
			{
				foreach(ActionElementMap aem in mapHelper.ElementMapsWithAction(details.activeJoystick, action, false))
				{
					actionMaps.Add(aem);
				}
			}
			else
			{
				List<ActionElementMap> jaems = new List<ActionElementMap>();
				// This map instance for the fallback joystick GUID is built from the default
				// category and layout, not taken from the player's controllers.
				ControllerMap map = ReInput.mapping.GetJoystickMapInstance(ControllerManager.GetFallbackJoystickGUID(), RewiredConsts.Category.Default, RewiredConsts.Layout.Joystick.Default);
				jaems.AddRange(map.ElementMapsWithAction(action));
				foreach(ActionElementMap aem in jaems)
				{
					actionMaps.Add(aem);
				}
			}
		}
		

		if (actionMaps.Count > 2)
		{
			Debug.LogWarning("More than two action maps assigned for action " + action);
		}

	}

	public override void Initialize(GameObject rebindPrefab, Transform parent)
	{
		base.Initialize(rebindPrefab, parent);

		// The cast throws if the instantiated prefab's buttonUI is not a SettingUI.
		settingUI = (SettingUI)buttonUI;

		remapButton = buttonUI.GetComponent<RemapButton>();
		if (remapButton)
		{
			remapButton.rebindMenuOption = this;
		}

		Refresh();
	}

	/// <summary>
	/// Maps share an element only when their elementIdentifierId is equal. Two buttons, or two
	/// non-split axes, then count as shared. If either is a split axis, they share only when
	/// axisRange matches, so the positive and negative halves of one stick axis can hold separate
	/// bindings.
	/// </summary>
	bool CheckSharedElement(ActionElementMap aem1, ActionElementMap aem2)
	{
		if (aem1.elementIdentifierId != aem2.elementIdentifierId)
			return false;

		if (aem1.elementType == ControllerElementType.Button && aem2.elementType == ControllerElementType.Button)
		{
			return true;
		}

		if (aem1.axisType != AxisType.Split && aem2.axisType != AxisType.Split)
		{
			return true;
		}
		else if (aem1.axisRange != aem2.axisRange)
		{
			return false;
		}

		return true;

	}

	public bool HasMaps()
	{
		if (actionMaps == null) return false;
		if (actionMaps.Count == 0) return false;
		
		return true;
	}
	

	/// <summary>
	/// Shows the prompt while input is awaited; the next Refresh replaces it with the real
	/// bindings.
	/// </summary>
	public void StartToRebind()
	{
		settingUI.SetValueDontLocalise(false);
		settingUI.SetValue(PROMPT_STRING);
	}

	/// <summary>
	/// An unmapped ZoomIn row on a controller accepted by
	/// RebindDataManager.IsSingleJoyconController shows the not-applicable text instead of
	/// unmapped.
	/// </summary>
	public bool IsDisabledForController()
	{
		if(RebindDataManager.IsSingleJoyconController(rebindMenu.controller) && action == RewiredConsts.Action.ZoomIn)
		{
			return true;
		}
		return false;
	}

	public override void Refresh()
	{
		RefreshActionMaps();
		string maps = "";
		if(!HasMaps())
		{
			settingUI.SetValueDontLocalise(false);

			if(IsDisabledForController())
			{
				settingUI.SetValue(NOTAPPLICABLE_STRING);
			}
			else
			{
				settingUI.SetValue(UNMAPPED_STRING);
			}
			return;
		}
		

		// Keyboard glyphs are joined with ", ", e.g. two maps give "X, Y"; joystick glyphs are
		// concatenated with no separator.
		for (int m = 0; m < actionMaps.Count; m++)
		{
			if (isKeyboard)
			{
				maps += ControllerText.GetGlyphForMap(actionMaps[m], false, true);
				if (actionMaps.Count > (m + 1) )
					maps += ", ";
			}
			else
			{
				maps += ControllerText.GetGlyphForMap(actionMaps[m], false, true);
			}
		}

		settingUI.SetValueDontLocalise(true);
		settingUI.SetValue(maps);
	}

}
