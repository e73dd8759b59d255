/*
 * Reads trait descriptions from an XML resource into a lookup by trait type, translating Title and
 * Content once at load time. Data is null until LoadData is called, and each call rebuilds the
 * dictionary from the resource.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

public class TraitsDataManager
{
    #region Data
    static TraitsDataManager m_instance;
    static TraitsDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new TraitsDataManager();
            return m_instance;
        }
    }

    Dictionary<TraitTypes, TraitsData> m_data;
    public static Dictionary<TraitTypes, TraitsData> Data { get { return Instance.m_data; } }
    #endregion

    #region Methods
    public static void LoadData() { Instance._loadData(); }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<TraitsData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/TraitsData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<TraitsData>)serializer.Deserialize(reader);

        m_data = new Dictionary<TraitTypes, TraitsData>();
        for (int i = 0; i < data.Count; i++)
        {
            LocalizedString ls = data[i].Title;
            // Translated text replaces the term. An untranslated term is kept behind "<m>": a term
            // with no row in the terms file becomes "<m>" followed by the term.
            data[i].Title = ls != string.Empty ? (string)ls : "<m>" + data[i].Title;
            ls = data[i].Content;
            data[i].Content = ls != string.Empty ? (string)ls : "<m>" + data[i].Content;
            // Each TraitID may appear only once; a repeat throws on Add.
            m_data.Add(data[i].TraitID, data[i]);
        }
    }
    #endregion
}

[Serializable]
public class TraitsData
{
    public TraitTypes TraitID;
    public string Title;
    public string Content;
}
