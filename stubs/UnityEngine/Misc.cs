// Stand-in for the Unity engine (UnityEngine): plain holders for rendering, art and effects (Camera,
// Renderer, Material, Texture, Sprite, ParticleSystem, AudioClip, GUI ...), with no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
    }

    public class Renderer : Component
    {
        private Material m_material;

        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // As Unity: `material` gives this renderer its own copy of the shared material on first use.
        public Material material
        {
            get
            {
                if (m_material == null || m_material.m_owner != this)
                {
                    m_material = m_material != null ? new Material(m_material) : new Material();
                    m_material.m_owner = this;
                }
                return m_material;
            }
            set { m_material = value; }
        }

        public Material sharedMaterial
        {
            get { return m_material; }
            set { m_material = value; }
        }

        /// <summary>
        /// Base renderers, MeshRenderer included, report a zero-size box at the object's position,
        /// whereas Unity's bounds span the rendered geometry in world space.
        /// </summary>
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        // The sprite's size in world units, scaled like the object, centred on it.
        public override Bounds bounds
        {
            get
            {
                Vector3 size = sprite != null ? Vector3.Scale(sprite.bounds.size, transform.lossyScale) : Vector3.zero;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which returns null for a shader it cannot
        /// find.
        /// </summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
        internal Renderer m_owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            m_values = new Dictionary<string, object>(source.m_values);
            name = source.name;
        }

        public Material()
        {
        }

        public Shader shader { get; set; }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        private T Get<T>(string key, T defaultValue)
        {
            return m_values.TryGetValue(key, out object v) ? (T)v : defaultValue;
        }

        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(string name, Color value) { m_values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { m_values[name] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST_Offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 value) { m_values[name + "_ST_Offset"] = value; }
    }

    public class Texture : Object
    {
    }

    // A sprite's size in world units is its rect over pixelsPerUnit (a placeholder's is zero).
    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public float pixelsPerUnit { get; set; } = 100f;

        public Bounds bounds
        {
            get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); }
        }
    }

    public class AudioClip : Object
    {
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float startLifetime { get; set; } = 5f;
        public bool enableEmission { get; set; } = true;

        // As Unity, each call acts on the child systems too.
        public void Play()
        {
            ForAll(p =>
            {
                p.isPlaying = true;
                p.isPaused = false;
            });
        }

        public void Stop()
        {
            ForAll(p =>
            {
                p.isPlaying = false;
                p.isPaused = false;
            });
        }

        public void Pause()
        {
            ForAll(p =>
            {
                p.isPaused = p.isPlaying || p.isPaused;
                p.isPlaying = false;
            });
        }

        private void ForAll(Action<ParticleSystem> action)
        {
            if (m_gameObject == null)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                action(p);
            }
        }
    }

    // Immediate-mode GUI: nothing is drawn; controls return their inputs.
    public static class GUI
    {
        public static void Label(Rect position, string text)
        {
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            return value;
        }
    }

    // Attributes the game's fields and classes carry; they change nothing here.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    public abstract class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : PropertyAttribute
    {
        /// <summary>
        /// minLines and maxLines are dropped in this stub, whereas Unity keeps them on the
        /// attribute.
        /// </summary>
        public TextAreaAttribute(int minLines, int maxLines) { }
    }
}

// Named only in using lines.
namespace UnityEngine.Events
{
}

namespace UnityEngine.Serialization
{
}

namespace UnityEngine.UI
{
}

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.Behaviour
    {
    }
}
