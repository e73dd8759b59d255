/*
 * Editable copy of the character data list. LoadXML reads the resource CharacterDataManager reads,
 * AddNewData appends an entry with CharacterData's field defaults, and CreateXML overwrites the
 * XML file at that Resources path with the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class CharacterDataXML : MonoBehaviour
{
    public List<CharacterData> Data;

    private string XMLName = "CharacterData";

    public void LoadXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<CharacterData>));

        TextAsset c_dataXml = Resources.Load("XML Data/PreData/" + XMLName) as TextAsset;
        var reader = XmlReader.Create(new StringReader(c_dataXml.text));
        // No localization step runs here, so the list keeps the authored text and CreateXML writes
        // it back unchanged.
        Data = serializer.Deserialize(reader) as List<CharacterData>;
    }

    public void AddNewData()
    {
        Data.Add(new CharacterData());
    }

    public void CreateXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<CharacterData>));
        var filePath = Application.dataPath + "/GameData/Resources/XML Data/PreData/" + XMLName + ".xml";
        StreamWriter writer = new StreamWriter(filePath);
        serializer.Serialize(writer, Data);
        writer.Close();
    }
}
