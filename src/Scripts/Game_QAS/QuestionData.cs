/*
 * Builds the question lookup lazily: the first read of Data creates the single instance and loads
 * it, so no separate load call is needed. Each question's solutions arrive from the XML as an
 * array and are re-indexed by alignment, so a caller can take the card for an alignment directly.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;

// The other half of QuestionDataManager: the card-event questions, read on first use from
// "XML Data/PreData/QuestionData". Messages stay term keys: QuestionPopup localizes them.
public partial class QuestionDataManager
{
    static QuestionDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new QuestionDataManager();
                // Loading inside the getter ties the one-time XML read to the first access of
                // Data.
                m_instance._loadData();
            }
            return m_instance;
        }
    }

    public static Dictionary<string, QuestionData> Data { get { return Instance.m_data; } }

    void _loadData()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<QuestionData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/QuestionData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<QuestionData>)serializer.Deserialize(reader);

        m_data = new Dictionary<string, QuestionData>();
        for (int i = 0; i < data.Count; i++)
        {
            // Solutions is not serialized, so it is rebuilt here from SolutionList. Two solutions
            // with the same Alignment make Add throw.
            data[i].Solutions = new Dictionary<AlignmentType, SolutionCardData>();
            for (int j = 0; j < data[i].SolutionList.Length; j++)
            {
                data[i].Solutions.Add(data[i].SolutionList[j].Alignment, data[i].SolutionList[j]);
            }
            // QuestionID must be unique; a repeat throws on Add.
            m_data.Add(data[i].QuestionID, data[i]);
        }
    }
}

[Serializable]
public class QuestionData
{
    public string QuestionID;
    public string QuestionMessage;
    public SolutionCardData[] SolutionList;

    /// <summary>
    /// Only _loadData fills this, so a QuestionData deserialized anywhere else has Solutions null.
    /// </summary>
    [XmlIgnore]
    public Dictionary<AlignmentType, SolutionCardData> Solutions;
}

// What picking the card of one alignment does to the story.
[Serializable]
public class SolutionCardData
{
    public AlignmentType Alignment;
    public SolutionCardType Type;
    public int ImageID;
    public int ChaosOrderModifier;
    public string ChaosOrderNotification;
    public StageID UnlockedStageID = StageID.NONE;
    public CharacterTypes AffectedCharacter;
    public SideStoryCardType AffectedSideStory;
    public int AffectedSideStoryModifier;
    public string ExemplarBackstoryID;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor. Field initializers still run, so a card
    /// whose XML omits UnlockedStageID keeps StageID.NONE.
    /// </summary>
    public SolutionCardData()
    {
    }

    /// <summary>
    /// Alignment is not among the parameters, so it stays at the enum's default value unless it is
    /// assigned afterwards.
    /// </summary>
    public SolutionCardData(SolutionCardType type, int imageID, int chaosOrderModifier, string chaosOrderNotification, StageID unlockedStageID,
        CharacterTypes affectedCharacter, SideStoryCardType affectedSideStory, int affectedSideStoryModifier, string exemplarBackstoryID)
    {
        Type = type;
        ImageID = imageID;
        ChaosOrderModifier = chaosOrderModifier;
        ChaosOrderNotification = chaosOrderNotification;
        UnlockedStageID = unlockedStageID;
        AffectedCharacter = affectedCharacter;
        AffectedSideStory = affectedSideStory;
        AffectedSideStoryModifier = affectedSideStoryModifier;
        ExemplarBackstoryID = exemplarBackstoryID;
    }
}
