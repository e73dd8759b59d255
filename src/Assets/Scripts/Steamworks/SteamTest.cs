/*
 * Logs the local Steam user's persona name once at startup, only if Steam initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	    if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            Debug.Log("Steam ID " + name);
        }
	}
	
}
