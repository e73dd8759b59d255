using UnityEngine;

// The trailing bar behind an HP bar: after a hit it waits a moment, then shrinks to the HP bar's width.
public class HPSlider : MonoBehaviour
{
    private const float TRAIL_DELAY = 0.5f;
    private const float TRAIL_SPEED = 400f; // width per second

    private float m_delay;

    public UIWidget HPBar;
    public UIWidget Background;

    public void Reset(int width)
    {
        Background.width = width;
        m_delay = 0f;
    }

    public void UpdateHPBackground()
    {
        m_delay = TRAIL_DELAY;
        if (HPBar.width > Background.width)
        {
            Background.width = HPBar.width;
        }
    }

    void Update()
    {
        if (m_delay > 0f)
        {
            m_delay -= Time.deltaTime;
        }
        else if (Background.width > HPBar.width)
        {
            Background.width = Mathf.Max(HPBar.width, Background.width - Mathf.CeilToInt(TRAIL_SPEED * Time.deltaTime));
        }
    }
}
