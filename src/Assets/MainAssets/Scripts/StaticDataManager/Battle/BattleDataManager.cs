/*
 * Lazily created singleton that loads the battle XML resource on each LoadData call and exposes it
 * as a dictionary keyed by party code. Data stays null until LoadData has run.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class BattleDataManager
{
    private static BattleDataManager m_instance = null;

    private Dictionary<string, BattleData> m_data;

    public BattleDataManager()
    {
    }

    private static BattleDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new BattleDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<string, BattleData> Data
    {
        get
        {
            return Instance.m_data;
        }
    }

    public static void LoadData()
    {
        Instance._loadData();
    }

    private void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<BattleData>));

        // If the resource is missing, the cast yields null and the next line throws
        // NullReferenceException.
        TextAsset b_dataXml = Resources.Load("XML Data/PreData/BattleData") as TextAsset;
        var reader = XmlReader.Create(new StringReader(b_dataXml.text));
        List<BattleData> dataList = serializer.Deserialize(reader) as List<BattleData>;

        m_data = new Dictionary<string, BattleData>();
        for (var i = 0; i < dataList.Count; i++)
        {
            // Dictionary.Add throws ArgumentException on a repeated PartyCode and
            // ArgumentNullException on a null one, which aborts the load.
            m_data.Add(dataList[i].PartyCode, dataList[i]);
        }
    }
}
