/*
 * Keeps one object alive across scenes that loads the game's data tables at startup, copies stored
 * save strings into PlayerPrefs, plays the splash logos and runs every level change behind a
 * fading loading screen. A level change starts in PreLoadLevel, which fades the screen in,
 * destroys all pooled objects and then either loads the target scene directly or, for
 * "StageScene", first runs a chain of coroutines: skeleton pool, then actor pool, then status bar
 * pool, then VFX and projectile pools, then DeactivateAllVFX, which starts the async scene load.
 * AllCharacterTypeList is filled by the skeleton pool step and read by both VFX steps, so that
 * order must hold. OnLevelWasLoaded fades the screen out and clears IsLoadingLevel, which blocks
 * new level requests until then.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Instance is assigned in Awake and the object is marked DontDestroyOnLoad, so the pools it builds
/// outlive the scene that asked for them. If a second LoadingManager wakes, Instance points to the
/// newer one.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    /// <summary>
    /// The values index CharacterSkeletonData, so the array order set in the inspector must match
    /// this enum order (Princess is 0, Legate is 1). This file reads only the Princess and Legate
    /// entries.
    /// </summary>
    public enum SkeletonDataID
    {
        Princess,
        Legate,
        Zulfiqar,
        Longinus,
        Mjolnir,
        Apollon,
        Winchester,
        Dardanelles,

        /// <summary>
        /// Follows Dardanelles, so its index into CharacterSkeletonData is 8.
        /// </summary>
        PrincessNoBook
    }
    
    /// <summary>
    /// Holds the pending scene load between LoadSceneAsync and the moment activation is allowed in
    /// _continueToNextLevel.
    /// </summary>
    private AsyncOperation levelOperation;
    
    /// <summary>
    /// Its alpha is tweened from 0 to 1 in PreLoadLevel and back to 0 in OnLevelWasLoaded, and it
    /// is disabled whenever no load is running.
    /// </summary>
    public UIWidget LoadingScreen;
    public UILabel ExemplarBackstoryTitle;
    public UILabel ExemplarBackstoryContent;

    //Splash Screen
    public string levelToGo;
    /// <summary>
    /// Measured in seconds. The first logo stays for splashScreenTime + 1 seconds, the second for
    /// splashScreenTime. With 3, the second logo appears at 4 s and the level load starts at 7 s.
    /// </summary>
    public int splashScreenTime;
    public bool splashScreenComplete;
    public SpriteRenderer unityLogo;
    public SpriteRenderer fenrerenLogo;
    public SpriteRenderer welrozaLogo;

    //Pre-Loading
    public GameObject VFXPrePool;

    //Static Instance
    public static LoadingManager Instance;
    /// <summary>
    /// Set true in PreLoadLevel and false only at the end of the fade-out in OnLevelWasLoaded.
    /// While it is true, PreLoadLevel drops new requests rather than queueing them.
    /// </summary>
    public bool IsLoadingLevel;
    public bool IsKeyboardControl;
    public bool SteamManagerFailed;

    //SPINE
    public SkeletonAnimation SpineAnimation;
    /// <summary>
    /// Indexed with SkeletonDataID values, and every entry is deserialized in Start.
    /// </summary>
    public SkeletonDataAsset[] CharacterSkeletonData;
    
    //Pooling
    public Dictionary<string, SkeletonAnimation> SkeletonAnimationPool;
    /// <summary>
    /// Holds one entry per pooled skeleton, so a type pooled three times appears three times. Both
    /// VFX passes loop over it, so each of that type's VFX and projectiles is instantiated and
    /// later deactivated once per entry.
    /// </summary>
    public List<CharacterTypes> AllCharacterTypeList;

    //Actor Pooling
    private Actor m_actorPrefab;
    /// <summary>
    /// Built with a fixed size by CreateActorPool and destroyed, then set to null, by
    /// ClearActorPool.
    /// </summary>
    public List<Actor> ActorPool;

    //Status Bar Pooling
    private GameObject m_statusBarPrefab;
    public List<StatusBar> StatusBarPool;

    //VFX Pooling
    public List<VFXType> GeneralVFX;
    /// <summary>
    /// Each list holds inactive instances of one VFX type. The number of times a type appears
    /// across the lists read in InitializeVFXPool sets how many instances it gets.
    /// </summary>
    public Dictionary<VFXType, List<GameObject>> VFXDictionary;
    /// <summary>
    /// Filled from character, deathblow and player projectile lists. The same ProjectileType can
    /// collect instances from several of these sources.
    /// </summary>
    public Dictionary<ProjectileType, List<GameObject>> ProjectileDictionary;

    //BackstoryData
    public static Dictionary<string, ExemplarBackstoryData> BackstoryData;

    // Stage Information
    private StageData m_stageData;

    //Tutorial
    public UIAtlas TutorialAtlas;
    public UIAtlas TutorialAtlasVita;

    /// <summary>
    /// Order matters here. The data managers must load before ResetRandomExemplarBackstory reads
    /// ExemplarBackstoryDataManager.Data. SetSpineSkeleton dereferences
    /// GeneralDataManager.Instance, so that instance must already exist when this Awake runs.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);

        // Load Data
        BattleDataManager.LoadData();
        CharacterDataManager.LoadData();
        DeathblowDataManager.LoadData();
        ExemplarBackstoryDataManager.LoadData();
        StageDataManager.LoadData();
        SpellDataManager.LoadData();
        TraitsDataManager.LoadData();
        TutorialDataManager.LoadData();
        GuideDataManager.LoadData();

        // Load LoadingScreen
        LoadingScreen.cachedGameObject.SetActive(false);
        // Runs after ExemplarBackstoryDataManager.LoadData so that BackstoryData refers to the
        // loaded table.
        ResetRandomExemplarBackstory();
        // Picks the loading screen's Spine skeleton from the current game version. PreLoadLevel
        // retries this if no asset could be chosen yet.
        SetSpineSkeleton();

        //Actor Prefab
        m_actorPrefab = Resources.Load<Actor>("Prefabs/Character");

        //StatusBar Prefab
        m_statusBarPrefab = Resources.Load<GameObject>("StatusBar");

        // Load Save Data
        string princessSaveData = string.Empty;
        // LoadSave fills the string through ref and reports success. Only on success is the
        // matching PlayerPrefs key overwritten and saved, so an existing local value is kept when
        // the load fails. The three blocks below repeat this for the other save slots.
        bool princessLoad = SteamSave.LoadSave("SaveDataNormalPrincess", ref princessSaveData);
        if (princessLoad)
        {
            PlayerPrefs.SetString("SaveDataNormalPrincess", princessSaveData);
            PlayerPrefs.Save();
        }

        string legateSaveData = string.Empty;
        bool legateLoad = SteamSave.LoadSave("SaveDataNormalLegate", ref legateSaveData);
        if (legateLoad)
        {
            PlayerPrefs.SetString("SaveDataNormalLegate", legateSaveData);
            PlayerPrefs.Save();
        }

        string oneLifeModeLegateSaveData = string.Empty;
        bool oneLifeModeLegateLoad = SteamSave.LoadSave("SaveDataOneLifeModeLegate", ref oneLifeModeLegateSaveData);
        if (oneLifeModeLegateLoad)
        {
            PlayerPrefs.SetString("SaveDataOneLifeModeLegate", oneLifeModeLegateSaveData);
            PlayerPrefs.Save();
        }
        
        string oneLifeModePrincessSaveData = string.Empty;
        bool oneLifeModePrincessLoad = SteamSave.LoadSave("SaveDataOneLifeModePrincess", ref oneLifeModePrincessSaveData);
        if (oneLifeModePrincessLoad)
        {
            PlayerPrefs.SetString("SaveDataOneLifeModePrincess", oneLifeModePrincessSaveData);
            PlayerPrefs.Save();
        }
    }
    
    /// <summary>
    /// The splash sequence, and with it the first automatic level load, starts only when the active
    /// scene is named "StartingScene". In any other scene the object just sets up and waits for
    /// PreLoadLevel.
    /// </summary>
    private void Start()
    {
        fenrerenLogo.gameObject.SetActive(true);
        unityLogo.gameObject.SetActive(false);
        if(SceneManager.GetActiveScene().name == "StartingScene")
            StartCoroutine(SplashScreen());
        
        // Deserialize All Spine Skeleton Data
        for (int i = 0; i < CharacterSkeletonData.Length; i++)
        {
            CharacterSkeletonData[i].GetSkeletonData(false);
        }
        
        // Both flags start false on every launch. Nothing else in this class sets them.
        IsKeyboardControl = false;
        SteamManagerFailed = false;
    }
    
    /// <summary>
    /// Points the static BackstoryData at the backstory table. Because Dictionary is a reference
    /// type, this shares the same object instead of copying it. RandomizeExemplarBackstories looks
    /// up unlocked IDs here.
    /// </summary>
    public static void ResetRandomExemplarBackstory()
    {
        BackstoryData = ExemplarBackstoryDataManager.Data;
    }
    
    /// <summary>
    /// Timeline: the first logo fades in over 1 s and shows until splashScreenTime + 1 seconds,
    /// then the second logo fades in over it. After another splashScreenTime, both logos and
    /// VFXPrePool are hidden and PreLoadLevel loads levelToGo, which must be set in the inspector
    /// beforehand.
    /// </summary>
    public IEnumerator SplashScreen()
    {
        // Starts fully transparent black, so the tween changes both alpha and colour toward opaque
        // white in one linear second.
        fenrerenLogo.color = new Color32(0, 0, 0, 0);
        fenrerenLogo.gameObject.SetActive(true);
        DOTween.To(() => fenrerenLogo.color, x => fenrerenLogo.color = x, new Color32(255, 255, 255, 255), 1f).SetEase(Ease.Linear);
        // splashScreenTime is an int, so the sum is whole seconds, converted to float for
        // WaitForSeconds.
        yield return new WaitForSeconds(splashScreenTime + 1);
        welrozaLogo.color = new Color32(0, 0, 0, 0);
        welrozaLogo.gameObject.SetActive(true);
        DOTween.To(()=> welrozaLogo.color, x=> welrozaLogo.color = x, new Color32(255,255,255,255), 1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(splashScreenTime);
        fenrerenLogo.gameObject.SetActive(false);
        welrozaLogo.gameObject.SetActive(false);
        // Hidden before the loading screen appears, so its objects are no longer active once the
        // splash ends.
        VFXPrePool.SetActive(false);
        PreLoadLevel(levelToGo);
    }

    /// <summary>
    /// Only the Princess and Legate versions get an asset. Any other version clears it to null.
    /// Reset rebuilds the animation from whatever asset is now assigned, which is why the fade code
    /// checks the skeleton for null before tweening it.
    /// </summary>
    public void SetSpineSkeleton()
    {
        if (GeneralDataManager.Instance.Version == GameVersion.Princess) 
            SpineAnimation.skeletonDataAsset = CharacterSkeletonData[(int)SkeletonDataID.Princess];
        else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
            SpineAnimation.skeletonDataAsset = CharacterSkeletonData[(int)SkeletonDataID.Legate];
        else
            SpineAnimation.skeletonDataAsset = null;
        
        SpineAnimation.Reset();
    }
    
    /// <summary>
    /// The order of steps is fixed: hide the Spine object, reselect its skeleton if none was
    /// assigned, show it only for a real game version, then raise IsLoadingLevel. levelToGo is
    /// stored here and read later by the sequence callbacks and by _continueToNextLevel, so a later
    /// write to it before the load starts changes the target.
    /// </summary>
    public void PreLoadLevel(string levelName)
    {
        if(IsLoadingLevel)
            return;
        
        SpineAnimation.gameObject.SetActive(false);
        if (SpineAnimation.skeletonDataAsset == null)
        {
            SetSpineSkeleton();
        }
        SpineAnimation.gameObject.SetActive(GeneralDataManager.Instance.Version != GameVersion.None);
        
        IsLoadingLevel = true;
        RandomizeExemplarBackstories();
        
        levelToGo = levelName;
        // Both the widget and the skeleton start at alpha 0 so the tween below fades them in from
        // fully transparent.
        LoadingScreen.alpha = 0;
        
        if (SpineAnimation.skeleton != null)
        {
            SpineAnimation.skeleton.A = 0;
        }
        
        LoadingScreen.cachedGameObject.SetActive(true);

        // The first callback only starts the 0.5 s fade tweens. The matching 0.5 s interval makes
        // the pool teardown run once the screen is fully opaque, so the destroy and rebuild work
        // happens behind it.
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(delegate
        {
            // Display LoadingScreen
            DOTween.To(() => LoadingScreen.alpha, x => LoadingScreen.alpha = x, 1, 0.5f).SetEase(Ease.Linear);
            if (SpineAnimation.skeleton != null)
            {
                DOTween.To(() => SpineAnimation.skeleton.A, 
                    x => SpineAnimation.skeleton.A = x, 1, 0.5f).SetEase(Ease.Linear);
            }
        });
        // Wait for LoadingScreen
        seq.AppendInterval(0.5f);
        seq.AppendCallback(delegate
        {
            // Clear Pooling
            ClearSkeletonPool();
            // Each Clear method returns early on a null pool, so this is harmless on the first
            // load, when nothing has been built yet.
            ClearActorPool();
            ClearStatusBarPool();
            ClearVFXPool();
            
            // Flush Memory
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            
            // Only "StageScene" builds pools before loading. Every other scene goes straight to
            // the async load. The stage data is stored first because CreateSkeletonPool reads
            // m_stageData for the party setup.
            if(levelToGo.Equals("StageScene"))
            {
                m_stageData = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID];
                StartCoroutine(CreateSkeletonPool());    
            }
            else
            {
                StartCoroutine(_continueToNextLevel());
            }
        });
        seq.Play();
    }

    /// <summary>
    /// allowSceneActivation = false lets Unity load the scene but hold back activation. The loop
    /// waits only for LoadingAnimationManager.AnimationTimer to reach 0.75, not for load progress.
    /// After that, activation is allowed and the final yield waits until the operation completes.
    /// </summary>
    private IEnumerator _continueToNextLevel()
    {
        levelOperation = SceneManager.LoadSceneAsync(levelToGo);
        levelOperation.allowSceneActivation = false;
        LoadingAnimationManager.Play();

        while (LoadingAnimationManager.AnimationTimer < 0.75f)
        {
            yield return null;
        }
        
        LoadingAnimationManager.Stop();
        levelOperation.allowSceneActivation = true;
        yield return levelOperation;
    }
    
    /// <summary>
    /// A Unity message sent after any scene load, including loads not started by PreLoadLevel. It
    /// reverses the fade-in: 0.5 s to alpha 0, a matching 0.5 s wait, then the screen is disabled.
    /// IsLoadingLevel is released only at that point, about half a second after the new scene is
    /// in.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        Sequence seq = DOTween.Sequence();
        seq.AppendCallback(delegate
        {
            // Delete LoadingScreen
            DOTween.To(() => LoadingScreen.alpha, x => LoadingScreen.alpha = x, 0, 0.5f).SetEase(Ease.Linear);
            if (SpineAnimation.skeleton != null)
            {
                DOTween.To(() => SpineAnimation.skeleton.A, 
                    x => SpineAnimation.skeleton.A = x, 0, 0.5f).SetEase(Ease.Linear);
            }
        });
        seq.AppendInterval(0.5f);
        seq.AppendCallback(delegate
        {
            LoadingScreen.cachedGameObject.SetActive(false);
            IsLoadingLevel = false;
        });
        seq.Play();
    }

    /// <summary>
    /// Random.Range with int arguments excludes the maximum. With three unlocked IDs, the index is
    /// 0, 1 or 2. Every unlocked ID must be a key in BackstoryData, or the lookup throws. With none
    /// unlocked, both labels are blanked.
    /// </summary>
    private void RandomizeExemplarBackstories()
    {
        List<string> unlockCardID = GeneralDataManager.Instance.UnlockedBackstoryID;
        if(unlockCardID.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, unlockCardID.Count);
            ExemplarBackstoryTitle.text = BackstoryData[unlockCardID[randomIndex]].Title;
            ExemplarBackstoryContent.text = BackstoryData[unlockCardID[randomIndex]].Content;
        }
        else
        {
            ExemplarBackstoryTitle.text = string.Empty;
            ExemplarBackstoryContent.text = string.Empty;
        }
    }
    
    /// <summary>
    /// Builds a per-type count of how many skeletons a stage can need, then instantiates that many.
    /// Per battle, party members and reinforcements are counted separately and merged by maximum,
    /// not summed. Example: battle A with 2 of type T and 3 T reinforcements, plus battle B with 4
    /// T, gives max(2, 3, 4) = 4 copies of T. Ends by starting CreateActorPool(12).
    /// </summary>
    public IEnumerator CreateSkeletonPool()
    {
        // Set Party Setup
        List<CharacterTypes> partySetup;
        // With a fixed party, the new list is also assigned to BattleParty, so both refer to the
        // same list afterward. A null FixedDeathblow leaves the currently equipped deathblows
        // unchanged.
        if (m_stageData.isFixedParty)
        {
            partySetup = new List<CharacterTypes>(m_stageData.FixedParty);
            GeneralDataManager.Instance.BattleParty = partySetup;
            if (m_stageData.FixedDeathblow != null)
            {
                GeneralDataManager.Instance.SetEquipedDeathblow(new List<SkillID>(m_stageData.FixedDeathblow));
            }
        }
        else
        {
            // A separate list, so the pool build works from a snapshot of BattleParty.
            partySetup = new List<CharacterTypes>(GeneralDataManager.Instance.BattleParty);
        }

        SkeletonAnimationPool = new Dictionary<string, SkeletonAnimation>();
        AllCharacterTypeList = new List<CharacterTypes>();

        // Instantiate Characters based on party and enemies (where Princess/Legate please instantiate both for memory edge case...)
        Dictionary<CharacterTypes, int> characterCounter = new Dictionary<CharacterTypes, int>();
        // Only the Princess version seeds Princess and PrincessNoBook. Every other version,
        // including None, seeds Legate. Each seed starts at a count of 1.
        if (GeneralDataManager.Instance.Version == GameVersion.Princess)
        {
            characterCounter.Add(CharacterTypes.Princess, 1);
            characterCounter.Add(CharacterTypes.PrincessNoBook, 1);
        }
        else
        {
            characterCounter.Add(CharacterTypes.Legate, 1);
        }

        // Party members are added with a count of 1 only when absent. A repeated member, or one
        // already seeded above, does not raise the count here, though an enemy count below can.
        for (int i = 0; i < partySetup.Count; i++)
        {
            if (!characterCounter.ContainsKey(partySetup[i]))
            {
                characterCounter.Add(partySetup[i], 1);
            }
        }

        StageID currentStageID = GeneralDataManager.Instance.CurrentStageID;
        // Looks up the same entry PreLoadLevel stored in m_stageData, using the same
        // CurrentStageID.
        StageData currentStageData = StageDataManager.Data[currentStageID];

        List<string> randomBattleList = new List<string>(currentStageData.RandomBattles);
        List<string> specialBattleList = new List<string>();
        for (int i = 0; i < currentStageData.SpecialBattleList.Length; i++)
        {
            specialBattleList.Add(currentStageData.SpecialBattleList[i].BattleDataID);
        }

        //Side story encounter match, so these enemies wont get pooled when not meant to be encountered here
        List<string> sidestoryType = new List<string>();
        // Side-story battles are considered only on stages not yet cleared. Each distinct non-None
        // AffectedSideStory from the stage's question solutions is stored as its enum name, so it
        // can be compared with the text segments of battle keys below.
        if(!GeneralDataManager.Instance.ClearedStageID.Contains(currentStageID))
        {
            for(int i = 0; i < currentStageData.Questions.Length; i++)
            {
                foreach(KeyValuePair<AlignmentType,SolutionCardData> card in QuestionDataManager.Data[currentStageData.Questions[i]].Solutions)
                {
                    if(card.Value.AffectedSideStory != SideStoryCardType.None && !sidestoryType.Contains(card.Value.AffectedSideStory.ToString()))
                        sidestoryType.Add(card.Value.AffectedSideStory.ToString());
                }
            }
        }
        
        // Tried to find all BattleData with current stage's
        // therefore, some of them may not be included in the included but everything in the queue should be loaded
        foreach (KeyValuePair<string, BattleData> pair in BattleDataManager.Data)
        {
            //Match the battleDataID with a sideStory
            bool sidestory = false;
            // The key is split on '_'. Segment 1 must be a SideStoryCardType name, or Enum.Parse
            // throws, and segment 2 must parse as an int. For segments "x", "T", "2", the battle
            // is included when T belongs to this stage, has a record, and its progression is 0 or
            // 1.
            if (pair.Key.Contains("SIDESTORY") && !GeneralDataManager.Instance.ClearedStageID.Contains(currentStageID))
            {
                string[] sidestoryKey = pair.Key.Split('_');
                SideStoryCardType keyCheck = (SideStoryCardType)System.Enum.Parse(typeof(SideStoryCardType),sidestoryKey[1]);
                if(sidestoryType.Contains(sidestoryKey[1]) && GeneralDataManager.SideStoryRecordDictionary.ContainsKey(keyCheck) && 
                    GeneralDataManager.SideStoryRecordDictionary[(SideStoryCardType)System.Enum.Parse(typeof(SideStoryCardType),sidestoryKey[1])].sideStoryProgression < int.Parse(sidestoryKey[2]))
                {
                    sidestory = true;
                    // Removing the type after its first match means at most one side-story battle
                    // per type is pooled: whichever one the dictionary enumerates first.
                    sidestoryType.Remove(sidestoryKey[1]);
                }
            }

            // Only battles from the random list, the special list or a matched side story add to
            // the counts. All other battles are skipped.
            if (randomBattleList.Contains(pair.Key) || specialBattleList.Contains(pair.Key) 
                || sidestory)
            {
                Dictionary<CharacterTypes, int> battleCharacterCounter = new Dictionary<CharacterTypes, int>();
                for (int i = 0; i < pair.Value.PartyMembers.Count; i++)
                {
                    CharacterTypes enemyType = pair.Value.PartyMembers[i].MemberType;
                    if (!battleCharacterCounter.ContainsKey(enemyType))
                    {
                        battleCharacterCounter.Add(enemyType, 1);
                    }
                    else
                    {
                        battleCharacterCounter[enemyType] += 1;
                    }
                }
                
                Dictionary<CharacterTypes, int> reinforcementCharacterCounter = new Dictionary<CharacterTypes, int>();
                for (int i = 0; i < pair.Value.Reinforcements.Count; i++)
                {
                    CharacterTypes enemyType = pair.Value.Reinforcements[i].MemberType;
                    if (!reinforcementCharacterCounter.ContainsKey(enemyType))
                    {
                        reinforcementCharacterCounter.Add(enemyType, 1);
                    }
                    else
                    {
                        reinforcementCharacterCounter[enemyType] += 1;
                    }
                }

                // Merges by keeping the larger count, so one type's final count is the largest
                // number of it seen in any single included group.
                foreach (var temp in battleCharacterCounter)
                {
                    if (!characterCounter.ContainsKey(temp.Key))
                    {
                        characterCounter.Add(temp.Key, temp.Value);
                    }
                    else if (characterCounter[temp.Key] < temp.Value)
                    {
                        characterCounter[temp.Key] = temp.Value;
                    }
                }
                
                foreach (var temp in reinforcementCharacterCounter)
                {
                    if (!characterCounter.ContainsKey(temp.Key))
                    {
                        characterCounter.Add(temp.Key, temp.Value);
                    }
                    else if (characterCounter[temp.Key] < temp.Value)
                    {
                        characterCounter[temp.Key] = temp.Value;
                    }
                }
            }
        }

        // Instantiate Characters
        foreach (var temp in characterCounter)
        {
            // With a count of 3 for type T, the loop adds T to AllCharacterTypeList three times
            // and pool keys "T_1", "T_2" and "T_3". Numbering starts at 1.
            int count = temp.Value;
            for (int i = 1; i <= count; i++)
            {
                // Add the pools to catch all enemy types and prevent repeat
                AllCharacterTypeList.Add(temp.Key);
                
                // Load SkeletonPool
                CharacterTypes type = CharacterDataManager.Data[temp.Key].CharacterPrefab;
                SkeletonAnimation sa = Instantiate(Resources.Load<SkeletonAnimation>
                    ("Prefabs/" + (type != CharacterTypes.None ? type : temp.Key)));
                sa.gameObject.SetActive(false);
                sa.IsActive = false;
                // Kept across the coming scene switch, since the pool is built before the stage
                // scene loads.
                DontDestroyOnLoad(sa);
                sa.name = temp.Key.ToString();
                SkeletonAnimationPool.Add(string.Format("{0}_{1}", sa.name, i), sa);
                // Waiting between instantiations spreads the work over many frames instead of
                // stalling in one, while the loading animation keeps playing.
                yield return new WaitForSeconds(0.01f);
            }
        }
        
        // The same size, 12, is passed on to the status bar pool.
        StartCoroutine(CreateActorPool(12));
    }

    /// <summary>
    /// Destroys every pooled skeleton, then empties the dictionary and sets it to null. The null
    /// state lets later calls return early and tells CreateSkeletonPool to build a fresh
    /// dictionary.
    /// </summary>
    public void ClearSkeletonPool()
    {
        if (SkeletonAnimationPool == null)
            return;

        //Cant just clear the list Since the Dictionary References to the componnents wont delete... >.<
        
        //Created temp List
        List<SkeletonAnimation> tempList = new List <SkeletonAnimation>(SkeletonAnimationPool.Values);
        
        //Destroy GameObjects in reverse order.
        for (int i = tempList.Count - 1; i >= 0; i--)         
        {
            GameObject temp = tempList [i].gameObject;
            Destroy (temp);
        }
    
        //Clear out the Dictionary
        SkeletonAnimationPool.Clear ();
        
        //Nullify the variable
        SkeletonAnimationPool = null;
    }
    
    /// <summary>
    /// Instances are made inactive and kept across scenes. Once done, it hands the same size to
    /// CreateStatusBarPool to continue the chain.
    /// </summary>
    public IEnumerator CreateActorPool(int size)
    {
        // Create Actor Pool
        ActorPool = new List<Actor>();
        for (int i = 0; i < size; i++)
        {
            Actor a = Instantiate(m_actorPrefab);
            a.gameObject.SetActive(false);
            DontDestroyOnLoad(a.gameObject);
            ActorPool.Add(a);
            yield return new WaitForSeconds(0.01f);
        }
        
        StartCoroutine(CreateStatusBarPool(size));
    }
    
    public void ClearActorPool()
    {
        if (ActorPool == null)
            return;

        //Destroy GameObjects in reverse order.
        for (int i = ActorPool.Count - 1; i >= 0; i--)         
        {
            GameObject temp = ActorPool [i].gameObject;
            Destroy (temp);
        }

        //Clear out the List
        ActorPool.Clear ();

        //Nullify the variable
        ActorPool = null;
    }

    /// <summary>
    /// The prefab is loaded as a plain GameObject, so a StatusBar component must be on its root for
    /// GetComponent to find one. Once done, it starts InitializeVFXPool.
    /// </summary>
    public IEnumerator CreateStatusBarPool(int size)
    {
        // Create Status Bar Pool
        StatusBarPool = new List<StatusBar>();
        for (int i = 0; i < size; i++)
        {
            StatusBar sb = ((GameObject)Instantiate(m_statusBarPrefab)).GetComponent<StatusBar>();
            sb.gameObject.SetActive(false);
            DontDestroyOnLoad(sb.gameObject);
            StatusBarPool.Add(sb);
            yield return new WaitForSeconds(0.01f);
        }
        
        StartCoroutine(InitializeVFXPool());
    }
    
    public void ClearStatusBarPool()
    {
        if (StatusBarPool == null)
            return;

        //Destroy GameObjects in reverse order.
        for (int i = StatusBarPool.Count - 1; i >= 0; i--)
        {
            GameObject temp = StatusBarPool[i].gameObject;
            Destroy(temp);
        }

        //Clear out the List
        StatusBarPool.Clear();

        //Nullify the variable
        StatusBarPool = null;
    }

    /// <summary>
    /// Each entry in GeneralVFX yields one instance, so repeats set the pool depth. Hit__Sword is
    /// listed 20 times, giving 20 instances. The Resources path is the enum name with "__" replaced
    /// by "/": Hit__Sword loads "Hit/Sword", while single underscores such as in Spell__Heal_pt1
    /// stay. Character, deathblow and player projectile pools follow, then DeactivateAllVFX.
    /// </summary>
    public IEnumerator InitializeVFXPool()
    {
        // Initialize VFXPool
        VFXDictionary = new Dictionary<VFXType, List<GameObject>>();
        
        // Initialize ProjectilePool
        ProjectileDictionary = new Dictionary<ProjectileType, List<GameObject>>();
        
        //GENERAL VFX LIST
        GeneralVFX = new List<VFXType>
        {
            VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword,
            VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword,
            VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword,
            VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword, VFXType.Hit__Sword,
            VFXType.Hit__Napalm, VFXType.Hit__Napalm, VFXType.Hit__Napalm, 
            VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal,
            VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal,
            VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal,
            VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal,
            VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal, VFXType.Hit__Normal,
            VFXType.Hit__Spear, VFXType.Hit__Spear, VFXType.Hit__Spear, VFXType.Hit__Spear, VFXType.Hit__Spear,
            VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow,
            VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow, VFXType.Hit__Arrow,
            VFXType.Hit__DarkMagic, VFXType.Hit__DarkMagic, VFXType.Hit__DarkMagic, VFXType.Hit__DarkMagic,
            VFXType.Hit__Fire, VFXType.Hit__Fire, VFXType.Hit__Fire, 
            VFXType.Hit__Fire_Burn, VFXType.Hit__Fire_Burn, VFXType.Hit__Fire_Burn, VFXType.Hit__Impale, VFXType.Hit__Jotunn, 
            
            VFXType.Spell__Cast,  VFXType.Spell__Cast, VFXType.Spell__Cast,  VFXType.Spell__Cast,  VFXType.Spell__Cast,  VFXType.Spell__Cast,
            VFXType.Spell__Activate,  VFXType.Spell__Activate,  VFXType.Spell__Activate,  VFXType.Spell__Activate,  VFXType.Spell__Activate,  VFXType.Spell__Activate,
            VFXType.Spell__UnblockableActivate, 
            
            VFXType.Trait__Fragile, VFXType.Trait__Fragile, VFXType.Trait__Fragile, VFXType.Trait__Fragile, VFXType.Trait__Fragile, VFXType.Trait__Fragile,
            VFXType.CardBuff__Attack_Up, VFXType.CardBuff__Defense_Up, VFXType.CardBuff__Speed_Up,
            VFXType.Spell__MagicUp, VFXType.Spell__MagicPowerUp, VFXType.CardBuff__HP_Up, VFXType.Spell__CardEffect, VFXType.Spell__CardMagicRestore,  VFXType.Spell__UseCard,
            
            VFXType.Battle__Attack_Cue, VFXType.Battle__Attack_Cue, VFXType.Battle__Attack_Cue, VFXType.Battle__Attack_Cue,
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, 
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, 
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block,
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block,
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, 
            VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block,
            VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block,
            VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block, VFXType.Battle__Perfect_Block,
            VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block, VFXType.Battle__Block,
            VFXType.Battle__Perfect_Block_Enemy, VFXType.Battle__Perfect_Block_Enemy, VFXType.Battle__Perfect_Block_Enemy,
            VFXType.Battle__Use_Deathblow, VFXType.Battle__Use_Deathblow, VFXType.Battle__Use_Deathblow,
            VFXType.Battle__Boss_Defeated,
            
            VFXType.Trait__Offguard, VFXType.Trait__Offguard, VFXType.Trait__Offguard, VFXType.Trait__Offguard, VFXType.Trait__Offguard, VFXType.Trait__Offguard, VFXType.Trait__Offguard, 
            VFXType.Trait__Aegis, VFXType.Trait__Charged, VFXType.Trait__Cripple, VFXType.Trait__Fragile, VFXType.Trait__Haste, VFXType.Trait__Keen, VFXType.Trait__Mark, VFXType.Trait__Paralysis,
            VFXType.Trait__Regen, VFXType.Trait__Shield, VFXType.Trait__Slow, VFXType.Trait__Venom, VFXType.Trait__Weak, VFXType.Trait__Burn, VFXType.Spell__Dispel, 
            
            VFXType.Trait__Aegis, VFXType.Trait__Charged, VFXType.Trait__Cripple, VFXType.Trait__Fragile, VFXType.Trait__Haste, VFXType.Trait__Keen, VFXType.Trait__Mark, VFXType.Trait__Paralysis,
            VFXType.Trait__Regen, VFXType.Trait__Shield, VFXType.Trait__Slow, VFXType.Trait__Venom, VFXType.Trait__Weak, VFXType.Trait__Burn, VFXType.Spell__Dispel, 
            
            VFXType.Trait__Aegis, VFXType.Trait__Charged, VFXType.Trait__Cripple, VFXType.Trait__Fragile, VFXType.Trait__Haste, VFXType.Trait__Keen, VFXType.Trait__Mark, VFXType.Trait__Paralysis,
            VFXType.Trait__Regen, VFXType.Trait__Shield, VFXType.Trait__Slow, VFXType.Trait__Venom, VFXType.Trait__Weak, VFXType.Trait__Burn, VFXType.Spell__Dispel, 
            
            VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt2, VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt2, VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt2
        };

        // Adds extra entries for each equipped spell that needs its own effect. A spell equipped
        // twice adds its entries twice.
        for (int i = 0; i < GeneralDataManager.Instance.EquipedSpellList.Count; i++)
        {
            if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.GrimsCalling || GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.Soulmancy)
            {
                GeneralVFX.Add(VFXType.Spell__Resurrect);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.ElysiasBlessing)
            {
                List<VFXType> vfx = new List<VFXType>(
                    new VFXType[]
                    {
                        VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt1, VFXType.Spell__Heal_pt2, VFXType.Spell__Heal_pt2, VFXType.Spell__Heal_pt2, 
                    });
                GeneralVFX.AddRange(vfx);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.BywwdisBlessing)
            {
                List<VFXType> vfx = new List<VFXType>(
                    new VFXType[]
                    {
                        VFXType.Spell__BywwdisBlessing, VFXType.Spell__BywwdisBlessing, VFXType.Spell__BywwdisBlessing, 
                        VFXType.Trait__Regen, VFXType.Trait__Regen, VFXType.Trait__Regen, 
                    });
                GeneralVFX.AddRange(vfx);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.DevonsWager)
            {
                GeneralVFX.Add(VFXType.Spell__Miasma);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.SwiftAccelerando)
            {
                List<VFXType> vfx = new List<VFXType>(new VFXType[]{VFXType.Spell__Haste, VFXType.Spell__Haste, VFXType.Spell__Haste});
                GeneralVFX.AddRange(vfx);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.Wildfire)
            {
                GeneralVFX.Add(VFXType.Spell__WildFire);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.FractureFortissimo)
            {
                GeneralVFX.Add(VFXType.Spell__ShieldBreak);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.TarquiniusCourage)
            {
                GeneralVFX.Add(VFXType.Spell__TarquiniusCourage);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.WhiteStacatto)
            {
                List<VFXType> vfx = new List<VFXType>(
                    new VFXType[]
                    {
                        VFXType.Spell__WhiteStacatto, 
                        VFXType.Trait__Aegis, VFXType.Trait__Aegis, VFXType.Trait__Aegis,
                    });
                GeneralVFX.AddRange(vfx);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.LatentLightning)
            {
                GeneralVFX.Add(VFXType.Spell__LatentLightning);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.DafyddsSpear)
            {
                GeneralVFX.Add(VFXType.Spell__DaffydSpear);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.LucidVision)
            {
                GeneralVFX.Add(VFXType.Spell__LucidVision);
                GeneralVFX.Add(VFXType.Spell__LucidVisionActor);
                GeneralVFX.Add(VFXType.Spell__LucidVisionActor);
                GeneralVFX.Add(VFXType.Spell__LucidVisionActor);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.PsycheDevourer)
            {
                List<VFXType> vfx = new List<VFXType>
                {
                    VFXType.Spell__PsycheDevourer_Debuff, VFXType.Spell__PsycheDevourer_Debuff, VFXType.Spell__PsycheDevourer_Debuff,
                    VFXType.Spell__PsycheDevourer_Damage
                };
                GeneralVFX.AddRange(vfx);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.CassandrasLunacy)
            {
                GeneralVFX.Add(VFXType.Spell__CassandrasLunacy);
            }
            else if (GeneralDataManager.Instance.EquipedSpellList[i] == SkillID.SpectralGash)
            {
                GeneralVFX.Add(VFXType.Spell__SpectralGash);
            }
        }
        
        // Each instance is kept across scenes, filed under its type, and disabled before the next
        // one is made.
        for (int i = 0; i < GeneralVFX.Count; i++)
        {
            GameObject go = Instantiate(Resources.Load(GeneralVFX[i].ToString().Replace("__","/"))) as GameObject;
            DontDestroyOnLoad(go);
            
            if (VFXDictionary.ContainsKey(GeneralVFX[i]))
            {
                VFXDictionary[GeneralVFX[i]].Add(go);                
            }
            else
            {
                VFXDictionary.Add(GeneralVFX[i], new List<GameObject>{go});
            }
            go.SetActive(false);
            yield return new WaitForSeconds(0.01f);
        }
        
        //CHARACTER VFX
        Dictionary<CharacterTypes, CharacterData> characterData = CharacterDataManager.Data;
        // Loops per entry, not per distinct type, so a type pooled three times gets its VFXList
        // and ProjectileList instantiated three times.
        for (int i = 0; i < AllCharacterTypeList.Count; i++)
        {
            VFXType[] vfxList = characterData[AllCharacterTypeList[i]].VFXList;
            for (int j = 0; j < vfxList.Length; j++)
            {
                GameObject go = Instantiate(Resources.Load(vfxList[j].ToString().Replace("__", "/"))) as GameObject;
                DontDestroyOnLoad(go);

                if (VFXDictionary.ContainsKey(vfxList[j]))
                {
                    VFXDictionary[vfxList[j]].Add(go);
                }
                else
                {
                    VFXDictionary.Add(vfxList[j], new List<GameObject> {go});
                }
                go.SetActive(false);
                yield return new WaitForSeconds(0.01f);
            }

            ProjectileType[] projectileList = characterData[AllCharacterTypeList[i]].ProjectileList;
            for (int j = 0; j < projectileList.Length; j++)
            {
                // Projectile paths use the enum name in lower case under "Prefabs/Projectile/".
                GameObject go = Instantiate(Resources.Load("Prefabs/Projectile/" + projectileList[j].ToString().ToLower())) as GameObject;
                DontDestroyOnLoad(go);
                if (ProjectileDictionary.ContainsKey(projectileList[j]))
                {
                    ProjectileDictionary[projectileList[j]].Add(go);
                }
                else
                {
                    ProjectileDictionary.Add(projectileList[j], new List<GameObject> {go});
                }
                go.SetActive(false);
                yield return new WaitForSeconds(0.01f);                
            }

            // Only the deathblow equipped for this character type is loaded. The break stops after
            // the first match, since the equipped dictionary maps each type to a single SkillID.
            SkillID[] deathblowList = characterData[AllCharacterTypeList[i]].DeathblowList;
            for (int j = 0; j < deathblowList.Length; j++)
            {
                if (GeneralDataManager.EquipedDeathblowDictionary.ContainsKey(AllCharacterTypeList[i]) && 
                    GeneralDataManager.EquipedDeathblowDictionary[AllCharacterTypeList[i]] == deathblowList[j])
                {
                    DeathblowItem deathblowData = DeathblowDataManager.Data[deathblowList[j]];
                    VFXType[] vfxList3 = deathblowData.DeathblowVFX;
                    for (int k = 0; k < vfxList3.Length; k++)
                    {
                        GameObject go = Instantiate(Resources.Load(vfxList3[k].ToString().Replace("__", "/"))) as GameObject;
                        DontDestroyOnLoad(go);

                        if (VFXDictionary.ContainsKey(vfxList3[k]))
                        {
                            VFXDictionary[vfxList3[k]].Add(go);
                        }
                        else
                        {
                            VFXDictionary.Add(vfxList3[k], new List<GameObject> {go});
                        }
                        go.SetActive(false);
                        yield return new WaitForSeconds(0.01f);
                    }
                    
                    ProjectileType[] projectileList2 = deathblowData.DeathblowProjectile;
                    for (int k = 0; k < projectileList2.Length; k++)
                    {
                        GameObject go = Instantiate(Resources.Load("Prefabs/Projectile/" + projectileList2[k].ToString().ToLower())) as GameObject;
                        DontDestroyOnLoad(go);
                        if (ProjectileDictionary.ContainsKey(projectileList2[k]))
                        {
                            ProjectileDictionary[projectileList2[k]].Add(go);
                        }
                        else
                        {
                            ProjectileDictionary.Add(projectileList2[k], new List<GameObject> {go});
                        }
                        go.SetActive(false);
                        yield return new WaitForSeconds(0.01f);                
                    }
                    break;
                }
            }
        }

        //Pre-loads the player attack projectile vfx (element for the deathblow attack)
        ProjectileType[] playerProjectileList = GeneralDataManager.Instance.Version == GameVersion.Princess
            ? characterData[CharacterTypes.Princess].ProjectileList
            : characterData[CharacterTypes.Legate].ProjectileList;
        for (int j = 0; j < playerProjectileList.Length; j++)
        {
            GameObject go = Instantiate(Resources.Load("Prefabs/Projectile/" + playerProjectileList[j].ToString().ToLower())) as GameObject;
            DontDestroyOnLoad(go);
            if (ProjectileDictionary.ContainsKey(playerProjectileList[j]))
            {
                ProjectileDictionary[playerProjectileList[j]].Add(go);
            }
            else
            {
                ProjectileDictionary.Add(playerProjectileList[j], new List<GameObject> {go});
            }
            go.SetActive(false);
            yield return new WaitForSeconds(0.01f);    
        }
        
        // Finishes the stage chain. DeactivateAllVFX ends by starting the scene load.
        DeactivateAllVFX();
    }

    /// <summary>
    /// Walks the same sources InitializeVFXPool used and sets every instance in those lists
    /// inactive. It reads dictionary entries directly, so it assumes the pools were built from the
    /// same GeneralVFX, AllCharacterTypeList and equipped deathblows. Calling it also starts
    /// loading levelToGo.
    /// </summary>
    public void DeactivateAllVFX()
    {
        for (int i = 0; i < GeneralVFX.Count; i++)
        {
            for (int j = 0; j < VFXDictionary[GeneralVFX[i]].Count; j++)
            {
                VFXDictionary[GeneralVFX[i]][j].SetActive(false);
            }
        }
        //CHARACTER VFX
        Dictionary<CharacterTypes, CharacterData> characterData = CharacterDataManager.Data;
        for (int i = 0; i < AllCharacterTypeList.Count; i++)
        {
            VFXType[] vfxList = characterData[AllCharacterTypeList[i]].VFXList;
            for (int j = 0; j < vfxList.Length; j++)
            {
                for (int k = 0; k < VFXDictionary[vfxList[j]].Count; k++)
                {
                    VFXDictionary[vfxList[j]][k].SetActive(false);
                }
            }
            
            ProjectileType[] projectileList = characterData[AllCharacterTypeList[i]].ProjectileList;
            for (int j = 0; j < projectileList.Length; j++)
            {
                for (int k = 0; k < ProjectileDictionary[projectileList[j]].Count; k++)
                {
                    ProjectileDictionary[projectileList[j]][k].SetActive(false);
                }
            }
            
            SkillID[] deathblowList = characterData[AllCharacterTypeList[i]].DeathblowList;
            for (int j = 0; j < deathblowList.Length; j++)
            {
                // Uses the same equipped-deathblow match and break as InitializeVFXPool, so it
                // reaches exactly the lists that pass created.
                if (GeneralDataManager.EquipedDeathblowDictionary.ContainsKey(AllCharacterTypeList[i]) && 
                    GeneralDataManager.EquipedDeathblowDictionary[AllCharacterTypeList[i]] == deathblowList[j])
                {
                    DeathblowItem deathblowData = DeathblowDataManager.Data[deathblowList[j]];
                    VFXType[] vfxList2 = deathblowData.DeathblowVFX;
                    for (int k = 0; k < vfxList2.Length; k++)
                    {
                        for (int l = 0; l < VFXDictionary[vfxList2[k]].Count; l++)
                        {
                            VFXDictionary[vfxList2[k]][l].SetActive(false);
                        }
                    }
                    
                    ProjectileType[] projectileList2 = deathblowData.DeathblowProjectile;
                    for (int k = 0; k < projectileList2.Length; k++)
                    {
                        for (int l = 0; l < ProjectileDictionary[projectileList2[k]].Count; l++)
                        {
                            ProjectileDictionary[projectileList2[k]][l].SetActive(false);
                        }
                    }
                    break;
                }
            }

        }

        //Deactivates the player attack projectile vfx (element for the deathblow attack)
        ProjectileType[] playerProjectileList = GeneralDataManager.Instance.Version == GameVersion.Princess
            ? characterData[CharacterTypes.Princess].ProjectileList
            : characterData[CharacterTypes.Legate].ProjectileList;
        for (int j = 0; j < playerProjectileList.Length; j++)
        {
            for (int k = 0; k < ProjectileDictionary[playerProjectileList[j]].Count; k++)
            {
                ProjectileDictionary[playerProjectileList[j]][k].SetActive(false);
            }
        }
        
        // Starts the async scene load. This is the only point in the stage path where loading
        // begins.
        StartCoroutine(_continueToNextLevel());
    }
    
    /// <summary>
    /// Each dictionary is handled on its own null check, so one can be cleared while the other is
    /// absent. Both are set to null afterward, and InitializeVFXPool builds new ones.
    /// </summary>
    public void ClearVFXPool()
    {
        if (VFXDictionary != null)
        {
            foreach (KeyValuePair<VFXType, List<GameObject>> pair in VFXDictionary)
            {
                for (int i = pair.Value.Count - 1; i >= 0; i--)
                {
                    // Each element is already a GameObject, and its gameObject property returns
                    // that same object.
                    GameObject temp = pair.Value[i].gameObject;
                    Destroy(temp);
                }
            }
            //Clear out the Dictionary
            VFXDictionary.Clear();

            //Nullify the variable
            VFXDictionary = null;
        }

        if (ProjectileDictionary != null)
        {
            foreach (KeyValuePair<ProjectileType, List<GameObject>> pair in ProjectileDictionary)
            {
                for (int i = pair.Value.Count - 1; i >= 0; i--)
                {
                    GameObject temp = pair.Value[i].gameObject;
                    Destroy(temp);
                }
            }
            //Clear out the Dictionary
            ProjectileDictionary.Clear();

            //Nullify the variable
            ProjectileDictionary = null;
        }
    }
}
