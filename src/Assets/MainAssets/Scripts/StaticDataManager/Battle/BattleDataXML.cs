/*
 * Editable copy of the battle data list. LoadXML reads the same resource BattleDataManager reads,
 * AddNewData appends a default entry, and CreateXML writes the list back to the XML file under
 * that Resources path.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class BattleDataXML : MonoBehaviour
{
    public List<BattleData> Data;

    private string XMLName = "BattleData";

    public void LoadXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<BattleData>));

        TextAsset b_dataXml = Resources.Load("XML Data/PreData/" + XMLName) as TextAsset;
        var reader = XmlReader.Create(new StringReader(b_dataXml.text));
        Data = serializer.Deserialize(reader) as List<BattleData>;
    }

    public void AddNewData()
    {
        Data.Add(new BattleData());
    }

    public void CreateXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<BattleData>));
        var filePath = Application.dataPath + "/GameData/Resources/XML Data/PreData/" + XMLName + ".xml";
        // A StreamWriter given only a path overwrites an existing file rather than appending to
        // it.
        StreamWriter writer = new StreamWriter(filePath);
        serializer.Serialize(writer, Data);
        writer.Close();
    }
}
