/*
 * MonoBehaviour holding an editable spell list. LoadXML reads the SpellData resource into Data,
 * AddNewData appends a blank entry, and CreateXML serializes Data back to the XML file inside the
 * project's Resources folder. That file is the same asset that LoadXML and SpellDataManager read.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class SpellDataXML : MonoBehaviour
{
    public List<SpellData> Data;
    
    string XMLName = "SpellData";

    public void LoadXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<SpellData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/" + XMLName);
        
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        Data = (List<SpellData>)serializer.Deserialize(reader);
    }

    public void AddNewData()
    {
        Data.Add(new SpellData());
    }

    public void CreateXML()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<SpellData>));
        // This path mirrors the Resources path used by LoadXML, and the StreamWriter overwrites
        // any existing file.
        string filepath = Application.dataPath + "/GameData/Resources/XML Data/PreData/" + XMLName + ".xml";
        StreamWriter writer = new StreamWriter(filepath);
        serializer.Serialize(writer, Data);
        writer.Close();
    }
}
