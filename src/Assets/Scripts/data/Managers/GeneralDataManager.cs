/*
 * Keeps one player's progress (unlocks, party, gems, side-story and alignment counters, volume and
 * PC settings) in a serializable singleton, and saves and loads it as a Base64 BinaryFormatter
 * blob under a PlayerPrefs key built from difficulty and game version. A new game starts with
 * SetDefaultGeneralData, which fills the version's starting lists and then calls LoadDictionary;
 * LoadData replaces Instance with the deserialized object and calls LoadDictionary too.
 * LoadDictionary has to run after either one, because the static lookup dictionaries are rebuilt
 * from the instance lists and are never saved. UpdateUnlockedStageID applies what clearing the
 * current stage opens up: stages, characters, deathblows, decrees, evolutions and the clear
 * record. The other members update counters, gems, party and tutorials between saves.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System;

[System.Serializable]
public class GeneralDataManager 
{
    /// <summary>
    /// Backing field for the singleton. LoadData and SaveData read m_instance.Version directly
    /// rather than going through Instance, so the getter has to have run at least once before
    /// either is called.
    /// </summary>
    private static GeneralDataManager m_instance;
    /// <summary>
    /// The first read creates the object, sets Version and fills the backstory list. The setter is
    /// how LoadData swaps in a deserialized copy, and that copy skips all three steps.
    /// </summary>
    public static GeneralDataManager Instance {
        get {
            if (m_instance == null) {
                m_instance = new GeneralDataManager ();
                SetVersion();
                m_instance.InitializeData ();
            }
            return m_instance;
        }
		set { m_instance = value; }
    }

    public StageID CurrentStageID;
	public StageID StageToGrade;
    /// <summary>
    /// Stages selectable on the map. Stage logic adds and removes entries here, and NewStageList
    /// gets every entry added this session.
    /// </summary>
    public List<StageID> UnlockedStageID;
    /// <summary>
    /// Kept index-aligned with ClearedStageGrade: UpdateStageGrade finds a stage's grade through
    /// IndexOf on this list.
    /// </summary>
    public List<StageID> ClearedStageID;
    /// <summary>
    /// Per-version side-story stages. After each first clear they are checked against side-story
    /// progress in SideStoryRecordDictionary and unlocked when requirements are met.
    /// </summary>
    public List<StageID> SideStoryStageID;
	/// <summary>
	/// Per-version stages whose CardEvolutions swap one unlocked stage for another once a side
	/// story is far enough along.
	/// </summary>
	public List<StageID> EvolutionStageID;
    /// <summary>
    /// One grade per entry of ClearedStageID, at the same index.
    /// </summary>
    public List<StageGrade> ClearedStageGrade;
    public List<SkillID> UnlockedDeathblow;
    /// <summary>
    /// Decree IDs shaped like Character_Alignment_Name. LoadDictionary replays them into
    /// CharacterUpgradeDataManager after a load.
    /// </summary>
    public List<string> UnlockedCardID;
    /// <summary>
    /// Party order matters: LoadDictionary and SetEquipedDeathblow pair BattleParty[i] with
    /// EquipedDeathblowList[i].
    /// </summary>
    public List<CharacterTypes> BattleParty;
    public List<CharacterTypes> UnlockedCharacter;
	public List<string> UnlockedBackstoryID;
    public List<SkillID> UnlockedSpell;
	public List<string> UnlockedTutorial;

    /// <summary>
    /// Three slots holding GemID keys into GemDictionary. A null or empty string means the slot is
    /// empty.
    /// </summary>
    public string[] EquipedGem; //3 gems
    /// <summary>
    /// Owned gems, including equipped ones. UpdateGemData caps the unequipped count, and
    /// GemDictionary is rebuilt from this list.
    /// </summary>
    public List<Gem> GemData; //inventory of gems

    public List<SkillID> EquipedDeathblowList;
    public List<SkillID> EquipedSpellList;

    /// <summary>
    /// One save record per base character, holding the Chaos/Order counters. It is looked up
    /// through CharacterRecordDictionary by CharacterID.
    /// </summary>
    public List<CharacterSaveData> CharacterRecordList;
    /// <summary>
    /// One record per SideStoryCardType except None. sideStoryProgression drives stage unlocks and
    /// evolutions.
    /// </summary>
    public List<SideStorySaveData> SideStoryRecordList;

    //player playthrough stats
    public float Morale;
    /// <summary>
    /// Set on reaching a final stage. From then on, every call to UpdateUnlockedStageID for
    /// Princess or Legate rewrites ClearData.
    /// </summary>
    public bool GameCleared;
    public bool IsNewGame;
	public GameVersion Version;
	/// <summary>
	/// Picks which save key is used and whether clear data carries over. NewGamePlus is saved under
	/// the Normal key.
	/// </summary>
	public GameDifficulty Difficulty;

    //player's choices in 1 playthrough
	public int RedCardPicked;
	/// <summary>
	/// The red, blue and green counters track Offensive, Defensive and Technique picks. Each fires
	/// an achievement when it reaches exactly 25.
	/// </summary>
	public int BlueCardPicked;
	public int GreenCardPicked;

    /// <summary>
    /// Statics from here on are not part of the BinaryFormatter save, since only instance fields
    /// are serialized. The dictionaries are rebuilt by LoadDictionary, and the flags start false
    /// each session until stage, alignment or unlock code sets them.
    /// </summary>
    public static Dictionary<string, Gem> GemDictionary;
    public static Dictionary<CharacterTypes, SkillID> EquipedDeathblowDictionary;
    public static Dictionary<CharacterTypes, CharacterSaveData> CharacterRecordDictionary;
    public static Dictionary<SideStoryCardType, SideStorySaveData> SideStoryRecordDictionary;
    /// <summary>
    /// Alignments picked during the current stage. UpdateUnlockedStageID draws one at random to
    /// decide which decree unlocks.
    /// </summary>
    public static List<AlignmentType> CurrentStageChoice;
    public static StageID LastStageID;
    /// <summary>
    /// Stages newly added to UnlockedStageID since the last LoadDictionary, which resets it.
    /// </summary>
    public static List<StageID> NewStageList;
    public static bool FirstEvolution = false;
    public static bool FirstGemstone = false;
    public static bool FirstSpellGemstone = false;
	public static bool UnlockedSkySplitter = false;
	public static bool UnlockedShatteredValor = false;
	public static bool UnlockedAegisReckoning = false;
	public static bool UnlockedWyvernFang = false;
	public static bool UnlockedVultureScar = false;
	public static bool UnlockedSerpentWaltz = false;
	public static bool UnlockedFalconFeign = false;
	public static bool UnlockedAvalanche = false;
	public static bool UnlockedPhantasmPierce = false;
	public static bool UnlockedJotunnImpact = false;
	public static bool UnlockedWarcry = false;
	public static bool UnlockedWhirlingThunder = false;
	public static bool UnlockedMindSniper = false;
	public static bool UnlockedScorchedEarth = false;
	public static bool UnlockedMirageMagnum = false;
	public static bool UnlockedGravityEmbrace = false;
	public static bool UnlockedNapalmCrush = false;
	public static bool UnlockedTerminalKiss = false;
	public static bool ShowDeathblowTutorial = false;
	public static bool IsJapaneseVoice = false;
	public static bool ShowCharacterEvolutionTutorial = false;
	public static bool UnlockedChaosApollon = false;
	public static bool UnlockedChaosDardanelles = false;
	public static bool UnlockedChaosMjolnir = false;
	public static bool UnlockedChaosLonginus = false;
	public static bool UnlockedChaosWinchester = false;
	public static bool UnlockedChaosZulfiqar= false;
	public static bool UnlockedOrderApollon = false;
	public static bool UnlockedOrderDardanelles = false;
	public static bool UnlockedOrderMjolnir = false;
	public static bool UnlockedOrderLonginus = false;
	public static bool UnlockedOrderWinchester = false;
	public static bool UnlockedOrderZulfiqar= false;
	public static bool UnlockedGndarak = false;
	public static bool UnlockedAldric = false;
	public static bool ShowSecretCharacterTutorial = false;
	public static bool FirstEventStage = false;


	/// <summary>
	/// The three setting values use a 0–19 scale (defaults are 19). The properties below turn them
	/// into the same category volumes that SetVolume sends to AudioController.
	/// </summary>
	public int BGMVolumeSettingValue;
	public int SFXVolumeSettingValue;
	public int VOICEVolumeSettingValue;
	/// <summary>
	/// Example: a setting of 19 gives 19*0.8/19 = 0.8; a setting of 10 gives about 0.42.
	/// </summary>
	public float BGMVolume { get { return BGMVolumeSettingValue * 0.8f / 19f; } }
	public float SFXVolume { get { return SFXVolumeSettingValue * 0.6f / 19f; } }
	/// <summary>
	/// Ambience has no setting of its own and follows the SFX value with the same 0.6 ceiling.
	/// </summary>
	public float AMBVolume { get { return SFXVolumeSettingValue * 0.6f / 19f; } }
	public float VOICEVolume { get { return VOICEVolumeSettingValue / 19f; } }

	public bool PCFullScreen = true;
	public bool PCVsync = true;
	public int PCResolution = 1080;

	public bool PcKeyboardOn;
	public bool PcLowSpecOn;

	void Start() 
	{

	}

	public static void SetVersion()
	{
		// Writes through m_instance, which the Instance getter has just assigned, so this works
		// only when called after construction.
		m_instance.Version = GameVersion.None;
    }

    /// <summary>
    /// Fills the default backstory IDs A_Lore_01 through A_Lore_14. The ternary zero-pads single
    /// digits: i=9 gives "09" and i=10 gives "10".
    /// </summary>
    public void InitializeData() 
    {
		UnlockedBackstoryID = new List<string>();

        for (int i = 1; i <= 14; i++)
        {
            UnlockedBackstoryID.Add("A_Lore_" + (i <= 9 ? "0"+i : i.ToString()));
        }
    }

	/// <summary>
	/// Resets every playthrough list to the start of a new game for the current Version, with
	/// starting characters, spells, stage and evolution tables. For non-Normal difficulties it then
	/// overwrites the unlock lists with copies of ClearData, when ClearData exists.
	/// </summary>
	public void SetDefaultGeneralData(GameDifficulty mode = GameDifficulty.Normal)
	{
		IsNewGame = true;
		Difficulty = mode;

		UnlockedTutorial = new List<string>();

		// Any version other than Princess, including None, gets the Legate starting set in the
		// else branch.
		if(Version == GameVersion.Princess)
		{
			UnlockedCharacter = new List<CharacterTypes>() { CharacterTypes.Longinus, CharacterTypes.Apollon};
			UnlockedDeathblow = new List<SkillID> {SkillID.WyvernFang, SkillID.FalconFeign};

			UnlockedSpell = new List<SkillID>() { SkillID.GrimsCalling, SkillID.CassandrasCoil, SkillID.ElysiasBlessing};
			EquipedSpellList = new List<SkillID>() { SkillID.GrimsCalling, SkillID.CassandrasCoil, SkillID.ElysiasBlessing};

			CurrentStageID = StageID.NPI0010;
			UnlockedStageID = new List<StageID>() { StageID.NPI0010 };
			SideStoryStageID = new List<StageID>() { StageID.NPS0050, StageID.NPS0070, StageID.NPS0080, StageID.NPS0090, StageID.NPS0100, StageID.NPS0110, StageID.NPT0050 };

			EvolutionStageID = new List<StageID>() {
				StageID.NPI0140EVO,
				StageID.NPI0280EVO,
				StageID.NPI0340EVO,
				StageID.NPI0380EVO,
				StageID.NPI0490EVO,
				StageID.NPI0430EVO,
				StageID.NPI0440EVO,
				StageID.NPI0450EVO,
				StageID.NPI0510EVO,
				StageID.NPI0520EVO,
				StageID.NPI0120SWITCH,
				StageID.NPI0240SWITCH,
				StageID.NPI0350SWITCH,
				StageID.NPT0010CHAOS,
				StageID.NPT0020CHAOS,
				StageID.NPT0020ORDER,
				StageID.NPT0040ORDER,
				StageID.NPT0050ORDER
			};
            Debug.Log("Princess Load");
        }
		else
		{
			UnlockedCharacter = new List<CharacterTypes>() { CharacterTypes.Longinus, CharacterTypes.Winchester };
			UnlockedDeathblow = new List<SkillID> {SkillID.WyvernFang, SkillID.MindSniper};

			UnlockedSpell = new List<SkillID>() { SkillID.GrimsCalling, SkillID.DafyddsSpear, SkillID.BywwdisBlessing};
			EquipedSpellList = new List<SkillID>() { SkillID.GrimsCalling, SkillID.DafyddsSpear, SkillID.BywwdisBlessing};
            
			CurrentStageID = StageID.NLI0010;
			UnlockedStageID = new List<StageID>() { StageID.NLI0010 };
			SideStoryStageID = new List<StageID>() { StageID.NLS0010, StageID.NLS0020, StageID.NLS0050, StageID.NLS0070, StageID.NLS0080, StageID.NLS0090, StageID.NLS0100, StageID.NLS0110
				, StageID.NLT0020, StageID.NLT0030, StageID.NLT0050};

			EvolutionStageID = new List<StageID>() {
				StageID.NLI0180EVO,
				StageID.NLI0300EVO, 
				StageID.NLI0380EVO,
				StageID.NLI0440EVO,
				StageID.NLI0460EVO,
				StageID.NLI0490EVO,
				StageID.NLI0500EVO,
				StageID.NLI0510EVO,
				StageID.NLI0550EVO,
				StageID.NLI0470EVO,
				StageID.NLI0160SWITCH,
				StageID.NLI0320SWITCH,
				StageID.NLT0020CHAOS,
				StageID.NLT0030ORDER,
				StageID.NLT0040ORDER,
				StageID.NLT0050CHAOS,
				};
            Debug.Log("Legate Load");
        }

		UnlockedCardID = new List<string>();

		// Carry-over from a previous clear replaces the defaults set above rather than merging
		// with them. The lists are copied, so later unlocks do not change ClearData.
		// UnlockedBackstoryID is only replaced here; otherwise it keeps what InitializeData put
		// in.
		if (Difficulty != GameDifficulty.Normal && ClearData.Instance != null)
		{
			UnlockedCharacter = new List<CharacterTypes>(ClearData.Instance.UnlockedCharacter);
			UnlockedDeathblow = new List<SkillID>(ClearData.Instance.UnlockedDeathblow);
			Debug.Log("clear data spell:");
			foreach (var spell in ClearData.Instance.UnlockedSpell) {
				Debug.Log(spell.ToString());
			}

			UnlockedSpell = new List<SkillID>(ClearData.Instance.UnlockedSpell);
			UnlockedCardID = new List<string>(ClearData.Instance.UnlockedCardID);
			UnlockedBackstoryID = new List<string>(ClearData.Instance.UnlockedBackstoryID);
		}

		ClearedStageID = new List<StageID>();
		ClearedStageGrade = new List<StageGrade>();
		// Three party members paired by index with the three deathblows on the next line, which
		// LoadDictionary relies on.
		BattleParty = new List<CharacterTypes>() { CharacterTypes.Zulfiqar, CharacterTypes.Longinus, CharacterTypes.Winchester };
		EquipedDeathblowList = new List<SkillID>() { SkillID.SkySplitter, SkillID.SerpentWaltz, SkillID.ScorchedEarth};

		GemDictionary = new Dictionary<string, Gem>();
		GemData = new List<Gem>();
		// All three slots start null, which the gem code treats as empty.
		EquipedGem = new string[3];

		CharacterRecordList = new List<CharacterSaveData>() { new CharacterSaveData(CharacterTypes.Zulfiqar), new CharacterSaveData(CharacterTypes.Longinus)
			, new CharacterSaveData(CharacterTypes.Dardanelles), new CharacterSaveData(CharacterTypes.Mjolnir), new CharacterSaveData(CharacterTypes.Apollon), new CharacterSaveData(CharacterTypes.Winchester) };
		SideStoryRecordList = new List<SideStorySaveData>();

		// Creates a side-story record for every enum value except None, so later lookups by type
		// succeed.
		foreach (SideStoryCardType type in Enum.GetValues(typeof(SideStoryCardType)))
		{
			if (type != SideStoryCardType.None)
			{
				SideStoryRecordList.Add(new SideStorySaveData(type));
			}
		}

		Morale = 60f;

		RedCardPicked = 0;
		BlueCardPicked = 0;
		GreenCardPicked = 0;
        // Builds the static dictionaries. LoadDictionary reads Instance's lists, so they match
        // this object only when it is Instance.
        LoadDictionary();
		
		// Full volume for all categories, and the setting values are saved as 19.
		SetVolume (19, 19, 19);
	}

	/// <summary>
	/// With save false the levels are applied to AudioController but not stored, which allows
	/// previewing without changing the saved settings. The formulas match the BGMVolume, SFXVolume,
	/// AMBVolume and VOICEVolume properties.
	/// </summary>
	public void SetVolume(int BGM, int SFX, int VOICE, bool save = true)
	{
		if (save)
		{
			BGMVolumeSettingValue = BGM;
			SFXVolumeSettingValue = SFX;
			VOICEVolumeSettingValue = VOICE;
		}

		AudioController.SetCategoryVolume("BGM", BGM * 0.8f / 19f);
		AudioController.SetCategoryVolume("SFX", SFX * 0.6f / 19f);
		AudioController.SetCategoryVolume("AMB", SFX * 0.6f / 19f);
		AudioController.SetCategoryVolume("VOICE", VOICE / 19f);
	}

	public void LoadVolume()
	{
		// Re-applies the saved setting values after a load. It passes save=true, so the fields are
		// rewritten with the same values.
		SetVolume (BGMVolumeSettingValue, SFXVolumeSettingValue, VOICEVolumeSettingValue);
	}


	/// <summary>
	/// Builds a fixed gem holding a single Longinus offensive strength upgrade. Nothing in it is
	/// random, so repeated calls give gems that differ only in whatever Gem assigns itself.
	/// </summary>
	public static Gem GenerateGem()
	{
		int[] p1 = new int[3]{10, 3, 1};
		UpgradeEffect effect = new UpgradeEffect(6, UpgradesType.AtkPlus, p1, false);
		UpgradeSet UpgradeOffensive_3_B = new UpgradeSet("Longinus_Offensive_StrengthUp10", AlignmentType.Offensive, "Longinus Strength +10%", 4, 0, true, true); 
		UpgradeOffensive_3_B.SetEffects.Add(effect);

		List<UpgradeSet> selectedUpgrades = new List<UpgradeSet>() { UpgradeOffensive_3_B };

		Gem g = new Gem();
		g.AddEffect(selectedUpgrades[0], selectedUpgrades[0].UpgradeAlignment);
		g.SetName();
		selectedUpgrades.Clear();

		return g;
	}

	/// <summary>
	/// The key is "SaveData" + difficulty + Version, using enum names, e.g. mode Normal with
	/// Version Legate reads "SaveDataNormalLegate". Version comes from the instance in place before
	/// the swap.
	/// </summary>
	public static void LoadData(GameDifficulty mode = GameDifficulty.Normal)
	{
		Debug.Log ("Load data " + mode + m_instance.Version);
		BinaryFormatter bf = new BinaryFormatter();

		// A missing key gives an empty string and therefore zero bytes, and Deserialize then
		// fails. Callers are expected to check the save exists before calling.
		byte[] bytes = Convert.FromBase64String( PlayerPrefs.GetString("SaveData" + mode + m_instance.Version) );
		MemoryStream memStream = new MemoryStream(bytes);

		// Replaces the singleton entirely. Static state is left as it was, which is why
		// LoadDictionary runs right after.
		Instance = (GeneralDataManager) bf.Deserialize(memStream);
		memStream.Close();

		LoadDictionary();
		Instance.LoadVolume();
	}

	public static void LoadDictionary()
	{
		GemDictionary = new Dictionary<string, Gem>();
		for (int i = 0; i < Instance.GemData.Count; i++) {
			GemDictionary.Add(Instance.GemData[i].GemID, Instance.GemData[i]);
		}
		EquipedDeathblowDictionary = new Dictionary<CharacterTypes, SkillID>();

		if (Instance.EquipedDeathblowList != null)
		{
			for (int i = 0; i < Instance.EquipedDeathblowList.Count; i++) {
				EquipedDeathblowDictionary.Add(Instance.BattleParty[i], Instance.EquipedDeathblowList[i]);
			}
		}

		CharacterRecordDictionary = new Dictionary<CharacterTypes, CharacterSaveData>();
		for (int i = 0; i < Instance.CharacterRecordList.Count; i++) {
			CharacterRecordDictionary.Add(Instance.CharacterRecordList[i].CharacterID, Instance.CharacterRecordList[i]);
		}
		CurrentStageChoice = new List<AlignmentType>();	
		NewStageList = new List<StageID>();
		CharacterUpgradeDataManager.Instance.ResetDictionary();
		for (int i = 0; i < Instance.UnlockedCardID.Count; i++) {
			CharacterUpgradeDataManager.UnlockUpgrade(Instance.UnlockedCardID[i]);
		}
		SideStoryRecordDictionary = new Dictionary<SideStoryCardType, SideStorySaveData>();
		for (int i = 0; i < Instance.SideStoryRecordList.Count; i++) {
			SideStoryRecordDictionary.Add(Instance.SideStoryRecordList[i].SideStoryID, Instance.SideStoryRecordList[i]);
		}	
	}	
    
    /// <summary>
    /// NewGamePlus shares the Normal slot. Before writing, CurrentStageID is pulled from the world
    /// map's current node, so the save resumes where the map is.
    /// </summary>
    public static void SaveData()
    {
		GameDifficulty mode = Instance.Difficulty == GameDifficulty.NewGamePlus ? GameDifficulty.Normal : Instance.Difficulty;
		Instance.CurrentStageID = WorldMapManager.Instance.CurrentNode.StageID;
		Debug.Log ("Current stage ID : " + Instance.CurrentStageID);
		Debug.Log("Save data" + mode + m_instance.Version);
		BinaryFormatter bf = new BinaryFormatter();
		MemoryStream memStream = new MemoryStream();

		bf.Serialize(memStream, Instance);
		// MemoryStream.ToArray still returns the buffer after Close, so the bytes are read after
		// closing.
		memStream.Close();
		string data = Convert.ToBase64String(memStream.ToArray());

		PlayerPrefs.SetString("SaveData" + mode + m_instance.Version, data);
		PlayerPrefs.Save();
		Debug.Log("Data saved " + PlayerPrefs.GetString ("SaveData" + mode + m_instance.Version));

		// The same key and Base64 string are written to the Steam save as well as PlayerPrefs.
		SteamSave.WriteSave("SaveData" + mode + m_instance.Version, data);
    }

    /// <summary>
    /// Called after the current stage is won. `unlocked` is the stage the result chose, or NONE to
    /// use the stage data's default next stage. The unlock work inside the first branch runs only
    /// the first time CurrentStageID is cleared. The decree roll, final-stage handling, clear
    /// recording and battle report run every time. Returns true if a character, deathblow or decree
    /// was newly unlocked.
    /// </summary>
    public bool UpdateUnlockedStageID(StageID unlocked)
    {
		bool newUnlocked = false;
		string unlockedCharacterString = string.Empty;
		string unlockedDeathblowString = string.Empty;
		string deathblowUser = string.Empty;

		// Captured before CurrentStageID can be redirected to an event stage below, so the clear
		// is still recorded against the stage actually played.
		StageData currentStageData = StageDataManager.Data[CurrentStageID];
        if (!ClearedStageID.Contains(CurrentStageID))
        {
			SteamAchievements.Instance.UnlockStoryAchievements(CurrentStageID);
            if (currentStageData.EvolvedStageAfterClear != StageID.NONE)
            {
                Debug.Log("Event stage clear, adding stage to unlocked list : " + currentStageData.EvolvedStageAfterClear);
                UnlockedStageID.Add(currentStageData.EvolvedStageAfterClear);
				NewStageList.Add(currentStageData.EvolvedStageAfterClear);
            }
            if (currentStageData.RemovedStageAfterClear != StageID.NONE)
            {
                Debug.Log("Event stage clear, removing stage from unlocked list : " + currentStageData.RemovedStageAfterClear);
                UnlockedStageID.Remove(currentStageData.RemovedStageAfterClear);
            }

            CharacterTypes[] characters = currentStageData.UnlockedCharacter;
            for (int i = 0; i < characters.Length; i++)
            {
                if (!UnlockedCharacter.Contains(characters[i]))
                {
                    Debug.Log("Unlock character : " + characters[i]);
                    UnlockedCharacter.Add(characters[i]);

					// Only the last character unlocked in this call ends up in the report string.
					unlockedCharacterString = CharacterDataManager.Data[characters[i]].CharacterName;

					newUnlocked = true;
					// Secret characters are detected by comparing the unlocked name with localized
					// strings, so both sides are in the current language.
					I2.Loc.LocalizedString aldricName = "e_Aldric";
					I2.Loc.LocalizedString gndarakName = "e_Gndarak";
					if (unlockedCharacterString == (string)aldricName)
					{
						UnlockedAldric = true;
						ShowSecretCharacterTutorial = true;
					}
					else if (unlockedCharacterString == (string)gndarakName)
					{
						Debug.Log("Gndarak string detected!");
						UnlockedGndarak = true;
						ShowSecretCharacterTutorial = true;
					}
                }
            }

            SkillID[] deathblows = currentStageData.UnlockedDeathblow;
            for (int i = 0; i < deathblows.Length; i++)
            {
                if (!UnlockedDeathblow.Contains(deathblows[i]))
                {
                    Debug.Log("Unlock deathblow : " + deathblows[i]);
                    UnlockedDeathblow.Add(deathblows[i]);

					unlockedDeathblowString = DeathblowDataManager.Data[deathblows[i]].DeathblowName;
					deathblowUser = CharacterDataManager.Data[GetDeathblowUser(deathblows[i])].CharacterName;

					newUnlocked = true;
					// Exactly 18 unlocked deathblows triggers the achievement at index 28. Using
					// == means it fires only on the unlock that reaches 18.
					if(UnlockedDeathblow.Count == 18)
					{
						SteamAchievements.Instance.UnlockAchievement( SteamAchievements.Instance.m_Achievements[28] );
					}

					Debug.Log("unlockedDeathblowString: " + unlockedDeathblowString);
					I2.Loc.LocalizedString vultureScarName = "d_VultureScar";
					if (unlockedDeathblowString == (string)vultureScarName)
					{
						UnlockedVultureScar = true;
						ShowDeathblowTutorial = true;
					}
                }
            }
            List<string> exemplarBackstory = StageManager.Instance.UnlockedExemplarBackstory;
            for (int i = 0; i < exemplarBackstory.Count; i++)
            {
                if (!UnlockedBackstoryID.Contains(exemplarBackstory[i]))
                {
                    UnlockedBackstoryID.Add(exemplarBackstory[i]);
                }
            }

            // Decrees earned in the stage are unlocked in CharacterUpgradeDataManager and recorded
            // in UnlockedCardID without a duplicate check.
            List<string> decrees = StageManager.Instance.UnlockedDecrees;
            for (int i = 0; i < decrees.Count; i++)
            {
                CharacterUpgradeDataManager.UnlockUpgrade(decrees[i]);
                UnlockedCardID.Add(decrees[i]);
            }
            Debug.Log("StageID to be unlocked : " + unlocked);

            StageID defaultNextStage = StageID.NONE;
            //if there is a potential default stage next from current stage data, we assign it here. This is used later if unlocked is NONE...
            if (currentStageData.DefaultNextStages != null && currentStageData.DefaultNextStages.Length > 0)
            {
                // With several default next stages, the first one wins if all its side-story
                // requirements are met and none of its possible evolutions is already unlocked. If
                // none qualifies, defaultNextStage stays NONE. A single default is taken without
                // these checks.
                if (currentStageData.DefaultNextStages.Length > 1)
                {
                    for (int i = 0; i < currentStageData.DefaultNextStages.Length; i++)
                    {
                        StageData data = StageDataManager.Data[currentStageData.DefaultNextStages[i]];
                        bool alternativePathIsUnlocked = true;
                        for (int j = 0; j < data.OtherUnlockRequirement.Length; j++)
                        {
                            // Indexes SideStoryRecordDictionary without ContainsKey, so each
                            // required SideStoryID needs a record. The records come from every
                            // enum value except None.
                            if (SideStoryRecordDictionary[data.OtherUnlockRequirement[j].SideStoryID].sideStoryProgression < data.OtherUnlockRequirement[j].sideStoryProgression)
                            {
                                alternativePathIsUnlocked = false;
                                break;
                            }
                        }

                        //found its evo stage was unlocked, dont do default alt path
                        for (int j = 0; j < data.PossibleStageEvolutions.Length; j++)
                        {
                            if (UnlockedStageID.Contains(data.PossibleStageEvolutions[j]))
                            {
                                Debug.Log("Evolved stage " + data.PossibleStageEvolutions[j] + " found. Will not overwrite stage");
                                alternativePathIsUnlocked = false;
                                break;
                            }
                        }

                        if (alternativePathIsUnlocked)
                        {
                            defaultNextStage = currentStageData.DefaultNextStages[i];
                            break;
                        }
                    }
                }
                else
                {
                    defaultNextStage = currentStageData.DefaultNextStages[0];
                }
            }

            // An explicitly chosen stage is always added. If any of its UnlockRequirement stages
            // is still locked, the default next stage is offered as well, unless one of the chosen
            // stage's evolutions is already unlocked. Only the first missing requirement is acted
            // on, because of the break.
            if (unlocked != StageID.NONE)
            {
                Debug.Log("Unlocking new stage");
                if (!UnlockedStageID.Contains(unlocked))
                {
                    Debug.Log("New stage added to the unlocked list!!!");
                    UnlockedStageID.Add(unlocked);
					NewStageList.Add(unlocked);
                }

                StageData unlockedData = StageDataManager.Data[unlocked];
                for (int i = 0; i < unlockedData.UnlockRequirement.Length; i++)
                {
                    bool evolvableStageCleared = false;

                    //check that it is not evolved stage
                    for (int j = 0; j < unlockedData.PossibleStageEvolutions.Length; j++)
                    {
                        if (UnlockedStageID.Contains(unlockedData.PossibleStageEvolutions[j]))
                        {
                            Debug.Log("Evolved stage " + unlockedData.PossibleStageEvolutions[j] + " found. Will not overwrite stage");
                            evolvableStageCleared = true;
                            break;
                        }

                    }

                    if (!UnlockedStageID.Contains(unlockedData.UnlockRequirement[i]))
                    {
                        Debug.Log("Failed to unlock new stage, unlocking the default next stage instead");
                        if (defaultNextStage != StageID.NONE && !evolvableStageCleared && !UnlockedStageID.Contains(defaultNextStage) && !evolvableStageCleared)
                        {
                            Debug.Log("Default next stage " + defaultNextStage);
                            // An event stage is not added to the map. It becomes CurrentStageID so
                            // it is played next, and it is unlocked later.
                            if (StageDataManager.Data[defaultNextStage].IsEventStage)
                            {
                                CurrentStageID = defaultNextStage;
                            }
                            else
                            {
                                UnlockedStageID.Add(defaultNextStage);
								NewStageList.Add(defaultNextStage);
                            }
                        }
                        break;
                    }
                }

            }
            else if (defaultNextStage != StageID.NONE)
            {
                // With no explicit choice, the default next stage gets the same evolved-stage and
                // already-unlocked checks before it is added, or becomes the current stage if it
                // is an event stage.
                StageData defaultNextData = StageDataManager.Data[defaultNextStage];

                bool evolvableStageCleared = false;

                //check that it is not evolved stage
                for (int j = 0; j < defaultNextData.PossibleStageEvolutions.Length; j++)
                {
                    if (UnlockedStageID.Contains(defaultNextData.PossibleStageEvolutions[j]))
                    {
                        Debug.Log("Evolved stage " + defaultNextData.PossibleStageEvolutions[j] + " found. Will not overwrite stage");
                        evolvableStageCleared = true;
                        break;
                    }

                }

                if (!UnlockedStageID.Contains(defaultNextStage) && !evolvableStageCleared)
                {
                    Debug.Log("Default next stage " + defaultNextStage);
                    if (StageDataManager.Data[defaultNextStage].IsEventStage)
                    {
                        //play event stage, the stage will be unlocked later...
                        CurrentStageID = defaultNextStage;
                    }
                    else
                    {
                        UnlockedStageID.Add(defaultNextStage);
						NewStageList.Add(defaultNextStage);

                    }
                }
            }


            // Unlocks any side-story stage once one of its requirements is met. Each requirement
            // is tested on its own, so meeting any single one is enough.
            for (int i = 0; i < SideStoryStageID.Count; i++)
            {
                StageData data = StageDataManager.Data[SideStoryStageID[i]];
                if (data.OtherUnlockRequirement.Length > 0)
                {
                    for (int j = 0; j < data.OtherUnlockRequirement.Length; j++)
                    {
                        Debug.Log("Checking: " + data.ID);
                        Debug.Log("SideStory: " + data.OtherUnlockRequirement[j].SideStoryID + " Requirement: " + data.OtherUnlockRequirement[j].sideStoryProgression);
                        if (SideStoryRecordDictionary.ContainsKey(data.OtherUnlockRequirement[j].SideStoryID) && 
                            SideStoryRecordDictionary[data.OtherUnlockRequirement[j].SideStoryID].sideStoryProgression >= data.OtherUnlockRequirement[j].sideStoryProgression
                            && !Instance.UnlockedStageID.Contains(data.ID))
                        {
                            Debug.Log("Sidestory stage " + data.ID + " unlocked!");
                            UnlockedStageID.Add(data.ID);
							NewStageList.Add(data.ID);
                        }
                    }
                }
            }

			// Evolution swaps StageToRemove for StageToEvolve once side-story progress reaches
			// evolutionTrigger. If the original stage was already cleared, the swap happens only
			// when the stage data sets EvolveOkAfterOriginalStageCleared. A NONE on either side
			// means that half is skipped.
			for (int i = 0; i < EvolutionStageID.Count; i++)
			{
				StageData data = StageDataManager.Data[EvolutionStageID[i]];
				if (data.CardEvolutions.Length > 0)
				{
					for (int j = 0; j < data.CardEvolutions.Length; j++)
					{
						Debug.Log("Checking: " + data.ID);
						Debug.Log("SideStory: " + data.CardEvolutions[j].SideStoryID  + " Requirement: " + data.CardEvolutions[j].evolutionTrigger);
						if (SideStoryRecordDictionary.ContainsKey(data.CardEvolutions[j].SideStoryID) 
							&& SideStoryRecordDictionary[data.CardEvolutions[j].SideStoryID].sideStoryProgression >= data.CardEvolutions[j].evolutionTrigger
							&& !UnlockedStageID.Contains(data.CardEvolutions[j].StageToEvolve))
						{
						
							if (!ClearedStageID.Contains(data.CardEvolutions[j].StageToRemove))
							{
								Debug.Log("Evolving stage " + data.CardEvolutions[j].StageToRemove + " to " +  data.CardEvolutions[j].StageToEvolve);
								if (data.CardEvolutions[j].StageToEvolve != StageID.NONE)
								{
									UnlockedStageID.Add(data.CardEvolutions[j].StageToEvolve);
									NewStageList.Add(data.CardEvolutions[j].StageToEvolve);
								}
								if (data.CardEvolutions[j].StageToRemove != StageID.NONE)
								{
									UnlockedStageID.Remove(data.CardEvolutions[j].StageToRemove);
								}
							}
							else if (ClearedStageID.Contains(data.CardEvolutions[j].StageToRemove) && data.EvolveOkAfterOriginalStageCleared)
							{
								if (data.CardEvolutions[j].StageToEvolve != StageID.NONE)
								{
									UnlockedStageID.Add(data.CardEvolutions[j].StageToEvolve);
									NewStageList.Add(data.CardEvolutions[j].StageToEvolve);
								}
								if (data.CardEvolutions[j].StageToRemove != StageID.NONE)
								{
									UnlockedStageID.Remove(data.CardEvolutions[j].StageToRemove);
								}
							}

							
						}
					}
				}
			}

            //jump to the first uncleared event stage whose side story requirements are met
			if (defaultNextStage != StageID.NONE && !StageDataManager.Data[defaultNextStage].IsEventStage)
            {
                // Only runs when a non-event default next stage was found. It scans all stage data
                // for an uncleared event stage whose side-story requirements are met, and makes
                // the first one found current. An event stage with no requirements qualifies at
                // once.
                foreach (KeyValuePair<StageID, StageData> kvp in StageDataManager.Data)
                {
                    if (!kvp.Value.IsEventStage || ClearedStageID.Contains(kvp.Key))
                    {
                        continue;
                    }
                    bool eventIsUnlocked = true;
                    for (int i = 0; i < kvp.Value.OtherUnlockRequirement.Length; i++)
                    {
                        if (SideStoryRecordDictionary[kvp.Value.OtherUnlockRequirement[i].SideStoryID].sideStoryProgression < kvp.Value.OtherUnlockRequirement[i].sideStoryProgression)
                        {
                            eventIsUnlocked = false;
                            break;
                        }
                    }
                    if (eventIsUnlocked)
                    {
                        CurrentStageID = kvp.Value.ID;
                        break;
                    }
                }
            }
            
        }
        else
        {
            Debug.Log("This stage has been cleared before");
        }

		string decreeDescription = string.Empty;
        if (CurrentStageChoice.Count > 0)
        {
            // Picks one alignment from this stage's card choices. Random.Range with ints excludes
            // the upper bound, so the index is 0 to Count-1.
            int index = UnityEngine.Random.Range(0, CurrentStageChoice.Count);
            AlignmentType alignment = CurrentStageChoice[index];

            string[] UnlockedCard = currentStageData.UnlockedCard;
            CharacterTypes unlockedCharacter;

            for (int i = 0; i < UnlockedCard.Length; i++)
            {
				// Card IDs split on '_': "Longinus_Offensive_StrengthUp10" gives "Longinus" and
				// "Offensive". A card is considered only if its alignment part matches the rolled
				// alignment and its first part names a CharacterTypes value.
				string[] upgradeIDString = UnlockedCard[i].Split('_');
                if (upgradeIDString[1] == alignment.ToString() && Enum.IsDefined(typeof(CharacterTypes),upgradeIDString[0]))
                {
					unlockedCharacter = (CharacterTypes) Enum.Parse(typeof(CharacterTypes), upgradeIDString[0]);
					List<UpgradeSet> upgradeSetList = CharacterUpgradeDataManager.Data[unlockedCharacter].CharacterUpgradeDict[alignment];

                    for (int j = 0; j < upgradeSetList.Count; j++)
                    {
						if (upgradeSetList[j].UpgradeID == UnlockedCard[i] && !upgradeSetList[j].Unlocked)
						{
							Debug.Log("Unlock decree : " + upgradeSetList[j].UpgradeID);
							upgradeSetList[j].Unlocked = true;
							UnlockedCardID.Add(upgradeSetList[j].UpgradeID);

							decreeDescription = upgradeSetList[j].UpgradeDescription;

							newUnlocked = true;

							// For spell upgrades, the first effect's first parameter is read as a
							// SkillID and added to UnlockedSpell.
							if (upgradeSetList[j].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
							{
								UnlockedSpell.Add((SkillID)upgradeSetList[j].SetEffects[0].UpgradeParameter[0]);
							}
						}
                    }
                }
            }
        }

        //if the game has been cleared, adds clear stage ID to the list of cleared stage

        if (currentStageData.IsFinalStage)
        {
            //record the new clear data with the player's current unlocked state
                ClearData.UpdateClearData(Version);
                // Clear data is recorded from the player's current unlocks as soon as a final
                // stage is won.
                ClearData.SaveData();

            // On harder difficulties the ending is also marked cleared, with a NONE grade appended
            // so ClearedStageGrade stays index-aligned with ClearedStageID.
            Instance.GameCleared = true;

            if (Instance.Difficulty == GameDifficulty.NewGamePlus || Instance.Difficulty == GameDifficulty.OneLifeMode)
            {
                if (Version == GameVersion.Princess)
                {
                    UnlockedStageID.Add(StageID.PRINCESSEPILOGUE);
                    ClearedStageID.Add(StageID.PRINCESSEND);
					Instance.ClearedStageGrade.Add(StageGrade.NONE);
                }
                else
                {
                    UnlockedStageID.Add(StageID.LEGATEEPILOGUE);
                    ClearedStageID.Add(StageID.LEGATEEND);
					Instance.ClearedStageGrade.Add(StageGrade.NONE);
                }
            }
	    }

		// Once GameCleared is set, every later call rewrites ClearData for Princess or Legate,
		// including the call that just set it.
		if (Version == GameVersion.Princess && Instance.GameCleared)
		{
			ClearData.UpdateClearData(Version);
			ClearData.SaveData();		
		}
		else if (Version == GameVersion.Legate && Instance.GameCleared)
		{		
			ClearData.UpdateClearData(Version);
			ClearData.SaveData ();
		}

		Debug.Log("Add current ID to clear stage list " + CurrentStageID);

		// Uses the captured stage's ID rather than CurrentStageID, which may now point at a
		// redirected event stage.
		if (ClearedStageID.Contains(currentStageData.ID))
		{
			Debug.Log("ClearedStageID already contained : " + currentStageData.ID);
		}
		else
		{
			ClearedStageID.Add(currentStageData.ID);
		}

		for (int i = 0; i < ClearedStageID.Count; i++) {
			Debug.Log(ClearedStageID[i].ToString());
		}

		Debug.Log("Setting report");

		Debug.Log(unlockedCharacterString);
		Debug.Log(unlockedDeathblowString);
		Debug.Log(deathblowUser);
		Debug.Log(decreeDescription);

		Debug.Log("===");

		// Empty strings mean nothing of that kind was unlocked this time.
		BattleManager.Instance.SetReport(unlockedCharacterString, unlockedDeathblowString, deathblowUser, decreeDescription);

        return newUnlocked;
     }

	/// <summary>
	/// Applies a lost event stage's map changes, then clears every filled gem slot. Each equipped
	/// gem is removed from the inventory, and equipped spells go back to the version's starting
	/// three.
	/// </summary>
	public void CheckEventStageFailConsequences()
	{
		StageData failedStage = StageDataManager.Data [CurrentStageID];

		if (failedStage.EvolvedStageWhenEventFail != StageID.NONE)
		{
			Debug.Log("Event stage fail, adding stage to unlocked list : " + failedStage.EvolvedStageWhenEventFail);
			UnlockedStageID.Add(failedStage.EvolvedStageWhenEventFail);
		}
		if (failedStage.RemovedStageWhenEventFail != StageID.NONE)
		{
			Debug.Log("Event stage fail, removing stage to unlocked list : " + failedStage.RemovedStageWhenEventFail);
			UnlockedStageID.Remove(failedStage.RemovedStageWhenEventFail);
		}

		//remove gems if mission is failed
		for (int i = 0; i < EquipedGem.Length; i++)
		{
			if(string.IsNullOrEmpty(EquipedGem[i]))
			{
				continue;
			}
			// GemDictionary must hold the slot's ID. The gem leaves GemData, but its dictionary
			// entry is left in place.
			Instance.GemData.Remove(GemDictionary[EquipedGem[i]]);
			EquipedGem[i] = string.Empty;
		}

		if (Version == GameVersion.Princess) {
			Instance.EquipedSpellList = new List<SkillID>() { SkillID.GrimsCalling, SkillID.CassandrasCoil, SkillID.ElysiasBlessing};
		} else {
			Instance.EquipedSpellList = new List<SkillID>() { SkillID.GrimsCalling, SkillID.DafyddsSpear, SkillID.BywwdisBlessing};
		}
	}

    /// <summary>
    /// Keeps the best grade per stage. A stage already in ClearedStageID has its grade raised only
    /// if the new one is higher in enum order. Otherwise the grade is appended, which lines up with
    /// the stage only if UpdateUnlockedStageID later appends the stage ID at the same position.
    /// </summary>
    public void UpdateStageGrade(StageGrade grade)
    {
        StageToGrade = CurrentStageID;
		Debug.Log("Grading this stage: " + StageToGrade);
		Debug.Log("Grading this stage: " + CurrentStageID);
        if (ClearedStageID.Contains(CurrentStageID))
        {
            int index = ClearedStageID.IndexOf(CurrentStageID);
            if (grade > ClearedStageGrade[index])
            {
                ClearedStageGrade[index] = grade;
            }
        }
        else
        {
            ClearedStageGrade.Add(grade);
        }
    }

	/// <summary>
	/// Returns the newly unlocked Chaos or Order form, or None. Nothing happens for None, for a
	/// replay of an already cleared stage, or for a character not yet unlocked. Evolved forms are
	/// reduced to their base, so counters always live on the base record.
	/// </summary>
	public CharacterTypes UpdateCharacterAlignment(CharacterTypes affectedCharacter, int modifier)
    {
        if(affectedCharacter == CharacterTypes.None || ClearedStageID.Contains(CurrentStageID))
        {
            return CharacterTypes.None;
        }
        if (!UnlockedCharacter.Contains(affectedCharacter)) 
        {
            return CharacterTypes.None;
        }
        string characterName = affectedCharacter.ToString();
        if (characterName.Contains("Chaos") || characterName.Contains("Order"))
        {
            // "Chaos" and "Order" are both five characters, so trimming five gives the base, e.g.
            // "LonginusOrder" → "Longinus".
            characterName = characterName.Substring(0, characterName.Length - 5);
			affectedCharacter = (CharacterTypes) Enum.Parse(typeof(CharacterTypes), characterName);
        }

        // Positive modifiers add to ChaosModifier and negative ones add their absolute value to
        // OrderModifier. For example -2 then -1 brings OrderModifier to 3, which unlocks the Order
        // form.
        if (modifier > 0)
        {
            CharacterRecordDictionary[affectedCharacter].ChaosModifier += modifier;
            if (CharacterRecordDictionary[affectedCharacter].ChaosModifier >= 3)
            {
                characterName += "Chaos";
				CharacterTypes chaosCharacter = (CharacterTypes) Enum.Parse(typeof(CharacterTypes), characterName);

                if (!UnlockedCharacter.Contains(chaosCharacter))
                {
                    if (Difficulty != GameDifficulty.NewGamePlus)
                    {
						// Outside NewGamePlus the evolved form takes the base's place in the list
						// (or goes at the end if the base is absent), and the base is removed.
						// NewGamePlus keeps the base and appends the new form.
						UnlockedCharacter.Insert (UnlockedCharacter.Contains (affectedCharacter) ? UnlockedCharacter.IndexOf (affectedCharacter) : UnlockedCharacter.Count, chaosCharacter);
						UnlockedCharacter.Remove(affectedCharacter);
						FirstEvolution = true;
                    }
					else
                    {
						UnlockedCharacter.Add (chaosCharacter);
                    }
                    ShowCharacterEvolutionTutorial = true;

					if (chaosCharacter == CharacterTypes.ApollonChaos)
					{
						UnlockedChaosApollon = true;
					}
					else if (chaosCharacter == CharacterTypes.DardanellesChaos)
					{
						UnlockedChaosDardanelles = true;
					}
					else if (chaosCharacter == CharacterTypes.MjolnirChaos)
					{
						UnlockedChaosMjolnir = true;
					}
					else if (chaosCharacter == CharacterTypes.LonginusChaos)
					{
						UnlockedChaosLonginus = true;
					}
					else if (chaosCharacter == CharacterTypes.WinchesterChaos)
					{
						UnlockedChaosWinchester = true;
					}
					else if (chaosCharacter == CharacterTypes.ZulfiqarChaos)
					{
						UnlockedChaosZulfiqar = true;
					}

					// Returns only on the first unlock. Once the form is owned, later calls fall
					// through to None while the counter keeps rising.
					return chaosCharacter;
                }
            }
        }
        else if (modifier < 0)
        {
            CharacterRecordDictionary[affectedCharacter].OrderModifier += modifier * -1;
            if (CharacterRecordDictionary[affectedCharacter].OrderModifier >= 3)
            {
                characterName += "Order";
				CharacterTypes orderCharacter = (CharacterTypes) Enum.Parse(typeof(CharacterTypes), characterName);

                if (!UnlockedCharacter.Contains(orderCharacter))
                {
                    if (Difficulty != GameDifficulty.NewGamePlus)
                    {
						UnlockedCharacter.Insert (UnlockedCharacter.Contains (affectedCharacter) ? UnlockedCharacter.IndexOf (affectedCharacter) : UnlockedCharacter.Count, orderCharacter);
						UnlockedCharacter.Remove(affectedCharacter);
						FirstEvolution = true;
                    }
					else
                    {
						UnlockedCharacter.Add (orderCharacter);
                    }
                    ShowCharacterEvolutionTutorial = true;

					if (orderCharacter == CharacterTypes.ApollonOrder)
					{
						UnlockedOrderApollon = true;
					}
					else if (orderCharacter == CharacterTypes.DardanellesOrder)
					{
						UnlockedOrderDardanelles = true;
					}
					else if (orderCharacter == CharacterTypes.MjolnirOrder)
					{
						UnlockedOrderMjolnir = true;
					}
					else if (orderCharacter == CharacterTypes.LonginusOrder)
					{
						UnlockedOrderLonginus = true;
					}
					else if (orderCharacter == CharacterTypes.WinchesterOrder)
					{
						UnlockedOrderWinchester = true;
					}
					else if (orderCharacter == CharacterTypes.ZulfiqarOrder)
					{
						UnlockedOrderZulfiqar = true;
					}

					return orderCharacter;
                }
            }
        }
		return CharacterTypes.None;
    }

	/// <summary>
	/// Ignores None and side stories with no record. Progress can go down when the modifier is
	/// negative.
	/// </summary>
	public void UpdateSideStoryCount(SideStoryCardType affectedSideStory, int sideStoryModifer)
    {
        if (affectedSideStory == SideStoryCardType.None)
        {
            return;
        }

		if(SideStoryRecordDictionary.ContainsKey(affectedSideStory))
        {
			SideStoryRecordDictionary[affectedSideStory].sideStoryProgression += sideStoryModifer;
        }
    }

	/// <summary>
	/// Adds a gem while fewer than 99 unequipped gems are owned. Example: 101 gems with 3 equipped
	/// gives 98, so the gem is added; 102 with 3 equipped gives 99, so it is rejected. A colliding
	/// GemID is replaced by fresh GUIDs until it is unique.
	/// </summary>
	public void UpdateGemData(Gem newGem)
	{
		int gemCount = 0;
		for (int i = 0; i < EquipedGem.Length; i++) {
			if(!string.IsNullOrEmpty(EquipedGem[i]))
			{
				gemCount++;
			}
		}

		if (GemData.Count - gemCount < 99)
		{
			while(GemDictionary.ContainsKey(newGem.GemID))
			{
				newGem.GemID = Guid.NewGuid().ToString();
				Debug.Log("new gem ID " + newGem.GemID);
			}
			Instance.GemData.Add(newGem);
			GemDictionary.Add (newGem.GemID, newGem);
		}
		else
		{
			Debug.Log("no space left for new gem");
		}
	}

	/// <summary>
	/// Copies the given list into BattleParty. It then counts ordered pairs of members that share a
	/// base character once Chaos and Order are stripped. Example: Longinus, LonginusChaos and
	/// Zulfiqar give pairs (0,1) and (1,0), a count of 2, and achievement 29. Three forms of one
	/// character give 6 and achievement 30.
	/// </summary>
	public void SetBattleParty(List<CharacterTypes> party)
	{
		BattleParty.Clear();
		BattleParty = new List<CharacterTypes>(party);

		int count = 0;

		for (int i = 0; i < BattleParty.Count; i++) {
			for (int j = 0; j < BattleParty.Count; j++) {
				if(i==j)
				{
					continue;
				}
				string s1 = BattleParty[i].ToString();
				string s2 = BattleParty[j].ToString();
				s1 = s1.Replace("Chaos", string.Empty);
				s2 = s2.Replace("Chaos", string.Empty);
				s1 = s1.Replace("Order", string.Empty);
				s2 = s2.Replace("Order", string.Empty);
				if(s1 == s2)
				{
					count++;
				}
			}
		}

		if (count == 6)
		{
			SteamAchievements.Instance.UnlockAchievement( SteamAchievements.Instance.m_Achievements[30] );
		}
		else if (count == 2)
		{
			SteamAchievements.Instance.UnlockAchievement( SteamAchievements.Instance.m_Achievements[29] );
		}
	}

	/// <summary>
	/// Rebuilds the deathblow map by pairing each deathblow with the party member at the same
	/// index. BattleParty has to be set first and be at least as long as the list.
	/// </summary>
	public void SetEquipedDeathblow(List<SkillID> selectedDeathblow)
	{
		EquipedDeathblowList.Clear();
		EquipedDeathblowList = new List<SkillID>(selectedDeathblow);

		EquipedDeathblowDictionary.Clear();
		for (int i = 0; i < Instance.EquipedDeathblowList.Count; i++) {
			EquipedDeathblowDictionary.Add(Instance.BattleParty[i], Instance.EquipedDeathblowList[i]);
		}
	}

	/// <summary>
	/// Searches the eight base characters in this fixed order and returns the first whose
	/// DeathblowList contains the skill, or None if no one has it.
	/// </summary>
	public CharacterTypes GetDeathblowUser(SkillID deathblow)
	{
		CharacterTypes[] list = new CharacterTypes[]{CharacterTypes.Zulfiqar, CharacterTypes.Longinus, CharacterTypes.Apollon, CharacterTypes.Winchester, CharacterTypes.Mjolnir, CharacterTypes.Dardanelles, CharacterTypes.Aldric, CharacterTypes.Gndarak};

		for (int i = 0; i < list.Length; i++)
		{
			CharacterData character = CharacterDataManager.Data[list[i]];
			for (int j = 0; j < character.DeathblowList.Length; j++)
			{
				if (character.DeathblowList[j] == deathblow)
				{
					return character.CharacterType;
				}
			}
		}
		return CharacterTypes.None;
	}

	public void UpdateCardPickedCount(AlignmentType alignment)
	{
		// Every pick, including Neutral, is recorded for the decree roll in UpdateUnlockedStageID.
		// Only the three colored alignments increase a counter.
		CurrentStageChoice.Add(alignment);

		if (alignment == AlignmentType.Neutral)
		{
			return;
		}

		if (alignment == AlignmentType.Offensive)
		{
			RedCardPicked++;
			if(RedCardPicked == 25)
			{
				SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[36]);
			}
		}
		else if (alignment == AlignmentType.Defensive)
		{
			BlueCardPicked++;
			if(BlueCardPicked == 25)
			{
				SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[37]);
			}
		}
		else if (alignment == AlignmentType.Technique)
		{
			GreenCardPicked++;
			if(GreenCardPicked == 25)
			{
				SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[38]);
			}
		}
	}

	/// <summary>
	/// Shows each tutorial once per playthrough, and only on Normal difficulty. An ID is recorded
	/// only when its popup is shown.
	/// </summary>
	public void CheckTutorial(string tutorialID)
	{
		if (!UnlockedTutorial.Contains(tutorialID) && Difficulty == GameDifficulty.Normal)
		{
			TutorialPopup.Instance.Initialize(tutorialID);
			UnlockedTutorial.Add(tutorialID);		
		}
	}

}
