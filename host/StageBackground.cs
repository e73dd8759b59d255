using System.Reflection;
using UnityEngine;

// The stage's moving background as the stage scene holds it: the round world, its layers, the scrolling ground.
public static class StageBackground
{
    public static void Build(Transform root)
    {
        // SphericalWorld and PolarCoordinate run in the editor ([ExecuteInEditMode]): there the world is awake and
        // places its objects, and the scene file holds them placed. The world is built awake the same way, then joins the scene.
        GameObject world = Fill.Object("SphericalWorld");
        world.AddComponent<SphericalWorld>();
        Transform far = Layer("BackgroundLayerFar", world.transform, 2f);
        Place("Mountain", far, new Vector3(0f, 0f, 1f));
        Place("Cloud", far, new Vector3(8f, 6f, 0f));
        Transform near = Layer("BackgroundLayerNear", world.transform, 1f);
        Place("Tree", near, new Vector3(-3f, 0f, 1f));
        Place("Rock", near, new Vector3(5f, 0f, 0f));
        world.transform.SetParent(root, false);

        var ground = Fill.Make<MeshRenderer>("GroundTexture", root);
        ground.material = new Material { name = "GroundTexture" };
        var mover = ground.gameObject.AddComponent<UVMover>();
        typeof(UVMover).GetField("xSpeed", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(mover, 0.1f);
    }

    static Transform Layer(string name, Transform world, float depth)
    {
        var layer = Fill.Make<BackgroundLayer>(name, world);
        layer.transform.localPosition = new Vector3(0f, 0f, depth);
        return layer.transform;
    }

    static void Place(string name, Transform layer, Vector3 position)
    {
        GameObject go = Fill.Object(name, layer);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<PolarCoordinate>().Position = position;
    }
}
