/*
 * Reads tutorials from an XML resource into a lookup by tutorial ID, each tutorial holding its
 * pages in XML order. Unlike the question and side story data, nothing loads on first access:
 * LoadData must run before Data is read, and Data is null until then.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

// Page titles and contents stay term keys: TutorialPopup localizes them when it shows a page.
public class TutorialDataManager
{
    #region Data
    static TutorialDataManager m_instance;
    static TutorialDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new TutorialDataManager();
            return m_instance;
        }
    }

    Dictionary<string, TutorialData> m_data;
    public static Dictionary<string, TutorialData> Data { get { return Instance.m_data; } }
    #endregion

    #region Methods
    public static void LoadData() { Instance._loadData(); }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<TutorialData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/TutorialData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<TutorialData>)serializer.Deserialize(reader);

        m_data = new Dictionary<string, TutorialData>();
        for (int i = 0; i < data.Count; i++)
        {
            // A repeated TutorialID throws on Add.
            m_data.Add(data[i].TutorialID, data[i]);
        }
    }
    #endregion
}

[Serializable]
public class TutorialData
{
    public string TutorialID;
    public TutorialPage[] Pages;
}

[Serializable]
public class TutorialPage
{
    public string Title;
    public string Content;
    public string SpriteName;
}
