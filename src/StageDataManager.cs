/*
 * Lazily created singleton that deserializes the StageData XML resource into a list and indexes
 * the entries by their ID. LoadData must run before Data is read; otherwise Data is null.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

public class StageDataManager
{
    #region Data
    static StageDataManager m_instance;
    static StageDataManager Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new StageDataManager();
            return m_instance;
        }
    }

    Dictionary<StageID, StageData> m_data;
    public static Dictionary<StageID, StageData> Data { get { return Instance.m_data; } }
    #endregion

    #region Methods
    // Call to initialise the entire System
    public static void LoadData() { Instance._loadData(); }

    // All the logic goes here.
    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<StageData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/StageData");

        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<StageData>)serializer.Deserialize(reader);

        // The table is rebuilt on every LoadData call. A duplicate ID makes Dictionary.Add throw,
        // leaving the table partly filled.
        m_data = new Dictionary<StageID, StageData>();
        for(int i=0; i<data.Count; i++)
        {
            m_data.Add(data[i].ID, data[i]);
        }
    }
    #endregion
}
