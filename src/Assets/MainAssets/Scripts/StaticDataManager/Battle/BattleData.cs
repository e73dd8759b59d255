/*
 * Serializable record of one battle party, keyed by PartyCode in BattleDataManager. XmlSerializer
 * builds it through the parameterless constructor.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BattleData
{
    public string PartyCode;
    public List<PartyMember> PartyMembers;
    public List<PartyMember> Reinforcements;
    public SideStorySaveData[] SideStoryEventRequirement;

    public string Note;

    public BattleData()
    {
        
    }
}
