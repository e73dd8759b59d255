// Stand-in for the Spine runtime (spine-csharp, namespace Spine): skeleton data read from Spine's JSON
// (bones, events, animations with their event keys and durations), Skeleton and Bone in setup pose.
// Bone timelines only give an animation its duration: bones stay in setup pose, translation only.
// The game's own SpineTypes.cs declares AttachmentLoader, AttachmentType and BlendMode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Spine
{
    public class SkeletonData
    {
        public string Name { get; set; }
        public List<BoneData> Bones { get; } = new List<BoneData>();
        public List<EventData> Events { get; } = new List<EventData>();
        public List<Animation> Animations { get; } = new List<Animation>();

        /// <summary>
        /// A null name gives null here, as nothing matches, where Spine throws
        /// ArgumentNullException; the same holds for FindEvent and FindAnimation.
        /// </summary>
        public BoneData FindBone(string boneName)
        {
            return Bones.Find(b => b.Name == boneName);
        }

        public EventData FindEvent(string eventDataName)
        {
            return Events.Find(e => e.Name == eventDataName);
        }

        public Animation FindAnimation(string animationName)
        {
            return Animations.Find(a => a.Name == animationName);
        }
    }

    public class BoneData
    {
        public BoneData(string name, BoneData parent)
        {
            Name = name;
            Parent = parent;
        }

        public string Name { get; }
        public BoneData Parent { get; }
        public float X { get; set; }
        public float Y { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; } = "";

        public override string ToString()
        {
            return Name;
        }
    }

    // An event key of an animation: raised by AnimationState when the animation's time passes it.
    public class Event
    {
        public Event(float time, EventData data)
        {
            Time = time;
            Data = data;
        }

        public EventData Data { get; }
        public float Time { get; }
        public int Int { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    public class Animation
    {
        public Animation(string name, List<Event> events, float duration)
        {
            Name = name;
            Events = events;
            Duration = duration;
        }

        public string Name { get; }
        public float Duration { get; set; }
        internal List<Event> Events { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data;
            foreach (BoneData boneData in data.Bones)
            {
                Bones.Add(new Bone(boneData, boneData.Parent == null ? null : FindBone(boneData.Parent.Name)));
            }
            UpdateWorldTransform();
        }

        public SkeletonData Data { get; }
        public List<Bone> Bones { get; } = new List<Bone>();
        public float R { get; set; } = 1f;
        public float G { get; set; } = 1f;
        public float B { get; set; } = 1f;
        public float A { get; set; } = 1f;

        public Bone FindBone(string boneName)
        {
            return Bones.Find(b => b.Data.Name == boneName);
        }

        // Parents come before their children in Bones, as in Spine's data.
        public void UpdateWorldTransform()
        {
            foreach (Bone bone in Bones)
            {
                bone.WorldX = bone.X + (bone.Parent == null ? 0f : bone.Parent.WorldX);
                bone.WorldY = bone.Y + (bone.Parent == null ? 0f : bone.Parent.WorldY);
            }
        }
    }

    public class Bone
    {
        public Bone(BoneData data, Bone parent)
        {
            Data = data;
            Parent = parent;
            X = data.X;
            Y = data.Y;
        }

        public BoneData Data { get; }
        public Bone Parent { get; }
        public float X { get; set; }
        public float Y { get; set; }
        public float WorldX { get; internal set; }
        public float WorldY { get; internal set; }

        public override string ToString()
        {
            return Data.Name;
        }
    }

    /// <summary>
    /// Empty here, where Spine's Skin holds a name and its attachments by slot; the JSON reader
    /// reads no skins.
    /// </summary>
    public class Skin
    {
    }

    /// <summary>
    /// Spine's attachments carry a name and their geometry; these hold nothing, and the JSON reader
    /// creates none.
    /// </summary>
    public abstract class Attachment
    {
    }

    public class RegionAttachment : Attachment
    {
    }

    public class MeshAttachment : Attachment
    {
    }

    public class SkinnedMeshAttachment : Attachment
    {
    }

    public class BoundingBoxAttachment : Attachment
    {
    }

    // Reads Spine's JSON: "bones" (name, parent, x, y), "events" (defaults int/float/string) and
    // "animations" (each one's "events" keys; its duration is the latest "time" among all its timelines).
    public static class SkeletonJson
    {
        /// <summary>
        /// Spine's SkeletonJson is an instance made with an atlas or AttachmentLoader that scales
        /// positions and also reads slots, skins and IK; this static reader reads only bones,
        /// events and animations, from a string and without scaling.
        /// </summary>
        public static SkeletonData ReadSkeletonData(string json, string name)
        {
            SkeletonData data = new SkeletonData { Name = name };
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                JsonElement root = doc.RootElement;
                if (root.TryGetProperty("bones", out JsonElement bones))
                {
                    foreach (JsonElement b in bones.EnumerateArray())
                    {
                        BoneData parent = null;
                        string parentName = GetString(b, "parent", null);
                        if (parentName != null)
                        {
                            parent = data.FindBone(parentName) ?? throw new InvalidDataException("Parent bone not found: " + parentName);
                        }
                        data.Bones.Add(new BoneData(b.GetProperty("name").GetString(), parent)
                        {
                            X = GetFloat(b, "x", 0f),
                            Y = GetFloat(b, "y", 0f)
                        });
                    }
                }
                if (root.TryGetProperty("events", out JsonElement events))
                {
                    foreach (JsonProperty e in events.EnumerateObject())
                    {
                        data.Events.Add(new EventData(e.Name)
                        {
                            Int = GetInt(e.Value, "int", 0),
                            Float = GetFloat(e.Value, "float", 0f),
                            String = GetString(e.Value, "string", "")
                        });
                    }
                }
                if (root.TryGetProperty("animations", out JsonElement animations))
                {
                    foreach (JsonProperty a in animations.EnumerateObject())
                    {
                        data.Animations.Add(ReadAnimation(a.Name, a.Value, data));
                    }
                }
            }
            return data;
        }

        private static Animation ReadAnimation(string name, JsonElement map, SkeletonData data)
        {
            List<Event> events = new List<Event>();
            if (map.TryGetProperty("events", out JsonElement keys))
            {
                foreach (JsonElement key in keys.EnumerateArray())
                {
                    string eventName = key.GetProperty("name").GetString();
                    EventData eventData = data.FindEvent(eventName) ?? throw new InvalidDataException("Event not found: " + eventName);
                    events.Add(new Event(GetFloat(key, "time", 0f), eventData)
                    {
                        Int = GetInt(key, "int", eventData.Int),
                        Float = GetFloat(key, "float", eventData.Float),
                        String = GetString(key, "string", eventData.String)
                    });
                }
            }
            events.Sort((x, y) => x.Time.CompareTo(y.Time));
            return new Animation(name, events, MaxTime(map));
        }

        private static float MaxTime(JsonElement element)
        {
            float max = 0f;
            if (element.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty p in element.EnumerateObject())
                {
                    float t = p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetSingle() : MaxTime(p.Value);
                    max = Math.Max(max, t);
                }
            }
            else if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement e in element.EnumerateArray())
                {
                    max = Math.Max(max, MaxTime(e));
                }
            }
            return max;
        }

        private static float GetFloat(JsonElement map, string name, float defaultValue)
        {
            return map.TryGetProperty(name, out JsonElement v) ? v.GetSingle() : defaultValue;
        }

        private static int GetInt(JsonElement map, string name, int defaultValue)
        {
            return map.TryGetProperty(name, out JsonElement v) ? v.GetInt32() : defaultValue;
        }

        private static string GetString(JsonElement map, string name, string defaultValue)
        {
            return map.TryGetProperty(name, out JsonElement v) ? v.GetString() : defaultValue;
        }
    }
}
