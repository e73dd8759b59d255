/*
 * Loads each side story's requirement list from XML on first use and answers which progression
 * value a side story waits for next. The lookup is keyed by side story type, with one entry per
 * type.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

// The progressions at which each side story has an event battle ("SIDESTORY_<type>_<progression>").
public class SideStoryDataManager
{
    #region Data
    static SideStoryDataManager m_instance;
    static SideStoryDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SideStoryDataManager();
                // Because loading happens on first access of Instance, the first call to
                // GetSideStoryRequirement triggers the one-time XML read.
                m_instance._loadData();
            }
            return m_instance;
        }
    }

    Dictionary<SideStoryCardType, SideStoryData> m_data;
    #endregion

    #region Methods
    // The first requirement at or above the progression; -1 when the side story has none left.
    public static int GetSideStoryRequirement(SideStoryCardType sideStory, int progression)
    {
        SideStoryData data;
        if (Instance.m_data.TryGetValue(sideStory, out data))
        {
            // Scans in array order, so the result is the nearest requirement only when
            // Requirements is ascending. With {2, 5, 9}, progression 3 gives 5, 5 gives 5 and 10
            // gives -1; an unknown side story also gives -1.
            for (int i = 0; i < data.Requirements.Length; i++)
            {
                if (data.Requirements[i] >= progression)
                {
                    return data.Requirements[i];
                }
            }
        }
        return -1;
    }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<SideStoryData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/SideStoryData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<SideStoryData>)serializer.Deserialize(reader);

        m_data = new Dictionary<SideStoryCardType, SideStoryData>();
        for (int i = 0; i < data.Count; i++)
        {
            // A repeated SideStoryID makes Add throw.
            m_data.Add(data[i].SideStoryID, data[i]);
        }
    }
    #endregion
}

[Serializable]
public class SideStoryData
{
    public SideStoryCardType SideStoryID;
    public int[] Requirements;
}
