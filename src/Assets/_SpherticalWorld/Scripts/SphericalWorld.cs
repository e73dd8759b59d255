using UnityEngine;

/// <summary>
/// Awake also runs in the editor, so the static instance is set outside play mode too.
/// </summary>
[ExecuteInEditMode]
public class SphericalWorld : MonoBehaviour
{
    public const float WORLD_DEFAULT_DEPTH = 4.5f;

    /// <summary>
    /// All the static properties read through this field, so using them before any Awake has run
    /// throws a NullReferenceException. The last instance to wake is the one used.
    /// </summary>
    static SphericalWorld m_instance;

    [SerializeField]
    float m_worldBaseRadius = 10f;
    [SerializeField]
    float m_runningSpeed = 5f;

    BackgroundLayer[] m_layers;

    public static float WorldBaseRadius { get { return m_instance.m_worldBaseRadius; } }
    /// <summary>
    /// A radius of 10 gives about 62.83.
    /// </summary>
    public static float WorldBaseCircumference { get { return 2 * Mathf.PI * m_instance.m_worldBaseRadius; } }

    public static float RunningSpeed
    {
        get { return m_instance.m_runningSpeed; }
        set { m_instance.m_runningSpeed = value; }
    }

    void Awake()
    {
        m_instance = this;
    }
}
