// Stand-in for NGUI's HUDText (Tasharen), as the game customized it (Add with a scale, Contains,
// CharacterCenterPosition): each entry is shown as a child UILabel until its time is up.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    public class Entry
    {
        public string Text;
        public Color Color;
        public float TimeLeft;
        public UILabel Label;
    }

    // The owner's centre, where new entries appear.
    public Vector3 CharacterCenterPosition;

    private List<Entry> m_entries = new List<Entry>();

    // Numbers show as NGUI shows them: rounded, with '+' when positive; zero shows nothing.
    public void Add(object obj, Color c, float stayDuration, float scale)
    {
        if (!enabled)
        {
            return;
        }
        string text;
        if (obj is float || obj is int || obj is double)
        {
            float value = System.Convert.ToSingle(obj);
            if (value == 0f)
            {
                return;
            }
            int rounded = Mathf.RoundToInt(value);
            text = value < 0f ? rounded.ToString() : "+" + rounded;
        }
        else
        {
            text = obj != null ? obj.ToString() : "";
        }

        GameObject go = new GameObject("HUDText " + text);
        go.layer = gameObject.layer;
        go.transform.SetParent(transform, false);
        go.transform.localPosition = CharacterCenterPosition;
        go.transform.localScale = Vector3.one * scale;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        label.color = c;
        m_entries.Add(new Entry { Text = text, Color = c, TimeLeft = stayDuration, Label = label });
    }

    // Whether a shown entry holds this text.
    public bool Contains(string text)
    {
        foreach (Entry e in m_entries)
        {
            if (e.Text.Contains(text))
            {
                return true;
            }
        }
        return false;
    }

    private void Update()
    {
        for (int i = m_entries.Count - 1; i >= 0; i--)
        {
            Entry e = m_entries[i];
            e.TimeLeft -= Time.deltaTime;
            if (e.TimeLeft <= 0f)
            {
                if (e.Label != null)
                {
                    Destroy(e.Label.gameObject);
                }
                m_entries.RemoveAt(i);
            }
        }
    }
}
