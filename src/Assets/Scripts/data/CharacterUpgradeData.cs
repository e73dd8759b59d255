using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using I2.Loc;

// The other half of CharacterUpgradeDataManager: the upgrade cards of each character and the leader
// ("Princess" stands for the leader of either story), read from "XML Data/PreData/CharacterUpgradeData".
public partial class CharacterUpgradeDataManager
{
    // Builds the cards anew from the data, in the current language, each with the lock state the data gives it
    // (decrees locked); a save's unlocked decrees are then opened with UnlockUpgrade.
    public void ResetDictionary()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(List<CharacterUpgradeData>));
        TextAsset textAsset = Resources.Load<TextAsset>("XML Data/PreData/CharacterUpgradeData");
        XmlReader reader = XmlReader.Create(new StringReader(textAsset.text));
        var data = (List<CharacterUpgradeData>)serializer.Deserialize(reader);

        m_data = new Dictionary<CharacterTypes, CharacterUpgradeData>();
        for (int i = 0; i < data.Count; i++)
        {
            data[i].CharacterUpgradeDict = new Dictionary<AlignmentType, List<UpgradeSet>>();
            foreach (AlignmentType alignment in Enum.GetValues(typeof(AlignmentType)))
            {
                data[i].CharacterUpgradeDict.Add(alignment, new List<UpgradeSet>());
            }
            for (int j = 0; j < data[i].UpgradeSets.Length; j++)
            {
                UpgradeSet set = data[i].UpgradeSets[j];
                LocalizedString ls = set.UpgradeDescription;
                set.UpgradeDescription = ls != string.Empty ? (string)ls : "<m>" + set.UpgradeDescription;
                ls = set.UpgradeDetailDescription;
                set.UpgradeDetailDescription = ls != string.Empty ? (string)ls : "<m>" + set.UpgradeDetailDescription;
                data[i].CharacterUpgradeDict[set.UpgradeAlignment].Add(set);
            }
            m_data.Add(data[i].CharacterID, data[i]);
        }
    }

    public static void UnlockUpgrade(string upgradeID)
    {
        foreach (CharacterUpgradeData data in Instance.m_data.Values)
        {
            foreach (List<UpgradeSet> sets in data.CharacterUpgradeDict.Values)
            {
                for (int i = 0; i < sets.Count; i++)
                {
                    if (sets[i].UpgradeID == upgradeID)
                    {
                        sets[i].Unlocked = true;
                    }
                }
            }
        }
    }
}

[Serializable]
public class CharacterUpgradeData
{
    public CharacterTypes CharacterID;
    public UpgradeCheckConditionType Condition;
    public int ConditionParameter;          // the CharacterTypes or SkillID the condition names
    public UpgradeSet[] UpgradeSets;

    [XmlIgnore]
    public Dictionary<AlignmentType, List<UpgradeSet>> CharacterUpgradeDict;

    // Whether this character's cards are dealt: the player has the character (any form), or has the spell equipped.
    public bool ConditionMet()
    {
        if (Condition == UpgradeCheckConditionType.HasSpellEquipped)
        {
            return GeneralDataManager.Instance.EquipedSpellList.Contains((SkillID)ConditionParameter);
        }
        CharacterTypes character = (CharacterTypes)ConditionParameter;
        if (character == CharacterTypes.Princess || character == CharacterTypes.Legate)
        {
            return true;
        }
        List<CharacterTypes> unlocked = GeneralDataManager.Instance.UnlockedCharacter;
        for (int i = 0; i < unlocked.Count; i++)
        {
            if (unlocked[i].ToString().StartsWith(character.ToString()))
            {
                return true;
            }
        }
        return false;
    }
}
