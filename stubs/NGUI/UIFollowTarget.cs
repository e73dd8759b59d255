// Stand-in for NGUI (Tasharen): UIFollowTarget, which keeps a UI object over a world object.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
    public delegate void OnVisibilityChange(bool isVisible);

    public Transform target;
    public OnVisibilityChange onChange;

    private int m_isVisible = -1;

    public bool isVisible
    {
        get { return m_isVisible == 1; }
    }

    // There is no camera to leave: the target is always in view, so the object sits on it.
    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }
        if (m_isVisible != 1)
        {
            m_isVisible = 1;
            if (onChange != null)
            {
                onChange(true);
            }
        }
        transform.position = target.position;
    }
}
