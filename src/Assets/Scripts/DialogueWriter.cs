using System.Collections.Generic;
using UnityEngine;

// Types a dialogue line into its label, a few characters a second; the confirm or skip key shows the
// whole line at once. onFinished runs when the whole line is shown.
public class DialogueWriter : MonoBehaviour
{
    private const int DEFAULT_SPEED = 30;

    public UILabel Label;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private string m_confirmKey;
    private string m_skipKey;
    private string m_message = string.Empty;
    private int m_speed = DEFAULT_SPEED;
    private float m_shownChars;
    private bool m_isTyping;
    private bool m_isFinishPending;

    public void Initialize(string confirmKey, string skipKey)
    {
        m_confirmKey = confirmKey;
        m_skipKey = skipKey;
    }

    public void SetupMessage(string message, int speed = DEFAULT_SPEED)
    {
        m_message = message;
        m_speed = speed;
        m_shownChars = 0f;
        m_isTyping = false;
        m_isFinishPending = false;
        Label.text = string.Empty;
    }

    public void PlayMessage(bool fastForward)
    {
        if (fastForward)
            ShowAll();
        else
            m_isTyping = true;
    }

    void Update()
    {
        if (m_isFinishPending)
        {
            m_isFinishPending = false;
            EventDelegate.Execute(onFinished);
        }
        else if (m_isTyping)
        {
            if (InputManager.GetKeyDown(m_confirmKey) || InputManager.GetKeyDown(m_skipKey))
            {
                ShowAll();
                return;
            }

            m_shownChars += m_speed * Time.deltaTime;
            int count = Mathf.Min((int)m_shownChars, m_message.Length);
            if (count > 0)
            {
                // An NGUI colour tag ("[FF0000]", "[-]") is shown whole.
                int tagStart = m_message.LastIndexOf('[', count - 1);
                int tagEnd = tagStart >= 0 ? m_message.IndexOf(']', tagStart) : -1;
                if (tagEnd >= count)
                {
                    count = tagEnd + 1;
                    m_shownChars = count;
                }
            }
            Label.text = m_message.Substring(0, count);
            if (count == m_message.Length)
            {
                m_isTyping = false;
                EventDelegate.Execute(onFinished);
            }
        }
    }

    // The finish is told on the next frame, so that the key that ended the typing does not also
    // answer the "line read" wait.
    private void ShowAll()
    {
        m_isTyping = false;
        Label.text = m_message;
        m_isFinishPending = true;
    }
}
