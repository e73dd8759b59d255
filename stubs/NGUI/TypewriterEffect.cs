// Stand-in for NGUI's TypewriterEffect (Tasharen), as the game customized it (a public FullText):
// reveals the text into the UILabel on the same object, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
    public string FullText = "";
    public int charsPerSecond = 20;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private UILabel m_label;
    private string m_text = "";
    private float m_elapsed;
    private bool m_reset = true;
    private bool m_active;

    public void ResetToBeginning()
    {
        Finish();
        m_reset = true;
        m_active = true;
        Update();
    }

    // Shows all at once and reports the end, as NGUI does (also when disabled midway).
    public void Finish()
    {
        if (!m_active)
        {
            return;
        }
        m_active = false;
        if (!m_reset)
        {
            m_label.text = m_text;
        }
        EventDelegate.Execute(onFinished);
    }

    private void OnEnable()
    {
        m_reset = true;
        m_active = true;
    }

    private void OnDisable()
    {
        Finish();
    }

    private void Update()
    {
        if (!m_active)
        {
            return;
        }
        if (m_reset)
        {
            m_reset = false;
            m_elapsed = 0f;
            m_label = GetComponent<UILabel>();
            m_text = string.IsNullOrEmpty(FullText) ? m_label.text : FullText;
        }
        else
        {
            m_elapsed += Time.deltaTime;
        }
        // The first character shows at once, then charsPerSecond of them each second.
        int shown = Mathf.Min(m_text.Length, 1 + Mathf.FloorToInt(m_elapsed * Mathf.Max(1, charsPerSecond)));
        m_label.text = m_text.Substring(0, shown);
        if (shown >= m_text.Length)
        {
            m_active = false;
            EventDelegate.Execute(onFinished);
        }
    }
}
