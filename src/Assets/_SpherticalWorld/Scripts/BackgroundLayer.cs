using UnityEngine;

public class BackgroundLayer : MonoBehaviour
{
    [HideInInspector]
    public int _sortingLayer;
    Vector3 __rotCache = Vector3.zero;

    /// <summary>
    /// The setter copies all three Euler angles and replaces only z, so the x and y tilt of the
    /// layer is kept.
    /// </summary>
    public float Rotation
    {
        get { return transform.localEulerAngles.z; }
        set
        {
            __rotCache = transform.localEulerAngles;
            __rotCache.z = value;
            transform.localEulerAngles = __rotCache;
        }
    }

    void Update ()
    {
        // The layer only pauses when a GroundManager exists and is not running; with no
        // GroundManager it keeps turning.
        if (GroundManager.Instance != null && !GroundManager.Instance.Run)
            return;
        // Decreases the angle by RunningSpeed degrees each second, so the default of 5 turns the
        // layer 5 degrees per second.
        Rotation -= SphericalWorld.RunningSpeed * Time.deltaTime;
    }
}
