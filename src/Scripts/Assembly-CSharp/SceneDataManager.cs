/*
 * Loads a scene script from Resources and parses it into a SceneData. Its Actions list holds one
 * SceneAction per recognised child of the root scene element, in document order. The asset name is
 * the scene ID under SceneData/, with a suffix added when the current localization language is one
 * of the languages handled below.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;
using I2.Loc;

public class SceneDataManager
{
    const string DATAPATH = "SceneData/";
    public SceneDataManager()
    {
    }

    public static SceneData LoadData(string sceneID)
    {
        TextAsset data = Resources.Load(DATAPATH + sceneID) as TextAsset;

        // A localized asset replaces the base one outright. If the localized asset is absent,
        // Resources.Load gives null and the method returns null rather than falling back to the
        // base asset.
        if(LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage("Japanese", true))
        {
            data = Resources.Load(DATAPATH +sceneID+"_JP") as TextAsset;
        }
        else if (LocalizationManager.CurrentLanguage == "Indonesian" && LocalizationManager.HasLanguage("Indonesian", true))
        {
            data = Resources.Load(DATAPATH + sceneID + "_ID") as TextAsset;
        }
        else if (LocalizationManager.CurrentLanguage == "Russian" && LocalizationManager.HasLanguage("Russian", true))
        {
            data = Resources.Load(DATAPATH + sceneID + "_RU") as TextAsset;
        }
        else if (LocalizationManager.CurrentLanguage == "Chinese" && LocalizationManager.HasLanguage("Chinese", true))
        {
            data = Resources.Load(DATAPATH + sceneID + "_ZH") as TextAsset;
        }
        else if (LocalizationManager.CurrentLanguage == "TraditionalChinese" && LocalizationManager.HasLanguage("TraditionalChinese", true))
        {
            data = Resources.Load(DATAPATH + sceneID + "_TW") as TextAsset;
        }

        if (data != null)
        {
            XmlDocument res = new XmlDocument();
            // With the resolver set to null, the parser does not fetch external resources such as
            // a referenced DTD.
            res.XmlResolver = null;
            res.LoadXml(data.text);

            // An XML document has a single root, so this finds at most one node. A root with any
            // other name yields a SceneData with an empty Actions list.
            XmlNodeList actionNodeList = res.SelectNodes("/scene");


            SceneData sceneData = new SceneData();
            sceneData.Actions = new List<SceneAction>();
            sceneData.SceneID = sceneID;
            foreach (XmlNode cycleNode in actionNodeList)
            {
                foreach (XmlNode action in cycleNode.ChildNodes)
                {
                    SceneAction SA = SceneAction.ParseXMLNode(action);
                    // Null results from unknown names, comments or text nodes are dropped here.
                    if(SA != null)
                        sceneData.Actions.Add(SA);
                }
            }

            return sceneData;
        }
        // Reached only when no asset was loaded for the chosen name.
        return null;
    }
}
