/*
 * Reads the exemplar backstory entries from an XML resource into a lookup by backstory ID. While
 * loading, it replaces each entry's Title and Content term with its translation. Nothing loads on
 * first access: Data stays null until LoadData is called, and each call rebuilds the dictionary.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

public class ExemplarBackstoryDataManager
{
    #region Data
    static ExemplarBackstoryDataManager m_instance;
    static ExemplarBackstoryDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new ExemplarBackstoryDataManager();
            return m_instance;
        }
    }

    Dictionary<string, ExemplarBackstoryData> m_data;
    public static Dictionary<string, ExemplarBackstoryData> Data { get { return Instance.m_data; } }
    #endregion

    #region Methods
    public static void LoadData() { Instance._loadData(); }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<ExemplarBackstoryData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/ExemplarBackstoryData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<ExemplarBackstoryData>)serializer.Deserialize(reader);

        m_data = new Dictionary<string, ExemplarBackstoryData>();
        for (int i = 0; i < data.Count; i++)
        {
            LocalizedString ls = data[i].Title;
            // A term that has a translation is replaced by that text. A term with none translates
            // to the empty string, so it is kept and prefixed with "<m>": a missing term "X"
            // becomes "<m>X". The text is fixed in the language current at load time, so a later
            // language change needs another LoadData.
            data[i].Title = ls != string.Empty ? (string)ls : "<m>" + data[i].Title;
            ls = data[i].Content;
            data[i].Content = ls != string.Empty ? (string)ls : "<m>" + data[i].Content;
            // Add throws on a repeated BackstoryID, leaving the dictionary only partly filled.
            m_data.Add(data[i].BackstoryID, data[i]);
        }
    }
    #endregion
}

[Serializable]
public class ExemplarBackstoryData
{
    public string BackstoryID;
    public string Title;
    public string Content;
}
