/*
 * Tracks the game's Steam achievements and reports unlocks to Steam. A table pairs each
 * Achievement value with a display title and a local achieved flag. UnlockAchievement sets that
 * flag and, when SteamManager is initialized, passes the enum member's name to
 * SteamUserStats.SetAchievement. UnlockCharacterAchievements and UnlockStoryAchievements turn a
 * character type or cleared stage into a fixed table index and route it through UnlockAchievement.
 * OnEnable registers a Steam callback that OnAchievementStored answers with log lines, and Start
 * publishes the component through the static Instance field that callers use to reach these
 * methods.
 */
using UnityEngine;
using System;
using Steamworks;

public class SteamAchievements : MonoBehaviour
{
    /// <summary>
    /// Set in Start rather than Awake, so it is still null during other components' Awake and
    /// OnEnable; if several of these components start, the last one to run Start is the one kept.
    /// </summary>
    public static SteamAchievements Instance;

    /// <summary>
    /// Declaration order fixes each member's integer value, which m_Achievements mirrors index for
    /// index, so CompleteOneLifeMode is 0 and CompleteChapter3Princess is 60. Member names double
    /// as the Steam API names, because UnlockAchievement sends the value's ToString().
    /// </summary>
    public enum Achievement : int
    {
        //One Life Mode
        CompleteOneLifeMode,

        //Epilogues
        UnlockPrincessEpilogue,
        UnlockLegateEpilogue,

        //Battle-related
        PullOffLinkAttack,
        PullOffAPerfectBlock,
        PullOff50Chain,
        PullOff100Chain,
        GetARadiantGem,
        BreakDragonBoss,
        BreakOrcBoss,
        BreakHydraBoss,
        BreakBanditBoss,
        BreakWraithBoss,
        BreakGrimoireBoss,
        SurviveABattleWithPrincessAlone,

        //Result-related
        GetSRankGrade,

        //Characters
        UnlockChaosZulfiqar,
        UnlockOrderZulfiqar,
        UnlockChaosLonginus,
        UnlockOrderLonginus,
        UnlockChaosApollon,
        UnlockOrderApollon,
        UnlockChaosWinchester,
        UnlockOrderWinchester,
        UnlockChaosMjolnir,
        UnlockOrderMjolnir,
        UnlockChaosDardanelles,
        UnlockOrderDardanelles,
        UnlockAllDeathblows,
        ChooseTwoOfTheSameCharacterInBattle,
        ChooseThreeOfTheSameCharacterInBattle,

        //Sidequests
        CompleteSidequest1,
        CompleteSidequest2,
        CompleteSidequest3,
        CompleteSidequest4,
        CompleteSidequest5,

        //CRISIS cards
        Pick25RedCards,
        Pick25BlueCards,
        Pick25GreenCards,

        //Magics
        UseWildfireMagic,
        UseCassandrasLunacyMagic,
        UseWhiteStacattoMagic,
        UsePsycheDevourerMagic,

        //Bosses
        BreakManticoreBoss,
        BreakWerewolfBoss,
        BreakMicenaBoss,
        BreakCrystalGolemBoss,
        BreakSniperBoss,
        BreakSquireBoss,

        //Funny
        DealOver9000DamageWithAnAttack,

        //Rewiring Sidequests
        CompleteSidequest6,
        CompleteSidequest7,
        CompleteSidequest8,
        CompleteSidequest9,
        CompleteSidequest10,
        CompleteChapter1Legate,
        CompleteChapter2Legate,
        CompleteChapter3Legate,
        CompleteChapter1Princess,
        CompleteChapter2Princess,
        CompleteChapter3Princess

    }

    /// <summary>
    /// Per-achievement record. Within this class m_bAchieved starts false and is changed only by
    /// UnlockAchievement, so it reflects unlocks requested through this component, not state read
    /// back from Steam.
    /// </summary>
    public class Achievement_t
    {
        public Achievement m_eAchievementID;
        /// <summary>
        /// Display title only; Steam receives the enum member's name, not this string.
        /// </summary>
        public string m_strName;
        public string m_strDescription;
        public bool m_bAchieved;

        public Achievement_t(Achievement achievementID, string name, string desc)
        {
            m_eAchievementID = achievementID;
            m_strName = name;
            m_strDescription = desc;
            m_bAchieved = false;
        }

    }

    /// <summary>
    /// Filled in OnEnable only when Steam is initialized; otherwise it keeps its default value.
    /// </summary>
    private CGameID m_GameID;
    /// <summary>
    /// Holding the Steamworks.NET callback object in a field keeps the registration made in
    /// OnEnable referenced while this component lives.
    /// </summary>
    protected Callback<UserAchievementStored_t> m_UserAchievementStored;

    /// <summary>
    /// Entries follow enum order, so index i holds the achievement whose value is i:
    /// m_Achievements[16] is UnlockChaosZulfiqar, [31] is CompleteSidequest1 and [58] is
    /// CompleteChapter1Princess. The unlock methods below use these raw indexes, so adding,
    /// removing or reordering an entry here or in the enum shifts every later lookup.
    /// </summary>
    public Achievement_t[] m_Achievements = new Achievement_t[] {
        new Achievement_t(Achievement.CompleteOneLifeMode, "Heir to the Throne", String.Empty),
        new Achievement_t(Achievement.UnlockPrincessEpilogue, "Another Realm", String.Empty),
        new Achievement_t(Achievement.UnlockLegateEpilogue, "A Lonely Throne", String.Empty),
        new Achievement_t(Achievement.PullOffLinkAttack, "Teamwork", String.Empty),
        new Achievement_t(Achievement.PullOffAPerfectBlock, "Brace Yourself", String.Empty),
        new Achievement_t(Achievement.PullOff50Chain, "Monster Combo", String.Empty),
        new Achievement_t(Achievement.PullOff100Chain, "Crazy Combo", String.Empty),
        new Achievement_t(Achievement.GetARadiantGem, "Treasure Hunter", String.Empty),
        new Achievement_t(Achievement.BreakDragonBoss, "Dragon Slayer", String.Empty),
        new Achievement_t(Achievement.BreakOrcBoss, "Broken Bloodhammer", String.Empty),
        new Achievement_t(Achievement.BreakHydraBoss, "Hydra Hunter", String.Empty),
        new Achievement_t(Achievement.BreakBanditBoss, "Tiger Destruction", String.Empty),
        new Achievement_t(Achievement.BreakWraithBoss, "Poltergeist Punisher", String.Empty),
        new Achievement_t(Achievement.BreakGrimoireBoss, "The Final Turnabout", String.Empty),
        new Achievement_t(Achievement.SurviveABattleWithPrincessAlone, "Pyrrhic Victory", String.Empty),
        new Achievement_t(Achievement.GetSRankGrade, "Sensational!", String.Empty),
        new Achievement_t(Achievement.UnlockChaosZulfiqar, "The Bloodstained Blade", String.Empty),
        new Achievement_t(Achievement.UnlockOrderZulfiqar, "The Unbreakable Guardian", String.Empty),
        new Achievement_t(Achievement.UnlockChaosLonginus, "The Vengeful Pike", String.Empty),
        new Achievement_t(Achievement.UnlockOrderLonginus, "The Devoted Spear", String.Empty),
        new Achievement_t(Achievement.UnlockChaosApollon, "The Voracious Hunter", String.Empty),
        new Achievement_t(Achievement.UnlockOrderApollon, "The Solemn Hermit", String.Empty),
        new Achievement_t(Achievement.UnlockChaosWinchester, "The Blind Arquebus", String.Empty),
        new Achievement_t(Achievement.UnlockOrderWinchester, "The Restless Rifle", String.Empty),
        new Achievement_t(Achievement.UnlockChaosMjolnir, "The Wild Mallet", String.Empty),
        new Achievement_t(Achievement.UnlockOrderMjolnir, "The Stout Sentinel", String.Empty),
        new Achievement_t(Achievement.UnlockChaosDardanelles, "The Volatile Artillery", String.Empty),
        new Achievement_t(Achievement.UnlockOrderDardanelles, "The Taciturn Cannon", String.Empty),
        new Achievement_t(Achievement.UnlockAllDeathblows, "Weapon Master", String.Empty),
        new Achievement_t(Achievement.ChooseTwoOfTheSameCharacterInBattle, "Two of a Kind", String.Empty),
        new Achievement_t(Achievement.ChooseThreeOfTheSameCharacterInBattle, "Three's Company", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest1, "Truth From Fiction", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest2, "Forbidden Magic", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest3, "Karan's Last Stand", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest4, "Plague Prevention", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest5, "Family Ties", String.Empty),
        new Achievement_t(Achievement.Pick25RedCards, "Prime Legion", String.Empty),
        new Achievement_t(Achievement.Pick25BlueCards, "Council of Princes", String.Empty),
        new Achievement_t(Achievement.Pick25GreenCards, "March Congress", String.Empty),
        new Achievement_t(Achievement.UseWildfireMagic, "Tastes Like Burning", String.Empty),
        new Achievement_t(Achievement.UseCassandrasLunacyMagic, "This is Madness", String.Empty),
        new Achievement_t(Achievement.UseWhiteStacattoMagic, "Phantom Parry", String.Empty),
        new Achievement_t(Achievement.UsePsycheDevourerMagic, "Don't Fear The Reaper", String.Empty),
        new Achievement_t(Achievement.BreakManticoreBoss, "Manticore Mauler", String.Empty),
        new Achievement_t(Achievement.BreakWerewolfBoss, "Werewolf Tamer", String.Empty),
        new Achievement_t(Achievement.BreakMicenaBoss, "Summoner Dispelled", String.Empty),
        new Achievement_t(Achievement.BreakCrystalGolemBoss, "Crystal Cracker", String.Empty),
        new Achievement_t(Achievement.BreakSniperBoss, "Aurelius Annihilator", String.Empty),
        new Achievement_t(Achievement.BreakSquireBoss, "Foiled Fencer", String.Empty),
        new Achievement_t(Achievement.DealOver9000DamageWithAnAttack, "It's Over 9,000", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest6, "Aquila Alliance", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest7, "A Noble Sacrifice", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest8, "Spoils of War", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest9, "Gauntlet Thrown", String.Empty),
        new Achievement_t(Achievement.CompleteSidequest10, "Tricky Tree", String.Empty),
        new Achievement_t(Achievement.CompleteChapter1Legate, "Styricaem's Savior", String.Empty),
        new Achievement_t(Achievement.CompleteChapter2Legate, "Political Dissonance", String.Empty),
        new Achievement_t(Achievement.CompleteChapter3Legate, "Castle Clash with Cecille", String.Empty),
        new Achievement_t(Achievement.CompleteChapter1Princess, "The Road Home", String.Empty),
        new Achievement_t(Achievement.CompleteChapter2Princess, "Soul Gourmand", String.Empty),
        new Achievement_t(Achievement.CompleteChapter3Princess, "Castle Clash with Laendur", String.Empty)


    };

    /// <summary>
    /// Unity calls OnEnable before Start, so the callback is registered before Instance is
    /// published, and each enable creates a fresh callback object. If Steam is not yet initialized,
    /// the method returns early and this component registers for no stored-achievement
    /// notifications.
    /// </summary>
    void OnEnable()
    {
        if (!SteamManager.Initialized)
            return;

        // Cache the GameID for use in the Callbacks
        m_GameID = new CGameID(SteamUtils.GetAppID());

        m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
    }

    void Update()
    {
        if (!SteamManager.Initialized)
            return;

    }

    void Start()
    {
        Instance = this;
    }

    /// <summary>
    /// Marks the entry achieved locally whether or not Steam is available. Only when Steam is
    /// initialized does it set the achievement under the enum member's name; for m_Achievements[5]
    /// that name is "PullOff50Chain". Calling it again for an already unlocked entry repeats the
    /// SetAchievement call, and a null argument throws on the first assignment.
    /// </summary>
    public void UnlockAchievement(Achievement_t achievement)
    {
        achievement.m_bAchieved = true;

        if (SteamManager.Initialized)
        {
            SteamUserStats.SetAchievement(achievement.m_eAchievementID.ToString());
            Debug.Log("Unlocked achievement: " + achievement.m_eAchievementID.ToString());
        }
        
    }

    /// <summary>
    /// Maps each of the twelve Chaos/Order character variants to its entry in indexes 16 to 27.
    /// Chaos takes the even index and Order the odd one after it, so MjolnirChaos maps to 24 and
    /// MjolnirOrder to 25. Any other CharacterTypes value falls through every branch and unlocks
    /// nothing.
    /// </summary>
    public void UnlockCharacterAchievements(CharacterTypes character)
    {
        if(character == CharacterTypes.ZulfiqarChaos)
        {
            UnlockAchievement(m_Achievements[16]);
        }
        else if (character == CharacterTypes.ZulfiqarOrder)
        {
            UnlockAchievement(m_Achievements[17]);
        }
        else if (character == CharacterTypes.LonginusChaos)
        {
            UnlockAchievement(m_Achievements[18]);
        }
        else if (character == CharacterTypes.LonginusOrder)
        {
            UnlockAchievement(m_Achievements[19]);
        }
        else if (character == CharacterTypes.ApollonChaos)
        {
            UnlockAchievement(m_Achievements[20]);
        }        
        else if (character == CharacterTypes.ApollonOrder)
        {
            UnlockAchievement(m_Achievements[21]);
        }
        else if (character == CharacterTypes.WinchesterChaos)
        {
            UnlockAchievement(m_Achievements[22]);
        }
        else if (character == CharacterTypes.WinchesterOrder)
        {
            UnlockAchievement(m_Achievements[23]);
        }
        else if (character == CharacterTypes.MjolnirChaos)
        {
            UnlockAchievement(m_Achievements[24]);
        }
        else if (character == CharacterTypes.MjolnirOrder)
        {
            UnlockAchievement(m_Achievements[25]);
        }
        else if (character == CharacterTypes.DardanellesChaos)
        {
            UnlockAchievement(m_Achievements[26]);
        }
        else if (character == CharacterTypes.DardanellesOrder)
        {
            UnlockAchievement(m_Achievements[27]);
        }
    }

    /// <summary>
    /// Maps a cleared stage to at most one achievement; the first matching branch wins and unlisted
    /// stages unlock nothing. Index groups: 58 to 60 are Princess chapters 1 to 3, 55 to 57 are
    /// Legate chapters 1 to 3, 31 to 35 and 50 to 54 are sidequests 1 to 5 and 6 to 10, 1 and 2 are
    /// the epilogues, and 0 is reached from NPI0530 or NLI0580.
    /// </summary>
    public void UnlockStoryAchievements(StageID cleared)
    {
        if (cleared == StageID.NPI0110)
        {
            UnlockAchievement(m_Achievements[58]);
        }
        else if (cleared == StageID.NPI0300)
        {
            UnlockAchievement(m_Achievements[59]);
        }
        else if (cleared == StageID.NPI0451)
        {
            UnlockAchievement(m_Achievements[60]);
        }
        else if (cleared == StageID.NPI0530 && GeneralDataManager.Instance.Difficulty == GameDifficulty.OneLifeMode)
        {
            // Index 0, CompleteOneLifeMode. Because && short-circuits, the difficulty is read only
            // after the stage matches, so GeneralDataManager.Instance must exist only in that
            // case. Clearing NPI0530 on another difficulty matches no later branch, and nothing
            // unlocks.
            UnlockAchievement(m_Achievements[0]);
        }
        else if (cleared == StageID.PRINCESSEPILOGUE)
        {
            UnlockAchievement(m_Achievements[1]);
        }
        else if (cleared == StageID.NPS0040)
        {
            // Princess-side sidequests 1 to 5 come from NPS0040, NPS0070, NPS0080, NPT0040ORDER
            // and NPS0100, in that order, at indexes 31 to 35.
            UnlockAchievement(m_Achievements[31]);
        }
        else if (cleared == StageID.NPS0070)
        {
            UnlockAchievement(m_Achievements[32]);
        }
        else if (cleared == StageID.NPS0080)
        {
            UnlockAchievement(m_Achievements[33]);
        }
        else if (cleared == StageID.NPT0040ORDER)
        {
            UnlockAchievement(m_Achievements[34]);
        }
        else if (cleared == StageID.NPS0100)
        {
            UnlockAchievement(m_Achievements[35]);
        }
        else if (cleared == StageID.NLI0150)
        {
            UnlockAchievement(m_Achievements[55]);
        }
        else if (cleared == StageID.NLI0370)
        {
            UnlockAchievement(m_Achievements[56]);
        }
        else if (cleared == StageID.NLI0511)
        {
            UnlockAchievement(m_Achievements[57]);
        }
        else if (cleared == StageID.NLI0580 && GeneralDataManager.Instance.Difficulty == GameDifficulty.OneLifeMode)
        {
            // Legate-route counterpart of the One Life Mode check above; it unlocks the same index
            // 0 entry under the same difficulty condition.
            UnlockAchievement(m_Achievements[0]);
        }
        else if (cleared == StageID.LEGATEEPILOGUE)
        {
            UnlockAchievement(m_Achievements[2]);
        }
        else if (cleared == StageID.NLS0050)
        {
            // Legate sidequests do not follow stage-number order: NLS0050 gives sidequest 6 (index
            // 50), NLS0020 sidequest 7, NLS0090 sidequest 8, NLS0110 sidequest 9 and NLS0100
            // sidequest 10 (index 54).
            UnlockAchievement(m_Achievements[50]);
        }
        else if (cleared == StageID.NLS0020)
        {
            UnlockAchievement(m_Achievements[51]);
        }
        else if (cleared == StageID.NLS0090)
        {
            UnlockAchievement(m_Achievements[52]);
        }
        else if (cleared == StageID.NLS0110)
        {
            UnlockAchievement(m_Achievements[53]);
        }
        else if (cleared == StageID.NLS0100)
        {
            UnlockAchievement(m_Achievements[54]);
        }
    }

    /// <summary>
    /// Steam invokes this with the stored achievement's API name and progress values. It only
    /// writes log lines and leaves m_Achievements untouched.
    /// </summary>
    private void OnAchievementStored (UserAchievementStored_t pCallback)
    {
        // We may get callbacks for other games' stats arriving, ignore them
        if ((ulong)m_GameID == pCallback.m_nGameID)
        {
            // Steam reports zero max progress for a completed unlock. A nonzero value marks a
            // progress update, which is logged as current and max progress, for example (25,50).
            if (pCallback.m_nMaxProgress == 0)
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' unlocked!");
            }
            else
            {
                Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
            }
        }
    }

}
