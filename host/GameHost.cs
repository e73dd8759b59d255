using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

// Does Unity's part: registers the scenes and prefabs, loads the first scene and runs the frame loop.
public static class GameHost
{
    public static int Frame;

    // Starts the game as Unity would: a fresh engine and game state, the save folder, the seed, then "StartingScene".
    public static void Boot(string dataFolder, int seed = 1)
    {
        EngineLoop.Reset();
        ResetGameStatics();
        Directory.CreateDirectory(dataFolder);
        Application.SetPaths(Path.Combine(dataFolder, "Assets"), dataFolder);
        UnityEngine.Random.InitState(seed);
        Frame = 0;
        Scenes.Register();
        Prefabs.Register();
        SceneManager.LoadScene("StartingScene");
    }

    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
        {
            EngineLoop.Step();
            Frame++;
        }
    }

    // Holds a key for `frames` frames, then lets it go for one.
    public static void Press(KeyCode key, int frames = 1)
    {
        Input.SetKey(key, true);
        Step(frames);
        Input.SetKey(key, false);
        Step();
    }

    // Steps until the condition holds; false if it did not within `maxFrames`.
    public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (condition())
                return true;
            Step();
        }
        return condition();
    }

    // What the player sees: the active labels' text, the active sprites' names, the textures' names, the background layers' turn and textures' scroll.
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text) && Visible(label))
                sb.AppendLine("  label " + label.name + ": " + label.text.Replace("\n", " / "));
        foreach (UISprite sprite in UnityEngine.Object.FindObjectsOfType<UISprite>())
            if (!string.IsNullOrEmpty(sprite.spriteName) && Visible(sprite))
                sb.AppendLine("  sprite " + sprite.name + ": " + sprite.spriteName);
        foreach (UITexture texture in UnityEngine.Object.FindObjectsOfType<UITexture>())
            if (texture.mainTexture != null && Visible(texture))
                sb.AppendLine("  texture " + texture.name + ": " + texture.mainTexture.name);
        foreach (BackgroundLayer layer in UnityEngine.Object.FindObjectsOfType<BackgroundLayer>())
            sb.AppendLine("  layer " + layer.name + ": rotation " + layer.Rotation.ToString("0.0"));
        foreach (UVMover mover in UnityEngine.Object.FindObjectsOfType<UVMover>())
            sb.AppendLine("  texture " + mover.name + ": offset " + mover.GetComponent<Renderer>().sharedMaterial.mainTextureOffset);
        return sb.ToString();
    }

    // A widget shows when it and the widgets and panels above it are not transparent, as NGUI draws them.
    static bool Visible(UIWidget widget)
    {
        for (Transform t = widget.transform; t != null; t = t.parent)
        {
            var w = t.GetComponent<UIWidget>();
            var p = t.GetComponent<UIPanel>();
            if ((w != null && w.alpha <= 0.01f) || (p != null && p.alpha <= 0.01f))
                return false;
        }
        return true;
    }

    // The game keeps its state in statics (singletons, caches); a new start gives them back the values their
    // initializers gave in this process (a class initializer runs once only), collections copied anew.
    static Dictionary<FieldInfo, object> s_initial;

    static void ResetGameStatics()
    {
        bool first = s_initial == null;
        if (first)
            s_initial = new Dictionary<FieldInfo, object>();
        foreach (Type t in typeof(LoadingManager).Assembly.GetTypes())
        {
            if (t.Name.Contains('<') || t.IsGenericTypeDefinition || (t.Namespace ?? "").StartsWith("UnityEngine"))
                continue;
            if (first)
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsLiteral || f.IsInitOnly || f.Name.Contains('<'))
                    continue;
                if (first)
                    s_initial[f] = Copy(f.GetValue(null));
                f.SetValue(null, Copy(s_initial[f]));
            }
        }
    }

    static object Copy(object value)
    {
        if (value is Array array)
            return array.Clone();
        if (value is System.Collections.IEnumerable && !(value is string) && value.GetType().IsGenericType)
            return Activator.CreateInstance(value.GetType(), value);
        return value;
    }
}
