/*
 * Registers a builder with Resources for each battle prefab path, so the game's loads by path get
 * objects built in code. Register walks the CharacterTypes, ProjectileType and VFXType enums, and
 * the stage names parsed from the stage XML, and registers one factory per value. Each factory
 * closes over its own value. The builders create objects with Fill and then wire the fields the
 * battle code reads. Character and status-bar objects get named child anchors, skeletons get the
 * placeholder data from Prefabs.SkeletonData, and cameras get named child cameras.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

// The battle's prefabs: characters, status bars, skeletons, projectiles, VFX, stage cameras.
public static class BattlePrefabs
{
    public static void Register()
    {
        Resources.RegisterFactory("Prefabs/Character", Character);
        Resources.RegisterFactory("StatusBar", StatusBar);
        foreach (CharacterTypes type in Enum.GetValues(typeof(CharacterTypes)))
        {
            // Each lambda captures this loop's value, so each registered path builds the skeleton
            // for its own type.
            CharacterTypes t = type;
            Resources.RegisterFactory("Prefabs/" + t, () => Skeleton(t));
        }
        // IsAssignableFrom also matches Projectile itself, so the base class is a candidate along
        // with every subclass in its assembly.
        Type[] projectiles = typeof(Projectile).Assembly.GetTypes().Where(t => typeof(Projectile).IsAssignableFrom(t)).ToArray();
        foreach (ProjectileType type in Enum.GetValues(typeof(ProjectileType)))
        {
            // The enum value and the class name are matched ignoring case; an enum value with no
            // class of that name gets no factory.
            Type cls = projectiles.FirstOrDefault(t => string.Equals(t.Name, type.ToString(), StringComparison.OrdinalIgnoreCase));
            // The path uses the lower-cased enum name, while the built object keeps the class's
            // own name.
            if (cls != null)
                Resources.RegisterFactory("Prefabs/Projectile/" + type.ToString().ToLower(), () => ProjectileObject(cls));
        }
        foreach (VFXType type in Enum.GetValues(typeof(VFXType)))
        {
            string path = type.ToString().Replace("__", "/");
            Resources.RegisterFactory(path, () => Fill.Make<ParticleSystem>(path.Substring(path.LastIndexOf('/') + 1)).gameObject);
        }
        string stages = Resources.Load<TextAsset>("XML Data/PreData/StageData").text;
        // The first group stops at the first underscore, and the rest becomes the place. For
        // example, "<StageName>X_Forest_1</StageName>" yields "Forest_1". Names without an
        // underscore don't match, and Distinct registers each place once.
        foreach (string place in Regex.Matches(stages, "<StageName>[^_<]*_([^<]*)</StageName>").Select(m => m.Groups[1].Value).Distinct())
            Resources.RegisterFactory("Prefabs/Camera/MAIN_CAMERA_" + place, () => Camera("MAIN_CAMERA_" + place));
    }

    // An actor with the anchors its status bar and effects follow; the skeleton comes from the pool.
    static GameObject Character()
    {
        GameObject go = Fill.Object("Character");
        go.AddComponent<LayerItem>();
        var actor = go.AddComponent<Actor>();
        // The upper anchors and the mid and lower UI anchors are plain transforms.
        actor.UpperUIAnchor = Fill.Object("UpperUIAnchor", go.transform).transform;
        actor.MidUIAnchor = Fill.Object("MidUIAnchor", go.transform).transform;
        actor.LowerUIAnchor = Fill.Object("LowerUIAnchor", go.transform).transform;
        actor.UpperEffectAnchor = Fill.Object("UpperEffectAnchor", go.transform).transform;
        // The mid and lower effect anchors and the shadow carry a BoneFollower, unlike the upper
        // anchors.
        actor.MidEffectAnchor = Fill.Make<BoneFollower>("MidEffectAnchor", go.transform).transform;
        actor.LowerEffectAnchor = Fill.Make<BoneFollower>("LowerEffectAnchor", go.transform).transform;
        actor.Shadow = Fill.Make<BoneFollower>("Shadow", go.transform).transform;
        // The shadow gets its own LayerItem and SpriteRenderer.
        actor.Shadow.gameObject.AddComponent<LayerItem>();
        actor.Shadow.gameObject.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject StatusBar()
    {
        GameObject go = Fill.Object("StatusBar");
        // Passing HPSlider as a deep type makes Blank also fill the fields of each HPSlider it
        // creates.
        var bar = Fill.Blank(go.AddComponent<StatusBar>(), null, typeof(HPSlider));
        // The trailing bar follows the health bar (both private fields, set in the prefab).
        const BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
        // This must run after Blank, which creates both sliders. The private fields are read by
        // name, so renaming either field breaks this lookup.
        var trail = (HPSlider)typeof(StatusBar).GetField("HealthBarBackground", field).GetValue(bar);
        trail.HPBar = (UIWidget)typeof(StatusBar).GetField("HealthBar", field).GetValue(bar);
        return go;
    }

    // The character's skeleton; each animation name of the list plays the animation of that name,
    // and a ranged character's attacks play the placeholder's shooting ones.
    static GameObject Skeleton(CharacterTypes type)
    {
        var skeleton = Fill.Make<SkeletonAnimation>(type.ToString());
        skeleton.skeletonDataAsset = Prefabs.SkeletonData(type.ToString());
        skeleton.gameObject.AddComponent<MeshRenderer>();
        skeleton.gameObject.AddComponent<SkeletonGhost>();
        var list = skeleton.gameObject.AddComponent<SpineAnimationList>();
        // Every public field of the list gets its own name as its value; for example, the field
        // Attack holds "Attack". The fields must be strings for SetValue to succeed.
        foreach (FieldInfo f in typeof(SpineAnimationList).GetFields())
            f.SetValue(list, f.Name);
        // A type missing from CharacterDataManager.Data keeps the default names.
        if (CharacterDataManager.Data.TryGetValue(type, out CharacterData data) && data.isRanged)
        {
            // These four overrides replace the field-name values set above.
            list.Attack = "AttackRange";
            list.Combo = "ComboRange";
            list.Finisher = "FinisherRange";
            list.Link = "LinkRange";
        }
        return skeleton.gameObject;
    }

    static GameObject ProjectileObject(Type cls)
    {
        GameObject go = Fill.Object(cls.Name);
        go.AddComponent<LayerItem>();
        go.AddComponent<SpriteRenderer>();
        // The component is added by its runtime type, and its serialized null fields are then
        // filled.
        Fill.Blank((Component)go.AddComponent(cls));
        return go;
    }

    // The stage camera: the main camera, the UI camera the battle reads second, and the surprise-line effect.
    static GameObject Camera(string name)
    {
        var camera = Fill.Make<Camera>(name);
        // UICamera is added before EffectCamera, so it is the first child camera under the main
        // one.
        Fill.Make<Camera>("UICamera", camera.transform);
        Fill.Make<Camera>("EffectCamera", camera.transform);
        Fill.Make<MeshRenderer>("LineSurpriseVFX", camera.transform);
        return camera.gameObject;
    }
}
