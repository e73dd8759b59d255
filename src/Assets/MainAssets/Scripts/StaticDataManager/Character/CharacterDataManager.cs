/*
 * Lazily created singleton that reads the character XML resource and converts each entry's name,
 * title and description through I2's LocalizedString. It stores the results in a dictionary keyed
 * by CharacterType. Data is null until LoadData runs, and each call replaces the whole dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class CharacterDataManager
{
    private static CharacterDataManager m_instance = null;

    private Dictionary<CharacterTypes, CharacterData> m_data;

    public CharacterDataManager()
    {
    }

    private static CharacterDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new CharacterDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<CharacterTypes, CharacterData> Data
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
        XmlSerializer serializer = new XmlSerializer(typeof(List<CharacterData>));

        TextAsset c_dataXml = Resources.Load("XML Data/PreData/CharacterData") as TextAsset;
        var reader = XmlReader.Create(new StringReader(c_dataXml.text));
        List<CharacterData> dataList = serializer.Deserialize(reader) as List<CharacterData>;

        for (var i = 0; i < dataList.Count; i++)
        {
            // localization support
            I2.Loc.LocalizedString tempText;
            // Assigning the string to a LocalizedString and comparing it with string.Empty both
            // use the type's implicit conversions. The field is overwritten only when the
            // converted text is non-empty; otherwise the XML text stays.
            tempText = dataList[i].CharacterName;
            if (tempText != string.Empty)
            {
                dataList[i].CharacterName = tempText;
            }
            tempText = dataList[i].CharacterTitle;
            if (tempText != string.Empty)
            {
                dataList[i].CharacterTitle = tempText;
            }
            tempText = dataList[i].CharacterDescription;
            if (tempText != string.Empty)
            {
                dataList[i].CharacterDescription = tempText;
            }
        }

        // The converted text is stored as plain strings. Add throws ArgumentException on a
        // repeated CharacterType, which aborts the load.
        m_data = new Dictionary<CharacterTypes, CharacterData>();
        for (var i = 0; i < dataList.Count; i++)
        {
            m_data.Add(dataList[i].CharacterType, dataList[i]);
        }
    }
}
