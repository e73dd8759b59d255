using UnityEngine;

// The stage's moving background as the stage scene holds it: the round world, its layers, the scrolling ground.
public static class StageBackground
{
    public static void Build(Transform root)
    {
    }
}
