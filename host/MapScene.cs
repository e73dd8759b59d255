using UnityEngine;
using UnityEngine.SceneManagement;

// "MapScenePrincess" and "MapSceneLegate": the world map and the pause menu's popups.
public static class MapScene
{
    public static void Register()
    {
    }
}
