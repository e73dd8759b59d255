/*
 * Creates the objects and components that scene and prefab builders need. Object and Make create a
 * named GameObject, optionally under a parent. Blank walks a component's class chain and gives
 * each null serialized field a new child, which Create builds by type. Arrays get a set length,
 * and lists grow to a requested count. Create calls Blank again on types listed in `deep`, passing
 * down the same `lengths` map, so a field name inside a nested component uses the same length
 * entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Builds the blank objects a scene or prefab holds in Unity: each null field of an engine, NGUI or Spine
// type (or of a game component named in `deep`) gets a blank child holding that component, named after the field.
public static class Fill
{
    /// <summary>
    /// This length is used for an array that has no `lengths` entry and no existing elements; lists
    /// default to zero instead.
    /// </summary>
    public static int DefaultArrayLength = 4;

    public static GameObject Object(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static T Make<T>(string name, Transform parent = null) where T : Component
    {
        var go = Object(name, parent);
        // An existing component is reused; for example, Make<Transform> returns the object's own
        // transform instead of adding a second one.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    // Fills the null fields of `c`; `lengths` gives an array's or list's length by field name; types in `deep` are filled too.
    public static T Blank<T>(T c, Dictionary<string, int> lengths = null, params Type[] deep) where T : Component
    {
        // The walk stops at the engine base classes, so only game-declared fields are filled.
        // DeclaredOnly makes each level's fields be visited once.
        for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Only fields Unity would serialize are touched: public ones, or private ones
                // marked SerializeField.
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    continue;
                object value = f.GetValue(c);
                Type ft = f.FieldType;
                if (ft.IsArray && Fillable(ft.GetElementType(), deep))
                {
                    Array old = value as Array;
                    // The length comes from `lengths` first, then from the existing array if it is
                    // non-empty, and otherwise from DefaultArrayLength. For example, {"Options":2}
                    // gives 2 even where an old array held 5; elements 2 to 4 are dropped.
                    int n = lengths != null && lengths.TryGetValue(f.Name, out int len) ? len : (old != null && old.Length > 0 ? old.Length : DefaultArrayLength);
                    Array arr = Array.CreateInstance(ft.GetElementType(), n);
                    for (int i = 0; i < n; i++)
                        arr.SetValue(old != null && i < old.Length && old.GetValue(i) != null ? old.GetValue(i) : Create(ft.GetElementType(), f.Name + i, c.transform, lengths, deep), i);
                    f.SetValue(c, arr);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Fillable(ft.GetGenericArguments()[0], deep))
                {
                    IList list = value as IList ?? (IList)Activator.CreateInstance(ft);
                    // Lists only grow: existing items are kept, and with no `lengths` entry n is
                    // 0, so nothing is added.
                    int n = lengths != null && lengths.TryGetValue(f.Name, out int len) ? len : 0;
                    for (int i = list.Count; i < n; i++)
                        list.Add(Create(ft.GetGenericArguments()[0], f.Name + i, c.transform, lengths, deep));
                    f.SetValue(c, list);
                }
                else if ((value == null || (value is UnityEngine.Object o && !o)) && Fillable(ft, deep))
                {
                    f.SetValue(c, Create(ft, f.Name, c.transform, lengths, deep));
                }
            }
        }
        return c;
    }

    static bool Fillable(Type t, Type[] deep)
    {
        // Types in `deep`, GameObject and Transform are always fillable, whatever their namespace.
        if (Array.IndexOf(deep, t) >= 0 || t == typeof(GameObject) || t == typeof(Transform))
            return true;
        // Fields of non-Unity types (strings, numbers, plain classes) and abstract types are never
        // filled.
        if (!typeof(UnityEngine.Object).IsAssignableFrom(t) || t.IsAbstract)
            return false;
        string ns = t.Namespace ?? "";
        return ns.StartsWith("UnityEngine") || ns.StartsWith("Spine") || Stand_ins.Contains(t.Name);
    }

    // The NGUI and Spine stand-ins declared in the global namespace.
    static readonly HashSet<string> Stand_ins = new HashSet<string>
    {
        "UIWidget", "UISprite", "UILabel", "UITexture", "UIPanel", "UIGrid", "UISlider", "UIAtlas", "UIFollowTarget",
        "HUDText", "TypewriterEffect", "SkeletonAnimation", "SkeletonDataAsset", "SkeletonGhost", "BoneFollower",
    };

    static object Create(Type t, string name, Transform parent, Dictionary<string, int> lengths, Type[] deep)
    {
        if (t == typeof(GameObject))
            return Object(name, parent);
        if (t == typeof(Transform))
            return Object(name, parent).transform;
        // This is checked before the non-component branch, so skeleton data gets placeholder JSON
        // instead of an empty instance.
        if (t == typeof(SkeletonDataAsset))
            return Prefabs.SkeletonData(name);
        if (!typeof(Component).IsAssignableFrom(t))
        {
            // Non-component Unity objects are created with their parameterless constructor and
            // named after the field.
            var asset = (UnityEngine.Object)Activator.CreateInstance(t);
            asset.name = name;
            return asset;
        }
        var go = Object(name, parent);
        Component c = go.GetComponent(t) ?? go.AddComponent(t);
        // Only deep types are filled recursively. For example, the EquipmentPopup call's
        // "ItemEffect" length of 3 reaches each EquipmentItem's own ItemEffect array.
        if (Array.IndexOf(deep, t) >= 0)
            Blank(c, lengths, deep);
        if (c is UISprite sprite)
            sprite.spriteName = name;
        if (c is SkeletonAnimation skeleton)
            skeleton.skeletonDataAsset = Prefabs.SkeletonData(name);
        return c;
    }
}
