/*
 * Lazily created singleton that loads spell definitions from an XML resource, localizes each title
 * and content string, and indexes them by skill ID. LoadData must run before Data is read; until
 * then Data returns null.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

public class SpellDataManager
{
    #region Data
    static SpellDataManager m_instance;
    static SpellDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new SpellDataManager();
            return m_instance;
        }
    }

    Dictionary<SkillID, SpellData> m_data;
    public static Dictionary<SkillID, SpellData> Data { get { return Instance.m_data; } }
    #endregion

    #region Methods
    // Call to initialise the entire System
    public static void LoadData() { Instance._loadData(); }

    // All the logic goes here.
    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<SpellData>));
        // Resources.Load returns null for a missing asset, and reading textAsset.text on the next
        // line would then throw.
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/SpellData");

        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));

        var data = (List<SpellData>)serializer.Deserialize(reader);
        Debug.Log("Spell:"+data.Count);
        for (int i=0;i<data.Count;++i)
        {
            // Each string goes through LocalizedString and back. A non-empty result replaces the
            // field, while an empty one keeps the original text with "<m>" in front; for example,
            // a Title "Fireball" that yields an empty result becomes "<m>Fireball".
            LocalizedString ls = data[i].Title;
            if (ls != string.Empty)
            {
                data[i].Title = ls;
            }
            else
            {
                data[i].Title = "<m>" + data[i].Title;
            }
            ls = data[i].Content;
            if (ls != string.Empty)
            {
                data[i].Content = ls;
            }
            else
            {
                data[i].Content = "<m>" + data[i].Content;
            }
        }
        // A fresh dictionary is built on each call, so reloading replaces the old table.
        // Dictionary.Add throws if two entries share a SpellID.
        m_data = new Dictionary<SkillID, SpellData>();
        for (int i = 0; i < data.Count; i++)
        {
            m_data.Add(data[i].SpellID, data[i]);
        }
    }
    #endregion
}
