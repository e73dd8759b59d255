using System;
using UnityEngine;

// The prefabs the game loads with Resources.Load, built as the Unity prefabs hold them; art is blank.
public static class Prefabs
{
    public static void Register()
    {
        Resources.RegisterFactory("AudioController", () => new GameObject("AudioController", typeof(AudioController)));
        BattlePrefabs.Register();
        EventPrefabs.Register();
    }

    // The placeholder skeleton every character uses.
    public static SkeletonDataAsset SkeletonData(string name)
    {
        return new SkeletonDataAsset { name = name, skeletonJSON = Resources.Load<TextAsset>("Spine/placeholder") };
    }
}
