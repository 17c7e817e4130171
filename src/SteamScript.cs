/*
 * On start, logs the player's Steam display name when Steam is active.
 */
using UnityEngine;

public class SteamScript : MonoBehaviour
{
	private void Start()
	{
		if (SteamManager.steamIsActive)
		{
			Debug.Log(Steamworks.SteamFriends.GetPersonaName());
		}
	}
}
