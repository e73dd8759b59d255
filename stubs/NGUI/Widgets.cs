// Stand-in for NGUI (Tasharen): the widgets, as components holding their state; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    /// <summary>
    /// Plain fields here; NGUI's setters raise a size below the widget's minimum to it.
    /// </summary>
    public int width = 100;
    public int height = 100;
    private Material m_material;

    // NGUI keeps the alpha in the color.
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>
    /// Builds a material when none is set; NGUI's base UIWidget returns null.
    /// </summary>
    public virtual Material material
    {
        get
        {
            if (m_material == null)
            {
                m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            return m_material;
        }
        set { m_material = value; }
    }

    // NGUI sizes the widget to its sprite or texture; no art sizes are known here, so the size stays.
    public virtual void MakePixelPerfect()
    {
    }
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement;
    private Material m_material;

    // The material of the replacement atlas when there is one, as NGUI's reference atlases do.
    public Material spriteMaterial
    {
        get
        {
            if (replacement != null)
            {
                return replacement.spriteMaterial;
            }
            if (m_material == null)
            {
                m_material = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            return m_material;
        }
        set { m_material = value; }
    }
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
    private float m_fillAmount = 1f;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }

    public override Material material
    {
        get { return atlas != null ? atlas.spriteMaterial : base.material; }
        set { base.material = value; }
    }
}

public class UILabel : UIWidget
{
    private string m_text = "";
    public int fontSize = 16;

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    private float m_alpha = 1f;
    public int depth;

    public float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }
}

public class UISlider : MonoBehaviour
{
    private float m_value = 1f;

    public float value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}
