/*
 * Runs a scripted dialogue scene as a chain of SceneAction entries, loaded by scene ID, on a
 * single popup. Initiate resets the popup, loads the scene, fades the background in and starts the
 * confirm-icon bob; the caller then calls Play. Play dispatches the action at m_actionIdx, and
 * most handlers apply their effect and call NextAction, which increments the index and calls Play
 * again, so immediate actions run back to back within one call. The chain pauses at Say until the
 * writer reports the line finished, and at Delay or ChangeBG until a DOTween sequence fires.
 * Running past the last action, or reaching End, calls Hide, which tears the popup down. Skipping
 * sets isFastForward, which zeroes waits and fades so the rest of the scene runs through at once.
 */
#pragma warning disable

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Globalization;

public class DialoguePopup : MonoBehaviour {
    /// <summary>
    /// Invoked by Hide with the End action's first and second parameters as command and value.
    /// </summary>
    public delegate void endCallback(string command, string value);

    // Singleton
    private static DialoguePopup m_instance = null;
    /// <summary>
    /// Lazily resolves the popup: an existing instance in the scene is used first, and the
    /// Resources prefab is instantiated only when none exists. Either way the object is deactivated
    /// before caching, so it stays hidden until Initiate activates it.
    /// </summary>
    public static DialoguePopup Instance {
        get {            
            if (m_instance == null)
            {
                DialoguePopup instance = FindObjectOfType<DialoguePopup>();
                if (instance == null)
                {
                    instance = Instantiate(Resources.Load<DialoguePopup>("Prefabs/DialoguePopup"));
                }
                instance.gameObject.SetActive(false);
                m_instance = instance;
            }

            return m_instance;
        }
    }
    // ---

    // UI Elements 
    public UISprite BGSprite;
    public UILabel SpeakerNameLabel;
    /// <summary>
    /// Types out each Say line; its onFinished list is rebuilt in Initiate to hold only
    /// OnDialogueFinished, which drives advancement after a line.
    /// </summary>
    public DialogueWriter DialogueLabelWriter;
    /// <summary>
    /// Shown by Update only while isWaitingForPlayerInput is true, and bobbed vertically by
    /// TweenConfirmIcon.
    /// </summary>
    public Transform ConfirmIcon;
    /// <summary>
    /// Visible only when the current stage has been cleared before, matching m_isSkippable.
    /// </summary>
    public GameObject SkipIcon;
    public UILabel SkipLabel;
    /// <summary>
    /// Holds the one-second delayed voice sequence created by ExecutePlayVoice; NextAction passes
    /// it to DOTween.Kill with complete set before advancing.
    /// </summary>
    public static Sequence VoiceSeq;

    /// <summary>
    /// Set by OnDialogueFinished when a line needs the player to press CONFIRM; ReadInput clears it
    /// before advancing, so one press advances once.
    /// </summary>
    private bool isWaitingForPlayerInput = false;
    // ---

    // Internal variables
    private int m_actionIdx = 0;
    private SceneData m_loadedScene = null;
    /// <summary>
    /// True only when the current stage ID is in the cleared list; ReadInput allows fast forward
    /// only when this is set.
    /// </summary>
    private bool m_isSkippable = false;
    /// <summary>
    /// The Delay or ChangeBG wait sequence; a skip kills it so its NextAction callback does not
    /// fire on top of the skip's own NextAction.
    /// </summary>
    private static Sequence m_pendingSeq = null;
    // --

    // MISC
    public endCallback EndCallback;
    /// <summary>
    /// Set per Say action from its fourth parameter; when true, OnDialogueFinished advances without
    /// waiting for CONFIRM.
    /// </summary>
    bool isAutoAdvance = false;
    /// <summary>
    /// Once set, every wait in this file becomes zero or is skipped, sounds and voices are not
    /// started, input is no longer read, and Hide tears down immediately. Only Initiate clears it.
    /// </summary>
    public bool isFastForward;
    // ---

    // Main Methods

    /// <summary>
    /// Set the callback to return after
    /// when dialogue pops up or not
    /// </summary>
    /// <param name="listener"></param>
    public static void SetEndCallback(endCallback listener)
    {        
        // Stays in place across scenes until replaced, since Initiate does not clear it.
        Instance.EndCallback = listener;
    }

    /// <summary>
    /// Prepares the popup for sceneID but does not run any action; Play must be called afterwards
    /// to start the chain.
    /// </summary>
    public static void Initiate(string sceneID)
    {
        BattleManager.Instance.CameraMovementEnabled = false;
        Instance.DialogueLabelWriter.Initialize("CONFIRM", "ACTION_1");
        // Clearing before adding keeps exactly one OnDialogueFinished handler, so repeated
        // Initiate calls cannot make a finished line advance more than once.
        Instance.DialogueLabelWriter.onFinished.Clear();
        // NGUI's EventDelegate resolves the method by its name string, so renaming
        // OnDialogueFinished breaks this hookup without a compile error.
        Instance.DialogueLabelWriter.onFinished.Add(new EventDelegate(Instance, "OnDialogueFinished"));

        Reset();
        Instance.gameObject.SetActive(true);
        // These resets must come before Play, because a scene started with leftover fast-forward
        // or auto-advance state would skip its waits.
        Instance.m_actionIdx = 0;
        Instance.isFastForward = false;
        Instance.isWaitingForPlayerInput = false;
        Instance.isAutoAdvance = false;
        Instance.m_loadedScene = SceneDataManager.LoadData(sceneID);
        // Alpha 0 makes the background start invisible; the tween on the next line raises it to
        // opaque white over one second, linearly.
        Instance.BGSprite.color = new Color(255, 255, 255, 0);
        DOTween.To(() => Instance.BGSprite.color, x => Instance.BGSprite.color = x, (Color32)Color.white, 1f).SetEase(Ease.Linear);
        // Started by name so that Hide can stop it with StopCoroutine using the same string, which
        // Unity requires for string-started coroutines.
        Instance.StartCoroutine("TweenConfirmIcon");

        // Skipping is offered only on replays: a first run of a stage cannot be fast forwarded.
        Instance.m_isSkippable = GeneralDataManager.Instance.ClearedStageID.Contains(GeneralDataManager.Instance.CurrentStageID);
        Instance.SkipIcon.SetActive(Instance.m_isSkippable);
        
        I2.Loc.LocalizedString skipAlternative = "m_DialogueSkip";

        // Falls back to the literal "Skip" when the localized term yields an empty translation.
        if ((string) skipAlternative != string.Empty)
        {
            Instance.SkipLabel.text = skipAlternative;
        } else {
            Instance.SkipLabel.text = "Skip";
        }
    }

    /// <summary>
    /// Clears the portraits, the speaker name and the dialogue text; called on Initiate and again
    /// when the popup hides.
    /// </summary>
    public static void Reset()
    {
        DialoguePortraitManager.Reset();
        Instance.SpeakerNameLabel.text = string.Empty;
        Instance.DialogueLabelWriter.SetupMessage(string.Empty);
    }

    /// <summary>
    /// Executes the action at m_actionIdx. Immediate handlers call NextAction, which re-enters
    /// Play, so the call stack deepens with each consecutive immediate action until one waits on
    /// input or a tween.
    /// </summary>
    public static void Play()
    {
        // When the index has passed the last action the scene hides with no End action, so
        // EndCallback is not invoked on that path.
        if (Instance.m_actionIdx < Instance.m_loadedScene.Actions.Count)
        {
            SceneAction sceneAction = Instance.m_loadedScene.Actions[Instance.m_actionIdx];
            switch (sceneAction.ActionType)
            {
                case SceneActionType.AddActor:
                    ExecuteAdd(sceneAction);
                    break;
                case SceneActionType.RemoveActor:
                    ExecuteRemove(sceneAction);
                    break;
                case SceneActionType.FocusActor:
                    ExecuteFocus(sceneAction);
                    break;
                case SceneActionType.MoveActor:
                    break;
                case SceneActionType.FlipActor:
                    break;
                case SceneActionType.SetPose:
                    break;
                case SceneActionType.Say:
                    ExecuteSay(sceneAction);
                    break;
                case SceneActionType.HideBox:
                    break;
                case SceneActionType.ChangeBGM:
                    ExecuteChangeBGM(sceneAction);
                    break;
                case SceneActionType.BGMFadeOut:
                    ExecuteBGMFadeOut(sceneAction);
                    break;
                case SceneActionType.BGMFadeIn:
                    ExecuteBGMFadeIn(sceneAction);
                    break;
                case SceneActionType.Fork:
                    // Fork advances to the next action with no branching here.
                    NextAction();
                    break;
                case SceneActionType.End:
                    ExecuteEnd(sceneAction);
                    break;
                case SceneActionType.Delay:
                    ExecuteDelay(sceneAction);
                    break;
                case SceneActionType.ChangeBG:
                    ExecuteChangeBG(sceneAction);
                    break;
                case SceneActionType.Buff:
                    ExecuteBuff(sceneAction);
                    break;
                case SceneActionType.PlaySFX:
                    ExecutePlaySFX(sceneAction);
                    break;
                case SceneActionType.PlayVoice:
                    ExecutePlayVoice(sceneAction);
                    break;
                case SceneActionType.UnlockDecree:
                    ExecuteUnlockDecree(sceneAction);
                    break;
                case SceneActionType.SetAnimation:
                    ExecuteSetAnimation(sceneAction);
                    break;
                case SceneActionType.UpdateMorale:
                    ExecuteChangeMorale(sceneAction);
                    break;
                case SceneActionType.Emote:
                    ExecuteEmote(sceneAction);
                    break;
                case SceneActionType.SetItem:
                    ExecuteSetItem(sceneAction);
                    break;
                case SceneActionType.EnableActor:
                    ExecuteEnableActor(sceneAction);
                    break;
                case SceneActionType.DisableActor:
                    ExecuteDisableActor(sceneAction);
                    break;
                case SceneActionType.CinematicKill:
                    ExecuteCinematicKill(sceneAction);
                    break;
                case SceneActionType.PlayStageBGM:
                    ExecutePlayStageBGM(sceneAction);
                    break;
                case SceneActionType.PlayVFX:
                    ExecutePlayVFX(sceneAction);
                    break;
                case SceneActionType.Revive:
                    ExecuteRevive(sceneAction);
                    break;
                case SceneActionType.ExemplarKill:
                    ExecuteExemplarKill(sceneAction);
                    break;
                case SceneActionType.CharacterUnlock:
                    ExecuteCharacterUnlock(sceneAction);
                    break;
            }
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Parameters: 0 speaker name, 1 text, 2 typing speed, 3 auto-advance flag, 4 actor to focus, 5
    /// sound to play. It does not call NextAction; advancement comes later through
    /// OnDialogueFinished.
    /// </summary>
    private static void ExecuteSay(SceneAction sayAction)
    {
        BattleManager.Instance.SetCurtain(false);
        int speed = 20;
        // The initial 20 is always replaced: a given speed such as "45" parses to 45, and a
        // missing one gives 30. A non-numeric string makes int.Parse throw.
        if (sayAction.Parameters[2] != null)
        {
            speed = int.Parse((string)sayAction.Parameters[2]);
        } else
        {
            speed = 30;
        }

        Instance.isAutoAdvance = false;
        if (sayAction.Parameters[3] != null)
        {
            // Only the exact string "1" turns auto-advance on; any other value, or none, leaves it
            // off.
            if ((string)sayAction.Parameters[3] == "1") Instance.isAutoAdvance = true;
            else Instance.isAutoAdvance = false;
        }

        if (sayAction.Parameters[4] != null)
        {
            // Focus an actor            
            DialoguePortraitManager.FocusActor((string) sayAction.Parameters[4]);
        }

        // Delay before the line appears: 0 when fast forwarding, 0.5 seconds when the action has
        // both text and a focused actor, otherwise 0.25 seconds.
        float interval = 0.25f;
        if (Instance.isFastForward) interval = 0f;
        else if (sayAction.Parameters[1] != null && sayAction.Parameters[4] != null) interval = 0.5f;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(interval);
        seq.AppendCallback(() =>
        {
            // Sound is skipped in fast forward so that a skip does not fire a burst of sounds.
            if (!string.IsNullOrEmpty((string)sayAction.Parameters[5]) && !Instance.isFastForward)
            {
                AudioController.Play((string)sayAction.Parameters[5]);
            }

            if (sayAction.Parameters[0] != null)
            {
                Instance.SpeakerNameLabel.text = (string)sayAction.Parameters[0];
            } else
            {
                // A missing speaker name shows "???" rather than leaving the previous speaker's
                // name.
                Instance.SpeakerNameLabel.text = "???";
            }            

            if (sayAction.Parameters[1] != null)
            {
                if (sayAction.Parameters[4] != null)
                {
                    Instance.SpeakerNameLabel.cachedGameObject.SetActive(false);
                    Instance.DialogueLabelWriter.SetupMessage(string.Format("{0}", (string)sayAction.Parameters[1]), speed);
                } else
                {
                    Instance.DialogueLabelWriter.SetupMessage(string.Format("{0}", (string)sayAction.Parameters[1]), speed);
                }
            }
            else
            {
                // A missing text shows an ellipsis and uses the writer's default speed, not the
                // speed computed above.
                Instance.DialogueLabelWriter.SetupMessage(".....");
            }
            Instance.SpeakerNameLabel.cachedGameObject.SetActive(true);

            // The writer is told whether to fast forward; when it reports the line finished,
            // OnDialogueFinished decides whether to wait or advance.
            Instance.DialogueLabelWriter.PlayMessage(Instance.isFastForward);
        });
        seq.Play();
    }

    /// <summary>
    /// Parameter 0 selects the buff kind and the other parameters depend on it. An unrecognised
    /// kind changes nothing, and the chain advances in every case.
    /// </summary>
    private static void ExecuteBuff(SceneAction buffAction)
    {
        if ((string)buffAction.Parameters[0] == "heal")
        {
            for (int i = 0; i < BattleManager.Instance.Allies.Count; i++)
            {
                BattleManager.Instance.Allies[i].RestoreHP();
                BattleManager.Instance.HealEffect(BattleManager.Instance.Allies[i]);
                // Runs once per ally, so the heal sound is played as many times as there are
                // allies.
                AudioController.Play("heal01");
            }
        }
        else if ((string)buffAction.Parameters[0] == "item")
        {
            int dropRateModifier;
            // A missing modifier defaults to 10; a given one such as "25" sets the bonus to 25,
            // replacing any earlier value rather than adding to it.
            if (buffAction.Parameters[2] != null)
            {
                dropRateModifier = int.Parse((string)buffAction.Parameters[2]);
            }
            else
            {
                dropRateModifier = 10;
            }

            BattleManager.Instance.ItemDropQualityBonus = dropRateModifier;
        }
        else if ((string)buffAction.Parameters[0] == "magic")
        {
            BattleManager.Instance.FullMagicRestore();            
        }
        else if ((string)buffAction.Parameters[0] == "spellgemstone")
        {
            BattleManager.Instance.getSpellGemstone = true;
        }
				else if ((string)buffAction.Parameters[0] == "magicdrain")
        {
            // Empties all three gauges: main, up and down.
            BattleManager.Instance.MainODGauge = 0;
						BattleManager.Instance.UpODGauge = 0;
						BattleManager.Instance.DownODGauge = 0;
        }
        else if ((string)buffAction.Parameters[0] == "card")
        {
            // The card name in parameter 3 selects one trigger skill; a name not listed below
            // leaves the current skill unchanged.
            string cardUnlocked = (string)buffAction.Parameters[3];
            if (cardUnlocked == "IronWall")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.SteadfastAllies);
            }
            else if (cardUnlocked == "Regrowth")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.RegenAllies);
            }
            else if (cardUnlocked == "Bloodlust")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.CriticalVenomAllies);
            }
            else if (cardUnlocked == "Warcry")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.FreeAttackAllies);
            }
            else if (cardUnlocked == "RiskyVanguard")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.AllyRiskyCritical);
            }
            else if (cardUnlocked == "Panacea")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.FullyHealAllies);
            }
            else if (cardUnlocked == "Specter")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.AegisAllies);
            }
            else if (cardUnlocked == "Timestream")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.Timestream);
            }
            else if (cardUnlocked == "Frenzy")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.AllDeathblows);
            }
            else if (cardUnlocked == "Soma")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.FullMagicRestore);
            }
            else if (cardUnlocked == "Vaccine")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.StatusImmunity);
            }
            else if (cardUnlocked == "LastStand")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.LastStand);
            }
            else if (cardUnlocked == "Indrayani")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.Thunderbolt);
            }
            else if (cardUnlocked == "Brotherhood")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.PowerupMales);
            }
            else if (cardUnlocked == "YangHeart")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.PowerupFemales);
            }
            else if (cardUnlocked == "Gan")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.AllScholar);
            }
            else if (cardUnlocked == "Haryanto")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.ReverseDebuff);
            }
            else if (cardUnlocked == "Raplakan")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.RaplakanTrap);
            }
            else if (cardUnlocked == "Retribution")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.Retribution);
            }
            else if (cardUnlocked == "AllSecretShot")
            {
                BattleManager.Instance.ActionTrigger.SetSkill(TriggerSkillID.AllSecretShot);
            }
        }

        NextAction();
    }

    /// <summary>
    /// Parameters: 0 and 1 are passed to AddActors in swapped order, 2 is the facing, and 4 is a
    /// float parsed with the en-US culture, so "1.5" reads as one and a half regardless of the
    /// device locale.
    /// </summary>
    private static void ExecuteAdd(SceneAction addAction)
    {
        bool look_at_right = true;
        // Only "r" makes the actor face left; any other value, including null, faces right.
        if ((string) addAction.Parameters[2] == "r")
        {
            look_at_right = false;
        }
        DialoguePortraitManager.AddActors((string)addAction.Parameters[1], (string)addAction.Parameters[0], float.Parse((string)addAction.Parameters[4], NumberStyles.Any, new CultureInfo("en-US")), look_at_right);
        NextAction();
    }

    private static void ExecuteRemove(SceneAction removeAction)
    {
        DialoguePortraitManager.RemoveActor((string)removeAction.Parameters[0]);
        NextAction();
    }

    private static void ExecuteFocus(SceneAction focusAction)
    {
        DialoguePortraitManager.FocusActor((string)focusAction.Parameters[0]);
        NextAction();
    }

    private static void ExecuteEnd(SceneAction endAction)
    {
        Hide(endAction);
    }

    /// <summary>
    /// Waits the number of seconds in parameter 0 before advancing, for example "2.5" waits two and
    /// a half seconds; in fast forward it advances at once.
    /// </summary>
    private static void ExecuteDelay(SceneAction delayAction)
    {
        if (!Instance.isFastForward)
        {
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(float.Parse((string)delayAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
            // Stored before playing so a skip during the wait can kill it instead of letting it
            // advance a second time.
            m_pendingSeq = seq;
            seq.AppendCallback(NextAction);
            seq.Play();
        } else
        {
            NextAction();
        }
    }

    /// <summary>
    /// Changes the background and then waits a fixed half second before advancing; there is no
    /// fast-forward check here, so this wait happens even during a skip.
    /// </summary>
    private static void ExecuteChangeBG(SceneAction BGAction)
    {
        DialoguePortraitManager.ChangeBG((string)BGAction.Parameters[0], (string)BGAction.Parameters[1]);
        Sequence seq = DOTween.Sequence();
        m_pendingSeq = seq;
        seq.AppendInterval(.5f);
        seq.AppendCallback(NextAction);
        seq.Play();
    }

    /// <summary>
    /// Parameter 0 is the fade duration in seconds and parameter 1 a divisor of the player's BGM
    /// volume. With a volume of 0.8 and "2", BGM fades to 0.4; "0" fades it to silence instead of
    /// dividing by zero.
    /// </summary>
    private static void ExecuteBGMFadeOut(SceneAction BGMFadeOutAction)
    {
        float value = float.Parse((string)BGMFadeOutAction.Parameters[1], NumberStyles.Any, new CultureInfo("en-US"));
        if (value == 0) {
            // In fast forward the fade duration is 0, so the volume changes instantly.
            AudioController.SetCategoryVolume("BGM", 0f, Instance.isFastForward ? 0f : float.Parse((string)BGMFadeOutAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
        }
        else {
            AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume/ float.Parse((string)BGMFadeOutAction.Parameters[1], NumberStyles.Any, new CultureInfo("en-US")), Instance.isFastForward ? 0f : float.Parse((string)BGMFadeOutAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
        }
        NextAction();
    }

    /// <summary>
    /// Restores BGM to the player's volume over parameter 0 seconds, or instantly in fast forward.
    /// </summary>
    private static void ExecuteBGMFadeIn(SceneAction BGMFadeInAction)
    {
        AudioController.SetCategoryVolume("BGM",GeneralDataManager.Instance.BGMVolume, Instance.isFastForward ? 0f : float.Parse((string)BGMFadeInAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
        NextAction();
    }

    /// <summary>
    /// Starts the track in parameter 0 only if it differs from the track playing, so asking for the
    /// current track leaves it playing uninterrupted.
    /// </summary>
    private static void ExecuteChangeBGM(SceneAction BGMAction)
    {
        if (AudioController.GetCurrentMusic() != null)
        {
            if (AudioController.GetCurrentMusic().audioID != (string)BGMAction.Parameters[0])
            {
                AudioController.PlayMusic((string)BGMAction.Parameters[0], GeneralDataManager.Instance.BGMVolume, 0f, 0f);
            }
        }
        else
        {
            AudioController.PlayMusic((string)BGMAction.Parameters[0], GeneralDataManager.Instance.BGMVolume, 0f, 0f);
        }
        NextAction();
    }

    /// <summary>
    /// The sound is skipped in fast forward, but the chain advances either way.
    /// </summary>
    private static void ExecutePlaySFX(SceneAction SFXAction)
    {
        if (!Instance.isFastForward)
        {
            AudioController.Play((string)SFXAction.Parameters[0]);
        } 

        NextAction();
    }

    /// <summary>
    /// Schedules the voice clip one second later and advances immediately without waiting for it;
    /// in fast forward no voice is scheduled.
    /// </summary>
    private static void ExecutePlayVoice(SceneAction VoiceAction)
    {
        if (!Instance.isFastForward)
        {
            VoiceSeq = DOTween.Sequence();
            VoiceSeq.AppendInterval(1f);
            VoiceSeq.AppendCallback(() => {
							// When Japanese voices are selected, "_JP" is appended to the clip ID,
							// so "line01" plays "line01_JP".
							if (GeneralDataManager.IsJapaneseVoice) {
								AudioController.PlayVoice("VOICE", (string)VoiceAction.Parameters[0]+"_JP");
								Debug.Log("Playing: "+ (string)VoiceAction.Parameters[0] +"_JP");
							} else {
								AudioController.PlayVoice("VOICE", (string)VoiceAction.Parameters[0]);
							}
						} );
            VoiceSeq.Play();
        }

        NextAction();
    }

    /// <summary>
    /// Parameter 0 must name a CharacterTypes value, or Enum.Parse throws; parameter 1 selects the
    /// effect. A missing actor or an unknown effect name plays nothing, and the chain advances
    /// either way.
    /// </summary>
    private static void ExecutePlayVFX(SceneAction setVFXAction)
    {
        Actor actor = BattleManager.Instance.FindActor((CharacterTypes)System.Enum.Parse(typeof(CharacterTypes), (string)setVFXAction.Parameters[0]));

        if (actor != null)
        {
            if ((string)setVFXAction.Parameters[1] == "hit")
            {
                BattleManager.Instance.DamageEffect(actor, AttackType.Sword);
            }
            else if ((string)setVFXAction.Parameters[1] == "miasma")
            {
                BattleManager.Instance.MiasmaEffect(actor, false);
            }
            else if ((string)setVFXAction.Parameters[1] == "spectralgash")
            {
                BattleManager.Instance.SpectralGashEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "obsidianveil")
            {
                BattleManager.Instance.ObsidianVeilEffect(actor, true);
            }
            else if ((string)setVFXAction.Parameters[1] == "magma")
            {
                BattleManager.Instance.MagmaCinematicEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "nebula")
            {
                BattleManager.Instance.NebulaEffect(actor, true);
            }
            else if ((string)setVFXAction.Parameters[1] == "perfectblock")
            {
                BattleManager.Instance.PerfectBlockEffect(actor, Vector3.zero);
            }
            else if ((string)setVFXAction.Parameters[1] == "swiftaccelerando")
            {
                BattleManager.Instance.AccelaEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "burn")
            {
                BattleManager.Instance.FireBurnCinematicEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "heal")
            {
                BattleManager.Instance.HealEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "vanish")
            {
                BattleManager.Instance.VanishEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "wildfire")
            {
                BattleManager.Instance.WildFireEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "phantasmpierce")
            {
                BattleManager.Instance.StrikefallEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "gigavolt")
            {
                BattleManager.Instance.GigavoltEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "icecrystal")
            {
                BattleManager.Instance.CrystalEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "whitestaccato")
            {
                BattleManager.Instance.WhiteStacattoCinematicEffect(actor, false);
            }
            else if ((string)setVFXAction.Parameters[1] == "shield")
            {
                BattleManager.Instance.TarquiniusCourageEffect(actor, true);
            }
            else if ((string)setVFXAction.Parameters[1] == "aegis")
            {
                BattleManager.Instance.AegisCinematicEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "souleat")
            {
                BattleManager.Instance.SoulEatingCinematicEffect(actor);
            }
            else if ((string)setVFXAction.Parameters[1] == "protect")
            {
                BattleManager.Instance.ProtectMagicEffect(actor);
            }
        }
        NextAction();
    }

    private static void ExecuteCharacterUnlock(SceneAction characterUnlockAction)
    {
        string characterID = (string)characterUnlockAction.Parameters[0];
        NextAction();
    }

    /// <summary>
    /// A null or empty decree is ignored; anything else is added to the stage's unlocked decree
    /// list.
    /// </summary>
    private static void ExecuteUnlockDecree(SceneAction unlockDecreeAction)
    {
        string decree = (string) unlockDecreeAction.Parameters[0];

        if (!System.String.IsNullOrEmpty(decree))
        {
            StageManager.Instance.UnlockedDecrees.Add(decree);
        }

        NextAction();
    }

    /// <summary>
    /// Adds to MoraleBoost rather than replacing it: two actions with "3" raise it by 6, and an
    /// action with no value adds the default 2.
    /// </summary>
    private static void ExecuteChangeMorale(SceneAction changeMoraleAction)
    {
        int moraleValue = 2;
    
        if (changeMoraleAction.Parameters[0] != null)
        {            
            moraleValue = int.Parse((string)changeMoraleAction.Parameters[0]);
        }
        BattleManager.Instance.MoraleBoost += moraleValue;
        NextAction();
    }

    /// <summary>
    /// Parameter 0 names the actor, 1 the animation, and 2 the mode. "true" loops the animation,
    /// "stop" plays it once, and any other value plays it once then returns to a looping idle.
    /// </summary>
    private static void ExecuteSetAnimation(SceneAction setAnimationAction)
    {
        Actor selectedActor = BattleManager.Instance.FindActor((CharacterTypes)System.Enum.Parse(typeof(CharacterTypes), (string)setAnimationAction.Parameters[0]));

        if (selectedActor != null)
        {
            if ((string)setAnimationAction.Parameters[2] == "true")
            {                
                // The Actor component is disabled while the scripted animation runs; after "true"
                // or "stop" it stays disabled, and only the one-shot branch turns it back on, once
                // the clip has ended.
                selectedActor.enabled = false;
                selectedActor.SetAnimation((string)setAnimationAction.Parameters[1], true);
            } else if ((string)setAnimationAction.Parameters[2] == "stop")
            {
                selectedActor.enabled = false;
                selectedActor.SetAnimation((string)setAnimationAction.Parameters[1], false);
            } else
            {
                selectedActor.enabled = false;
                selectedActor.SetUnloopedAnimation((string)setAnimationAction.Parameters[1], delegate {
                    selectedActor.SetAnimation("idle", true);
                    selectedActor.enabled = true;
                });
            }
        }
        NextAction();
    }

    private static void ExecuteEmote(SceneAction setEmoteAction)
    {
        DialoguePortraitManager.Emote((string)setEmoteAction.Parameters[0], (string)setEmoteAction.Parameters[1]);
        NextAction();
    }

    private static void ExecuteSetItem(SceneAction setItemAction)
    {
        DialoguePortraitManager.SetItem((string)setItemAction.Parameters[0]);
        NextAction();
    }

    /// <summary>
    /// Reactivates the actor's object. A zero x scale, which would leave the actor flat and
    /// invisible, is reset to 1 for enemies and to -1, mirrored, for allies.
    /// </summary>
    private static void ExecuteEnableActor(SceneAction setEnableActorAction)
    {
        Actor actor = BattleManager.Instance.FindActor((CharacterTypes) System.Enum.Parse(typeof(CharacterTypes), (string)setEnableActorAction.Parameters[0]));
        if (actor != null)
        {
            actor.gameObject.SetActive(true);
            if (actor.transform.localScale.x == 0f)
            {
                actor.transform.localScale = new Vector3((actor.IsEnemy) ? 1 : -1, 1f, 1f);
            }
        }
        NextAction();
    }
    /// <summary>
    /// Deactivates the actor and passes it to RemoveCharacter with 0f; an actor that cannot be
    /// found is skipped.
    /// </summary>
    private static void ExecuteDisableActor(SceneAction setDisableActorAction)
    {
        Actor actor = BattleManager.Instance.FindActor((CharacterTypes)System.Enum.Parse(typeof(CharacterTypes), (string)setDisableActorAction.Parameters[0]));
        if (actor != null)
        {
            actor.gameObject.SetActive(false);
            BattleManager.Instance.RemoveCharacter(actor, 0f);
        }
        NextAction();
    }

    /// <summary>
    /// Puts the named actor into the Die state; a name that parses but matches no actor does
    /// nothing.
    /// </summary>
    private static void ExecuteCinematicKill(SceneAction setCinematicKillAction)
    {
        Actor actor = BattleManager.Instance.FindActor((CharacterTypes) System.Enum.Parse(typeof(CharacterTypes), (string)setCinematicKillAction.Parameters[0]));

        if (actor != null)
        {
            actor.SetState(StateTypes.Die);
        }

        NextAction();
    }

    /// <summary>
    /// The victim is whatever actor the ally leader's GetRandomActor returns; if it returns null
    /// nothing dies.
    /// </summary>
    private static void ExecuteExemplarKill(SceneAction setExemplarKillAction)
    {
        Actor actor = BattleManager.Instance.AllyLeader.GetRandomActor(true);

        if (actor != null)
        {
            actor.SetState(StateTypes.Die);
        }

        NextAction();
    }
    /// <summary>
    /// Summons a character from the available pool at 250 units from the leader along
    /// BackMultiplier: a leader at x 100 with multiplier -1 gives x -150, with y 0 and z -15. The
    /// HP status and auto-skill UI are then refreshed for it.
    /// </summary>
    private static void ExecuteRevive(SceneAction setReviveAction)
    {
        Actor actor = BattleManager.Instance.AllyLeader;
        var x = BattleManager.Instance.SummonCharacter(BattleManager.Instance.SearchAvailableCharacterPool(), new Vector3(actor.Position.x + (250 * actor.BackMultiplier), 0f, -15f), false);
        BattleManager.Instance.UpdateCharacterStatusHP(BattleManager.Instance.GetActorFormation(x.BaseStats.CharacterType), x, true);
        BattleManager.Instance.ResetAutoSkillUI(true);    
        
        NextAction();
    }

    /// <summary>
    /// Does nothing if the stage has no BGM file or it is already playing. Otherwise BGM is dropped
    /// instantly to 0.1, the stage track starts, and volume rises to the player's level over
    /// parameter 0 seconds, or instantly in fast forward.
    /// </summary>
    private static void ExecutePlayStageBGM(SceneAction PlayStageBGMAction)
    {
        if (StageManager.Instance.m_data.BGMFileName != string.Empty)
        {
            if (AudioController.GetCurrentMusic() != null)
            {
                if (AudioController.GetCurrentMusic().audioID != StageManager.Instance.m_data.BGMFileName)
                {
                    AudioController.SetCategoryVolume("BGM", 0.1f, 0);
                    AudioController.PlayMusic(StageManager.Instance.m_data.BGMFileName, GeneralDataManager.Instance.BGMVolume, 0f, 0f);
                    AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume, Instance.isFastForward ? 0f : float.Parse((string)PlayStageBGMAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
                }
            }
            else
            {
                AudioController.SetCategoryVolume("BGM", 0.1f, 0);
                AudioController.PlayMusic(StageManager.Instance.m_data.BGMFileName, GeneralDataManager.Instance.BGMVolume, 0f, 0f);
                AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume, Instance.isFastForward ? 0f : float.Parse((string)PlayStageBGMAction.Parameters[0], NumberStyles.Any, new CultureInfo("en-US")));
            }
        }
        Debug.Log("Playing : "+ StageManager.Instance.m_data.BGMFileName);
        NextAction();
    }

    /// <summary>
    /// Closes the popup. EndCallback runs only when an End action is passed in, so running off the
    /// end of the action list closes it without a callback.
    /// </summary>
    public static void Hide(SceneAction endAction = null)
    {
        // Voices are stopped first so no line carries on after the popup closes.
        AudioController.StopCategory("VOICE");
        // In fast forward every teardown step happens in this frame, with no fade.
        if (Instance.isFastForward)
        {
            Reset();
            DialoguePortraitManager.FocusActor("nobody");
            Instance.BGSprite.color = new Color32(255, 255, 255, 0);
            Instance.gameObject.SetActive(false);
            BattleManager.Instance.CameraMovementEnabled = true;

            if (Instance.EndCallback != null && endAction != null)
            {
                Instance.EndCallback((string)endAction.Parameters[0], (string)endAction.Parameters[1]);
            }

            Instance.StopCoroutine("TweenConfirmIcon");
        } else
        {
            // Otherwise the background fades to transparent over one second, and the deactivation,
            // camera restore and callback run only after that second has passed.
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() =>
            {
                Reset();
                DialoguePortraitManager.FocusActor("nobody");
                DOTween.To(() => Instance.BGSprite.color, x => Instance.BGSprite.color = x, new Color32(255, 255, 255, 0), 1f).SetEase(Ease.Linear);
            });
            seq.AppendInterval(1f);
            seq.AppendCallback(() =>
            {
                // The callback runs after the popup is deactivated and camera movement is
                // restored, so the caller receives control with the dialogue fully closed.
                Instance.gameObject.SetActive(false);
                BattleManager.Instance.CameraMovementEnabled = true;

                if (Instance.EndCallback != null && endAction != null)
                {
                    Instance.EndCallback((string)endAction.Parameters[0], (string)endAction.Parameters[1]);
                }

                Instance.StopCoroutine("TweenConfirmIcon");
            });
            seq.Play();
        }
    }

    // ---

    // Callbacks

    private static void NextAction()
    {
        // Stops any voice still playing before moving on, so a voice line is cut off when the
        // player advances.
        DOTween.Kill(VoiceSeq, true);
        AudioController.StopCategory("VOICE");
        // The increment comes before Play, so each call runs the following action, or hides the
        // popup when the last one is passed.
        Instance.m_actionIdx++;
        Play();
    }

    // ----
    
    public void ExecuteCommand(string command)
    {
    }  

    /// <summary>
    /// Input is read only when not fast forwarding, so once a skip starts, no key can interrupt it
    /// until the next Initiate.
    /// </summary>
    private void Update()
    {
        if (!isFastForward)
            ReadInput();

        // Refreshed every frame, so the confirm icon appears and disappears with the waiting flag
        // alone.
        ConfirmIcon.gameObject.SetActive(isWaitingForPlayerInput);
    }

    private void ReadInput()
    {
        // ACTION_1 is checked first; when it is pressed in the same frame as CONFIRM, CONFIRM is
        // ignored.
        if (InputManager.GetKeyDown("ACTION_1"))
        {
            // Skips only on a cleared stage. Setting fast forward before NextAction makes every
            // following wait zero, so the remaining actions run straight through to Hide.
            if (!isFastForward && Instance.m_isSkippable)
            {
                isFastForward = true;
                if (m_pendingSeq.IsActive()) m_pendingSeq.Kill();
                NextAction();
            } 
        }
        else if (InputManager.GetKeyDown("CONFIRM"))
        {
            // CONFIRM only acts while a finished line is waiting; presses during typing or timed
            // waits are ignored.
            if (isWaitingForPlayerInput) {
                isWaitingForPlayerInput = false;
                NextAction();
            }            
        }
    }    

    #region DialogueWriter callbacks

    /// <summary>
    /// Called by the DialogueWriter when a line finishes. The popup waits for CONFIRM unless fast
    /// forwarding or the Say action asked for auto-advance, in which case it moves on at once.
    /// </summary>
    private void OnDialogueFinished()
    {
        if (!isFastForward && !isAutoAdvance)
        {
            isWaitingForPlayerInput = true;
        } else
        {
            NextAction();
        }
    }

    private void OnSceneFinish()
    {
    }

    #endregion

			/// <summary>
			/// Bobs the confirm icon for as long as the popup runs: every second it tweens linearly
			/// to -125 if it is above that height, or back to -100 otherwise. It loops until Hide
			/// stops it by name.
			/// </summary>
			public System.Collections.IEnumerator TweenConfirmIcon()
			{
			while (true) 
			{
				if (ConfirmIcon.localPosition.y > -125f)
				{
					ConfirmIcon.DOLocalMoveY(-125f, 1f).SetEase(Ease.Linear);
				} else
				{
					ConfirmIcon.DOLocalMoveY(-100f, 1f).SetEase(Ease.Linear);
				}
				yield return new WaitForSeconds(1f); 
				}
			}
}
