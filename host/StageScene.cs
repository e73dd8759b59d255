using UnityEngine;
using UnityEngine.SceneManagement;

// "StageScene": the stage run and its battles.
public static class StageScene
{
    public static void Register()
    {
    }
}
