/*
 * Sets up a battle stage, starts its intro and closes it out with grades and rewards. Awake resets
 * the per-battle flags and counters. Start loads the camera, localizes the titles, builds the
 * pools, summons the leader and the party, and sizes the combo slots from the equipped deathblows.
 * DialogueEndListener turns a dialogue's end command into a stage action such as StartStage or
 * EndStage. EndStage runs once per stage: it grades the run through the Calculate*Grade helpers,
 * rolls a gem, clamps morale, writes progress to GeneralDataManager and then plays the victory
 * pose or shows the result.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;

public partial class BattleManager : MonoBehaviour
{
    #region Handling Actors in Battle
    /// <summary>
    /// Moves AreaAnchor to the mean x of the actor's side, from GetActors(isAlly) with Hidden
    /// actors skipped, and keeps the actor's y and z. Example: allies at x 200 and 400 plus a
    /// hidden one at 900 give a mean of 300.
    /// </summary>
    private void GetMiddleArea(Actor actor, bool isAlly = false)
    {
        int hiddenCount = 0;

        // Of these two lines only the rotation lasts, because the position is replaced below once
        // the mean is known.
        AreaAnchor.transform.position = actor.transform.position;
        AreaAnchor.transform.rotation = actor.transform.rotation;

        float averagePos = 0f;
        List<Actor> actorList = actor.GetActors(isAlly);
        foreach (Actor ally in actorList)
        {
            if (ally.Traits.ContainsKey(TraitTypes.Hidden))
            {
                hiddenCount++;
                continue;
            }

            averagePos += ally.transform.position.x;
        }
        // Using Max(1, …) avoids dividing by zero when every actor is hidden or the list is empty.
        // In that case the sum is still 0, so the anchor lands at x 0 before the clamp below.
        int divider = Mathf.Max(1, actorList.Count - hiddenCount);
        averagePos /= divider;

        AreaAnchor.position = new Vector3(averagePos, actor.transform.position.y, actor.transform.position.z);
        // Non-enemy actors never get an anchor left of x 100. An average of 40 becomes 100, while
        // 250 is kept.
        float minPos = 100f;
        if (!actor.IsEnemy)
        {
            if (AreaAnchor.position.x < minPos)
            {
                AreaAnchor.position = new Vector3(minPos, actor.transform.position.y, actor.transform.position.z);
            }
        }
    }

    #endregion

    #region Mod Variable

    /// <summary>
    /// Picks the combo slot by the counter modulo the hit requirement, so the slots cycle. Example:
    /// requirement 5 and counter 7 select slot 2. The requirement must not be zero, and
    /// ComboSlotItem needs at least that many entries.
    /// </summary>
    public SlotItem CurrentSlot { get { return ComboSlotItem[ComboSlotCounter % SuperAttackHitRequirement]; } }

    #endregion

    void Awake()
    {
        // Instance is set first so that code running later in this frame can reach the manager.
        Instance = this;
        isGameStart = false;
        IsPaused = false;
        StageIntroComplete = false;
        IsSuspended = false;
        FormationModifier = 0;
        GradeBonusCounter = 0;
        InputManager.Initialize();

        CurrentCameraPosition = new Vector3(0, 540, CAMERA_Z);

        ComebackState = false;

        IsEndingBattle = false;

        m_spellDesperationInitialized = false;
        CurrentFormation = new CharacterTypes[3];

        TempTroopInput = Actor.PlayerTroopInputs.None;
        BattleEventPool = new List<BattleEvent>();

        ActionTrigger = new TriggerSkill();
        PerfectBlockActor = new List<Actor>();

        // Initial morale state
        Morale = GeneralDataManager.Instance.Morale;
        MoraleBoost = 0;
        getSpellGemstone = false;
        magicBoost = 0;
    }

    /// <summary>
    /// The order of the steps matters. The camera comes before the UI, the pools before any summon,
    /// the leader before the party, the threshold split after the party is known, and the Running
    /// state after StageManager enters its running state.
    /// </summary>
    void Start()
    {
        CheckpointManager.Reset();

        // Load camera
        // For camera variety, it is best to put the MAIN_CAMERA_xx(xx = number) in the
        // same location as the other camera prefabs.
        MainCamera = Instantiate(Resources.Load<GameObject>("Prefabs/Camera/MAIN_CAMERA_" + StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].StageName.Split('_')[1])).GetComponent<Camera>();
        MainCamera.transform.SetParent(CameraFocusOnActor.Instance.transform, false);
        // GetComponentsInChildren includes the camera on the root object itself, so index 1 is the
        // first camera below it.
        UICamera = MainCamera.GetComponentsInChildren<Camera>()[1];
        LineSurpriseVFX = MainCamera.GetComponentInChildren<MeshRenderer>();

        BossHealthBar.gameObject.SetActive(false);


        // Set before ActivateEquipedGems runs. The checks against 5 and 6 further down read the
        // value after the gems are activated.
        SuperAttackHitRequirement = 1;

        InitializeUI();

        // Load stage data from database.
        StageManager.StartStage(GeneralDataManager.Instance.CurrentStageID);
        StageData stage = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID];
        ChapterName.text = stage.ChapterName;
        // The label text serves as a term key. An empty translation keeps the raw text with a
        // "<m>" prefix, and otherwise the translation replaces it. The stage name below follows
        // the same rule.
        LocalizedString loc= ChapterName.text;
        Debug.Log("loc = " +loc);
        if (loc == string.Empty)
        {
            ChapterName.text = "<m>"+ChapterName.text;
        }
        else
        {
            ChapterName.text = loc;
        }
        StageName.text = stage.LocationName;
        LocalizedString loc2=StageName.text;
        Debug.Log("loc = " + loc2);
        if (loc2 == string.Empty)
        {
            StageName.text = "<m>"+StageName.text;
        }
        else
        {
            StageName.text = loc2;
        }

        IsFinalStage = stage.IsFinalStage;

        skipChapterName = stage.skipChapterName;

        // Create dialogue callback
        DialoguePopup.SetEndCallback(DialogueEndListener);
        DialoguePortraitManager.ChangeBG("none", "0.1");
        // Set up battle
        CreateSkeletonPool();
        CreateActorPool(12);
        CreateStatusBarPool();
        InitializeVFXPool();

        // Summon leader first
        SummonLeaderCharacter(null);
        // Set up ally party

        foreach (CharacterTypes ally in StageManager.StageProgress.PartySetup)
        {
            // The int overload of Random.Range excludes its maximum, so x falls in -100..99. The
            // float overload gives z between BATTLE_AREA_WIDTH_MIN and 0.
            SummonCharacter(ally, new Vector3(Random.Range(-100, 100), 0, Random.Range(BATTLE_AREA_WIDTH_MIN, 0f)));
        }
        if (StageManager.StageProgress.PartySetup.Count > 0)
        {
            // The damage budget is shared across the party. Example: 12 split over 3 allies gives
            // 4. An empty party gets 1, which keeps the divisor in CalculateVitalityGrade from
            // being zero.
            DamageTakenThreshold = DamageTakenThreshold / StageManager.StageProgress.PartySetup.Count;
        }
        else
        {
            DamageTakenThreshold = 1;
        }
        InitializeCharacterStatus();

        StageManager.SetToRunningState();
        for (int i = 0; i < Allies.Count; i++)
        {
            Allies[i].SetState(StateTypes.Running);
        }

        TotalEXP = 0;
        ComboSlotCounter = 0;
        CameraMovementEnabled = true;
        IsGameOver = false;
        IsStageClear = false;
        IsEndingStage = false;
        PerfectBlockCounter = 0;
        rankSwitchDelay = 0;
        m_forceEndBattleCounter = 0;
        // Resets every combo slot to its default before the deathblow checks below.
        for(int i = 0; i < ComboSlotItem.Length; i++)
            ComboSlotItem[i].SetValue (1, TraitTypes.None, 0, false); 

        ActivateEquipedGems();

        // EquipedDeathblowList is indexed by ally position, so it needs at least Allies.Count
        // entries. The first group adds one slot when the requirement is 5. The second group adds
        // two slots at 5, or one at 6.
        for (int j = 0; j < Allies.Count; j++)
        {
            if (GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.ShatteredValor ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.VultureScar ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.Avalanche ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.NapalmCrush ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.WarCry ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.ScorchedEarth ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.FaenumCrest ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.UmbraJudgment)
            {
                if (SuperAttackHitRequirement == 5)
                    UpdateComboSlotCount(1);
            }

            if (GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.AegisReckoning ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.SerpentWaltz ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.PhantasmPierce ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.TerminalKiss ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.WhirlingThunder ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.MirageMagnum ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.InfernalJudgment ||
                GeneralDataManager.Instance.EquipedDeathblowList[j] == SkillID.Bloodhammer)
            {
                if (SuperAttackHitRequirement == 5)
                    UpdateComboSlotCount(2);
                if (SuperAttackHitRequirement == 6)
                    UpdateComboSlotCount(1);                
            }

        }

        // Footstep sounds stay muted until StartStage raises the STEP category back to 1.
        AudioController.SetCategoryVolume("STEP", 0f);
    }

    /// <summary>
    /// For each non-empty gem slot, looks up the gem in GemDictionary and activates every effect of
    /// every set it holds. An id missing from the dictionary throws KeyNotFoundException.
    /// </summary>
    public void ActivateEquipedGems()
    {
        string[] equipedGems = GeneralDataManager.Instance.EquipedGem;

        for (int i = 0; i < equipedGems.Length; i++)
        {
            if (string.IsNullOrEmpty(equipedGems[i]))
            {
                continue;
            }

            List<UpgradeSet> effects = GeneralDataManager.GemDictionary[equipedGems[i]].Effects;
            for (int j = 0; j < effects.Count; j++)
            {
                List<UpgradeEffect> setEffects = effects[j].SetEffects;
                for (int k = 0; k < setEffects.Count; k++)
                {
                    setEffects[k].ActivateEffect();
                }
            }
        }
    }

    #region Command methods

    /// <summary>
    /// The string "None" leaves EndCommand unchanged, so the branch taken follows the last command
    /// that was not "None". Enum.Parse is case-sensitive and throws on names that are not members
    /// of BattleCommand.
    /// </summary>
    void DialogueEndListener(string command, string value)
    {
        if (!command.Equals("None"))
        {
            EndCommand = (BattleCommand)System.Enum.Parse(typeof(BattleCommand), command);
        }

        if (EndCommand == BattleCommand.None)
        {
            StageManager.SetToBattleState();
        }
        else if (EndCommand == BattleCommand.ProceedToEndBattle)
        {
            ProceedToEndBattle();
        }
        else if (EndCommand == BattleCommand.EndBattle)
            StartCoroutine(EndBattle(true));
        else if (EndCommand == BattleCommand.StartStage)
            StartStage();
        else if (EndCommand == BattleCommand.IntroBattleScene)
            StartStage(true);
        else if (EndCommand == BattleCommand.EndStage)
            EndStage(true);
        else if (EndCommand == BattleCommand.EndStageWithoutVictoryPose)
            EndStage(true, 3, false);
        else if (EndCommand == BattleCommand.EndStageWithoutBoss)
        {
            int time = 0;
            // A value that fails to parse leaves time at 0, so the next stage follows with no
            // delay.
            int.TryParse(value, out time);
            EndStage(false, time);
        }
        else if (EndCommand == BattleCommand.GameOver)
        {

        }
        else if (EndCommand == BattleCommand.KillBoss)
        {
            KillTheBoss();
        }
        else if (EndCommand == BattleCommand.SoulDevour)
        {
            // The follow-up event is fetched before SoulDevour runs and executed after it.
            BattleEvent e = Instance.GetEvent(BattleEventTrigger.ProceedToNextEvent);

            SoulDevour();

            if (e != null)
                e.ExecuteEvent();
        }        
        else if (EndCommand == BattleCommand.BossRetreat)
        {
            StartCoroutine(BossRetreat());
        }
        else if (EndCommand == BattleCommand.Tutorial)
        {
            StageManager.SetToBattleState();

            // Each tutorial id is shown at most once, because the id is recorded right after the
            // popup opens.
            if (!string.IsNullOrEmpty(StageManager.TutorialID) && !GeneralDataManager.Instance.UnlockedTutorial.Contains(StageManager.TutorialID))
            {
                TutorialPopup.Instance.Initialize(StageManager.TutorialID);
                GeneralDataManager.Instance.UnlockedTutorial.Add(StageManager.TutorialID);
            }
        }
    }
    /// <summary>
    /// Plays the stage intro with input blocked. The inBattle path raises the camera and clears the
    /// fade over 1.5 s, then calls ProceedToEndBattle. The normal path slides in the titles, shows
    /// the event-stage card after 0.5 s, fades everything 2 s later and starts EndBattle, then
    /// re-enables input and marks the intro complete after 2 more seconds. The inBattle path never
    /// sets IsReadInput back to true here.
    /// </summary>
    public void StartStage(bool inBattle = false)
    {
        AudioController.SetCategoryVolume("STEP", 1);

        IsReadInput = false;

        // The title tweens below still run, but on labels already at alpha 0.
        if (skipChapterName)
        {
            ChapterName.alpha = 0;
            StageName.alpha = 0;
            LineSprite.alpha = 0;
        }

        // Check if Quest Popup is active. If yes, cancel and set alpha to 0, duno why the alpha cant reset after cancel
        if (QuestionPopup.Instance.gameObject.activeInHierarchy)
            SetCurtain(true);

        // Safety measures if the player choose not to start the quest
        QuestionPopup.Instance.gameObject.SetActive(false);

        // Start astage from BattleIntro2
        if (inBattle)
        {
            Sequence setSeq = DOTween.Sequence();
            setSeq.AppendCallback(delegate
            {
                CameraFocusOnActor.Instance.transform.DOLocalMoveY(195f, 1.5f).SetEase(Ease.OutQuad);
                DOTween.To(() => OpEndFadeSprite.color, x => OpEndFadeSprite.color = x, new Color32(0, 0, 0, 0), 1.5f).SetEase(Ease.OutQuad);
                DialoguePortraitManager.ChangeBG("off", "0.1");
            });

            setSeq.AppendInterval(1.5f);
            setSeq.AppendCallback(ProceedToEndBattle);
            setSeq.Play();
        }
        else
        {
            Sequence setSeq = DOTween.Sequence();
            setSeq.AppendCallback(delegate
            {
                ChapterName.cachedTransform.DOLocalMoveX(-120f, 0.75f).SetEase(Ease.OutQuad);
                StageName.cachedTransform.DOLocalMoveX(360f, 0.75f).SetEase(Ease.OutQuad);
                LineSprite.cachedTransform.DOScaleX(1f, 0.75f).SetEase(Ease.OutQuad);
            });
            setSeq.AppendInterval(0.5f);
            setSeq.AppendCallback(delegate
            {
                if (StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStage)
                {
                    EventStageNotificationBG.cachedGameObject.SetActive(true);
                    EventStageNotificationText.cachedGameObject.SetActive(true);
                    EventStageCardDecoration.cachedGameObject.SetActive(true);
                    EventStageNotificationBG.cachedTransform.DOScaleX(1, 0.75f).SetEase(Ease.OutQuad);
                    EventStageNotificationText.cachedTransform.DOLocalMoveX(0, 0.75f).SetEase(Ease.OutQuad);
                    EventStageCardDecoration.cachedTransform.DOScaleY(1, 0.75f).SetEase(Ease.OutQuad);
                }
            });
            setSeq.AppendInterval(2f);
            setSeq.AppendCallback(delegate
            {
                DialoguePortraitManager.ChangeBG("off", "0.1");
                // The fade is tagged with an id so it can be looked up by that id elsewhere.
                DOTween.To(() => OpEndFadeSprite.color, x => OpEndFadeSprite.color = x, new Color32(0, 0, 0, 0), 3f).SetEase(Ease.OutQuad).SetId("StartStageFadeIn");
                StartCoroutine(EndBattle(true));


                CameraFocusOnActor.Instance.transform.DOLocalMoveY(195f, 2f).SetEase(Ease.OutQuad);
                DOTween.To(() => ChapterName.alpha, x => ChapterName.alpha = x, 0, 6).SetEase(Ease.OutQuad);
                DOTween.To(() => StageName.alpha, x => StageName.alpha = x, 0, 6).SetEase(Ease.OutQuad);
                DOTween.To(() => LineSprite.alpha, x => LineSprite.alpha = x, 0, 6).SetEase(Ease.OutQuad);

                if (StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStage)
                {
                    DOTween.To(() => EventStageNotificationBG.alpha, x => EventStageNotificationBG.alpha = x, 0, 6).SetEase(Ease.OutQuad);
                    DOTween.To(() => EventStageNotificationText.alpha, x => EventStageNotificationText.alpha = x, 0, 6).SetEase(Ease.OutQuad);
                    DOTween.To(() => EventStageCardDecoration.alpha, x => EventStageCardDecoration.alpha = x, 0, 6).SetEase(Ease.OutQuad);
                }
                // isGameStart turns true 2.5 s into the sequence, while input waits another 2 s.
                isGameStart = true;
            });
            setSeq.AppendInterval(2f);
            setSeq.AppendCallback(delegate
            {
                IsReadInput = true;
            });
            setSeq.AppendCallback(delegate
            {
                StageIntroComplete = true;
            });

            setSeq.Play();
        }
    }

    /// <summary>
    /// Only the first call runs. Later calls return at once through IsEndingStage, which is reset
    /// only in Start.
    /// </summary>
    public void EndStage(bool isBossBattle = true, int nextStageTimer = 3, bool victoryPose = true)
    {
        if (!IsEndingStage)
        {
            IsEndingStage = true;
        }
        else
        {
            return;
        }

        IsReadInput = false;

        if (IsPaused)
            PauseGame();

        StageManager.CurrentState = StageState.EngageBattle;
        AudioController.StopAll(3);

        // Towns skip grading, the gem roll and morale. Their grade stays NONE and is still passed
        // to UpdateStageGrade.
        bool isTown = StageDataManager.Data[StageManager.Instance.StageID].IsTown;
        StageGrade grade = StageGrade.NONE;

        if (!isTown)
        {
            UpdateChainCounter();
            grade = CalculateStageGrade();
            Debug.Log("Generate gem");
            int chance = Random.Range(0, 100);
            // Needs OverallGrade from CalculateStageGrade on the line above, so the two must stay
            // in this order. The spell-gem flag is set by getSpellGemstone or by a roll of 0..99
            // below SPELLGEM_CHANCE.
            Gem gem = StageManager.GenerateGem(GetEffectCount(StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].ItemDropQuality + ItemDropQualityBonus, GetGradeModifier(OverallGrade)), getSpellGemstone || chance < SPELLGEM_CHANCE);
            if (gem != null)
            {
                Debug.Log("Gem created");
                GeneralDataManager.FirstGemstone = true;
                GeneralDataManager.Instance.UpdateGemData(gem);
                SpoilItem.SetValue(gem);
                SpoilItem.HideBonusEffect(GradeBonusCounter);
                // A gem with exactly three effects unlocks an achievement.
                if (gem.Effects.Count == 3)
                {
                    SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[7]);
                }
                if (!GeneralDataManager.FirstSpellGemstone)
                {
                    // Looks only at the first SetEffect of each effect set. The flag is set once
                    // and never cleared here.
                    for (int i = 0; i < gem.Effects.Count; i++)
                    {
                        if (gem.Effects[i].SetEffects[0].UpgradeEffectType == UpgradesType.SpellUpgrade)
                        {
                            GeneralDataManager.FirstSpellGemstone = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                SpoilItem.SetEmpty(false);
            }
            // Morale is clamped to the range 0..100 after the boost is added.
            GeneralDataManager.Instance.Morale += MoraleBoost;
            if (GeneralDataManager.Instance.Morale >= 100)
            {
                GeneralDataManager.Instance.Morale = 100;
            }
            if (GeneralDataManager.Instance.Morale < 0)
            {
                GeneralDataManager.Instance.Morale = 0;
            }
        }

        foreach (KeyValuePair<SideStoryCardType, int> entry in StageManager.Instance.SidestoryModifier)
        {
            // Side-story entries keyed None are skipped, whatever their value.
            if (entry.Key != SideStoryCardType.None)
            {
                GeneralDataManager.Instance.UpdateSideStoryCount(entry.Key, entry.Value);
            }
        }

        GeneralDataManager.Instance.UpdateStageGrade(grade);

        CharacterEvolution = GeneralDataManager.Instance.UpdateCharacterAlignment(StageManager.Instance.AffectedCharacter, ChaosOrderModifier);


        ShowReportScreen = GeneralDataManager.Instance.UpdateUnlockedStageID(StageManager.Instance.UnlockedStageID);


        // Boss stages call EndBattle(false), then show either the victory pose coroutine or the
        // result at once. Other stages call EndBattle(true), then show the result, or for towns
        // move on after nextStageTimer.
        if (isBossBattle)
        {
            StartCoroutine(EndBattle(false));
            if (victoryPose)
            {
                // The coroutine is started by name, so it can be stopped by that same string.
                StartCoroutine("VictoryPose");
            }
            else
            {
                EndStageResult();
            }
        }
        else
        {
            StartCoroutine(EndBattle(true));
            if (!isTown)
            {
                EndStageResult();
                Debug.Log("Flag10");
            }
            else
            {
                NextStage(nextStageTimer);
                Debug.Log("Flag11");
            }
        }
    }
    #endregion
    /// <summary>
    /// Computes the three sub-grades, averages them into OverallGrade and sets the rank sprites
    /// from the enum names. An S grade gives "UI_rank_txt_S" and "UI_rank_shield_S".
    /// </summary>
    public StageGrade CalculateStageGrade()
    {
        StageData stage = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID];

        VitalityGrade = CalculateVitalityGrade(stage.SRankThresholdFactor);
        OffenseGrade = CalculateOffenseGrade(stage.SRankChainCountRequirement, stage.SRankDamageDealtRequirement);
        TechniqueGrade = CalculateTechniqueGrade();

        OverallGrade = CalculateOverallGrade();
        LocalizedString maxchain = "r_maxchain";
        MaxChainLabelForAX.text = "[F0E696]" + maxchain + " : " + MaxChainCounter + "[-]";
        if (OverallGrade == StageGrade.S)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[15]);
        }


        VitalityLabelImage.spriteName = "UI_rank_txt_" + VitalityGrade.ToString();
        OffenseLabelImage.spriteName = "UI_rank_txt_" + OffenseGrade.ToString();
        TechniqueLabelImage.spriteName = "UI_rank_txt_" + TechniqueGrade.ToString();
        OverallGradeLabelImage.spriteName = "UI_rank_txt_" + OverallGrade.ToString();
        OverallGradeShieldBG.spriteName = "UI_rank_shield_" + OverallGrade.ToString();

        return OverallGrade;
    }

    /// <summary>
    /// Takes one step off a starting value of 4 for each whole multiple of the scaled threshold in
    /// damage taken. Example: threshold 4 and factor 3 give a divisor of 4×2 = 8, and 20 damage
    /// gives 20/8 = 2, leaving 2. Negative values become D. The cast relies on StageGrade using the
    /// same numeric scale that CalculateOverallGrade averages.
    /// </summary>
    public StageGrade CalculateVitalityGrade(int thresholdFactor)
    {
        // A zero threshold would divide by zero below, so it is raised to 1.
        if (DamageTakenThreshold == 0)
        {
            DamageTakenThreshold = 1;
        }
        int Vitality = 4;
        //勝負点補正を０に。
        thresholdFactor = Mathf.Max(1,thresholdFactor - 1);
        Vitality -= (DamageTakenCounter / (DamageTakenThreshold * thresholdFactor));
        Debug.Log(Vitality);
        return Vitality >= 0 ? (StageGrade)Vitality : StageGrade.D;
    }

    /// <summary>
    /// Weights chain 60 and damage 40, so meeting both requirements exactly scores 100. Example: a
    /// chain of 30 out of 50 gives 36, and 8000 damage out of 10000 gives 32, for 68 and a B. Each
    /// term is truncated separately, and a zero requirement throws DivideByZeroException.
    /// </summary>
    public StageGrade CalculateOffenseGrade(int chainRequirement, int damageRequirement)
    {
        int Chain = 60;
        int Damage = 40;
        int Offense = (MaxChainCounter * Chain) / chainRequirement + (MaxDamageCounter * Damage) / damageRequirement;
        Debug.Log("[COUNTER] Max Damage Counter : " + MaxDamageCounter);
        Debug.Log("[COUNTER] Max Chain Counter : " + MaxChainCounter);
        return Offense >= 85 ? StageGrade.S : Offense >= 70 ? StageGrade.A : Offense >= 60 ? StageGrade.B : Offense >= 50 ? StageGrade.C : StageGrade.D;
    }

    /// <summary>
    /// Four counters are each capped at 100, plus 25 points per unit of MaxAttackModifier, floored.
    /// Example: 100 + 80 + 50 + 0 + floor(1.5×25) = 267 gives an A.
    /// </summary>
    public StageGrade CalculateTechniqueGrade()
    {
        int CounterSum = Mathf.Min(100, LinkAttackGradeCounter) + Mathf.Min(100, LeaderSpellGradeCounter) + Mathf.Min(100, TriggerCardGradeCounter) + Mathf.Min(100, PerfectBlockGradeCounter) + Mathf.FloorToInt(MaxAttackModifier * 25);
        return CounterSum >= 350 ? StageGrade.S : CounterSum >= 250 ? StageGrade.A : CounterSum >= 150 ? StageGrade.B : CounterSum >= 50 ? StageGrade.C : StageGrade.D;
    }

    /// <summary>
    /// Averages the numeric values of the three grades. Example: 4, 2 and 1 average to 2.33, which
    /// gives a B.
    /// </summary>
    public StageGrade CalculateOverallGrade()
    {
        float Overall = ((float)VitalityGrade + (float)OffenseGrade + (float)TechniqueGrade) / 3;
        return Overall >= 4 ? StageGrade.S : Overall >= 2.5 ? StageGrade.A : Overall >= 1.5 ? StageGrade.B : Overall >= 0.5 ? StageGrade.C : StageGrade.D;
    }

    /// <summary>
    /// The multiplier passed to GetEffectCount ranges from 1.0 for D or NONE up to 1.5 for S.
    /// </summary>
    public float GetGradeModifier(StageGrade grade)
    {
        return grade ==  StageGrade.S ? 1.5f : grade == StageGrade.A ? 1.4f : grade == StageGrade.B ? 1.3f : grade == StageGrade.C ? 1.2f : 1.0f ;
    }

    /// <summary>
    /// Polls every 0.5 s until every ally is in the side-step area, then sets the allies and the
    /// leader to Victory and shows the result. The wait runs even when all allies are ready on the
    /// first check, so the pose starts at least 0.5 s later.
    /// </summary>
    public IEnumerator VictoryPose()
    {
        bool ready = false;
        // Not in battle
        while (!ready)
        {
            ready = true;
            for (int i = 0; i < Allies.Count; i++)
            {
                if (!Allies[i].IsInSideStepArea())
                {
                    ready = false;
                    break;
                }
            }

            yield return new WaitForSeconds(0.5f);
        }
        for (int i = 0; i < Allies.Count; i++)
        {
            Allies[i].SetState(StateTypes.Victory);
        }
        AllyLeader.SetState(StateTypes.Victory);
        EndStageResult();

        yield break;
    }

    /// <summary>
    /// Starts at one effect and makes two rolls of 0..99. Roll i passes at or below quality/i. A
    /// roll that misses that threshold but falls within the threshold times gradeModifier still
    /// adds an effect and counts as a grade bonus. Example: quality 40 and modifier 1.5 set roll 1
    /// at 40, or 60 with the bonus, and roll 2 at 20, or 30 with the bonus. The result is always 1
    /// to 3.
    /// </summary>
    public int GetEffectCount(int StageItemQuality, float gradeModifier)
    {
        int Effect = 1;

        float gradeBoost = 0f;
        float probabilistic;


        for (int i = 1; i <= 2; i++)
        {
            gradeBoost = Random.Range(0, 100);
            probabilistic = (float)StageItemQuality / i;
            bool gotDrop = false;

            if (gradeBoost <= probabilistic)
            {
                Effect++;
                gotDrop = true;
            }

            if (!gotDrop && gradeBoost <= probabilistic * gradeModifier)
            {
                Effect++;
                // GradeBonusCounter is passed to SpoilItem.HideBonusEffect in EndStage.
                GradeBonusCounter++;
            }
        }

        return Effect;
    }

    /// <summary>
    /// Fills each report line only when its string is non-empty and hides it otherwise. Filled
    /// lines start at alpha 0. The unlocked names are wrapped in colour-tag markup between
    /// localized prefix and suffix terms.
    /// </summary>
    public void SetReport(string unlockedCharacter, string unlockedDeathblow, string deathblowUser, string unlockedDecree)
    {
        if (!string.IsNullOrEmpty(unlockedCharacter))
        {
            LocalizedString start = "r_unlockCharacterFront";
            LocalizedString end = "r_unlockCharacterEnd";
            ExemplarReportLabel.text = start + unlockedCharacter + end;
            Debug.Log("Exemplar report : " + ExemplarReportLabel.text);
            ExemplarReportLabel.cachedGameObject.SetActive(true);
            ExemplarReportLabel.alpha = 0;
        }
        else
        {
            ExemplarReportLabel.cachedGameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(unlockedDeathblow))
        {
            LocalizedString start = "r_unlockDeathblow";
            LocalizedString end = "r_unlockDeathblowEnd";
            // The user's name goes in front of the localized prefix. This branch does not call
            // SetActive, so the label keeps whatever active state it already had.
            DeathblowReportLabel.text = deathblowUser + start + "[DECF45]" + unlockedDeathblow + "[-]" + end;
            DeathblowReportLabel.alpha = 0;
        }
        else
        {
            DeathblowReportLabel.cachedGameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(unlockedDecree))
        {
            Debug.Log("Unlocked Decree text: " + unlockedDecree);
            LocalizedString start = "r_unlockTribute";
            DecreeReportLabel.text = start + ":\n [DECF45]" + unlockedDecree + "[-]";
            DecreeReportLabel.cachedGameObject.SetActive(true);
            DecreeReportLabel.alpha = 0;
        }
        else
        {
            DecreeReportLabel.cachedGameObject.SetActive(false);
        }
    }
}
