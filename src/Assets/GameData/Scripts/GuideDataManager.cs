/*
 * Loads guide entries from the GuideData XML resource. GuideDataManager deserializes them once
 * through LoadData. It then passes each Title and Content through I2's LocalizedString and keys
 * the entries by GuideID, read back through the static Data property. GuideDataXML reads the same
 * resource into an editable list and can write it back into the project's Resources folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using I2.Loc;

public class GuideDataManager {

  static GuideDataManager m_instance;
  /// <summary>
  /// Created lazily on first access, so Data stays null until LoadData has run.
  /// </summary>
  static GuideDataManager Instance {
    get {
      if (m_instance == null) {
        m_instance = new GuideDataManager();
      }
      return m_instance;
    }
  }

  private Dictionary<string, GuideData> m_data;
  public static Dictionary<string, GuideData> Data { get { return Instance.m_data; } }

  public GuideDataManager() {

  }

  public static void LoadData() {
    Instance._loadData();
  }

  void _loadData() {
    // This new code use I2 localized.
    XmlSerializer serial1 = new XmlSerializer (typeof(List<GuideData>));
    TextAsset xd1 = Resources.Load<TextAsset>("XML Data/PreData/GuideData");
    // Resources.Load returns null when the asset is missing, so xd1.text then throws before m_data
    // is touched.
    XmlReader reader1 = XmlReader.Create(new StringReader(xd1.text));
    List<GuideData> temp = (List<GuideData>)serial1.Deserialize (reader1);
    for (int i = 0; i < temp.Count; i++) {
      LocalizedString ls = temp [i].Title;
      // When the string form of ls is empty, the field keeps its raw text with a "<m>" prefix,
      // e.g. a Title of "intro" becomes "<m>intro".
      if (ls != string.Empty) {
        temp [i].Title = ls;
      } else {
        temp [i].Title = "<m>" + temp [i].Title;
      }
      ls = temp [i].Content;
      if (ls != string.Empty) {
        temp [i].Content = ls;
      } else {
        temp [i].Content = "<m>" + temp [i].Content;
      }
    }
    // m_data is replaced before filling, and Add throws on a duplicate or null GuideID, which
    // leaves only the entries added so far.
    m_data = new Dictionary<string, GuideData>();
    for (int i = 0; i < temp.Count; i++) {
      m_data.Add (temp[i].GuideID, temp[i]);
    }
    // End new code.
  }
}

public class GuideDataXML : MonoBehaviour {

  public List<GuideData> Data;

  private string XMLName = "GuideData";

  public GuideDataXML() {
    
  }

  public void LoadXML () {
    XmlSerializer serial1 = new XmlSerializer (typeof(List<GuideData>));
    TextAsset xd1 = Resources.Load<TextAsset>("XML Data/PreData/" + XMLName);
    XmlReader reader1 = XmlReader.Create(new StringReader(xd1.text));
    Data = (List<GuideData>)serial1.Deserialize (reader1);
  }

  public void AddNewData() {
    // Data must already be non-null, e.g. after LoadXML.
    Data.Add (new GuideData());
  }

  public void CreateXML() {
    XmlSerializer serial2 = new XmlSerializer (typeof(List<GuideData>));
    string path2 = Application.dataPath + "/GameData/Resources/XML Data/PreData/" + XMLName + ".xml";
    // StreamWriter replaces any existing file at this path.
    var stream = new StreamWriter (path2);
    serial2.Serialize (stream, Data);
    stream.Close ();
  }
}

[Serializable]
public class GuideData {
  public string GuideID;
  public string Title;
  [TextArea(1, 5)]
  public string Content;
}
