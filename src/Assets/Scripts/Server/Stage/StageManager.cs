/*
 * Runs one stage as a queue of encounters that the player reaches by distance. StartStage copies
 * the stage's event order, battle IDs and questions from StageDataManager, resets progress and
 * spacing, builds shuffled upgrade stacks, queues the first encounter and starts a coroutine to
 * spawn it. Each frame, Update moves queued encounters while running, waits for every ally to go
 * idle after a battle before destroying the head encounter, and drains morale during battle.
 * AddEncounterToQueue consumes EventTypeList from the front, and DestroyCurrentEvent removes
 * EncounterList's head and spawns the next one. Upgrade capsules come from per-alignment stacks,
 * and spell upgrades go to the static EffectPool that GenerateGem empties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class StageManager:MonoBehaviour 
{
	/// <summary>
	/// RandomizeEvent forces a morale encounter when morale is below this value and none has been
	/// queued since AddEncounterToQueue last cleared HaveSpawnedMorale.
	/// </summary>
	public const float MINIMUM_MORALE_THRESHOLD = 40.0f;
	/// <summary>
	/// Morale lost per second of scaled battle time, before MoraleDepletionFactor is applied; with
	/// a factor of 1.5 and TimeScale 1, 100 morale lasts about 67 seconds.
	/// </summary>
	private const float MORALE_DEPLETION_RATE = 1.0f;
	
    #region MAIN
    /// <summary>
    /// Set in Awake. Every static accessor dereferences it, so using them before Awake throws a
    /// NullReferenceException.
    /// </summary>
    public static StageManager Instance;
    Actor m_actorPrefab;
    /// <summary>
    /// Selects the branch Update runs. The SetTo*State methods and ExitingBattle change it.
    /// </summary>
    private StageState _currentState;
    /// <summary>
    /// The first element is the encounter being spawned or played; DestroyCurrentEvent removes it
    /// and spawns the new first one.
    /// </summary>
    private List<EventEncounter> _encounterList;
	
	/// <summary>
	/// Copied in StartStage so that AddEncounterToQueue's RemoveAt(0) and the inserts in
	/// AddEventBattle and AddSideStoryEvent leave the stage data's list unchanged.
	/// </summary>
	public List<EventTypes> EventTypeList;
	
	/// <summary>
	/// Filled with four types in StartStage; RandomizeEvent draws from it.
	/// </summary>
	private List<EventEncounterType> _availableEvents;
	/// <summary>
	/// Multiplies the morale drain; AddMoraleDecayFactor keeps it at zero or above.
	/// </summary>
	public float MoraleDepletionFactor = 1.0f;
	public float RunningSpeed = 10.0f;
	
	#region UPGRADES
	/// <summary>
	/// Filled in random order by StackInit and drawn by GetStackItem, which favours the front.
	/// </summary>
	private List<UpgradeSet> _offensiveUpgradeStack;
	private List<UpgradeSet> _defensiveUpgradeStack;
	private List<UpgradeSet> _techniqueUpgradeStack;
	private List<UpgradeSet> _neutralUpgradeStack;
	#endregion UPGRADES
	
	
    #region SPAWNPOINTS
    /// <summary>
    /// Battle IDs for plain battle entries, used in list order through m_eventCounter.
    /// </summary>
    private List<string> _randomBattle;
    /// <summary>
    /// Question IDs for Cards entries, used in order through questionIdx.
    /// </summary>
    private List<string> _questionList;
    /// <summary>
    /// Consumed from the front by EventBattle entries; AddEventBattle and AddSideStoryEvent insert
    /// near its end.
    /// </summary>
    private List<SpecialBattleData> _specialBattle;
    private bool _treasureAvailable;
    private int _treasureSpawned;
    #endregion SPAWNPOINT
    public static StageState CurrentState
    {
        get
        {
            return Instance._currentState;
        }
        set
        {
            Instance._currentState = value;
        }
    }
	
	/// <summary>
	/// Creates the list on first read, so callers never get null unless a null is assigned through
	/// the setter.
	/// </summary>
	public static List<EventEncounter> EncounterList
    {
        get
        {
            if (Instance._encounterList == null)
            {
                Instance._encounterList = new List<EventEncounter>();
            }
            return Instance._encounterList;
        }
        set
        {
            Instance._encounterList = value;
        }
    }

	
	public StageID StageID;

	/// <summary>
	/// Counts how many EventBattle entries StartStage has matched to a special battle, so each one
	/// is paired with the next special battle in order.
	/// </summary>
	private int _helperCheckCursor;
    /// <summary>
    /// Special battles flagged IgnoreCount. AddEncounterToQueue subtracts this count to get the
    /// number of counted events, and AddSideStoryEvent uses it to insert ahead of them.
    /// </summary>
    private int _ignoredEvents;
    public static int IgnoredEvents
    {
        get
        {
            return Instance._ignoredEvents;
        }
        set
        {
            Instance._ignoredEvents = value;
        }

    }



	private float _stageDistance;
	
    public static float StageDistance
    {
        get
        {
            return Instance._stageDistance;
        }
        set
        {
            Instance._stageDistance = value;
        }
    }

    /// <summary>
    /// StartStage sets the min and max to 1320. System.Random.Next returns min when the two are
    /// equal, so each card encounter is placed exactly 1320 past the previous one.
    /// </summary>
    private int _minEventDistance;

    public static int MinEventDistance
    {
        get
        {
            return Instance._minEventDistance;
        }
        set
        {
            Instance._minEventDistance = value;
        }
    }

    private int _maxEventDistance;
    public static int MaxEventDistance
    {
        get
        {
            return Instance._maxEventDistance;
        }
        set
        {
            Instance._maxEventDistance = value;
        }
    }

    /// <summary>
    /// Created on first read and replaced only through the setter; StartStage resets its fields
    /// instead of creating a new one.
    /// </summary>
    private StageProgressStatistic _stageProgress;
    public static StageProgressStatistic StageProgress
    {
        get
        {
            if (Instance._stageProgress == null)
            {
                Instance._stageProgress = new StageProgressStatistic();
            }
            return Instance._stageProgress;
        }
        set
        {
            Instance._stageProgress = value;
        }
    }

    /// <summary>
    /// Set to 2640 for both bounds in StartStage, so each battle is placed 2640 past the previous
    /// encounter.
    /// </summary>
    private int _minBattleDistance;
    public static int MinBattleDistance
    {
        get
        {
            return Instance._minBattleDistance;
        }
        set
        {
            Instance._minBattleDistance = value;
        }
    }

    private int _maxBattleDistance;
    public static int MaxBattleDistance
    {
        get
        {
            return Instance._maxBattleDistance;
        }
        set
        {
            Instance._maxBattleDistance = value;
        }
    }

    /// <summary>
    /// Next index into _randomBattle. It is set to zero in Awake and not in StartStage.
    /// </summary>
    int m_eventCounter;

    /// <summary>
    /// Used for encounter choice and spacing. The upgrade shuffles and gem rolls use
    /// UnityEngine.Random.
    /// </summary>
    System.Random randomGenerator;

    //Unlock conditions
    public StageID UnlockedStageID;
    /// <summary>
    /// Offset added to each side story's recorded progression in CheckSideStoryEvent. Awake seeds
    /// every enum value with 0, so the += there always finds its key.
    /// </summary>
    public Dictionary<SideStoryCardType, int> SidestoryModifier;
    public CharacterTypes AffectedCharacter;
    public List<string> UnlockedExemplarBackstory;
    public List<string> UnlockedDecrees;
    //Stage data
    public StageData m_data;

    /// <summary>
    /// Limits CheckSideStoryEvent to one call from AddEncounterToQueue for the component's
    /// lifetime; only Awake clears it.
    /// </summary>
    bool m_extraBattleSpawned;

    /// <summary>
    /// Holds the TutorialID of the special battle queued most recently.
    /// </summary>
    public static string TutorialID;
    private int questionIdx;

    /// <summary>
    /// Runs before any static accessor can be used and resets the per-component state, including
    /// the shared static EffectPool.
    /// </summary>
    void Awake()
    {
        Instance = this;
        m_eventCounter = 0;
        randomGenerator = new System.Random();
        UnlockedStageID = StageID.NONE;
        AffectedCharacter = CharacterTypes.None;
        SidestoryModifier = new Dictionary<SideStoryCardType, int>();
        // Includes None; CheckSideStoryEvent skips that key later.
        foreach (SideStoryCardType val in System.Enum.GetValues(typeof(SideStoryCardType)))
        {
            SidestoryModifier.Add(val, 0);
        }
        // EffectPool is static, so this replaces the list for all code that reads it, including
        // entries left over from an earlier instance.
        EffectPool = new List<UpgradeSet>();
        UnlockedExemplarBackstory = new List<string>();
        UnlockedDecrees = new List<string>();

        m_extraBattleSpawned = false;
    }

    void Update()
    {
        // While a battle is paused, distance, state changes, morale drain and the comeback reset
        // all freeze.
        if (BattleManager.IsPaused)
        {
            return;
        }
        if (CurrentState == StageState.Running)
        {
            float backgroundMovementManagerDistanceTraveled = BackgroundMovementManager.Instance.DistanceTraveled;
            // Walking from the end keeps the indices valid if an entry at or after i leaves the
            // list during UpdateDistance.
            for (int i = EncounterList.Count - 1; i >= 0; i--)
            {
                EncounterList[i].UpdateDistance(backgroundMovementManagerDistanceTraveled);
            }
        }
        else if (CurrentState == StageState.EndingBattle)
        {
            // Starts true and is ANDed with each ally's state. With no allies the stage resumes at
            // once.
            bool allActorsAreIdle = true;
            foreach (Actor actor in BattleManager.Instance.Allies)
            {
                allActorsAreIdle = allActorsAreIdle && actor.CurrentState.GetType() == typeof(IdleState);
            }
            if (allActorsAreIdle)
            {
                // Switches to running before DestroyCurrentEvent, whose coroutine then waits for
                // the removal sequence and spawns the next head.
                SetToRunningState();
                DestroyCurrentEvent();
            }
            
        }
        else if (CurrentState == StageState.EngageBattle)
        {
			// Drain is delta time × TimeScale × 1 × factor, so at 60 fps, TimeScale 1 and factor
			// 1, each frame removes about 0.0167; the clamp keeps the result from going below
			// zero.
			StageProgress.PlayerMorale -= Time.deltaTime * BattleManager.TimeScale * MORALE_DEPLETION_RATE * MoraleDepletionFactor;
			if (StageProgress.PlayerMorale < 0)
			{
				StageProgress.PlayerMorale = 0;
			}
        }

        // Leaves the comeback state as soon as at least one ally exists: the heartbeat stops over
        // 1 second and BGM returns to the saved volume.
        if (BattleManager.Instance.ComebackState && BattleManager.Instance.Allies.Count > 0)
        {
            BattleManager.Instance.ComebackState = false;
            AudioController.Stop("heartbeat", 1f);

            AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume, 1f);
        }
    }

	/// <summary>
	/// Adds a possibly negative amount. Starting from 1 and adding -1.5 gives -0.5, which is
	/// clamped to 0, so battles then stop draining morale.
	/// </summary>
	public static void AddMoraleDecayFactor(float factor)
	{
		Instance.MoraleDepletionFactor += factor;
		if (Instance.MoraleDepletionFactor < 0)
		{
			Instance.MoraleDepletionFactor = 0;
		}
	}
    /// <summary>
    /// EncounterList must not be empty, or List.RemoveAt throws. This does not queue a new
    /// encounter; it only spawns whatever is next in the list.
    /// </summary>
    public static void DestroyCurrentEvent()
    {
        EncounterList[0].DestroyEvent();
        EncounterList.RemoveAt(0);
        Instance.StartCoroutine(Instance.SpawnNextEvent());
    }
    /// <summary>
    /// Waits for the DOTween sequence that removes characters to finish, then for a random 1 to 2
    /// seconds, and then spawns the head encounter. Nothing happens if the list is empty when the
    /// coroutine starts.
    /// </summary>
    public IEnumerator SpawnNextEvent()
    {
        if (EncounterList != null && EncounterList.Count > 0)
        {
            // Wait until all characters removal process on the current event are done.
            if (BattleManager.Instance.CharacterRemoveSequence != null)
            {
                while (BattleManager.Instance.CharacterRemoveSequence.IsPlaying())
                {
                    yield return null;
                }
            }

            yield return new WaitForSeconds(Random.Range(1f, 2f));
            EncounterList[0].SpawnEvent();
        }
    }
    /// <summary>
    /// UpdateEvent must not add or remove entries, because List enumeration throws when the list
    /// changes.
    /// </summary>
    public static void UpdateEvents()
    {
        foreach (EventEncounter encounter in EncounterList)
        {
            encounter.UpdateEvent();
        }
    }

    /// <summary>
    /// The order matters. Stage data is loaded before the lists are copied, PartySetup is set
    /// before StackInit reads it, and the first encounter is queued before SpawnNextEvent reads the
    /// head.
    /// </summary>
    public static void StartStage(StageID stageID)
    {
        Instance.StageID = stageID;
        Instance.m_data = StageDataManager.Data[stageID];
        // If NoBGMAtStart is set, only the ambience track plays here.
        if (!Instance.m_data.NoBGMAtStart)
        {
            PlayBGM();
        }
        else if (!string.IsNullOrEmpty(Instance.m_data.AMBFileName))
        {
            AudioController.PlayAmbienceSound(Instance.m_data.AMBFileName, 1f, 0, 0);
        }

        Instance.EventTypeList = new List<EventTypes>(Instance.m_data.EventTypeList);
        Instance._randomBattle = new List<string>(Instance.m_data.RandomBattles);
        Instance._specialBattle = new List<SpecialBattleData>(Instance.m_data.SpecialBattleList);
        Instance._questionList = new List<string>(Instance.m_data.Questions);

        Instance._helperCheckCursor = 0;
        IgnoredEvents = 0;

        

		// Pairs EventBattle entries with special battles in order. With [Cards, EventBattle,
		// Battle, EventBattle] and two special battles whose second has IgnoreCount set,
		// IgnoredEvents ends at 1. EventBattle entries beyond the special battle count are not
		// paired.
		for (int i = 0; i < Instance.EventTypeList.Count; i++)
		{
			if (Instance.EventTypeList[i] == EventTypes.EventBattle)
			{
                if(Instance._helperCheckCursor <Instance._specialBattle.Count)
                {
                    Debug.Log("this is an event battle!");
                    Debug.Log(Instance._specialBattle[Instance._helperCheckCursor].IgnoreCount);
                    if (Instance._specialBattle[Instance._helperCheckCursor].IgnoreCount == true)
                    {
                        IgnoredEvents++;
                    }            
                    Instance._helperCheckCursor++;
                }                
			}else
				Debug.Log("XYZ");
		}

        Debug.Log("Battle Event qty : "+ Instance.EventTypeList.Count);
        Debug.Log("Special Battle List : " + Instance._specialBattle.Count);
        Debug.Log("Ignored Events :" + IgnoredEvents);

        // The distances are restarted together; encounter positions are measured against
        // DistanceTraveled from zero.
        BackgroundMovementManager.Instance.DistanceTraveled = 0;
        MinEventDistance = 1320;
        MaxEventDistance = 1320;
        MinBattleDistance = 2640;
        MaxBattleDistance = 2640;
        StageProgress.CurrentGeneratedDistance = 0;
        StageDistance = 10000.0f;
        StageProgress.PlayerMorale = 100.0f;
        StageProgress.PlayerMP = 100;
        StageProgress.EnemyLevel = 1;
        StageProgress.PlayerLevel = 1;

        // LevelUp can be drawn in RandomizeEvent but queues no encounter.
        Instance._availableEvents = new List<EventEncounterType>();
        Instance._availableEvents.Add(EventEncounterType.AddMelee);
        Instance._availableEvents.Add(EventEncounterType.AddRanged);
        Instance._availableEvents.Add(EventEncounterType.RestoreMorale);
        Instance._availableEvents.Add(EventEncounterType.LevelUp);
        if (Instance.m_data.isFixedParty)
        {
            StageProgress.PartySetup = new List<CharacterTypes>(Instance.m_data.FixedParty);
        }
        else
        {
            StageProgress.PartySetup = new List<CharacterTypes>(GeneralDataManager.Instance.BattleParty);
        }
        StageProgress.CurrentFirstButton = Actor.PlayerTroopInputs.Circle;
        Instance.StackInit();
        // Queues only the first event. Later ones depend on further calls to AddEncounterToQueue.
        Instance.AddEncounterToQueue();
        Instance.StartCoroutine(Instance.SpawnNextEvent());

    }

    /// <summary>
    /// A retried battle in EngageBattle plays the boss or final-stage track, chosen through
    /// GeneralDataManager's CurrentStageID, and clears IsRetryBattle so the next call uses the
    /// stage's own BGM.
    /// </summary>
    public static void PlayBGM()
    {
        // Sound preparation
        if (!string.IsNullOrEmpty(Instance.m_data.AMBFileName))
        {
            AudioController.PlayAmbienceSound(Instance.m_data.AMBFileName, 1f, 0, 0);
        }
        if (CurrentState == StageState.EngageBattle && BattleManager.Instance.IsRetryBattle)
        {
            StageData _data = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID];
            if (_data.IsFinalStage) // Note: This means 'Boss Stage'
            {
                AudioController.PlayMusic("Stage Final",
                                            GeneralDataManager.Instance.BGMVolume,
                                            0, 0);
            }
            else
            {
                AudioController.PlayMusic("Event Boss",
                                            GeneralDataManager.Instance.BGMVolume,
                                            0, 0);
            }
            BattleManager.Instance.IsRetryBattle = false;
        }
        else if (!string.IsNullOrEmpty(Instance.m_data.BGMFileName))
        {
            AudioController.PlayMusic(Instance.m_data.BGMFileName,
                                        GeneralDataManager.Instance.BGMVolume,
                                        0, 0);
        }
    }

    /// <summary>
    /// Checks only for null, so an empty BGMFileName still stops the music.
    /// </summary>
    public static void StopBGM()
    {
        if (Instance.m_data.BGMFileName != null)
        {
            AudioController.StopMusic();
        }
    }

    #endregion
    #region Upgrades

    /// <summary>
    /// Builds the four upgrade stacks. Each party member except the squire and soldier types, plus
    /// the Princess whether or not she is in the party, adds every unlocked, available set
    /// BaseQuantity times. The lists are then drained in random order, and every set whose first
    /// effect is a SpellUpgrade goes to EffectPool. EffectPool is not cleared here, so earlier
    /// entries also compete for the single slot kept at the end.
    /// </summary>
    public void StackInit()
    {
        List<UpgradeSet> neutralList = new List<UpgradeSet>();
        List<UpgradeSet> offensiveList = new List<UpgradeSet>();
        List<UpgradeSet> defensiveList = new List<UpgradeSet>();
        List<UpgradeSet> techniqueList = new List<UpgradeSet>();
        foreach (CharacterTypes characterID in StageProgress.PartySetup)
        {
            if(characterID == CharacterTypes.Squire || 
               characterID == CharacterTypes.SoldierMeleeAParty || 
               characterID == CharacterTypes.SoldierMeleeBParty || 
               characterID == CharacterTypes.SoldierBowAParty || 
               characterID == CharacterTypes.SoldierBowBParty)
            {
                continue;
            }
            CharacterTypes idx = characterID;
            string idxString = idx.ToString();
            // Cuts the last five characters, the length of both "Chaos" and "Order", so that a
            // variant such as AbcOrder reads the upgrade data of Abc; Enum.Parse throws if the
            // result is not a CharacterTypes name.
            if( idxString.Contains("Chaos") || idxString.Contains("Order"))
            {
                idxString = idxString.Substring(0, idxString.Length - 5);
                idx = (CharacterTypes)System.Enum.Parse(typeof(CharacterTypes), idxString);
            }
            CharacterUpgradeData data = CharacterUpgradeDataManager.Data[idx];
            if(data.ConditionMet())
            {
                foreach (UpgradeSet set in data.CharacterUpgradeDict[AlignmentType.Neutral])
                {
                    if (set.Unlocked && set.IsAvailable())
                    {
                        // BaseQuantity acts as a weight. A set with BaseQuantity 3 appears three
                        // times and can be drawn three times.
                        for (int j = 0; j < set.BaseQuantity; j++)
                        {
                            neutralList.Add(set);
                        }
                    }
                }
                foreach (UpgradeSet set in data.CharacterUpgradeDict[AlignmentType.Offensive])
                {
                    if (set.Unlocked && set.IsAvailable())
                    {
                        for (int j = 0; j < set.BaseQuantity; j++)
                        {
                            offensiveList.Add(set);
                        }
                    }
                }
                foreach (UpgradeSet set in data.CharacterUpgradeDict[AlignmentType.Defensive])
                {
                    if (set.Unlocked && set.IsAvailable())
                    {
                        for (int j = 0; j < set.BaseQuantity; j++)
                        {
                            defensiveList.Add(set);
                        }
                    }
                }
                foreach (UpgradeSet set in data.CharacterUpgradeDict[AlignmentType.Technique])
                {
                    if (set.Unlocked && set.IsAvailable())
                    {
                        for (int j = 0; j < set.BaseQuantity; j++)
                        {
                            techniqueList.Add(set);
                        }
                    }
                }
            }
        }
        CharacterUpgradeData princessData = CharacterUpgradeDataManager.Data[CharacterTypes.Princess];
        if (princessData.ConditionMet())
        {
            foreach (UpgradeSet set in princessData.CharacterUpgradeDict[AlignmentType.Neutral])
            {
                if (set.Unlocked && set.IsAvailable())
                {
                    for (int j = 0; j < set.BaseQuantity; j++)
                    {
                        neutralList.Add(set);
                    }
                }
            }
            foreach (UpgradeSet set in princessData.CharacterUpgradeDict[AlignmentType.Offensive])
            {
                if (set.Unlocked && set.IsAvailable())
                {
                    for (int j = 0; j < set.BaseQuantity; j++)
                    {
                        offensiveList.Add(set);
                    }
                }
            }
            foreach (UpgradeSet set in princessData.CharacterUpgradeDict[AlignmentType.Defensive])
            {
                if (set.Unlocked && set.IsAvailable())
                {
                    for (int j = 0; j < set.BaseQuantity; j++)
                    {
                        defensiveList.Add(set);
                    }
                }
            }
            foreach (UpgradeSet set in princessData.CharacterUpgradeDict[AlignmentType.Technique])
            {
                if (set.Unlocked && set.IsAvailable())
                {
                    for (int j = 0; j < set.BaseQuantity; j++)
                    {
                        techniqueList.Add(set);
                    }
                }
            }
        }
        _neutralUpgradeStack = new List<UpgradeSet>();
        _offensiveUpgradeStack = new List<UpgradeSet>();
        _defensiveUpgradeStack = new List<UpgradeSet>();
        _techniqueUpgradeStack = new List<UpgradeSet>();
        // Drawing a uniform index and removing it each pass empties the list in random order.
        // Every set must have at least one effect, because SetEffects[0] is read.
        while(neutralList.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, neutralList.Count);
            if (neutralList[idx].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
            {
                EffectPool.Add(neutralList[idx]);
            }
            else
            {
                _neutralUpgradeStack.Add(neutralList[idx]);
            }
            neutralList.RemoveAt(idx);
        }
        while (offensiveList.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, offensiveList.Count);
            if(offensiveList[idx].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
            {
                EffectPool.Add(offensiveList[idx]);
            }
            else
            {
                _offensiveUpgradeStack.Add(offensiveList[idx]);
            }
            offensiveList.RemoveAt(idx);
        }
        while (defensiveList.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, defensiveList.Count);
            if (defensiveList[idx].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
            {
                EffectPool.Add(defensiveList[idx]);
            }
            else
            {
                _defensiveUpgradeStack.Add(defensiveList[idx]);
            }
            defensiveList.RemoveAt(idx);
        }
        while (techniqueList.Count > 0)
        {
            int idx = UnityEngine.Random.Range(0, techniqueList.Count);
            if (techniqueList[idx].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
            {
                EffectPool.Add(techniqueList[idx]);
            }
            else
            {
                _techniqueUpgradeStack.Add(techniqueList[idx]);
            }
            techniqueList.RemoveAt(idx);
        }
        // Keeps only the element at index 0 after Shuffle, so at most one spell upgrade remains
        // for GenerateGem.
        if(EffectPool.Count > 0)
        {
            EffectPool.Shuffle();
            EffectPool.RemoveRange(1, EffectPool.Count - 1);
        }
    }

    /// <summary>
    /// When fewer allies are alive than PartySetup lists, builds a revive capsule.
    /// reinforceModifier 1, 2 or 3 makes Offensive, Defensive or Technique return that capsule
    /// before touching the stack. Otherwise the stack is tried first and the capsule (possibly
    /// null) is returned as a fallback. With 3 allies out of 4 and Defensive with modifier 2, the
    /// revive is returned and the stack keeps all its entries. Neutral never gets the revive first.
    /// </summary>
    public static UpgradeSet GetUpgradeSetFromStack(AlignmentType upgradeAlignment, int reinforceModifier = 0)
    {
        UpgradeSet fillerCapsule = null;
        if (BattleManager.Instance.Allies.Count < StageProgress.PartySetup.Count)
        {
            fillerCapsule = new UpgradeSet("Princess_Defensive_Resurrect", AlignmentType.Defensive, "u_revive", 1, 1, false, false);
            UpgradeEffect revive = new UpgradeEffect(1, UpgradesType.Reinforce, new int[] { 100 }, false);
            fillerCapsule.SetEffects.Add(revive);
        }
        if(upgradeAlignment == AlignmentType.Offensive)
        {
            if(reinforceModifier == 1 && fillerCapsule != null)
            {
                return fillerCapsule;
            }
            UpgradeSet offensiveCapsule = Instance.GetStackItem(Instance._offensiveUpgradeStack);
            if(offensiveCapsule != null)
            {
                return offensiveCapsule;
            }
            return fillerCapsule;
        }
        else if(upgradeAlignment == AlignmentType.Defensive)
        {
            if (reinforceModifier == 2 && fillerCapsule != null)
            {
                return fillerCapsule;
            }
            UpgradeSet defensiveCapsule = Instance.GetStackItem(Instance._defensiveUpgradeStack);
            if (defensiveCapsule != null)
            {
                return defensiveCapsule; 
            }
            return fillerCapsule;
        }
        else if(upgradeAlignment == AlignmentType.Technique)
        {
            if (reinforceModifier == 3 && fillerCapsule != null)
            {
                return fillerCapsule;
            }
            UpgradeSet techniqueCapsule = Instance.GetStackItem(Instance._techniqueUpgradeStack);
            if (techniqueCapsule != null)
            {
                return techniqueCapsule;
            }
            return fillerCapsule;
        }
        else
        {
            UpgradeSet neutralCapsule = Instance.GetStackItem(Instance._neutralUpgradeStack);
            if (neutralCapsule != null)
            {
                return neutralCapsule;
            }
            return fillerCapsule;
        }
    }

    /// <summary>
    /// Returns and removes the first set whose first effect targets a living character; TargetCode
    /// is cast straight to CharacterTypes. Sets aimed at dead characters stay in place for later
    /// draws, and null comes back when the stack is empty or none match.
    /// </summary>
    private UpgradeSet GetStackItem(List<UpgradeSet> upgradeStack)
    {
        if (upgradeStack == null || upgradeStack.Count == 0)
        {
            return null;
        }
        int targetCode = upgradeStack[0].SetEffects[0].TargetCode;
        if (BattleManager.Instance.IsCharacterAlive((CharacterTypes)targetCode))
        {
            UpgradeSet retVal = upgradeStack[0];
            upgradeStack.RemoveAt(0);
            return retVal;
        }
        else
        {
            for (int i = 0; i < upgradeStack.Count; i++)
            {
                if (BattleManager.Instance.IsCharacterAlive((CharacterTypes)upgradeStack[i].SetEffects[0].TargetCode))
                {
                    UpgradeSet retVal = upgradeStack[i];
                    upgradeStack.RemoveAt(i);
                    return retVal;
                }
            }
        }
        return null;
    }

    #endregion

    /// <summary>
    /// Checks in priority order: low morale adds one morale encounter, missing party members add a
    /// melee reinforcement, and only if the player's level is at least the enemy level is a random
    /// pick made. Otherwise nothing is added.
    /// </summary>
    public void RandomizeEvent(string eventActivationButton)
    {
        if(StageProgress.PlayerMorale < MINIMUM_MORALE_THRESHOLD && !StageProgress.HaveSpawnedMorale)
		{
			EncounterList.Add(new MoraleEventEncounter(StageProgress.CurrentGeneratedDistance, eventActivationButton));
			StageProgress.HaveSpawnedMorale = true;
		}
		else if(BattleManager.Instance.Allies.Count < StageProgress.PartySetup.Count)
		{
			EncounterList.Add(new ReinforceEventEncounter(StageProgress.CurrentGeneratedDistance, CharacterTypes.Zulfiqar, eventActivationButton));
		}
		else if (StageProgress.PlayerLevel >= StageProgress.EnemyLevel)
		{
			EventEncounterType selection;
			do
			{
				// Next() never returns a negative value, so the modulo is a valid index. The loop
				// ends because the pool also holds types other than RestoreMorale.
				selection = _availableEvents[randomGenerator.Next() % _availableEvents.Count];
			}
			while (StageProgress.HaveSpawnedMorale && selection == EventEncounterType.RestoreMorale);
			switch (selection)
			{
			case EventEncounterType.AddMelee:
				EncounterList.Add(new ReinforceEventEncounter(StageProgress.CurrentGeneratedDistance, CharacterTypes.Zulfiqar, eventActivationButton));
				break;
			case EventEncounterType.AddRanged:
				EncounterList.Add(new ReinforceEventEncounter(StageProgress.CurrentGeneratedDistance, CharacterTypes.Longinus, eventActivationButton));
				break;
			case EventEncounterType.LevelUp:
				break;
			case EventEncounterType.RestoreMorale:
				EncounterList.Add(new MoraleEventEncounter(StageProgress.CurrentGeneratedDistance, eventActivationButton));
				StageProgress.HaveSpawnedMorale = true;
				break;
			}
			
		}
    }


    /// <summary>
    /// Turns the head of EventTypeList into one encounter placed further along
    /// CurrentGeneratedDistance, then removes that head. With three entries and one ignored,
    /// EventQty is 2. Once two entries remain, EventQty is 1 and, on an uncleared non-town stage,
    /// side-story battles are checked for the first time. Any found are inserted at index 0 and
    /// queued by this same call.
    /// </summary>
    public void AddEncounterToQueue()
    {
       if (EventTypeList.Count == 0)
        {
            return;
        }
        int EventQty = EventTypeList.Count - IgnoredEvents;

        if (EventQty == 1 &&  !GeneralDataManager.Instance.ClearedStageID.Contains(Instance.StageID) && !Instance.m_data.IsTown && !m_extraBattleSpawned)
        {
            m_extraBattleSpawned = true;
            Debug.Log("Spawning here!");
            CheckSideStoryEvent();
        }

        // Each queued encounter allows one more morale encounter in RandomizeEvent.
        StageProgress.HaveSpawnedMorale = false;

        if (EventTypeList[0] == EventTypes.Cards)
        {
            // questionIdx must stay below _questionList.Count; it advances once per card
            // encounter.
            StageProgress.CurrentGeneratedDistance += randomGenerator.Next(MinEventDistance, MaxEventDistance);
            EncounterList.Add(
                new UpgradeEventEncounter(
                    StageProgress.CurrentGeneratedDistance,
                    _questionList[Instance.questionIdx]));
            ++Instance.questionIdx;
        }
        else
		{
			// The battle spacing is added even when no special battle is left, in which case only
			// the entry is removed and no encounter is queued.
			StageProgress.CurrentGeneratedDistance += randomGenerator.Next(MinBattleDistance, MaxBattleDistance);
			if (EventTypeList[0] == EventTypes.EventBattle)
			{
				if (_specialBattle != null && _specialBattle.Count > 0)
                {
                    EncounterList.Add(
                        new BattleEventEncounter(
                            _specialBattle[0].BattleDataID,
                            StageProgress.CurrentGeneratedDistance,
                            _specialBattle[0].BattleEvents));
					TutorialID = _specialBattle[0].TutorialID;
                    _specialBattle.RemoveAt(0);
				}
			}
			else
			{
				// Plain battles use _randomBattle in list order, not a random choice.
				EncounterList.Add(
				   new BattleEventEncounter(
					   _randomBattle[m_eventCounter],
					   StageProgress.CurrentGeneratedDistance, 
                       null));
				m_eventCounter += 1;
			}
		}
       EventTypeList.RemoveAt(0);
    }

    /// <summary>
    /// Builds an ID from "CHAOS_" or "ORDER_" plus the StageID name and queues it only if battle
    /// data exists. EventTypeList must not be empty, or Insert at -1 throws.
    /// </summary>
    public void AddEventBattle(bool chaosOrder)
    {
        string battleId = (chaosOrder ? "CHAOS_" : "ORDER_") + Instance.StageID;

        if (BattleDataManager.Data.ContainsKey(battleId))
        {
            // This event id would be triggered after the previous event/battle
            SpecialBattleData eventData = new SpecialBattleData();
            eventData.BattleDataID = battleId;

            // Decide what scene to load for this event (if any)
            eventData.BattleEvents = new List<BattleEvent>();
            BattleEvent initialEvent = new BattleEvent();
            initialEvent.EventTrigger = BattleEventTrigger.BattleStart;
            initialEvent.Command = BattleCommand.None;

            // Resources.Load returns null when no asset exists, and a null UnityEngine.Object
            // tests false, so battles without a scene asset get an empty SceneID.
            if (Resources.Load("SceneData/" + battleId))
            {
                initialEvent.SceneID = battleId;
            }
            else
            {
                initialEvent.SceneID = string.Empty;
            }
            eventData.BattleEvents.Add(initialEvent);

            // Insert event class instead to prevent issues with background/ground manager on run state
            EventTypeList.Insert(EventTypeList.Count - 1, EventTypes.EventBattle);
            // Places the battle just before the last remaining entry; Mathf.Max keeps the index at
            // 0 when the list is empty.
            _specialBattle.Insert(Mathf.Max(0, _specialBattle.Count - 1), eventData);
        }
    }

    /// <summary>
    /// Works like AddEventBattle with the ID "SIDESTORY_&lt;type&gt;_&lt;progression&gt;", but
    /// inserts before the ignored entries as well as the last counted one. With two entries left
    /// and IgnoredEvents 1, the index is 0, so the side story becomes the next event.
    /// </summary>
    public void AddSideStoryEvent(SideStoryCardType sidestory, int progression)
    {
        string sideStoryEventId = "SIDESTORY_" + sidestory + "_" + progression;
        Debug.Log("sideStoryEventId " + sideStoryEventId);

        if (BattleDataManager.Data.ContainsKey(sideStoryEventId))
        {
            Debug.Log("Loading extra side story battle");
            // This event id would be triggered after the previous event/battle
            SpecialBattleData eventData = new SpecialBattleData();
            eventData.BattleDataID = sideStoryEventId;

            // Decide what scene to load for this event (if any)
            eventData.BattleEvents = new List<BattleEvent>();
            BattleEvent initialEvent = new BattleEvent();
            initialEvent.EventTrigger = BattleEventTrigger.BattleStart;
            initialEvent.Command = BattleCommand.None;

            if (Resources.Load("SceneData/" + sideStoryEventId))
            {
                initialEvent.SceneID = sideStoryEventId;
                Debug.Log("Loading side story event scene");
            }
            else
            {
                initialEvent.SceneID = string.Empty;
                Debug.Log("No side story event scene to load");
            }
            eventData.BattleEvents.Add(initialEvent);

            // Insert event class instead to prevent issues with background/ground manager on run state
            EventTypeList.Insert(EventTypeList.Count - IgnoredEvents - 1, EventTypes.EventBattle);
            _specialBattle.Insert(Mathf.Max(0, _specialBattle.Count - IgnoredEvents - 1), eventData);
        }
    }

    /// <summary>
    /// For each side story other than None that has a record, the modifier plus the recorded
    /// progression is compared with the requirement returned for that value, and a battle is queued
    /// on a match. Modifiers go up only after the loop, so another check would ask for the next
    /// progression.
    /// </summary>
    public void CheckSideStoryEvent()
    {
        List<SideStoryCardType> affectedSideStoryCard = new List<SideStoryCardType>();
        foreach (KeyValuePair<SideStoryCardType, int> storyModifier in SidestoryModifier)
        {
            if (storyModifier.Key != SideStoryCardType.None)
            {
                if (GeneralDataManager.SideStoryRecordDictionary.ContainsKey(storyModifier.Key))
                {
                    int progressionWithModifier = storyModifier.Value + GeneralDataManager.SideStoryRecordDictionary[storyModifier.Key].sideStoryProgression;
                    int nextProgressionRequirement = SideStoryDataManager.GetSideStoryRequirement(storyModifier.Key, progressionWithModifier);
                    if (progressionWithModifier == nextProgressionRequirement)
                    {
                        AddSideStoryEvent(storyModifier.Key, progressionWithModifier);
                        affectedSideStoryCard.Add(storyModifier.Key);
                    }
                }
            }
        }
        foreach (SideStoryCardType affected in affectedSideStoryCard)
        {
            SidestoryModifier[affected] += 1;
        }
    }


    /// <summary>
    /// Leaves speed and ground as they are; Update then waits for the allies to go idle before
    /// running resumes.
    /// </summary>
    public static void ExitingBattle()
    {
        Instance._currentState = StageState.EndingBattle;
    }

    /// <summary>
    /// Restores scrolling and input reading. Update calls this before it destroys the finished
    /// encounter.
    /// </summary>
    public static void SetToRunningState()
    {
        Instance._currentState = StageState.Running;
        BackgroundMovementManager.Instance.Speed = Instance.RunningSpeed;
        GroundManager.Instance.Run = true;
		BattleManager.Instance.IsReadInput = true;
    }
    /// <summary>
    /// Stops scrolling and sets EngageBattle, which makes Update drain morale.
    /// </summary>
    public static void SetToBattleState()
    {
        BattleManager.Instance.SetBattleUIVisibility( true, false );
        BattleManager.Instance.CheckIsBossBattle();
        Instance._currentState = StageState.EngageBattle;
        BackgroundMovementManager.Instance.Speed = 0.0f;
        GroundManager.Instance.Run = false;
    }
    public static void SetToEventState()
    {
        BattleManager.Instance.SetBattleUIVisibility(false, true);
        Instance._currentState = StageState.EventDialogue;
        BackgroundMovementManager.Instance.Speed = 0.0f;
        GroundManager.Instance.Run = false;
    }
    /// <summary>
    /// Compares the exact type, so subclasses of BattleEventEncounter return false.
    /// </summary>
    public static bool NextEventIsABattleEvent()
    {
        if(EncounterList.Count > 0)
        {
            if(EncounterList[0].GetType() == typeof(BattleEventEncounter))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Shared spell and leftover upgrade pool. StackInit fills it, AddEffectPool adds to it, and
    /// GenerateGem reads and then clears it.
    /// </summary>
    public static List<UpgradeSet> EffectPool;

    /// <summary>
    /// For the alignments cast from 1, 2 and 3, other than the selected one, adds the first offered
    /// set if it is equippable and its ID lacks "Grim". The dictionary must contain all three keys,
    /// or the lookup throws.
    /// </summary>
    public static void AddEffectPool(Dictionary<AlignmentType,List<UpgradeSet>> currentUpgradeChoice, AlignmentType selectedAlignment)
    {
        for (int i = 1; i < 4; i++)
        {
            if (i != (int)selectedAlignment && currentUpgradeChoice[(AlignmentType)i] != null &&
                currentUpgradeChoice[(AlignmentType)i].Count > 0 && currentUpgradeChoice[(AlignmentType)i][0].Equippable &&
                !currentUpgradeChoice[(AlignmentType)i][0].UpgradeID.Contains("Grim"))
            {
                EffectPool.Add(currentUpgradeChoice[(AlignmentType)i][0]);
            }
        }
    }

    /// <summary>
    /// Returns null when the pool is empty. With forceSpellGemstone set, index 0, the spell kept by
    /// StackInit if nothing was added before it, is taken first and the rest are random. With three
    /// entries and effectCount 2, two effects are added and the third entry is discarded by Clear.
    /// </summary>
    public static Gem GenerateGem(int effectCount, bool forceSpellGemstone = false)
    {
        Debug.Log("Effect Pool Count " + EffectPool.Count + ", effect count " + effectCount);
        if (EffectPool.Count == 0)
        {
            return null;
        }
        int idx = 0;
        Gem newGem = new Gem();
        for (int i = 0; i < effectCount; i++)
        {
            if (forceSpellGemstone)
            {
                newGem.AddEffect(EffectPool[0], EffectPool[0].UpgradeAlignment);
                EffectPool.RemoveAt(0);
                forceSpellGemstone = false;
            }
            else
            {
                if (EffectPool.Count > 0)
                {
                    idx = UnityEngine.Random.Range(0, EffectPool.Count);
                    newGem.AddEffect(EffectPool[idx], EffectPool[idx].UpgradeAlignment);
                    EffectPool.RemoveAt(idx);
                }
                else
                {
                    break;
                }
            }
        }
        newGem.SetName();
        EffectPool.Clear();
        return newGem;
    }

}


/// <summary>
/// Per-stage counters reached through StageManager.StageProgress; the defaults match the values
/// StartStage resets them to.
/// </summary>
public class StageProgressStatistic
{
    public float PlayerMorale = 100.0f;
    public float CurrentGeneratedDistance = 0.0f;
    public int PlayerMP = 100;
    public int PlayerLevel = 1;
    public int EnemyLevel = 1;
    public List<CharacterTypes> PartySetup;

    public Actor.PlayerTroopInputs CurrentFirstButton;

    public bool HaveSpawnedReinforce;
    public bool HaveSpawnedMorale;
    public bool HaveSpawnedSignboard;
    public int CurrentEncounterNumber;
    public int MoraleRecoveryCount;

    public int ExtraCards;
    public int SameCardsAlignment = -1;
    
}
