using UnityEngine;

// The battle's prefabs: characters, status bars, skeletons, projectiles, VFX, stage cameras.
public static class BattlePrefabs
{
    public static void Register()
    {
    }
}
