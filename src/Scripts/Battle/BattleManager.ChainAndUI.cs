/*
 * Keeps the battle HUD in step with combat. It tracks a hit chain of total damage and hit count,
 * which ChainTimer ends by calling ResetChain, its callback. It fills three spell gauges, each
 * clamped to the Cost of one of the ally leader's skill-release states. It also slides the HUD
 * panels, the boss bar and the skill name banner in and out with DOTween. InitializeUI must run
 * before the chain methods, and AssignPrincessSkillName must run before any gauge property is set,
 * because the gauge setters read skill, Lskill and Rskill. After that, AddDamage feeds each hit in
 * and UpdateUI advances the chain timer every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using Spine.Unity;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public partial class BattleManager : MonoBehaviour
{
    public Texture UIConsole;
    public Texture UIPCKeyboard;
    public Texture UIPCXbox;
    public GameObject UIGameObject;
    public Transform UpperUITransform;
    public Transform RightUITransform;
    public Transform LowerUITransform;
    public UILabel TotalDamageValue;
    public UILabel TotalHitsValue;
    public UISlider ChainTimeSlider;
    public UILabel ChainLabel;
    public UISprite BG;
    public UISprite SlashIcon;
    public UIGrid TroopButtonGrid;
    public GameObject[] TroopButton;
    public UISprite[] TroopButtonForeground;
    public UISprite[] TroopButtonBackground;
    public UISprite[] TroopAPForeground;
    public UISprite[] TroopAPFullIndicator;
    public UISprite[] TroopAPUsableIndicator;
    public UISprite[] TroopCastBar;
    public GameObject CharacterStatusBar;
    public CharacterStatusUI[] CharacterStatus;
    public UISprite EventStageNotificationBG;
    public UILabel EventStageNotificationText;
    public UISprite EventStageCardDecoration;
    public UISprite OpEndFadeSprite;
    public UISprite FadeTexture;
    public UISprite BossHealthBar;
    public HPSlider BossHealthBackground;
    public UISprite BossHealthBarFrameBG;
    public UISprite BossBreakBar;
    public UILabel SkillNameLabel;
    public UISprite SkillNameBG;
    public UISprite OverdriveCutInBG;
    public GameObject OverdriveEffect;
    public UISprite OverdriveCharacterCutIn;
    public UISprite LeaderPortrait;
    public GameObject PrincessSpell;
    public UISprite MainODBar;
    public UISprite UpODBar;
    public UISprite DownODBar;
    public UITexture MainGlow;
    public UITexture UpGlow;
    public UITexture DownGlow;
    public UISprite[] SpellIcon;
    public ParticleSystem SpellChargedVFX;
    public ParticleSystem SpellDesperationVFX;
    private bool m_spellDesperationInitialized;

    public UISprite[] AutoSkillPortrait;
    public UISprite[] AutoSkillPortraitBG;
    public GameObject AutoSkill;
    public GameObject TriggerCardGameObject;
    public UILabel TriggerCardName;
    public UISprite TriggerCardButton;
    public Transform BreakModeMessage;

    #region Stage Clear Screen
    public UILabel ChapterName;
    public UILabel StageName;
    public UISprite LineSprite;
    public UIWidget ResultScreenWidget;
    public UISprite VitalitySprite;
    public UISprite OffenseSprite;
    public UISprite TechniqueSprite;
    public UISprite SpoilSprite;
    public UISprite VitalityLabelImage;
    public UISprite OffenseLabelImage;
    public UISprite TechniqueLabelImage;
    public UISprite OverallGradeLabelImage;
    public UISprite OverallGradeShieldBG;
    public EquipmentItem SpoilItem;
    public UIWidget RankWidget;
    public UISprite ReportSprite;
    public UIGrid ReportGrid;
    public UILabel ExemplarReportLabel;
    public UILabel DeathblowReportLabel;
    public UILabel DecreeReportLabel;
    public UILabel MaxChainLabelForAX;
    #endregion

    #region Gameover Variables
    public UISprite GameOverCursor;
    public UIGrid GameOverMenuGrid;
    public UIWidget GameOverWidget;
    public UILabel[] GameOverMenuLabel;
    public UISprite[] GameOverMenuSprite;
    public UISprite GameOverMenuBG;
    public UIWidget GameOverMenuWidget;
    public TypewriterEffect GameOverLabel;
    public GameObject[] ExemplarWeaponObject;
    public UISprite LeaderDefeatedSprite;
    #endregion

    #region Pause Menu Variables
    public UIWidget PauseMenuWidget;
    public UILabel[] PauseMenuLabel;
    public UISprite[] PauseMenuSprite;
    public UISprite PauseMenuBG;
    public Transform ForfeitConfirmation;
    private bool m_isForfeitConfirmation;
    #endregion

    #region Property Variables
    /// <summary>
    /// Tunables hidden from the Inspector; InitializeUI sets them from the DEFAULT_ constants and
    /// the Upgrade methods raise them afterwards.
    /// </summary>
    [HideInInspector] public float MAX_CHAIN_MODIFIER;
    [HideInInspector] public float CHAIN_TIME;
    [HideInInspector] public int OVERDRIVE_INCREMENT_HIT;
    [HideInInspector] public float PERFECT_BLOCK_TIME;

    /// <summary>
    /// Running totals for the current chain; AddDamage increases them and ResetChain zeroes them
    /// after UpdateChainCounter has recorded any new best.
    /// </summary>
    private int m_totalDamage;
    private int m_totalHits;

    public RGTimer ChainTimer;
    public RGTimer AutoSkillTimer;
    [HideInInspector] public float AUTO_SKILL_TIME = 3f;
    /// <summary>
    /// Set in AssignPrincessSkillName: skill drives the main gauge, Lskill (Skill2Release) the up
    /// gauge and Rskill (Skill3Release) the down gauge.
    /// </summary>
    private SkillReleaseState skill;
    private SkillReleaseState Rskill;
    private SkillReleaseState Lskill;

    private float m_chainModifier;
    public float ChainModifier
    {
        get { return m_chainModifier; }
        // Keeps the modifier between 1 and the current cap, e.g. 2.4 with a cap of 2.0 becomes 2.0
        // and 0.5 becomes 1. Unity's Clamp tests the minimum first and the maximum second, so the
        // cap must already be set when this runs.
        set { m_chainModifier = Mathf.Clamp(value, 1.0f, MAX_CHAIN_MODIFIER); }
    }

    private int m_mainOverdriveGauge;
    public int MainODGauge
    {
        get { return m_mainOverdriveGauge; }
        set
        {
            // Stores the gauge clamped to 0..Cost and mirrors it on the bar. For example, with
            // Cost 40, setting 45 stores 40 and fills the bar to 1.0, which is the exact value
            // UpdateUI tests before lighting the glow.
            m_mainOverdriveGauge = Mathf.Clamp(value, 0, skill.Cost);
            MainODBar.fillAmount = ((float)m_mainOverdriveGauge / (float)skill.Cost);
        }
    }

    private int m_upOverdriveGauge;
    public int UpODGauge
    {
        get { return m_upOverdriveGauge; }
        set
        {
            // The up gauge is bounded by Lskill's Cost, not by skill's.
            m_upOverdriveGauge = Mathf.Clamp(value, 0, Lskill.Cost);
            UpODBar.fillAmount = ((float)m_upOverdriveGauge / (float)Lskill.Cost);
        }
    }

    private int m_downOverdriveGauge;
    public int DownODGauge
    {
        get { return m_downOverdriveGauge; }
        set
        {
            // The down gauge is bounded by Rskill's Cost.
            m_downOverdriveGauge = Mathf.Clamp(value, 0, Rskill.Cost);
            DownODBar.fillAmount = ((float)m_downOverdriveGauge / (float)Rskill.Cost);
        }
    }

    /// <summary>
    /// Held so ShowSkillName can kill the previous banner sequence before starting a new one.
    /// </summary>
    private DG.Tweening.Sequence skillNameSeq;
    /// <summary>
    /// Damage and hit colours are used while a chain of two or more hits runs; COMBO_END_COLOR
    /// tints both labels during ChainCountdown.
    /// </summary>
    private readonly Color32 COMBO_DAMAGE_COLOR = new Color32(255, 192, 98, 255);
    private readonly Color32 COMBO_HIT_COLOR = new Color32(255, 255, 140, 255);
    private readonly Color32 COMBO_END_COLOR = new Color32(255, 55, 55, 255);
    #endregion

    public const float DEFAULT_MAX_CHAIN_MODIFIER = 2.0f;
    public const float DEFAULT_CHAIN_TIME = 3.0f;
    public const int DEFAULT_OVERDRIVE_INCREMENT_HIT = 5;
    public const float DEFAULT_PERFECT_BLOCK_TIME = 0.3f;
    public const int SPELLGEM_CHANCE = 25;

    /// <summary>
    /// Static multiplier on the frame delta that UpdateUI feeds to ChainTimer, so 0.5 makes the
    /// chain window drain at half speed; InitializeUI resets it to 1.
    /// </summary>
    public static float TimeScale = 1f;

    public Transform AreaAnchor;
    public Dictionary<VFXType, List<GameObject>> VFXDictionary;
    public Dictionary<ProjectileType, List<GameObject>> ProjectileDictionary;
    public List<VFXItem> VFXList;
    public List<Sequence> SkillSequenceList;

    public Transform CharacterLayer;
    public MeshRenderer LineSurpriseVFX;
    public ParticleSystem MagicOrbVFX;

    public Camera MainCamera;
    public Camera UICamera;
    public UnityStandardAssets.ImageEffects.BlurOptimized Blur;
    public bool ResetCameraNow;
    public bool CameraMovementEnabled; //Used much later (currently when joining battle)
    public Vector3 CurrentCameraPosition;

    private Coroutine m_buttonHoldCoroutine;
    private bool m_isButtonHold;
    private string m_buttonHold;
    private Action m_buttonAction;

    public const float BATTLE_AREA_WIDTH_MIN = -30f;
    public const float BATTLE_AREA_WIDTH_MAX = 0f;
    public const float GROUND_ZERO = 0;
    public const float CAMERA_Z = -350f;
    public const float CAMERA_Z_BOSS = -400f;
    private Coroutine[] healthWarning = new Coroutine[3];

    public float AllySideStepMax;
    public float SideStepArea;
    [HideInInspector] public float EnemySideStepMin;
    public float EnemySideStepMax;

    public static BattleManager Instance;

    //Actors
    public List<Actor> AllActors;

    public Actor AllyLeader;
    public List<Actor> Allies;

    public Actor EnemyLeader;
    public List<Actor> Enemies;

    public List<SkeletonAnimation> EnemySpineList;

    public List<Actor> FallenAllies;

    public static Actor.PlayerTroopInputs TempTroopInput;

    private const int m_HPFrameOffset = 55;
    public CharacterTypes[] CurrentFormation;
    public List<CharacterTypes> AllCharacterTypeList;

    private List<Actor> m_actorPool;
    private Dictionary<string, SkeletonAnimation> m_skeletonAnimationPool;
    private List<StatusBar> m_statusBarPool;

    //Battle Masteries
    public bool AttackLink;
    public float LastAttackerMotionModifier;
    public int FormationModifier;

    public Actor CurrentAttacker;
    public Actor CurrentAllyAttacker;
    public int TotalEXP;
    public bool BreakMode;

    //Battle Grade Variables
    public int PerfectBlockCounter;

    //Rank VFX Initializers
    public float rankSwitchDelay;

    //Magic Effect
    public bool MagicJammer;

    public bool isSwitchCW;
    public bool isSwitchCCW;
    public bool isDeathblow;
    public bool deathblowCounterCheck;

    public bool isPlayerMagic; //enable/disable magic attacks of tier 3+ actors
    public int magicBoost;

    public float Morale;
    public int MoraleBoost;

    //Combo Slot
    public bool getSpellGemstone;
    public SlotItem[] ComboSlotItem;
    public int ComboSlotCounter;
    public int SuperAttackHitRequirement;

    //Trigger Item
    public TriggerSkill ActionTrigger;

    //EventBattle
    public List<BattleEvent> BattleEventPool;

    public bool isGameStart = false;
    public bool IsGameOver = false;
    public bool IsReadInput;

    private int m_gameOverMenuIdx;
    private int m_pauseMenuIdx;
    private float m_forceEndBattleCounter;
    public static bool IsPaused;
    public static bool IsSuspended;
    public bool IsStageClear;
    public bool IsEndingStage;
    private bool StageIntroComplete;

    #region Grade System
    //Grade Variables
    public int ChaosOrderModifier;
    public int DamageTakenCounter;
    public int DamageTakenThreshold;
    public int ThresholdFactor;
    public int MaxChainCounter;
    public int MaxDamageCounter;
    public int LinkAttackGradeCounter;
    public int LeaderSpellGradeCounter;
    public int TriggerCardGradeCounter;
    public int PerfectBlockGradeCounter;
    public float MaxAttackModifier;

    public StageGrade VitalityGrade;
    public StageGrade OffenseGrade;
    public StageGrade TechniqueGrade;
    public StageGrade OverallGrade;

    //Item Drop
    public int ItemDropQualityBonus;

    //Item Grade
    public int GradeBonusCounter;

    //End Game
    public bool ShowReportScreen;
    #endregion

    //Easter Egg
    public CharacterTypes CharacterEvolution;

    //Flags
    public bool ComebackState;
    public List<Actor> PerfectBlockActor;

    public bool IsEndingBattle;
    private bool IsFinalStage;
    private bool skipChapterName;
    public bool IsRetryBattle;
    public Action OnBattleEnd;
    public static BattleCommand EndCommand;

    private Sequence gameOverSeq;
    public Sequence CharacterRemoveSequence;

    private Sequence disableSeq;
    private static TweenCallback pf;

    public void InitializeUI()
    {
        // These are set before ResetChain runs below, because ResetChain assigns ChainModifier = 1
        // and the clamp needs MAX_CHAIN_MODIFIER in place. With a cap of 0 the clamp would store
        // 0.
        PERFECT_BLOCK_TIME = DEFAULT_PERFECT_BLOCK_TIME;
        MAX_CHAIN_MODIFIER = DEFAULT_MAX_CHAIN_MODIFIER;
        OVERDRIVE_INCREMENT_HIT = DEFAULT_OVERDRIVE_INCREMENT_HIT;
        CHAIN_TIME = DEFAULT_CHAIN_TIME;

        // The timer is created stopped and ResetChain is its callback; AddDamage calls Start on
        // the first hit.
        ChainTimer = new RGTimer(CHAIN_TIME, ResetChain, autoStart: false);
        ResetChain();
        ResetAutoSkillUI(false);

        // Hides the chain readout. Later ResetChain calls test TotalDamageValue.alpha == 1, so
        // they start no fade-out while the readout stays hidden.
        TotalDamageValue.alpha = 0f;
        TotalHitsValue.alpha = 0f;
        ChainLabel.alpha = 0f;
        BG.gameObject.SetActive(false);
        // Replaces whatever BossHealthBackground held with the HPSlider on BossHealthBar;
        // ShowBossHealthBar resets it.
        BossHealthBackground = BossHealthBar.GetComponent<HPSlider>();

        // Fully opaque black.
        OpEndFadeSprite.color = new Color32(0, 0, 0, 255);
        FadeTexture.cachedTransform.localScale = Vector3.one;

        UIGameObject.SetActive(false);
        GameOverWidget.alpha = 0.0f;

        TimeScale = 1.0f;

        // Portrait, cut-in and defeat sprites follow the game version. TriggerCardButton is only
        // changed in the non-Princess branch.
        if (GeneralDataManager.Instance.Version == GameVersion.Princess)
        {
            OverdriveCharacterCutIn.spriteName = "UI_potraitprincessspell";
            LeaderPortrait.spriteName = "UI_princessportrait";
            LeaderDefeatedSprite.spriteName = "GameOver_Princess";
        }
        else
        {
            OverdriveCharacterCutIn.spriteName = "UI_potraitlegatespell";
            LeaderPortrait.spriteName = "UI_legateportrait";
            LeaderDefeatedSprite.spriteName = "GameOver_Legate";
            TriggerCardButton.spriteName = "UI_triggercardRvita";
        }
        // The button hint background uses the keyboard texture or the Xbox texture; UIConsole is
        // not used here.
        if (LoadingManager.Instance.IsKeyboardControl)
        {
            BG.material.mainTexture = UIPCKeyboard;
        }
        else
        {
            BG.material.mainTexture = UIPCXbox;
        }
    }

    public void SetBattleUIVisibility(bool visible, bool instantly = false)
    {
        // Showing snaps each panel to its off-screen spot and then tweens it home over 0.75 s.
        // Input reading turns on at once, before the slide finishes.
        if (visible)
        {
            UIGameObject.SetActive(true);
            UpperUITransform.localPosition = new Vector3(0f, 500f, 0f);
            RightUITransform.localPosition = new Vector3(1420f, -42f, 0f);
            LowerUITransform.localPosition = new Vector3(0f, -250f, 0f);
            TroopButtonGrid.transform.localPosition = new Vector3(-1070f, 120f, 0f);
            UpperUITransform.DOLocalMoveY(0f, 0.75f).SetEase(Ease.OutCubic);
            RightUITransform.DOLocalMoveX(848f, 0.75f).SetEase(Ease.OutCubic);
            LowerUITransform.DOLocalMoveY(0f, 0.75f).SetEase(Ease.OutCubic);
            TroopButtonGrid.transform.DOLocalMoveX(-912f, 0.75f).SetEase(Ease.OutCubic);
            IsReadInput = true;
        }
        else
        {
            // Hiding first snaps each panel to its on-screen spot and then tweens it off-screen.
            // IsReadInput is left unchanged here.
            UpperUITransform.localPosition = new Vector3(0f, 0f, 0f);
            RightUITransform.localPosition = new Vector3(848f, -42f, 0f);
            LowerUITransform.localPosition = new Vector3(0f, 0f, 0f);
            TroopButtonGrid.transform.localPosition = new Vector3(-912f, 120f, 0f);
            var seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                UpperUITransform.DOLocalMoveY(500f, 0.75f).SetEase(Ease.InCubic);
                RightUITransform.DOLocalMoveX(1420f, 0.75f).SetEase(Ease.InCubic);
                LowerUITransform.DOLocalMoveY(-250f, 0.75f).SetEase(Ease.InCubic);
                TroopButtonGrid.transform.DOLocalMoveX(-1070f, 0.75f).SetEase(Ease.InCubic);
            });
            // With the default 1 s wait, the 0.75 s slide-out completes before UIGameObject is
            // deactivated. With instantly set, the deactivation comes right after the slide
            // starts, so the slide is not seen.
            seq.AppendInterval(instantly ? 0f : 1f);
            seq.AppendCallback(() =>
            {
                UIGameObject.SetActive(false);
            });
            seq.Play();
        }
    }

    public void UpdateUI()
    {
        //Disable all UI if player is within event dialogue
        if (StageManager.CurrentState == StageState.EventDialogue || StageManager.CurrentState == StageState.EnteringEvent)
        {
            if (m_totalHits == 1)
            {
                ResetChain();
            }
            if (SpellChargedVFX != null)
                SpellChargedVFX.gameObject.SetActive(false);

            return;
        }

        // Temp Code to avoid empty battle result
        if (Enemies.Count == 0)
        {
            if (SpellChargedVFX != null)
                SpellChargedVFX.gameObject.SetActive(false);

            return;
        }

        // The chain readout appears only once a second hit has landed.
        if (m_totalHits > 1)
        {
            SetChainLabelVisibility(true);
        }

        float deltaTime = Time.deltaTime * TimeScale;
        ChainTimer.Update(deltaTime);
        // Shows the fraction of the window left, e.g. 1.5 s remaining of a 3 s window gives 0.5.
        ChainTimeSlider.value = ChainTimer.TimeRemaining / CHAIN_TIME;

        // The slider is shown only while time remains and the chain has more than one hit; this
        // overrides what SetChainLabelVisibility set.
        if (ChainTimer.TimeRemaining != 0 && m_totalHits > 1)
        {
            ChainTimeSlider.gameObject.SetActive(true);
        }
        else
        {
            ChainTimeSlider.gameObject.SetActive(false);
        }


        // Turns each visible full-AP indicator by 1 degree per frame, clockwise on screen, so the
        // spin speed follows the frame rate.
        for (int i = 0; i < TroopAPFullIndicator.Length; i++)
        {
            if (TroopAPFullIndicator[i].gameObject.activeInHierarchy)
                TroopAPFullIndicator[i].transform.Rotate(new Vector3(0f, 0f, -1f));
        }

        //Enable Spell Indicator VFX if any bars are full
        MainGlow.cachedGameObject.SetActive(MainODBar.fillAmount == 1f && skill.IsUsable);
        UpGlow.cachedGameObject.SetActive(UpODBar.fillAmount == 1f && Lskill.IsUsable);
        DownGlow.cachedGameObject.SetActive(DownODBar.fillAmount == 1f && Rskill.IsUsable);
        SpellChargedVFX.gameObject.SetActive((MainGlow.cachedGameObject.activeInHierarchy || UpGlow.cachedGameObject.activeInHierarchy || DownGlow.cachedGameObject.activeInHierarchy) && !IsGameOver);

        // Pins the charged VFX to its parent's origin every frame.
        if (SpellChargedVFX.transform.localPosition != Vector3.zero)
        {
            SpellChargedVFX.transform.localPosition = Vector3.zero;
        }

        // Leaving the comeback state stops the heartbeat loop and fades BGM back to the player's
        // volume over 1 s, once allies are present again.
        if (ComebackState && Allies.Count > 0)
        {
            ComebackState = false;
            AudioController.Stop("heartbeat", 1f);
            AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume, 1f);
        }
    }

    /// <summary>
    /// Doubles the window from the default 3 s. The timer interval is updated too, and the slider
    /// in UpdateUI divides by the new CHAIN_TIME.
    /// </summary>
    public void UpgradeChainTime()
    {
        CHAIN_TIME = 6f;
        ChainTimer.TimeInterval = CHAIN_TIME;
    }

    /// <summary>
    /// Raises only the cap; the current ChainModifier is unchanged.
    /// </summary>
    public void UpgradeChainModifierLimit()
    {
        MAX_CHAIN_MODIFIER = 3.0f;
    }

    /// <summary>
    /// Sets the base gain that AddDamage adds to every gauge per hit.
    /// </summary>
    public void UpgradeSpellRechargeRate(int newValue)
    {
        OVERDRIVE_INCREMENT_HIT = newValue;
    }

    /// <summary>
    /// Fills all three gauges to their skill's Cost through the setters, so every bar reads 1.0.
    /// </summary>
    public void RefreshSpell()
    {
        MainODGauge = skill.Cost;
        UpODGauge = Lskill.Cost;
        DownODGauge = Rskill.Cost;
    }

    /// <summary>
    /// Raises the perfect-block window from 0.3 s to 0.5 s.
    /// </summary>
    public void UpgradePerfectBlock()
    {
        PERFECT_BLOCK_TIME = 0.5f;
    }

    public void AssignPrincessSkillName()
    {
        // Skill2Release maps to Lskill and the up gauge, and Skill3Release maps to Rskill and the
        // down gauge.
        skill = (SkillReleaseState)AllyLeader.States[StateTypes.Skill1Release];
        Rskill = (SkillReleaseState)AllyLeader.States[StateTypes.Skill3Release];
        Lskill = (SkillReleaseState)AllyLeader.States[StateTypes.Skill2Release];
    }

    public void ResetChain()
    {
        // Records a new best before the counters are zeroed; swapping the order would lose this
        // chain's figures.
        UpdateChainCounter();
        ChainModifier = 1;
        m_totalDamage = 0;
        m_totalHits = 0;

        // The fade-out starts only when the readout is fully visible. It is started by name so
        // AddDamage can stop it by the same name.
        if (TotalDamageValue.alpha == 1)
            StartCoroutine("ChainCountdown");

        ResetAutoSkillUI(true);
    }

    public void UpdateChainCounter()
    {
        // Keeps the largest chain seen, e.g. a 12-hit chain over a previous best of 8 stores 12.
        // Damage is tracked the same way and on its own, so the two bests may come from different
        // chains.
        if (m_totalHits > MaxChainCounter)
            MaxChainCounter = m_totalHits;

        if (m_totalDamage > MaxDamageCounter)
            MaxDamageCounter = m_totalDamage;
    }

    IEnumerator ChainCountdown()
    {
        // Shows the finished chain in the end colour for one second and then hides it.
        // WaitForSeconds follows Unity's Time.timeScale, not BattleManager.TimeScale.
        TotalDamageValue.color = COMBO_END_COLOR;
        TotalHitsValue.color = COMBO_END_COLOR;
        yield return new WaitForSeconds(1.0f);

        TotalDamageValue.alpha = 0f;
        TotalHitsValue.alpha = 0f;
        ChainLabel.alpha = 0f;
        BG.gameObject.SetActive(false);
    }

    public void AddDamage(int value)
    {
        // ChainTimer.Start is called on every hit, before the counters change.
        ChainTimer.Start();
        m_totalDamage += value;
        m_totalHits++;

        // Exact equality means each chain milestone unlocks only on the hit that reaches that
        // count. The damage achievement checks the single hit's value, not the chain total.
        if (m_totalHits == 100)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[(int)SteamAchievements.Achievement.PullOff100Chain]);
        }
        else if (m_totalHits == 50)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[(int)SteamAchievements.Achievement.PullOff50Chain]);
        }

        if (value > 9000)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[(int)SteamAchievements.Achievement.DealOver9000DamageWithAnAttack]);
        }

        TotalDamageValue.text = m_totalDamage.ToString();
        TotalHitsValue.text = m_totalHits.ToString();
        // Shows the modifier with two decimals, e.g. 1.5 becomes "1.50 ".
        ChainLabel.text = string.Format("{0:N2} ", ChainModifier);

        // A hit landing during the one-second red fade cancels the pending hide.
        StopCoroutine("ChainCountdown");

        // From the second hit on, the labels return to the combo colours and pop from 1.5x scale
        // (the slash icon from 2x) back to 1x over 0.25 s.
        if (m_totalHits > 1)
        {
            SetChainLabelVisibility(true);
            TotalDamageValue.color = COMBO_DAMAGE_COLOR;
            TotalHitsValue.color = COMBO_HIT_COLOR;

            TotalDamageValue.cachedTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
            TotalHitsValue.cachedTransform.localScale = new Vector3(1.5f, 1.5f, 1f);
            SlashIcon.cachedTransform.localScale = new Vector3(2f, 2f, 1f);
            TotalDamageValue.cachedTransform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.OutBack);
            TotalHitsValue.cachedTransform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.OutBack);
            SlashIcon.cachedTransform.DOScale(new Vector3(1f, 1f, 1f), 0.25f).SetEase(Ease.OutBack);
        }

        if (!MagicJammer)
        {
            // The gain is capped at 1.5x the base, e.g. a base of 5 with a motion modifier of 2
            // gives min(7.5, 10) = 7.5. With a single troop actor that becomes 11.25, and
            // CeilToInt adds 12 to each gauge before the setters clamp it.
            float spellGaugeIncrement = Mathf.Min(OVERDRIVE_INCREMENT_HIT * 1.5f, OVERDRIVE_INCREMENT_HIT * LastAttackerMotionModifier);

            var troopActors = AllyLeader.GetActors(true);
            if (troopActors.Count == 1)
            {
                spellGaugeIncrement *= 1.5f;
                Debug.Log("Only one exemplar, increase mana recovery to" + spellGaugeIncrement);
            }

            MainODGauge += Mathf.CeilToInt(spellGaugeIncrement);
            UpODGauge += Mathf.CeilToInt(spellGaugeIncrement);
            DownODGauge += Mathf.CeilToInt(spellGaugeIncrement);
        }
    }

    public void SetChainLabelVisibility(bool visible)
    {
        // Also toggles the chain slider; UpdateUI re-evaluates the slider on the next frame
        // anyway.
        float newAlpha = visible ? 1f : 0f;
        TotalDamageValue.alpha = newAlpha;
        TotalHitsValue.alpha = newAlpha;
        ChainLabel.alpha = newAlpha;
        BG.gameObject.SetActive(visible);
        ChainTimeSlider.gameObject.SetActive(visible);
    }

    public void SetTroopButtonVisibility(bool visible, int index, bool isCasting)
    {
        // Outside casting, this toggles the button and tints its usable-AP indicator blue in break
        // mode or white otherwise. While casting, only the cast bar is toggled. Either way the
        // grid repositions.
        if (!isCasting)
        {
            TroopButton[index].SetActive(visible);
            TroopAPUsableIndicator[index].color = BreakMode ? new Color32(125, 170, 255, 255) : new Color32(255, 255, 255, 255);
        }
        else TroopCastBar[index].cachedGameObject.SetActive(visible);
        TroopButtonGrid.repositionNow = true;
    }

    public void UpdateTroopButtonState(int index, float atb, Actor actor)
    {
        // The AP indicator shows action points in thirds, e.g. 2 points fill it to about 0.67.
        TroopAPForeground[index].fillAmount = atb;
        TroopAPUsableIndicator[index].fillAmount = actor.ActionPoint / 3f;
    }

    public void UseOverdrive(OverdriveAlligntment type)
    {
        // Zeroes the gauge that matches the alignment through its setter, so the bar empties. Any
        // other alignment changes nothing.
        if (type == OverdriveAlligntment.Up)
            UpODGauge = 0;
        else if (type == OverdriveAlligntment.Center)
            MainODGauge = 0;
        else if (type == OverdriveAlligntment.Down)
            DownODGauge = 0;
    }

    public void ShowBossHealthBar()
    {
        // Matches the bar to the frame's width and resets the HPSlider to that width, then raises
        // the bar from y -750 to -508 over 1 s.
        BossHealthBar.width = BossHealthBarFrameBG.width;
        BossHealthBackground.Reset(BossHealthBar.width);

        BossHealthBar.gameObject.SetActive(true);
        BossHealthBar.cachedTransform.localPosition = new Vector3(-343f, -750f, 0f);
        BossHealthBar.cachedTransform.DOLocalMoveY(-508f, 1f).SetEase(Ease.OutQuad);
    }

    public void ShowSkillName(string name, bool isEnemy)
    {
        // An empty name leaves the banner as it is. Enemy skills get a red-orange label and ally
        // skills a cyan one.
        if (name != string.Empty)
        {
            if (isEnemy)
            {
                SkillNameLabel.color = new Color32(255, 120, 96, 255);
            }
            else
            {
                SkillNameLabel.color = new Color32(124, 240, 255, 255);
            }

            SkillNameLabel.gameObject.SetActive(true);
            SkillNameBG.gameObject.SetActive(true);
            SkillNameLabel.alpha = 0f;
            SkillNameBG.alpha = 0f;
            // Label and background start 300 units apart on either side and slide together to x =
            // 0.
            SkillNameLabel.cachedTransform.localPosition = new Vector3(300f, -7f, 0f);
            SkillNameBG.cachedTransform.localPosition = new Vector3(-300f, 0f, 0f);

            I2.Loc.LocalizedString loc = (I2.Loc.LocalizedString)name;
            Debug.Log("loc = " + (string)loc);
            // If the localisation lookup yields an empty string, the raw name is shown with a
            // "<m>" prefix instead.
            if ((string)loc == string.Empty)
            {
                SkillNameLabel.text = "<m>" + name;
            }
            else
            {
                SkillNameLabel.text = (string)loc;
            }
            // Killing the old sequence cancels its pending callbacks. Tweens that an earlier
            // callback has already launched run as separate tweens.
            skillNameSeq.Kill();
            skillNameSeq = DOTween.Sequence();
            skillNameSeq.AppendCallback(() =>
            {
                SkillNameLabel.cachedTransform.DOLocalMoveX(0f, 0.25f).SetEase(Ease.OutQuad);
                SkillNameBG.cachedTransform.DOLocalMoveX(0f, 0.25f).SetEase(Ease.OutQuad);
                DOTween.To(() => SkillNameLabel.alpha, (x) => SkillNameLabel.alpha = x, 1f, 0.5f).SetEase(Ease.OutQuad);
                DOTween.To(() => SkillNameBG.alpha, (x) => SkillNameBG.alpha = x, 1f, 0.5f).SetEase(Ease.OutQuad);
            });
            // The 3 s hold starts when the entrance callback fires, so the fade-out begins 3 s
            // after the slide-in starts.
            skillNameSeq.AppendInterval(3f);
            skillNameSeq.AppendCallback(() =>
            {
                DOTween.To(() => SkillNameLabel.alpha, (x) => SkillNameLabel.alpha = x, 0f, 0.5f).SetEase(Ease.OutQuad);
                DOTween.To(() => SkillNameBG.alpha, (x) => SkillNameBG.alpha = x, 0f, 0.5f).SetEase(Ease.OutQuad);
            });
            skillNameSeq.Play();
        }
    }
}
