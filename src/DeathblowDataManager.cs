/*
 * Loads the deathblow table from an XML resource into two lookups, one keyed by SkillID and one by
 * display name, held by a lazily created private singleton. LoadData must run before Data or
 * InverseLookup are read, since both return null until then. Each call rebuilds both lookups.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

public class DeathblowDataManager
{
    #region Data
    static DeathblowDataManager m_instance;
    static DeathblowDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new DeathblowDataManager();
            return m_instance;
        }
    }

    Dictionary<SkillID, DeathblowItem> m_data;
    Dictionary<string, DeathblowItem> m_inverseLookup;
    public static Dictionary<SkillID, DeathblowItem> Data { get { return Instance.m_data; } }
    // by localized name, as the menus list them
    public static Dictionary<string, DeathblowItem> InverseLookup { get { return Instance.m_inverseLookup; } }
    #endregion

    #region Methods
    public static void LoadData() { Instance._loadData(); }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<DeathblowItem>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/DeathblowData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<DeathblowItem>)serializer.Deserialize(reader);

        m_data = new Dictionary<SkillID, DeathblowItem>();
        m_inverseLookup = new Dictionary<string, DeathblowItem>();
        for (int i = 0; i < data.Count; i++)
        {
            LocalizedString ls = data[i].DeathblowName;
            // Each text is looked up as a localization term. When the term converts to an empty
            // string, the raw text is kept with a "<m>" prefix, and InverseLookup's key carries
            // that prefix too.
            data[i].DeathblowName = ls != string.Empty ? (string)ls : "<m>" + data[i].DeathblowName;
            ls = data[i].DeathblowDescription;
            data[i].DeathblowDescription = ls != string.Empty ? (string)ls : "<m>" + data[i].DeathblowDescription;

            // A duplicate DeathblowID throws ArgumentException from Add, while a duplicate name
            // silently overwrites the earlier item in InverseLookup.
            m_data.Add(data[i].DeathblowID, data[i]);
            m_inverseLookup[data[i].DeathblowName] = data[i];
        }
    }
    #endregion
}

[Serializable]
public class DeathblowItem
{
    public SkillID DeathblowID;
    public string DeathblowName;
    public string DeathblowDescription;
    public VFXType[] DeathblowVFX;
    public ProjectileType[] DeathblowProjectile;
}
