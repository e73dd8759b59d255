/*
 * Plain data record for one stage. It holds flags for how the stage plays, its fixed party, its
 * battles and questions, what clearing it unlocks, and its links in the stage graph (next stages,
 * unlock requirements, evolutions and removals).
 */
using System;

// One stage of a story, read by StageDataManager from "XML Data/PreData/StageData".
[Serializable]
public class StageData
{
    public StageID ID;
    public string StageName;        // "<ID>_<MapNodeIcon>": the part after '_' picks the map icon and camera
    public string ChapterName;
    public string LocationName;
    public bool skipChapterName;
    public string BGMFileName;
    public string AMBFileName;
    public bool NoBGMAtStart;

    public bool IsTown;
    public bool IsFinalStage;
    public bool IsEventStage;
    public bool IsEventStageReplayable;
    public bool LoadCredits;
    public bool BooklessPrincess;
    public int EnemyLevelBoost;
    public int ItemDropQuality;

    public bool isFixedParty;
    /// <summary>
    /// The empty-array initializers mean a list the stage's XML omits stays empty rather than null,
    /// so callers can loop over it without a null check. FixedDeathblow has no initializer and can
    /// be null.
    /// </summary>
    public CharacterTypes[] FixedParty = new CharacterTypes[0];
    public SkillID[] FixedDeathblow;

    public EventTypes[] EventTypeList = new EventTypes[0];
    public string[] RandomBattles = new string[0];
    public SpecialBattleData[] SpecialBattleList = new SpecialBattleData[0];
    public string[] Questions = new string[0];

    public CharacterTypes[] UnlockedCharacter = new CharacterTypes[0];
    public SkillID[] UnlockedDeathblow = new SkillID[0];
    public string[] UnlockedCard = new string[0];

    public StageID[] DefaultNextStages = new StageID[0];
    public StageID[] UnlockRequirement = new StageID[0];
    public StageID[] PossibleStageEvolutions = new StageID[0];
    /// <summary>
    /// StageID.NONE marks "no such stage" for these four links; it is also what an omitted element
    /// yields.
    /// </summary>
    public StageID EvolvedStageAfterClear = StageID.NONE;
    public StageID RemovedStageAfterClear = StageID.NONE;
    public StageID EvolvedStageWhenEventFail = StageID.NONE;
    public StageID RemovedStageWhenEventFail = StageID.NONE;
    public bool EvolveOkAfterOriginalStageCleared;
    public SideStorySaveData[] OtherUnlockRequirement = new SideStorySaveData[0];
    public SideStoryEvolution[] CardEvolutions = new SideStoryEvolution[0];

    public int SRankThresholdFactor;
    public int SRankChainCountRequirement;
    public int SRankDamageDealtRequirement;
}
