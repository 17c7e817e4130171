/*
 * Saves and loads per-controller input rebindings as XML files through the Rewired input library.
 * Saving pulls one controller's map save data for a player and keeps only maps in selected
 * categories. It writes each map to its own file under SaveManager's persistent path after adding
 * a header comment, stripping keyboard element IDs, indenting the XML and annotating action IDs
 * with localized names. Loading walks the controllers assigned to players and applies any existing
 * file to the player's maps. When no file exists yet, it writes the current map to disk. File
 * names are built from the controller name, category, player suffix and, for keyboards, layout.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;

public class RebindDataManager
{
	private const string REBIND_FILE_PREFIX = "ControlBinding";
	private const string REBIND_FILE_SUFFIX = ".xml";

	private const string JOYCON_CONTROLLER_NAME = "Joycon";
	private const string SINGLE_JOYCON_CONTROLLER_NAME = "SingleJoycon";

	private const string POST_HEADER_TAG = "<sourceMapId>";
	private const string ACTION_ID_START_TAG = "<actionId>";

	private const string ELEMENT_ID_START_TAG = "<elementIdentifierId>";
	private const string ELEMENT_ID_END_TAG = "</elementIdentifierId>";

	public static string ps4Gamepad1Name = "Gamepad_1";

	/// <summary>
	/// Indexed by player id: player 0 adds no suffix and player 1 adds "_P2".
	/// </summary>
	static string[] PLAYER_FILE_STRINGS = new string[]{ "", "_P2" };
	
	public static void Save(Controller controller, Player player)
	{
		List<ControllerMapSaveData> controllerSaveData = new List<ControllerMapSaveData>();
		// One entry per kept map, so a single controller can produce several files.
		controllerSaveData.AddRange(GetControllerRebindSaveData(player.id, controller.type, controller.id));
		
		Debug.Log("REBINDDATAMANAGER: saving (controller) " + controller + " playerid: " + player.id + " saveDataCount: " + controllerSaveData.Count);
		for (int i = 0; i < controllerSaveData.Count; i++)
		{
			string fileName = GenerateFileName(controllerSaveData[i], player);
			Debug.Log("REBINDDATAMANAGER: filename" + fileName);
			string fullPath = System.IO.Path.Combine(SaveManager.PersistentDataPath, fileName);
			
			if (SaveManager.DoesFileExist(fullPath))
			{
				Debug.Log("Overwriting previous rebind file");
			}
			
			// Save rebind file
			SaveManager.SaveFile(fullPath, GetProcessedRebindSaveXml(controllerSaveData[i]));
		}
	}

	public static void Save(ControllerType controllerType, Player player)
	{
		Debug.Log("REBINDDATAMANAGER: saving (type) " + controllerType + " playerid: " + player.id);
		
		List<ControllerMapSaveData> controllerSaveData = new List<ControllerMapSaveData>();
		// Only keyboard and mouse are looked up here; any other type yields an empty list and
		// reaches the warning below.
		if (controllerType == ControllerType.Keyboard)
		{
			controllerSaveData.AddRange(GetControllerRebindSaveData(player.id, controllerType, ReInput.controllers.Keyboard.id));
		}
		else if (controllerType == ControllerType.Mouse)
		{
			controllerSaveData.AddRange(GetControllerRebindSaveData(player.id, controllerType, ReInput.controllers.Mouse.id));
		}
		
		if (controllerSaveData.Count == 0)
		{
			Debug.LogWarning("Attempting to save rebind data of a type with no controller of that type active");
			return;
		}
		
		for (int i = 0; i < controllerSaveData.Count; i++)
		{
			string fileName = GenerateFileName(controllerSaveData[i], player);
			string fullPath = System.IO.Path.Combine(SaveManager.PersistentDataPath, fileName);
			
			if (SaveManager.DoesFileExist(fullPath))
			{
				Debug.Log("Overwriting previous rebind file");
			}
			
			// Save rebind file
			SaveManager.SaveFile(fullPath, GetProcessedRebindSaveXml(controllerSaveData[i]));
		}
	}

	private static List<ControllerMapSaveData> GetControllerRebindSaveData(int playerId, ControllerType controllerType, int controllerId)
	{
		List<ControllerMapSaveData> returnValue = new List<ControllerMapSaveData>();
		
		Player player = ReInput.players.GetPlayer(playerId);
		if (player == null) return returnValue;
		
		// Joysticks must be assigned to the player; keyboard and mouse skip this check.
		if (controllerType == ControllerType.Joystick &&
			!player.controllers.ContainsController(controllerType, controllerId))
		{
			return returnValue;
		}
		
		ControllerMapSaveData[] allSaveData = player.controllers.maps.GetMapSaveData(controllerType, controllerId, false);
		if (allSaveData == null) return returnValue;
		
		for (int i = 0; i < allSaveData.Length; i++) 
		{
			// Ignore built-in maps
			switch (allSaveData[i].map.categoryId) 
			{
			case RewiredConsts.Category.Default:
			case RewiredConsts.Category.ui:
				break;
			case RewiredConsts.Category.uiRStick:
			case RewiredConsts.Category.moveStickL:
			case RewiredConsts.Category.moveStickR:
				break;
			default: 
				continue;
			}


			returnValue.Add(allSaveData[i]);
		}
		
		return returnValue;
	}

	private static string GetProcessedRebindSaveXml(ControllerMapSaveData data)
	{
		// The header is inserted into the raw map XML, element IDs are stripped for keyboards, the
		// result is reformatted, and action-ID comments are added last on the indented text.
		string xml = data.map.ToXmlString();
		xml = AddHeader(xml, data.controllerType == ControllerType.Keyboard);
		if (data.controllerType == ControllerType.Keyboard) xml = RemoveElementIdTags(xml);
		xml = PrettifyXml(xml);
		xml = AddHelperTagsToActionIds(xml);
		return xml;
	}

	private static string RemoveElementIdTags(string xml)
	{
		// Each match is cut out whole; e.g. "<elementIdentifierId>12</elementIdentifierId>" at
		// position p has its closing tag at p+23, giving length 23+22=45, the full element. The
		// loop's pos++ then resumes the search just after the cut point. A start tag at position 0
		// or with no closing tag stops the loop and leaves the rest unchanged.
		for (int pos = 0; pos >= 0; pos++)  // start in pos 0
		{
			pos = xml.IndexOf(ELEMENT_ID_START_TAG, pos);  // find next position of tag
			if (pos < 0) break; // no more instances

			int length = xml.IndexOf(ELEMENT_ID_END_TAG, pos) - pos + ELEMENT_ID_END_TAG.Length;  // get length including closing tag
			if (pos > 0 && length > 0)  // make sure nothing has gone wrong
			{
				xml = xml.Remove(pos, length);  // remove tag
			}
			else
			{
				Debug.Log("Something has gone wrong attempting to format rebind xml - Aborting nice formatting");
				break; // exit the loop
			}
		}
		return xml;
	}

	private static string PrettifyXml(string xml)
	{
		try
		{
			// If parsing fails, the exception is swallowed and the unformatted string is returned.
			xml = System.Xml.Linq.XDocument.Parse(xml).ToString();
		}
		catch(System.Exception)
		{
		}
		return xml;
	}

	private static string AddHelperTagsToActionIds(string xml)
	{
		int pos = 0;
		int nextPos = 0;
		do
		{
			// nextPos keeps the raw search result, so the loop ends once no further actionId tag
			// is found.
			nextPos = pos = xml.IndexOf(ACTION_ID_START_TAG, pos);
			pos += ACTION_ID_START_TAG.Length;
			// The ID is the text between the opening tag and the next '<'; e.g.
			// "<actionId>5</actionId>" becomes "<actionId><!-- name -->5</actionId>", with the
			// name taken from ControllerText.
			int length = xml.IndexOf('<', pos) - pos;
			string actionIDStr = xml.Substring(pos, length);
			int actionID = -1;
			if (int.TryParse(actionIDStr, out actionID))
			{
				string helperTag = "<!-- " + ControllerText.GetLocStringForAction(actionID) + " -->";
				xml = xml.Insert(pos, helperTag);
				// Moves past the inserted comment so the next search starts beyond it.
				pos += helperTag.Length;
			}
		}
		while (nextPos >= 0);
		return xml;
	}

	private static string AddHeader(string xml, bool includeKeyCodeDetails)
	{
		// The header goes just before the first sourceMapId tag, followed by a newline.
		int pos = xml.IndexOf(POST_HEADER_TAG);  // insert before this
		xml = xml.Insert(pos, GenerateHeader(includeKeyCodeDetails) + "\n");
		return xml;
	}

	private static string GenerateHeader(bool includeKeyCodeDetails)
	{
		string header = "";
		header += "<!-- This XML file is (mostly) generated by Guavaman's Rewired plugin for Unity plugin -->";
		// Keyboard files get a second header line pointing readers to the key code reference.
		if (includeKeyCodeDetails) header += "\n" + "<!-- Keyboard Key Codes can be found here: http://guavaman.com/projects/rewired/docs/api-reference/html/T_Rewired_KeyboardKeyCode.htm -->";
		return header;
	}
	
	private static string RemoveXMLHeader(string xml)
	{
		int pos = xml.IndexOf("?>") + 2;
		if (pos > 2 && pos < (xml.Length - 3))
		{
			return xml.Remove(0, pos);
		}
		
		Debug.LogWarning("Error chopping out xml header from rewired");
		return "";
	}
	
	public static void LoadAll()
	{
		foreach (Controller controller in ReInput.controllers.Controllers)
		{
			// Controllers that ControllerSorter assigns to no player are skipped.
			Player player = ControllerSorter.GetPlayerForController(controller);
			if (player == null) continue;
			LoadController(controller, player);
		}
	}
	
	public static void LoadAll(ControllerType type)
	{
		foreach (Controller controller in ReInput.controllers.GetControllers(type))
		{
			Player player = ControllerSorter.GetPlayerForController(controller);
			if (player == null) continue;
			LoadController(controller, player);
		}
	}
	
	public static void LoadController(Controller controller, Player player)
	{
		// File names come from the live map data, so load looks for the same categories and names
		// that save writes.
		List<ControllerMapSaveData> controllerSaveData = GetControllerRebindSaveData(player.id, controller.type, controller.id);
		for (int i = 0; i < controllerSaveData.Count; i++)
		{
			string fileName = GenerateFileName(controllerSaveData[i], player);
			string fullPath = System.IO.Path.Combine(SaveManager.PersistentDataPath, fileName);
			if (SaveManager.DoesFileExist(fullPath))
			{
				ApplyControllerRebindData(SaveManager.LoadFile(fullPath), controller, player);
			}
			else
			{
				// save the default map to disk
				SaveManager.SaveFile(fullPath, GetProcessedRebindSaveXml(controllerSaveData[i]));
			}
		}
	}

	private static bool ApplyControllerRebindData(string xml, Controller controller, Player player)
	{
		// Returns whether Rewired accepted the XML; LoadController does not use the result.
		return player.controllers.maps.AddMapFromXml(controller.type, controller.id, xml);
	}

	public static string GetControllerSaveName(Controller controller)
	{
		// The name is the hardware name with spaces turned into underscores and slashes and
		// backslashes removed; e.g. "My Pad/X" becomes "My_PadX". Both joycon checks return false,
		// so the hardware name is the one used.
		string returnValue = controller.hardwareName;
		if (IsJoyconController(controller))
		{
			returnValue = JOYCON_CONTROLLER_NAME; //all joycons need to share a binding
		}
		else if (IsSingleJoyconController(controller))
		{
			returnValue = SINGLE_JOYCON_CONTROLLER_NAME;
		}
		returnValue = returnValue.Replace(" ", "_");
		returnValue = returnValue.Replace("/", "");
		returnValue = returnValue.Replace("\\", "");
		return returnValue;
	}
	public static string GetControllerPlayerSaveName(Controller controller, Player player)
	{
		// Only player ids 0 and 1 have entries in the suffix table.
		return GetControllerSaveName(controller) + PLAYER_FILE_STRINGS[player.id];
	}

	private static string GenerateFileName(ControllerMapSaveData data, Player player)
	{
		string returnValue = REBIND_FILE_PREFIX;

		string controllerString = RebindDataManager.GetControllerSaveName(data.controller);
		string categoryString = ControllerText.categoryStringTable[data.categoryId];

		int playerIDForFileName;
		// Keyboard and mouse files use player 0's empty suffix, so all players share one file per
		// map.
		if (data.controllerType == ControllerType.Keyboard || data.controllerType == ControllerType.Mouse) playerIDForFileName = 0;
		else playerIDForFileName = player.id;

		string playerString = RebindDataManager.PLAYER_FILE_STRINGS[playerIDForFileName];

		// Keyboard names add a layout segment; e.g. player 1 on a keyboard map gives
		// "ControlBinding_<controller>_<layout>_<category>.xml", while player 1 on a gamepad gives
		// "ControlBinding_P2_<controller>_<category>.xml".
		if (data.controllerType == ControllerType.Keyboard)
		{
			string layoutString = ControllerText.GetLayoutName(data.layoutId); //SADC, WASD, etc
			returnValue += playerString + "_" + controllerString + "_" + layoutString + "_" + categoryString + REBIND_FILE_SUFFIX;
		}
		else
		{
			returnValue += playerString + "_" + controllerString + "_" + categoryString + REBIND_FILE_SUFFIX;
		}
		return returnValue;
	}

	private static bool IsJoyconController(Controller controller)
	{
		return false;
	}
	
	public static bool IsSingleJoyconController(Controller controller)
	{
		return false;
	}
}
