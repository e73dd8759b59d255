/*
 * Places an object on the spherical world from a stored position and rotation. Setting Position or
 * Rotation runs RGMath.CartesionToPolar against the world base radius and writes local position
 * and z angle. The script runs in edit mode as well. Initialize, called from Awake, caches the
 * object's own renderer, child renderers and Spine skeletons, which SortDepth later uses. If those
 * caches are empty, sorting is skipped.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

[ExecuteInEditMode]
public class PolarCoordinate : MonoBehaviour
{
    [SerializeField]
    Vector3 _position = Vector3.zero;
    [SerializeField]
    float _rotation;

    Renderer cachedRenderer;
    List<Renderer> childRenderers;
    List<SkeletonAnimation> childSkeletons;

    public Vector3 Position
    {
        get { return _position; }
        set
        {
            _position = value;
            NormalizeToPolarCoordinate();
        }
    }

    public float Rotation
    {
        get { return _rotation; }
        set
        {
            _rotation = value;
            NormalizeToPolarCoordinate();
        }
    }

    void Awake()
    {
        Initialize();
    }

    public void Initialize()
    {
        // Copies the current local z into the stored position, so the first normalize keeps the
        // depth the object already has.
        _position.z = transform.localPosition.z;

        cachedRenderer = GetComponent<Renderer>();
        childRenderers = new List<Renderer>(GetComponentsInChildren<Renderer>());
        childSkeletons = new List<SkeletonAnimation>(GetComponentsInChildren<SkeletonAnimation>());
    }

    public void NormalizeToPolarCoordinate()
    {
        Vector2 output = Vector2.zero;
        float rotation = 0;

        // Wraps the rotation into [0, 360); for example, -30 becomes 330.
        _rotation = Mathf.Repeat(_rotation, 360);
        RGMath.CartesionToPolar(_position, ref output, ref rotation, SphericalWorld.WorldBaseRadius);
        transform.localPosition = new Vector3(output.x, output.y, _position.z);
        // The z angle is the conversion's angle plus the stored rotation, while the x and y angles
        // are kept.
        transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rotation + _rotation);

        SortDepth();
    }

    void SortDepth()
    {
        // Own renderer order is z*-10 plus parent z*-10, and children use z*-1 plus the same
        // parent term. For example, z 2 under a parent at z 1 gives -30 for the own renderer and
        // -12 for children.
        float parentDepth = 0;
        float depthScale = -10;
        float childDepthScale = -1f;

        if (transform.parent != null)
            parentDepth = transform.parent.localPosition.z * depthScale;


        if (cachedRenderer != null)
            cachedRenderer.sortingOrder = Mathf.RoundToInt((_position.z * depthScale) + parentDepth);


        if (childRenderers != null)
        {
            foreach (var r in childRenderers)
            {
                // GetComponentsInChildren also returns the object's own renderer, so it is skipped
                // here along with destroyed entries.
                if (r != null && r != cachedRenderer)
                    r.sortingOrder = Mathf.RoundToInt((_position.z * childDepthScale) + parentDepth);
            }
        }

        if (childSkeletons != null)
        {
            foreach (var skeleton in childSkeletons)
            {
                // Skeleton renderers were already set in the loop above. Here they are overwritten
                // with the child value plus one, so they draw above plain children at the same
                // depth.
                skeleton.GetComponent<Renderer>().sortingOrder = Mathf.RoundToInt((_position.z * childDepthScale) + parentDepth) + 1;
            }
        }
    }
}
