/*
 * Runs one battle character as a Unity component. Initialize takes a pooled Spine skeleton, scales
 * stats from CharacterData by level and factors, loads traits, builds the BehaviourState table for
 * the actor's role and picks an AI behaviour, so it must run before any state, input or damage
 * call. Each frame, Update routes by stage phase; during battle it ticks ATB and break-point
 * recharge, AI, knockback and traits, then advances the current state. Combat starts from Spine
 * animation events: a "hit" event calls DamageEnemy, which calls GetDamage on targets, where
 * blocks, trait effects, health, break point and knockback are resolved. Player and AI input reach
 * the same handlers through BasicInput and the two skill inputs, while side-step boxes, target
 * lists and shared combo counters come from the BattleManager singleton.
 */
using Spine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Actor : BaseActor
{
    /// <summary>
    /// Full ATB gauge. At ATB_AP_CONVERSION points per action, 300 / 100 gives exactly MAX_AP = 3
    /// action points.
    /// </summary>
    public const int MAX_ATB = 300;
    public const int MAX_AP = 3;
    /// <summary>
    /// Divisor from ATB to action points. It is also passed as the percentage argument of most
    /// AddOrUpdateTraits calls in this class.
    /// </summary>
    public const int ATB_AP_CONVERSION = 100;

    /// <summary>
    /// Static per-type data looked up from CharacterDataManager in Initialize. Stat formulas,
    /// states, voices and side-step spacing all read it, so it must be set before SetBaseStat runs.
    /// </summary>
    public CharacterData BaseStats;
    /// <summary>
    /// Derived in SetBaseStat and recomputed by UpgradeHP and SetHP. It is floored at 1, so the
    /// health ratios divided by it never divide by zero once stats are set.
    /// </summary>
    public int MaxHealth;
    /// <summary>
    /// Each defense is the base value times DEFFactor, truncated; level does not grow defenses.
    /// </summary>
    public int SlashingDefense;
    public int PiercingDefense;
    public int CrushingDefense;
    /// <summary>
    /// Reach used by IsActorInRange. SetState restores it from BaseStats on every state change, so
    /// a state that widens it only does so until the next SetState.
    /// </summary>
    public float Range;
    /// <summary>
    /// Base reduction plus BlockReductionFactor, rebuilt by SetBaseStat and UpgradeBlock; SetBlock
    /// replaces it with the factor alone.
    /// </summary>
    public float ReductionModifier;
    /// <summary>
    /// Concentration × MaxHealth × 0.02, at least 1. BreakPoint refills toward it and unblocked
    /// hits push it down.
    /// </summary>
    public float MaxBreakPoint;
    public float BreakPointRechargeRate;
    /// <summary>
    /// Unmodified rate. The ATBRechargeRate getter doubles or halves it for Haste or Slow at read
    /// time, so the stored value is unchanged when those traits end.
    /// </summary>
    private int m_ATBRechargeRate;
    /// <summary>
    /// Level used by the stat formulas; saved ActorData overrides the caller's level in Initialize.
    /// </summary>
    public int LevelModifier;
    public bool IsReinforcement;
    /// <summary>
    /// Set to 80% of the idle-to-side-step animation lengths in InitializeCharacterMoves and handed
    /// to SideStepJumpState. Both stay zero unless both animation names are non-empty.
    /// </summary>
    public float idleMoveFrontDelay;
    public float idleMoveBackDelay;
    /// <summary>
    /// Cooldown in unscaled seconds. While positive, a perfect block still negates damage but skips
    /// OnPerfectBlock and every bonus effect. GetDamage sets it to 1 and Update counts it down.
    /// </summary>
    public float PerfectBlockDelay;
    public bool IsReviving;
    /// <summary>
    /// While positive, a Revivable actor in Die state keeps ticking that state in Update, even
    /// before the isInitialized check.
    /// </summary>
    public float ReviveTimer;

    /// <summary>
    /// Backing value. RestoreHP and SetCurrentHP write it directly, which skips the Health setter's
    /// callbacks, low-health warning and death handling.
    /// </summary>
    private int m_health;
    /// <summary>
    /// ATB value. The setter caps it only from above at MAX_ATB, so negative values are possible
    /// and give a negative ActionPoint.
    /// </summary>
    private float m_currentATBPercentage;
    /// <summary>
    /// floor(ATB / 100), kept in step by the CurrentATBPercentage setter and never written
    /// elsewhere.
    /// </summary>
    private int m_actionPoint;
    private bool m_flipHorizontal;
    /// <summary>
    /// Backing value for BreakPoint. It is not clamped on write; RechargeBP and GetDamage clamp it
    /// themselves.
    /// </summary>
    private float m_BreakPoint;

    /// <summary>
    /// GetDamage treats 0 as a perfect block, provided OnPerfectBlock is set, and 0.5 as a normal
    /// block that raises OnBlock. Initialize resets it to 1, which matches neither case.
    /// </summary>
    public float BlockModifier;

    /// <summary>
    /// Per-actor copy of BaseStats.DefaultProjectileList. Each entry is a ';'-separated list of
    /// ProjectileType names that a "shoot" animation event spawns together, chosen by the event's
    /// Int.
    /// </summary>
    public string[] ProjectileList;
    /// <summary>
    /// Seconds CheckPositionBeforeSideStep waits before side-stepping. Each unblocked hit on an
    /// enemy adds 0.2, up to 2.0, and every side step resets it.
    /// </summary>
    public float SideStepDelay;
    /// <summary>
    /// Seconds accumulated while the fallback RunAI path runs. At 10 or more,
    /// CheckPositionBeforeSideStep empties ATB and side-steps at once instead of waiting.
    /// </summary>
    public float ActionTimer;
    /// <summary>
    /// Set when a basic input arrives during Attack, Combo or LinkAttack, or during Preparation
    /// with at least 2 AP. While it is set, further basic inputs are ignored. WaitForComboInput and
    /// ResetCombo clear it.
    /// </summary>
    public bool ComboInput;
    /// <summary>
    /// Raised by the "cancellable" animation event. Berserk and RunAI's basic-attack path wait for
    /// it before issuing the next attack.
    /// </summary>
    public bool Cancellable;
    /// <summary>
    /// Raised by the "release" animation event.
    /// </summary>
    public bool SkillRelease;
    /// <summary>
    /// Update returns early while this is false, right after the Die-state revive tick. Revive sets
    /// it back to true.
    /// </summary>
    public bool isInitialized;
    /// <summary>
    /// RunAI does nothing until this is true. Initialize starts it true only for Stationary actors,
    /// and GetRearActor's readyCheck filters on it.
    /// </summary>
    public bool isReady;
    public float LastDamageReceivedModifier;
    /// <summary>
    /// SetState resets BlockState to None, so a blocking state must set it after it is entered.
    /// Perfect enters GetDamage's perfect-block path; Normal triggers the block-trait effects.
    /// </summary>
    public enum BlockStates
    {
        Perfect,
        Normal,
        None
    }
    /// <summary>
    /// ComboSlotCounter value captured at this actor's basic input, before the counter advances.
    /// The IsSuper check therefore reads the slot this press fills.
    /// </summary>
    public int CachedAttackCounter;
    /// <summary>
    /// Per-actor countdown decremented in Update. The RankSwitcher cooldown in GetDamage uses
    /// BattleManager's own field of the same name, not this one.
    /// </summary>
    private float rankSwitchDelay;
    /// <summary>
    /// Reset to 0 by Initialize.
    /// </summary>
    public int specialAttackLoopCounter;

    /// <summary>
    /// Set on the hidden actor when its revived partner sends it back into hiding. It stops Update
    /// from revealing the actor again until the partner leaves the Die state, which clears it.
    /// </summary>
    private bool isReviving;

    // Scaling Modifier Fields
    public float HPFactor;            // max hp modifier
    public float ATKFactor;           // atk modifier
    public float DEFFactor;           // def modifier
    public float CriticalRateFactor;  // critical chance modifier
    public float BlockReductionFactor;// block damage reduction modifier
    /// <summary>
    /// Multiplier on base plus level-grown ATB recharge; it is 1 without saved ActorData.
    /// </summary>
    public float ATBRechargeRateFactor;

    //Knockback Fields
    public bool IsKnockback;
    /// <summary>
    /// Initialize sets this to 100. The live knockback uses CurrentKnockBackSpeed.
    /// </summary>
    public float KnockBackSpeed;
    /// <summary>
    /// Per-frame decay factor applied to CurrentKnockBackSpeed by Knockback; Initialize sets it to
    /// 0.8.
    /// </summary>
    public float Friction;
    /// <summary>
    /// Absolute speed below which Knockback clears IsKnockback and the speed limit.
    /// </summary>
    public float Threshold;
    /// <summary>
    /// Positive values push the actor backward; negative values end with a clamp 50 units short of
    /// the frontmost opponent. Each unblocked hit adds the attacker's KnockbackModifier and sets
    /// IsKnockback so BattleStateUpdate keeps calling Knockback.
    /// </summary>
    public float CurrentKnockBackSpeed;
    /// <summary>
    /// Copied from the attacker's KnockbackSpeedLimiter on each unblocked hit. At 0 the 600 speed
    /// cap applies; otherwise movement is capped at this value, at most 350.
    /// </summary>
    public float KnockbackSpeedLimit;
    /// <summary>
    /// x position past which positive knockback stops moving the actor. For enemies it is 50 beyond
    /// the first enemy's SideStepXMax; for allies it is -150.
    /// </summary>
    public float KnockbackXLimit;
    /// <summary>
    /// When true, the Z side-step range collapses to FixedPosition.z - 15 and shakes snap back to
    /// FixedPosition.
    /// </summary>
    public bool IsPositionFixed;
    public Vector3 FixedPosition;


    //AI Behaviour Fields
    public AIBehaviour AI;
    /// <summary>
    /// When set while RunAI is waiting, RunAI starts ResetAI so its rolls are redone after 1.5
    /// seconds.
    /// </summary>
    public bool AIReset;
    /// <summary>
    /// Action points the AI or Berserk waits for before acting. The CurrentATBPercentage setter
    /// copies the current AP into it whenever ATB falls.
    /// </summary>
    public int AIActionPoint;
    /// <summary>
    /// False means RunAI's first stage, rolling AIActionPoint, has not yet run in this decision
    /// cycle.
    /// </summary>
    public bool AIAPDecision;
    /// <summary>
    /// -1 means not yet rolled; otherwise it holds a roll in 1..100 compared with
    /// BaseStats.Aggressiveness.
    /// </summary>
    private int m_aggressiveModifier;
    /// <summary>
    /// -1 means not yet rolled; otherwise it holds a roll in 1..100 compared with
    /// BaseStats.SkillDependencies.
    /// </summary>
    private int m_LRSkillModifier;
    /// <summary>
    /// Keeps RunAI from starting AIBlock more than once per decision cycle.
    /// </summary>
    private bool m_AIBlockDecision;

    /// <summary>
    /// ShowInputConfirmation indexes TroopButtonForeground with the value minus 2, so only Circle,
    /// Cross and Square map to indices 0..2. Triangle gets its own rearmost slot in the side-step
    /// bounds.
    /// </summary>
    public enum PlayerTroopInputs
    {
        None,
        Triangle,
        Circle,
        Cross,
        Square,
    }

    public bool IsBasicInputOn { get; set; }
    public bool IsSkillOffsetInputOn { get; set; }
    /// <summary>
    /// AIBlock holds this true for the 1 to 3 seconds of an AI block.
    /// </summary>
    public bool IsSkillDefenseInputOn { get; set; }

    public PlayerTroopInputs PlayerTroopInput { get; set; }
    public BlockStates BlockState { get; set; }
    /// <summary>
    /// Reset to 1 by every unblocked hit in GetDamage.
    /// </summary>
    public float DeathblowRankModifier = 1f;


    /// <summary>
    /// Forwarded as the last argument of OnHealthChanged. GetDamage clears it before applying
    /// direct damage, and the Bloodedge recoil sets it on the attacker before hurting it.
    /// </summary>
    public bool isDOT;
    public GameObject CastVFX;

    /// <summary>
    /// Current hit-stop sequence from Pause. It is killed when a new one starts, so only the latest
    /// sequence resumes the actor, and Resume appends a retry to it while the game is paused.
    /// </summary>
    public DG.Tweening.Sequence PauseSeq;

    public Transform UpperUIAnchor;
    public Transform MidUIAnchor;
    public Transform LowerUIAnchor;
    public Transform UpperEffectAnchor;
    public Transform MidEffectAnchor;
    public Transform LowerEffectAnchor;
    public Transform Shadow;

    /// <summary>
    /// Status bar used for floating text, heal and damage amounts, and the input-confirmation
    /// flash.
    /// </summary>
    public StatusBar sb;

    /// <summary>
    /// Base Spine playback speed. Battle time scale and Pause multiply it, and Resume restores it.
    /// </summary>
    public float DefaultAnimationTimeScale;

    #region Spine Fields

    /// <summary>
    /// Pooled skeleton that Initialize reparents under this actor. Most members dereference it, so
    /// Initialize must run first.
    /// </summary>
    public SkeletonAnimation m_spineAnimation;
    SpineAnimationList m_spineAnimationList;
    SkeletonGhost m_ghostingEffect;

    public SkeletonAnimation SpineAnimation
    {
        get { return m_spineAnimation; }
        set { m_spineAnimation = value; }
    }

    public SpineAnimationList SpineAnimationList
    {
        get { return m_spineAnimationList; }
    }

    public SkeletonGhost GhostingEffect
    {
        get { return m_ghostingEffect; }
    }

    Color spineColor = Color.white;
    /// <summary>
    /// The setter copies the color into the live skeleton's RGBA, so assigning it is what tints the
    /// character. DOTween fades, the damage flash and the low-health pulse all drive the tint
    /// through this property.
    /// </summary>
    public Color SpineColor
    {
        get { return spineColor; }
        set
        {
            spineColor = value;
            m_spineAnimation.skeleton.R = value.r;
            m_spineAnimation.skeleton.G = value.g;
            m_spineAnimation.skeleton.B = value.b;
            m_spineAnimation.skeleton.A = value.a;
        }
    }
    #endregion

    #region Action Fields

    /// <summary>
    /// GetDamage negates damage only when OnPerfectBlock is non-null. OnBlock fires on a normal
    /// block when BlockModifier is 0.5.
    /// </summary>
    public Action OnBreak;
    public Action OnPerfectBlock;
    public Action OnBlock;
    public Action OnCritical;

    /// <summary>
    /// Called with old health, new health, new health / MaxHealth and isDOT after every change
    /// accepted by the Health setter.
    /// </summary>
    public Action<float, float, float, bool> OnHealthChanged { get; set; }
    /// <summary>
    /// BreakPoint / MaxBreakPoint as a 0..1 fraction, sent on every write; OnATBChanged likewise
    /// receives ATB / MAX_ATB.
    /// </summary>
    public Action<float> OnBreakPointChanged { get; set; }
    public Action<float> OnATBChanged { get; set; }
    public Action<float> OnCast;
    public Action OnCastReleased;

    /// <summary>
    /// Assigned by InitializeCharacterMoves according to the leader, ranged or melee role.
    /// BasicInput and the two skill inputs only guard and invoke them.
    /// </summary>
    public Action OnBasicInputTriggered { get; set; }
    public Action OnSkillOffenseInputTriggered { get; set; }
    public Action OnSkillDefenseInputTriggered { get; set; }
    /// <summary>
    /// Called at the start of Revive. The hidden-actor logic in Update installs it on its revivable
    /// partner.
    /// </summary>
    public Action OnRevive;

    #endregion

    #region BehaviourState Fields

    /// <summary>
    /// Built by InitializeCharacterMoves. Every branch there adds Idle, Die and Victory, so those
    /// keys are indexed directly; other keys are checked with ContainsKey where they may be
    /// missing.
    /// </summary>
    public new Dictionary<StateTypes, BehaviourState> States { get; set; }
    /// <summary>
    /// Changed only through SetState, which also initializes the new state.
    /// </summary>
    public BehaviourState CurrentState { get; private set; }
    /// <summary>
    /// While true, Update ticks m_holdStateTimer instead of CurrentState; the timer's callback
    /// clears it.
    /// </summary>
    public bool IsHoldState { get; set; }
    /// <summary>
    /// Created in Initialize with a 999 interval; HoldState sets the real interval before each
    /// start.
    /// </summary>
    RGTimer m_holdStateTimer;

    #endregion

    #region Behaviour Coroutines
    /// <summary>
    /// Kept so Shake can stop a running shake before starting another.
    /// </summary>
    Coroutine shakeCoroutine;
    /// <summary>
    /// Handle of the low-health pulse. The Health setter and RunningStateUpdate check it before
    /// calling StopLowHealthWarning.
    /// </summary>
    Coroutine healthWarning;
    DG.Tweening.Sequence healthWarningSeq;
    #endregion

    #region Getters, Setters
    /// <summary>
    /// Haste is checked before Slow, so with both traits the rate doubles. Example: a stored 45
    /// with Slow gives floor(22.5) = 22.
    /// </summary>
    public int ATBRechargeRate
    {
        get
        {
            float mod = 1f;
            if (Traits.ContainsKey(TraitTypes.Haste))
            {
                mod = 2f;
            }
            else if(Traits.ContainsKey(TraitTypes.Slow))
            {
                mod = 0.5f;
            }
            return (Mathf.FloorToInt(m_ATBRechargeRate * mod));
        }
        set
        {
            m_ATBRechargeRate = value;
        }
    }
    /// <summary>
    /// Every health change, including heals and deaths, should go through this setter so callbacks,
    /// the warning and death effects run.
    /// </summary>
    public int Health
    {
        get { return m_health; }
        set
        {
            // Changes are ignored once the actor is in Die, and for a boss enemy already at zero,
            // so later hits or heals cannot move a dead actor's health.
            if (States != null && (CurrentState == States[StateTypes.Die] || 
                m_health <= 0 && IsEnemy && BaseStats.isBoss))
            {
                return;
            }

            // A hidden actor whose skeleton is inactive cannot be hurt or healed once initialized.
            if (Traits.ContainsKey(TraitTypes.Hidden) && !m_spineAnimation.gameObject.activeInHierarchy && isInitialized)
            {
                return;
            }

            int old = m_health;
            m_health = value;
            // Clamped so overkill reports 0 and heals stop at MaxHealth; for example, 50 health
            // set to -70 becomes 0.
            m_health = Mathf.Clamp(m_health, 0, MaxHealth);

            if (OnHealthChanged != null)
            {
                OnHealthChanged(old, m_health, (float)m_health / (float)MaxHealth, isDOT);
            }

            // The pulsing low-health tint is only for non-boss allies. Each change that leaves
            // such an actor alive below 30% restarts the pulse; a change to 30% or more, or to
            // zero, stops it.
            if (!IsEnemy && !BaseStats.isBoss)
            {
                //Low Health warning;
                if (m_health > 0 && HealthPercentage < 0.3f)
                {
                    if(healthWarning != null)
                    {
                        StopLowHealthWarning();
                    }
                    healthWarning = StartCoroutine(CharacterLowHealthWarning());
                }
                else if (healthWarning != null)
                {
                    StopLowHealthWarning();
                }
            }

            // Death effects need States, so the Health assignment inside Initialize on a fresh
            // actor never triggers them.
            if (m_health <= 0 && States != null)
            {
                // A dying Cover actor removes Covered from every ally, ending the damage split
                // that GetDamage applies and BattleStateUpdate keeps refreshing.
                if (Traits.ContainsKey(TraitTypes.Cover))
                {
                    List<Actor> allies = GetActors(true);
                    for(int i = 0; i < allies.Count; i++)
                    {
                        allies[i].RemoveTraits(TraitTypes.Covered);
                    }
                }

                // Resolve grants every actor on this side Aegis with duration 10.
                if (Traits.ContainsKey(TraitTypes.Resolve))
                {
                    List<Actor> allies = GetActors(true);
                    for (int i = 0; i < allies.Count; i++)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Aegis, 10f, ATB_AP_CONVERSION);
                    }
                }

                // An enemy with CharredPox infects every opponent as it dies: Venom first, or Burn
                // on an opponent already carrying Venom.
                if (Traits.ContainsKey(TraitTypes.CharredPox) && IsEnemy)
                {
                    List<Actor> enemies = GetActors(false);
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (enemies[i] != null)
                        {
                            if(enemies[i].Traits.ContainsKey(TraitTypes.Venom))
                            {
                                enemies[i].AddOrUpdateTraits(TraitTypes.Burn, 15f, ATB_AP_CONVERSION);
                            }
                            else
                            {
                                enemies[i].AddOrUpdateTraits(TraitTypes.Venom, 15f, ATB_AP_CONVERSION);
                            }
                            
                            enemies[i].sb.ShowText("h_pox", Color.yellow, 1f);
                        }
                    }
                }

                if (Traits.ContainsKey(TraitTypes.Resolve) && !IsEnemy)
                {
                    List<Actor> allies = GetActors(true);
                    for (int i = 0; i < allies.Count; i++)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Aegis, 10f, ATB_AP_CONVERSION);
                    }
                }

                // Die is entered only once, and the ghost trail is made transparent before that.
                if (CurrentState != States[StateTypes.Die])
                {
                    m_ghostingEffect.color = new Color32(0, 0, 0, 0);
                    SetState(StateTypes.Die);
                }
                // Called for the dying actor after its state change.
                BattleManager.Instance.ResetAttackFlag(this);
            }
        }
    }

    public float CurrentATBPercentage
    {
        get { return m_currentATBPercentage; }
        set 
        {
            float old = m_currentATBPercentage;

            //Prevents AP from dropping while a free attack is active
            if (old > value && Traits.ContainsKey(TraitTypes.FreeAttack)) 
            {
                return;
            }

            //Prevents allies from losing AP while in break mode
            if (old > value && BattleManager.Instance.BreakMode && !IsEnemy)
            {
                return;
            }

            // Only the top is capped. For example, 250 gives 2 AP and 300 gives 3, while -50 gives
            // floor(-0.5) = -1, which RechargeATB treats as a penalty.
            m_currentATBPercentage = Mathf.Min(value, MAX_ATB);
            m_actionPoint = Mathf.FloorToInt(m_currentATBPercentage / ATB_AP_CONVERSION);

            //Special Conditions
            if (!IsEnemy)
            {
                // Auto traits fire only for allies and only at exactly 300, which the cap produces
                // whenever ATB reaches or passes it. The checks run on every assignment, and the
                // absence tests stop repeated grants.
                if (m_currentATBPercentage == MAX_ATB && Traits.ContainsKey(TraitTypes.AutoCharge) && !Traits.ContainsKey(TraitTypes.Charged))
                {
                    AddOrUpdateTraits(TraitTypes.Charged, -2f, ATB_AP_CONVERSION);
                }

                if (m_currentATBPercentage == MAX_ATB && Traits.ContainsKey(TraitTypes.AutoSanctuary) && !Traits.ContainsKey(TraitTypes.Sanctuary))
                {
                    AddOrUpdateTraits(TraitTypes.Sanctuary, -2f, ATB_AP_CONVERSION, false);
                }

                if (m_currentATBPercentage == MAX_ATB && Traits.ContainsKey(TraitTypes.AutoWash) && !Traits.ContainsKey(TraitTypes.Wash))
                {
                    AddOrUpdateTraits(TraitTypes.Wash, -2f, ATB_AP_CONVERSION, false);
                }

                if (m_currentATBPercentage == MAX_ATB && Traits.ContainsKey(TraitTypes.AutoHaymaker) && !Traits.ContainsKey(TraitTypes.Haymaker))
                {
                    AddOrUpdateTraits(TraitTypes.Haymaker, -2f, ATB_AP_CONVERSION, false);
                }

                // Each assignment at full ATB with AutoAim replays BlockRecover and applies Aim.
                // When the animation ends, WaitForComboInput returns the actor to Idle.
                if (m_currentATBPercentage == MAX_ATB && Traits.ContainsKey(TraitTypes.AutoAim))
                {
                    SetUnloopedAnimation(SpineAnimationList.BlockRecover, () =>
                    {
                        WaitForComboInput();
                    });
                    AddOrUpdateTraits(TraitTypes.Aim, -2f, ATB_AP_CONVERSION);
                }

                // The Empty traits react to ATB under 100, that is, to having no action point
                // left.
                if (m_currentATBPercentage < 100 && Traits.ContainsKey(TraitTypes.EmptyAegis) && !Traits.ContainsKey(TraitTypes.Aegis))
                {
                    AddOrUpdateTraits(TraitTypes.Aegis, 1f, ATB_AP_CONVERSION);
                }

                if (m_currentATBPercentage < 100 && Traits.ContainsKey(TraitTypes.EmptyDeflect) && !Traits.ContainsKey(TraitTypes.Deflect))
                {
                    AddOrUpdateTraits(TraitTypes.Deflect, -1f, ATB_AP_CONVERSION);
                }

                // EmptyRegen gives Regen to every actor on this side that lacks it, this one
                // included, since GetActors(true) returns its own side.
                if (m_currentATBPercentage < 100 && Traits.ContainsKey(TraitTypes.EmptyRegen))
                {
                    List<Actor> allies = GetActors(true);
                    for(int i = 0; i < allies.Count; i++)
                    {
                        if (!allies[i].Traits.ContainsKey(TraitTypes.Regen))
                        {
                            allies[i].AddOrUpdateTraits(TraitTypes.Regen, 4f, ATB_AP_CONVERSION);
                        }
                    }
                }
            }

            // Only a drop re-syncs the AI's AP target, so Berserk and RunAI see the AP left after
            // spending. For example, falling from 300 to 100 sets AIActionPoint to 1.
            if (old > m_currentATBPercentage) { AIActionPoint = m_actionPoint; }

            if (OnATBChanged != null)
            {
                // Reported as a fraction; for example, 150 sends 0.5.
                OnATBChanged(m_currentATBPercentage / MAX_ATB);
            }
        }
    }

    public bool FlipHorizontal
    {
        get { return m_flipHorizontal; }
        set
        {
            m_flipHorizontal = value;
            // With false, enemies keep a +1 x scale and allies -1; true swaps both. Abs keeps the
            // sign from compounding across calls.
            int horizontalMod = 1;
            if (m_flipHorizontal)
            {
                horizontalMod = IsEnemy ? -1 : 1;
            }
            else
            {
                horizontalMod = IsEnemy ? 1 : -1;
            }
            Vector3 scale = m_spineAnimation.transform.localScale;
            scale.x = Mathf.Abs(scale.x) * horizontalMod;
            m_spineAnimation.transform.localScale = scale;
        }
    }

    /// <summary>
    /// No clamping here; RechargeBP and GetDamage clamp. OnBreakPointChanged fires on every write;
    /// for example, 85 of 170 reports 0.5.
    /// </summary>
    public float BreakPoint
    {
        get { return m_BreakPoint; }
        set
        {
            m_BreakPoint = value;
            if (OnBreakPointChanged != null)
            {
                OnBreakPointChanged(m_BreakPoint / MaxBreakPoint);
            }
        }
    }
    /// <summary>
    /// Only these nine traits count as debuffs for DebuffSting, Inspirit, Purify and DebuffRevenge.
    /// </summary>
    public bool HasDebuff
    {
        get
        {
            return Traits.ContainsKey(TraitTypes.Weak) ||
                    Traits.ContainsKey(TraitTypes.Venom) ||
                    Traits.ContainsKey(TraitTypes.Slow) ||
                    Traits.ContainsKey(TraitTypes.Paralysis) ||
                    Traits.ContainsKey(TraitTypes.Defenseless) ||
                    Traits.ContainsKey(TraitTypes.Startled) ||
                    Traits.ContainsKey(TraitTypes.Burn) ||
                    Traits.ContainsKey(TraitTypes.Cripple) ||
                    Traits.ContainsKey(TraitTypes.Seal);
        }
    }

    /// <summary>
    /// These twelve traits count as buffs for BuffSting.
    /// </summary>
    public bool HasBuff
    {
        get
        {
            return Traits.ContainsKey(TraitTypes.Aegis) ||
                    Traits.ContainsKey(TraitTypes.Charged) ||
                    Traits.ContainsKey(TraitTypes.Haste) ||
                    Traits.ContainsKey(TraitTypes.Regen) ||
                    Traits.ContainsKey(TraitTypes.Focused) ||
                    Traits.ContainsKey(TraitTypes.Lifesteal) ||
                    Traits.ContainsKey(TraitTypes.Shield) ||
                    Traits.ContainsKey(TraitTypes.Frenzy) ||
                    Traits.ContainsKey(TraitTypes.Magemind) ||
                    Traits.ContainsKey(TraitTypes.Fierce) ||
                    Traits.ContainsKey(TraitTypes.Teamworking) ||
                    Traits.ContainsKey(TraitTypes.Hawkeye);
        }
    }

    /// <summary>
    /// Plain membership test on BaseStats.CharacterType.
    /// </summary>
    public bool ActorIsFemale
    {
        get
        {
            return (BaseStats.CharacterType == CharacterTypes.Longinus || 
                    BaseStats.CharacterType == CharacterTypes.LonginusOrder || 
                    BaseStats.CharacterType == CharacterTypes.LonginusChaos || 
                    BaseStats.CharacterType == CharacterTypes.Winchester || 
                    BaseStats.CharacterType == CharacterTypes.WinchesterOrder || 
                    BaseStats.CharacterType == CharacterTypes.WinchesterChaos || 
                    BaseStats.CharacterType == CharacterTypes.Dardanelles || 
                    BaseStats.CharacterType == CharacterTypes.DardanellesOrder || 
                    BaseStats.CharacterType == CharacterTypes.DardanellesChaos ||
                    BaseStats.CharacterType == CharacterTypes.SoldierBowA ||
                    BaseStats.CharacterType == CharacterTypes.SoldierBowB ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierBowA ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierBowB ||
                    BaseStats.CharacterType == CharacterTypes.SoldierSpellA ||
                    BaseStats.CharacterType == CharacterTypes.SoldierSpellB ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierSpellA ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierSpellB ||
                    BaseStats.CharacterType == CharacterTypes.SoldierSpellAHealer ||
                    BaseStats.CharacterType == CharacterTypes.SoldierSpellBHealer ||
                    BaseStats.CharacterType == CharacterTypes.VillagerFemale);
        }
    }

    /// <summary>
    /// Checked separately from ActorIsFemale, so a type in neither list makes both properties
    /// false.
    /// </summary>
    public bool ActorIsMale
    {
        get
        {
            return (BaseStats.CharacterType == CharacterTypes.Zulfiqar ||
                    BaseStats.CharacterType == CharacterTypes.ZulfiqarOrder ||
                    BaseStats.CharacterType == CharacterTypes.ZulfiqarChaos ||
                    BaseStats.CharacterType == CharacterTypes.Mjolnir ||
                    BaseStats.CharacterType == CharacterTypes.MjolnirOrder ||
                    BaseStats.CharacterType == CharacterTypes.MjolnirChaos ||
                    BaseStats.CharacterType == CharacterTypes.Apollon ||
                    BaseStats.CharacterType == CharacterTypes.ApollonOrder ||
                    BaseStats.CharacterType == CharacterTypes.ApollonChaos ||
                    BaseStats.CharacterType == CharacterTypes.SoldierMeleeA ||
                    BaseStats.CharacterType == CharacterTypes.SoldierMeleeB ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierMeleeA ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierMeleeB ||
                    BaseStats.CharacterType == CharacterTypes.SoldierShieldA ||
                    BaseStats.CharacterType == CharacterTypes.SoldierShieldB ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierShieldA ||
                    BaseStats.CharacterType == CharacterTypes.CaptainSoldierShieldB ||
                    BaseStats.CharacterType == CharacterTypes.Bandit ||
                    BaseStats.CharacterType == CharacterTypes.VillagerMale);
        }
    }

    /// <summary>
    /// True while in a cast or release state of any of the three skill slots. Each slot is guarded
    /// with ContainsKey because actors may have fewer skills.
    /// </summary>
    public bool IsCasting
    {
        get {
            if (States != null)
            {
                if (States.ContainsKey(StateTypes.Skill1Cast) && (CurrentState == States[StateTypes.Skill1Cast] || CurrentState == States[StateTypes.Skill1Release]))
                {
                    return true;
                }
                if (States.ContainsKey(StateTypes.Skill2Cast) && (CurrentState == States[StateTypes.Skill2Cast] || CurrentState == States[StateTypes.Skill2Release]))
                {
                    return true;
                }
                if (States.ContainsKey(StateTypes.Skill3Cast) && (CurrentState == States[StateTypes.Skill3Cast] || CurrentState == States[StateTypes.Skill3Release]))
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Hidden actors with an inactive skeleton, and Revivable actors at 0 health, are dropped by
    /// every Get*Actor helper that filters on this.
    /// </summary>
    public bool IsTargetable
    {
        get
        {
            if ((Traits.ContainsKey(TraitTypes.Hidden) && !SpineAnimation.gameObject.activeInHierarchy) ||
                (Traits.ContainsKey(TraitTypes.Revivable) && HealthPercentage == 0f))
            {
                return false;
            }

            return true;
        }
    }

    public float SideStepXMin
    {
        get
        {
            // The per-character area overrides the battle-wide one when positive.
            float spacing = BaseStats.SideStepArea > 0 ? BaseStats.SideStepArea : BattleManager.Instance.SideStepArea;
            // Enemy boxes count back from EnemySideStepMax in thirds of the spacing, plus the
            // character's offset. The last enemy's lower bound is 4/3 spacing back. With four
            // enemies, index i starts (i+1)/3 spacing back; with three, one slot further;
            // otherwise two slots further.
            if (IsEnemy)
            {
                List<Actor> allies = GetActors(true);
                int index = allies.IndexOf(this);
                // Index is this actor's position in its own side's list.
                if (index == allies.Count - 1)
                {
                    return (BattleManager.Instance.EnemySideStepMax - ((spacing * 4) / 3)) + BaseStats.SideStepOffset;
                }
                else if (allies.Count == 4)
                {
                    return (BattleManager.Instance.EnemySideStepMax - (((allies.IndexOf(this) + 1) * spacing) / 3)) + BaseStats.SideStepOffset;
                }
                else if (allies.Count == 3)
                {
                    return (BattleManager.Instance.EnemySideStepMax - (((allies.IndexOf(this) + 2) * spacing) / 3)) + BaseStats.SideStepOffset;
                }
                return (BattleManager.Instance.EnemySideStepMax - (((allies.IndexOf(this) + 3) * spacing) / 3)) + BaseStats.SideStepOffset;

            }
            else
            {
                // Allied boxes sit behind EnemySideStepMin minus AllySideStepMax. The list named
                // enemies here holds this actor's own side, since GetActors(true) of an ally
                // returns the allies.
                float playerMin = BattleManager.Instance.EnemySideStepMin;

                List<Actor> enemies = GetActors(true);
                int index = enemies.IndexOf(this);

                // Triangle takes the rearmost box regardless of index, from 4/3 to 1 spacing back.
                if (PlayerTroopInput == PlayerTroopInputs.Triangle)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - ((4 * spacing) / 3));
                }
                else if (index == enemies.Count - 1)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - ((3 * spacing) / 3));
                }
                else if (enemies.Count == 3)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - (((enemies.IndexOf(this) + 1) * spacing) / 3));
                }
                return (playerMin - BattleManager.Instance.AllySideStepMax - (((enemies.IndexOf(this) + 2) * spacing) / 3));
            }
        }
    }

    /// <summary>
    /// Each case sits one third of the spacing in front of the matching SideStepXMin case, so every
    /// box is spacing/3 wide. Example: spacing 90, four enemies, index 1 gives max - 30 + offset,
    /// above a minimum of max - 60 + offset.
    /// </summary>
    public float SideStepXMax
    {
        get
        {
            float spacing = BaseStats.SideStepArea > 0 ? BaseStats.SideStepArea : BattleManager.Instance.SideStepArea;
            if (IsEnemy)
            {
                List<Actor> allies = GetActors(true);
                int index = allies.IndexOf(this);
                if (index == allies.Count - 1)
                {
                    return (BattleManager.Instance.EnemySideStepMax - ((spacing * 3) / 3)) + BaseStats.SideStepOffset;
                }
                else if (allies.Count == 4)
                {
                    return (BattleManager.Instance.EnemySideStepMax - ((allies.IndexOf(this) * spacing) / 3)) + BaseStats.SideStepOffset;
                }
                else if (allies.Count == 3)
                {
                    return (BattleManager.Instance.EnemySideStepMax - (((allies.IndexOf(this) + 1) * spacing) / 3)) + BaseStats.SideStepOffset;
                }
                return (BattleManager.Instance.EnemySideStepMax - (((allies.IndexOf(this) + 2) * spacing) / 3)) + BaseStats.SideStepOffset;
            }
            else
            {
                float playerMin = BattleManager.Instance.EnemySideStepMin;

                List<Actor> enemies = GetActors(true);
                int index = enemies.IndexOf(this);

                if (PlayerTroopInput == PlayerTroopInputs.Triangle)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - ((3f * spacing) / 3));
                }
                else if (index == enemies.Count - 1)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - ((2f * spacing) / 3));
                }
                else if (enemies.Count == 3)
                {
                    return (playerMin - BattleManager.Instance.AllySideStepMax - ((enemies.IndexOf(this) * spacing) / 3));
                }
                return (playerMin - BattleManager.Instance.AllySideStepMax - (((enemies.IndexOf(this) + 1) * spacing) / 3));
            }
        }
    }

    public float SideStepZMin
    {
        get
        {
            List<Actor> actors = GetActors(true);
            int index = actors.IndexOf(this);
            // Ally depth: Triangle uses -20..-10, the list's index 1 uses -30..-20, and others use
            // -10..0.
            if (!IsEnemy)
            {
                if (PlayerTroopInput == PlayerTroopInputs.Triangle)
                {
                    return -20;
                }
                else if (index == 1)
                {
                    return -30;
                }
                else
                {
                    return -10;
                }
            }
            else 
            {
                // A fixed enemy gets a zero-depth range at FixedPosition.z - 15.
                if (IsPositionFixed)
                {
                    return -15 + FixedPosition.z;
                }

                // Odd-indexed enemies stand deeper (-30..-20) than even-indexed ones (-10..0),
                // which staggers the line.
                if (index % 2 == 1)
                {
                    return -30;
                }
                else
                {
                    return -10;
                }
            }
        }
    }

    /// <summary>
    /// Upper depth bounds matching SideStepZMin, with the same fixed-position rule for enemies.
    /// </summary>
    public float SideStepZMax
    {
        get
        {
            List<Actor> actors = GetActors(true);
            int index = actors.IndexOf(this);
            if (!IsEnemy)
            {
                if (index == 1)
                {
                    return -20;
                }
                else if (PlayerTroopInput == PlayerTroopInputs.Triangle)
                {
                    return -10;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                if (IsPositionFixed)
                {
                    return -15 + FixedPosition.z;
                }

                if (index % 2 == 1)
                {
                    return -20;
                }
                else
                {
                    return 0;
                }
            }
        }
    }

    /// <summary>
    /// Tests x only, with strict bounds, so standing exactly on an edge counts as outside.
    /// </summary>
    public bool IsInSideStepArea()
    {
        return (Position.x > SideStepXMin && Position.x < SideStepXMax);
    }

    /// <summary>
    /// True at 300; since the setter caps at 300, RechargeATB stops adding once it is reached.
    /// </summary>
    public bool IsATBFull
    {
        get { return m_currentATBPercentage >= MAX_ATB; }
    }

    public int ActionPoint
    {
        get { return m_actionPoint; }
    }

    /// <summary>
    /// Divides by MaxHealth, which SetBaseStat keeps at least 1.
    /// </summary>
    public float HealthPercentage
    {
        get { return (float)m_health / (float)MaxHealth; }
    }

    /// <summary>
    /// Enemies face -x and allies +x. Multiply a forward offset by FrontMultiplier and a backward
    /// one by BackMultiplier.
    /// </summary>
    public float FrontMultiplier
    {
        get
        {
            return IsEnemy ? -1 : 1;
        }

    }

    public float BackMultiplier
    {
        get
        {
            return IsEnemy ? 1 : -1;
        }
    }

    #endregion

    /// <summary>
    /// Sets up or resets the actor for a battle. The order below matters: scaling factors, then
    /// skeleton, then stats and traits, then anchors, gauges, states and AI.
    /// </summary>
    public void Initialize(CharacterTypes character, int levelModifier, bool isEnemy, ActorData data = null)
    {
        // Update skips battle logic while this is false.
        isInitialized = false;
        IsEnemy = isEnemy;
        // Per-battle modifiers are reset so a repeated Initialize starts from the same values.
        BuffModifier = 1f;
        MotionModifier = 1f;
        KnockbackModifier = 1f;
        KnockbackSpeedLimiter = 0f;
        PerfectBlockDelay = 0f;
        IsReinforcement = false;
        isReviving = false;
        DefaultAnimationTimeScale = 1f;

        // Without saved ActorData, every scaling factor is neutral and the caller's level applies.
        // With it, the saved factors and saved level are used instead of levelModifier.
        if (data == null)
        {
            HPFactor = 1;
            ATKFactor = 1;
            DEFFactor = 1;
            CriticalRateFactor = 1;
            BlockReductionFactor = 0;
            ATBRechargeRateFactor = 1;
            LevelModifier = levelModifier;
        }
        else
        {
            HPFactor = data.HPFactor;
            ATKFactor = data.ATKFactor;
            DEFFactor = data.DEFFactor;
            CriticalRateFactor = data.CriticalRateFactor;
            BlockReductionFactor = data.BlockReductionFactor;
            ATBRechargeRateFactor = data.ATBRechargeRateFactor;
            LevelModifier = data.LevelModifier;
        }

        #region Instantiating Spine Component & VFX
        // The enum name is the pool key, so each CharacterTypes value used here needs a matching
        // skeleton in the pool.
        string name = character.ToString();
        m_spineAnimation = BattleManager.Instance.GetSkeletonFromPool(name);
        m_spineAnimation.GetComponent<Renderer>().sortingLayerName = "Character";

        // The local transform is zeroed so the skeleton sits exactly on this actor whatever state
        // it was pooled in.
        m_spineAnimation.transform.parent = transform;
        m_spineAnimation.transform.localPosition = Vector3.zero;
        m_spineAnimation.transform.localEulerAngles = Vector3.zero;
        m_spineAnimation.transform.localScale = Vector3.one;

        // Both lookups search children, so they find the components on the newly parented
        // skeleton.
        m_spineAnimationList = GetComponentInChildren<SpineAnimationList>();
        m_ghostingEffect = GetComponentInChildren<SkeletonGhost>();
        // The ghost trail is red for enemies and blue for allies, starting at zero alpha.
        m_ghostingEffect.color = IsEnemy ? new Color32(255, 0, 0, 0) : new Color32(100, 120, 255, 0);

        // Starts transparent and tweens alpha to 255 over 1 second through the SpineColor setter.
        SpineColor = new Color32(255, 255, 255, 0);
        DOTween.To(() => SpineColor, x => SpineColor = x, new Color32(255, 255, 255, 255), 1f).SetEase(Ease.OutQuad);
        #endregion

        // BaseStats must be set here because SetBaseStat reads it throughout.
        BaseStats = CharacterDataManager.Data[character];
        SetBaseStat(LevelModifier, IsEnemy, data);

        // The shadow follows a "SHADOW" bone when the skeleton has one. Otherwise it stays at the
        // data offset with its follower disabled and detached.
        Shadow.gameObject.SetActive(true);
        Shadow.transform.localPosition = (Vector3.zero + BaseStats.ShadowOffset);
        Shadow.transform.localScale = BaseStats.ShadowScale;
        Shadow.GetComponent<LayerItem>().LayerSpeed = 0;
        BoneFollower b = Shadow.GetComponent<BoneFollower>();
        b.enabled = false;
        b.SkeletonRenderer = null;
        Bone bone = m_spineAnimation.skeleton.FindBone("SHADOW");
        if (bone != null)
        {
            b.enabled = true;
            b.SkeletonRenderer = m_spineAnimation;
            b.bone = bone;
            b.boneName = bone.Data.Name;
            b.followBoneRotation = false;
        }

        // The upper anchor is always fixed 85 units up plus the data's center. The mid anchor
        // tracks a "TRAIT" bone when present, else it is fixed 35 units up plus the center.
        UpperEffectAnchor.transform.localPosition = new Vector3(0f, 85f, 0f) + BaseStats.CenterPosition;
        Bone upperBone = m_spineAnimation.skeleton.FindBone("TRAIT");
        BoneFollower c = MidEffectAnchor.GetComponent<BoneFollower>();
        if (upperBone != null)
        {
            c.enabled = true;
            c.SkeletonRenderer = m_spineAnimation;
            c.bone = upperBone;
            c.boneName = upperBone.Data.Name;
            c.followBoneRotation = false;
        }
        else
        {
            if(c != null)
            {
                c.enabled = false;
                c.SkeletonRenderer = m_spineAnimation;
            }
            MidEffectAnchor.transform.localPosition = new Vector3(0f, 35f, 0f) + BaseStats.CenterPosition;
        }

        // The low anchor reuses the "SHADOW" bone and falls back to the actor's origin.
        Bone lowerBone = m_spineAnimation.skeleton.FindBone("SHADOW");
        BoneFollower d = LowerEffectAnchor.GetComponent<BoneFollower>();
        if (lowerBone != null)
        {
            d.enabled = true;
            d.SkeletonRenderer = m_spineAnimation;
            d.bone = lowerBone;
            d.boneName = lowerBone.Data.Name;
            d.followBoneRotation = false;
        }
        else
        {
            if(d != null)
            {
                d.enabled = false;
            }
            LowerEffectAnchor.transform.localPosition = Vector3.zero;
        }

        // Assigned through the setter, so OnHealthChanged and the low-health check run. Saved
        // health restores a damaged ally.
        Health = (data == null) ? MaxHealth : data.Health;
        // Enemies start with no AP and allies with a full 3. The full assignment can already grant
        // the Auto traits loaded by SetBaseStat.
        CurrentATBPercentage = IsEnemy ? 0 : MAX_ATB;
        FlipHorizontal = false;
        BreakPoint = MaxBreakPoint;
        BlockModifier = 1f;
        SideStepDelay = 0f;
        ComboInput = false;
        Cancellable = false;
        SkillRelease = false;
        // Stationary actors may act from the start; the others stay idle in RunAI until isReady is
        // set.
        isReady = Traits.ContainsKey(TraitTypes.Stationary);
        LastDamageReceivedModifier = 1f;
        rankSwitchDelay = 0f;
        specialAttackLoopCounter = 0;

        IsKnockback = false;
        KnockBackSpeed = 100f;
        Friction = 0.8f;
        Threshold = 10f;
        CurrentKnockBackSpeed = 0f;
        KnockbackSpeedLimit = 0f;
        // An enemy's knockback stops 50 units past the first enemy's forward side-step edge. When
        // the enemy list is empty, this actor's own edge is used.
        if (isEnemy)
        {
            if(GetActors(true).Count > 0)
            {
                KnockbackXLimit = GetActors(true)[0].SideStepXMax + 50f;
            }
            else
            {
                KnockbackXLimit = SideStepXMax + 50f;
            }
        }
        else
        {
            KnockbackXLimit = -150f;
        }

        IsPositionFixed = false;
        FixedPosition = Vector3.zero;

        AIReset = false;
        AIActionPoint = 0;
        AIAPDecision = false;
        // -1 marks RunAI's rolls as not yet made.
        m_aggressiveModifier = -1;
        m_LRSkillModifier = -1;
        m_AIBlockDecision = false;

        isDOT = false;
        CastVFX = null;
        // The callback ends the hold; HoldState replaces the 999 interval before each start.
        m_holdStateTimer = new RGTimer(999f, () => IsHoldState = false);

        // InitializeCharacterMoves reads IsRanged from SetBaseStat and ends with SetState(Idle).
        // That call needs the skeleton and the hold timer created above.
        SetOnHitAction(character);
        InitializeCharacterMoves(IsRanged, IsEnemy, BaseStats.isBoss);

        AssignAIBehaviour(character);

        // Each non-boss ally adds its MaxHealth to the battle's damage-taken threshold, unless a
        // checkpoint was reached.
        if (!IsEnemy && !BaseStats.isBoss && !CheckpointManager.CheckpointReached)
        {
            BattleManager.Instance.DamageTakenThreshold += MaxHealth;
        }
    }

    /// <summary>
    /// Recomputes every stat from BaseStats, the level and the current factors, then rebuilds the
    /// trait dictionary.
    /// </summary>
    public void SetBaseStat(int levelModifier, bool isEnemy, ActorData data = null)
    {
        this.AttackType = BaseStats.AttackType;
        IsRanged = BaseStats.isRanged;

        // Reads IsEnemy rather than the isEnemy argument, so Initialize must set IsEnemy first.
        // The stage's EnemyLevelBoost raises only the level used below.
        if (IsEnemy)
        {
            levelModifier += StageManager.Instance.m_data.EnemyLevelBoost;
        }

        // Base plus linear growth plus 5% of base per level, all times HPFactor. Example: base
        // 1000, growth 20, level 10, factor 1 gives 1000 + 200 + 500 = 1700.
        MaxHealth = Mathf.FloorToInt(
            (BaseStats.MaxHealth + 
            (levelModifier * BaseStats.MaxHealthGrowth) + 
            (BaseStats.MaxHealth * 0.05f * levelModifier)) 
        * HPFactor);
        // Floored at 1 so HealthPercentage and the health ratios never divide by zero.
        MaxHealth = Mathf.Max(1, MaxHealth);

        // Example: Concentration 5 with MaxHealth 1700 gives 170 break points.
        MaxBreakPoint = BaseStats.Concentration * MaxHealth * 0.02f;
        MaxBreakPoint = Mathf.Max(1, MaxBreakPoint);
        BreakPointRechargeRate = BaseStats.BreakPointRechargeRate;

        // Written through the setter, so the stored value is the one before Haste or Slow.
        ATBRechargeRate = Mathf.FloorToInt((BaseStats.ATBRechargeRate + (levelModifier * BaseStats.ATBRechargeRateGrowth)) * ATBRechargeRateFactor);

        Range = BaseStats.Range;
        CriticalRate = BaseStats.CriticalRate * CriticalRateFactor;
        Category = BaseStats.Category;

        // Physical damage uses the same formula as health, with ATKFactor. Nether damage grows
        // linearly only and ignores ATKFactor.
        SlashingDamage = Mathf.FloorToInt((BaseStats.SlashingDamage + (levelModifier * BaseStats.SlashingDamageGrowth) + (BaseStats.SlashingDamage * 0.05f * levelModifier)) * ATKFactor);
        PiercingDamage = Mathf.FloorToInt((BaseStats.PiercingDamage + (levelModifier * BaseStats.PiercingDamageGrowth) + (BaseStats.PiercingDamage * 0.05f * levelModifier)) * ATKFactor);
        CrushingDamage = Mathf.FloorToInt((BaseStats.CrushingDamage + (levelModifier * BaseStats.CrushingDamageGrowth) + (BaseStats.CrushingDamage * 0.05f * levelModifier)) * ATKFactor);
        NetherDamage = BaseStats.NetherDamage + (levelModifier * BaseStats.NetherDamageGrowth);

        // Defenses scale with DEFFactor only, not with level.
        SlashingDefense = Mathf.FloorToInt((BaseStats.SlashingDefense * DEFFactor));
        PiercingDefense = Mathf.FloorToInt((BaseStats.PiercingDefense * DEFFactor));
        CrushingDefense = Mathf.FloorToInt((BaseStats.CrushingDefense * DEFFactor));

        ReductionModifier = BaseStats.ReductionModifier + BlockReductionFactor;

        // Copied so per-actor edits of ProjectileList never alter the shared CharacterData array.
        ProjectileList = new string[BaseStats.DefaultProjectileList.Length];
        Array.Copy(BaseStats.DefaultProjectileList, ProjectileList, BaseStats.DefaultProjectileList.Length);

        TraitTypes[] baseTraits = BaseStats.BaseTraits;

        // Existing traits are removed through RemoveAllTraits before the dictionary is replaced.
        if (Traits != null)
        {
            RemoveAllTraits(true);
        }
        Traits = new Dictionary<TraitTypes, BehaviourTrait>();

        // Base traits get duration -3. Dictionary.Add throws if BaseTraits lists a type twice.
        for (int i = 0; i < baseTraits.Length; i++)
        {
            BehaviourTrait trait = new BehaviourTrait(this, baseTraits[i], -3f);
            Traits.Add(baseTraits[i], trait);
            // Base-trait VFX is hidden while the stage is in its Running phase.
            if (StageManager.CurrentState == StageState.Running)
            {
                trait.HideVFX();
            }
        }

        // Saved traits are added only when not already present as base traits, so duplicates are
        // skipped rather than throwing.
        if (data != null)
        {
            for (int i = 0; i < data.Traits.Count; i++)
            {
                if (!Traits.ContainsKey(data.Traits[i]))
                {
                    Traits.Add(data.Traits[i], new BehaviourTrait(this, data.Traits[i]));
                }
            }
        }

        // Hidden actors start with their skeleton switched off.
        if (Traits.ContainsKey(TraitTypes.Hidden))
        {
            m_spineAnimation.gameObject.SetActive(false);
        }
    }

    public void InitializeCharacterMoves(bool isRanged, bool isEnemy, bool isBoss)
    {
        // Replaces the whole table, so states from an earlier call are dropped.
        States = new Dictionary<StateTypes, BehaviourState>();

        //Player Behaviour
        if (!isEnemy && isBoss)
        {
            // leaderX sits one side-step area plus 100 units behind the allied boxes. Example:
            // EnemySideStepMin 0, SideStepArea 90 and AllySideStepMax 200 give -390.
            float leaderMultiplier = 100f;
            float leaderX = BattleManager.Instance.EnemySideStepMin - BattleManager.Instance.SideStepArea - BattleManager.Instance.AllySideStepMax - leaderMultiplier;

            // The leader runs between leaderX and 100 units further back, at depth -30.
            States.Add(StateTypes.Running, new RunningState(this, new Vector3(leaderX, 0f, 0f), new Vector3(leaderX - leaderMultiplier, 0f, -30f), 3f, 1f, 1f, 2f));
            States.Add(StateTypes.Idle, new StayBehindState(this, leaderMultiplier));
            States.Add(StateTypes.Die, new DieState(this));
            States.Add(StateTypes.Victory, new VictoryState(this));
            States.Add(StateTypes.Exhausted, new ExhaustedState(this));

            // Equipped spell i goes to cast/release slot 2, 1 or 3 in that order and gets
            // OverdriveAlligntment i. Both arrays hold three entries, so at most three spells fit.
            StateTypes[] skillCastStates = { StateTypes.Skill2Cast, StateTypes.Skill1Cast, StateTypes.Skill3Cast };
            StateTypes[] skillReleaseStates = { StateTypes.Skill2Release, StateTypes.Skill1Release, StateTypes.Skill3Release };

            for (int i = 0; i < GeneralDataManager.Instance.EquipedSpellList.Count; i++)
            {
                // Built by reflection: each SkillID name must match a SkillReleaseState subclass
                // with an (Actor, OverdriveAlligntment) constructor.
                SkillReleaseState skill = (SkillReleaseState)Activator.CreateInstance(Type.GetType(GeneralDataManager.Instance.EquipedSpellList[i].ToString()), this, (OverdriveAlligntment)i);

                States.Add(skillCastStates[i], new SkillCastState(this, skill, skillReleaseStates[i], true));
                States.Add(skillReleaseStates[i], skill);

                BattleManager.Instance.SpellIcon[i].spriteName = GeneralDataManager.Instance.EquipedSpellList[i].ToString();
            }

            // Leader inputs: basic uses slot 1 paid from MainODGauge, defense slot 2 from
            // UpODGauge, and offense slot 3 from DownODGauge. Each handler needs its slot filled,
            // and it does nothing unless the gauge covers the cost and the skill is usable.
            OnBasicInputTriggered = () =>
            {
                SkillReleaseState state = (SkillReleaseState)States[StateTypes.Skill1Release];
                if (BattleManager.Instance.MainODGauge >= state.Cost && state.IsUsable)
                {
                    CameraFocusOnActor.Instance.SetActor(this, 100);
                    FlipHorizontal = false;
                    SetState(StateTypes.Skill1Release);
                    BattleManager.Instance.LeaderSpellGradeCounter += 25;
                }
            };

            OnSkillDefenseInputTriggered = () =>
            {
                SkillReleaseState state = (SkillReleaseState)States[StateTypes.Skill2Release];
                if (BattleManager.Instance.UpODGauge >= state.Cost && state.IsUsable)
                {
                    CameraFocusOnActor.Instance.SetActor(this, 100);
                    FlipHorizontal = false;
                    SetState(StateTypes.Skill2Release);
                    BattleManager.Instance.LeaderSpellGradeCounter += 25;
                }
            };

            OnSkillOffenseInputTriggered = () =>
            {
                SkillReleaseState state = (SkillReleaseState)States[StateTypes.Skill3Release];
                if (BattleManager.Instance.DownODGauge >= state.Cost && state.IsUsable)
                {
                    CameraFocusOnActor.Instance.SetActor(this, 100);
                    FlipHorizontal = false;
                    SetState(StateTypes.Skill3Release);
                    BattleManager.Instance.LeaderSpellGradeCounter += 25;
                }
            };
        }
        else
        {
            #region AI Move setup
            if (isEnemy)
            {
                // Enemy skill i goes to cast/release slot i+1, so the arrays allow up to three.
                if (BaseStats.Skills.Length > 0)
                {
                    StateTypes[] skillCastStates = { StateTypes.Skill1Cast, StateTypes.Skill2Cast, StateTypes.Skill3Cast };
                    StateTypes[] skillReleaseStates = { StateTypes.Skill1Release, StateTypes.Skill2Release, StateTypes.Skill3Release };

                    for (int i = 0; i < BaseStats.Skills.Length; i++)
                    {
                        SkillReleaseState skill = (SkillReleaseState)Activator.CreateInstance(Type.GetType(BaseStats.Skills[i].ToString()), this, OverdriveAlligntment.None);

                        States.Add(skillCastStates[i], new SkillCastState(this, skill, skillReleaseStates[i], false));
                        States.Add(skillReleaseStates[i], skill);

                    }
                }

                // With two skills, defense casts skill 1 and offense casts skill 2; with one, both
                // cast skill 1. With any other count, no skill handler is set here. An unusable
                // skill falls back to a basic attack.
                if (BaseStats.Skills.Length == 2)
                {
                    OnSkillDefenseInputTriggered = () =>
                    {
                        SkillReleaseState skill = (SkillReleaseState)States[StateTypes.Skill1Release];
                        if (!skill.IsUsable)
                        {
                            BasicInput();
                        }
                        else
                        {
                            SetState(StateTypes.Skill1Cast);
                        }
                    };

                    OnSkillOffenseInputTriggered = () =>
                    {
                        SkillReleaseState skill = (SkillReleaseState)States[StateTypes.Skill2Release];
                        if (!skill.IsUsable)
                        {
                            BasicInput();
                        }
                        else
                        {
                            SetState(StateTypes.Skill2Cast);
                        }
                    };
                }
                else if (BaseStats.Skills.Length == 1)
                {
                    OnSkillDefenseInputTriggered = () =>
                    {
                        SkillReleaseState skill = (SkillReleaseState)States[StateTypes.Skill1Release];
                        if (!skill.IsUsable)
                        {
                            BasicInput();
                        }
                        else
                        {
                            SetState(StateTypes.Skill1Cast);
                        }
                    };

                    OnSkillOffenseInputTriggered = () =>
                    {
                        SkillReleaseState skill = (SkillReleaseState)States[StateTypes.Skill1Release];
                        if (!skill.IsUsable)
                        {
                            BasicInput();
                        }
                        else
                        {
                            SetState(StateTypes.Skill1Cast);
                        }
                    };
                }
            }
            #endregion
            else
            {
                // Allies load only the deathblow equipped for their character type, into slot 1.
                // Without one, Skill1Cast is missing, and the deathblow branches below index it.
                foreach (KeyValuePair<CharacterTypes, SkillID> kvp in GeneralDataManager.EquipedDeathblowDictionary)
                {
                    if (kvp.Key == BaseStats.CharacterType)
                    {
                        SkillReleaseState skill = (SkillReleaseState)Activator.CreateInstance(Type.GetType(kvp.Value.ToString()), this, OverdriveAlligntment.None);

                        States.Add(StateTypes.Skill1Cast, new SkillCastState(this, skill, StateTypes.Skill1Release, false));
                        States.Add(StateTypes.Skill1Release, skill);
                        break;
                    }
                }
            }

            // Ranged attackers change state straight from the input; melee attackers go through
            // Preparation first.
            if (isRanged)
            {
                OnBasicInputTriggered = () =>
                {
                    // With no AP, a combo already queued, or no targetable opponent, the press
                    // does nothing.
                    if (ActionPoint <= 0 || ComboInput || GetFrontmostActor(false) == null)
                    {
                        return;
                    }

                    // Ally presses update the shared combo UI. CachedAttackCounter is read here,
                    // before the counter advances at the end.
                    if (!isEnemy)
                    {
                        BattleManager.Instance.CurrentAllyAttacker = this;
                        if (BattleManager.Instance.ComboSlotCounter == 0)
                        {
                            BattleManager.Instance.ResetAutoSkillUI(true);
                        }
                        BattleManager.Instance.UpdateAutoSkillUI(BaseStats.CharacterType.ToString());
                        CachedAttackCounter = BattleManager.Instance.ComboSlotCounter;
                        ButtonClick();
                    }

                    // Pressing mid-attack queues the next hit instead of changing state.
                    if (CurrentState == States[StateTypes.Attack] || CurrentState == States[StateTypes.Combo] || CurrentState == States[StateTypes.LinkAttack])
                    {
                        ComboInput = true;
                    }
                    else if (BattleManager.Instance.ComboSlotItem[CachedAttackCounter].IsSuper && 
                            !isEnemy && !Traits.ContainsKey(TraitTypes.Cripple))
                    {
                        // A super combo slot, or the Frenzy trait, triggers the deathblow unless
                        // the actor is Crippled. Close-range deathblows charge in through
                        // Preparation first.
                        BattleManager.Instance.UseDeathblowEffect(this, new Vector3(0, 0, 0));
                        AudioController.Play("deathblow_charge");
                        BattleManager.Instance.isDeathblow = true;
                        if (((SkillCastState)States[StateTypes.Skill1Cast]).IsCloseRange)
                        {
                            ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                            SetState(StateTypes.Preparation);
                        }
                        else
                        {
                            SetState(StateTypes.Skill1Release);
                        }
                    }
                    else if (Traits.ContainsKey(TraitTypes.Frenzy) && !isEnemy && !Traits.ContainsKey(TraitTypes.Cripple))
                        {
                        BattleManager.Instance.UseDeathblowEffect(this, new Vector3(0, 0, 0));
                        AudioController.Play("deathblow_charge");
                        BattleManager.Instance.isDeathblow = true;
                        if (((SkillCastState)States[StateTypes.Skill1Cast]).IsCloseRange)
                        {
                            ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                            SetState(StateTypes.Preparation);
                        }
                        else
                        {
                            SetState(StateTypes.Skill1Release);
                        }
                    }
                    else if (BattleManager.Instance.AttackLink && !isEnemy)
                    {
                        // Link attacks are for allies only.
                        SetState(StateTypes.LinkAttack);
                    }
                    else if (ActionPoint == 1)
                    {
                        // At exactly 1 AP allies use the finisher; enemies pick an attack at
                        // random at any AP.
                        if (isEnemy)
                        {
                            SetState(RandomizeAttack());
                        }
                        else
                        {
                            SetState(StateTypes.Finisher);
                        }
                    }
                    else
                    {
                        
                        if (isEnemy)
                        {
                            SetState(RandomizeAttack());
                        }
                        else
                        {
                            SetState(StateTypes.Attack);
                        }
                        
                    }

                    if (!isEnemy)
                    {
                        // Cycles through 0 to SuperAttackHitRequirement - 1. With 5, the sixth
                        // press is back on slot 0.
                        BattleManager.Instance.ComboSlotCounter = (BattleManager.Instance.ComboSlotCounter + 1) % BattleManager.Instance.SuperAttackHitRequirement;
                    }
                };
                // The ranged ChargeState uses the same arguments as the melee one; its
                // AfterChargeState is reassigned before each use.
                States.Add(StateTypes.Preparation, new ChargeState(this, 900f, 0, 100f));
                States.Add(StateTypes.Attack, new AttackRangeState(this));
                States.Add(StateTypes.Combo, new ComboRangeState(this));
                States.Add(StateTypes.Finisher, new FinisherRangeState(this));
                States.Add(StateTypes.LinkAttack, new LinkAttackRangeState(this));
            }
            else
            {
                OnBasicInputTriggered = () =>
                {
                    if (ActionPoint <= 0 || ComboInput || GetFrontmostActor(false) == null)
                    {
                        return;
                    }

                    if (!isEnemy)
                    {
                        BattleManager.Instance.CurrentAllyAttacker = this;
                        if (BattleManager.Instance.ComboSlotCounter == 0)
                        {
                            BattleManager.Instance.ResetAutoSkillUI(true);
                        }
                        BattleManager.Instance.UpdateAutoSkillUI(BaseStats.CharacterType.ToString());
                        CachedAttackCounter = BattleManager.Instance.ComboSlotCounter;
                        ButtonClick();
                    }

                    if (CurrentState == States[StateTypes.Attack] || CurrentState == States[StateTypes.Combo] || CurrentState == States[StateTypes.LinkAttack])
                    {
                        ComboInput = true;
                    }
                    else if (CurrentState == States[StateTypes.Preparation] && ActionPoint >= 2)
                    {
                        // During Preparation, a press queues a combo only with 2 or more AP; any
                        // other press during Preparation is dropped by the check below.
                        ComboInput = true;
                    }
                    else if(CurrentState != States[StateTypes.Preparation])
                    {
                        if (BattleManager.Instance.ComboSlotItem[CachedAttackCounter].IsSuper && 
                            !isEnemy && !Traits.ContainsKey(TraitTypes.Cripple))
                        {
                            BattleManager.Instance.UseDeathblowEffect(this, new Vector3(0, 0, 0));
                            AudioController.Play("deathblow_charge");
                            BattleManager.Instance.isDeathblow = true;
                            if (((SkillCastState)States[StateTypes.Skill1Cast]).IsCloseRange)
                            {
                                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                                SetState(StateTypes.Preparation);
                            }
                            else
                            {
                                SetState(StateTypes.Skill1Release);
                            }
                        }
                        else if (Traits.ContainsKey(TraitTypes.Frenzy) && !isEnemy && !Traits.ContainsKey(TraitTypes.Cripple))
                        {
                            BattleManager.Instance.UseDeathblowEffect(this, new Vector3(0, 0, 0));
                            AudioController.Play("deathblow_charge");
                            BattleManager.Instance.isDeathblow = true;
                            if (((SkillCastState)States[StateTypes.Skill1Cast]).IsCloseRange)
                            {
                                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                                SetState(StateTypes.Preparation);
                            }
                            else
                            {
                                SetState(StateTypes.Skill1Release);
                            }
                        }
                        else if (BattleManager.Instance.AttackLink && !isEnemy)
                        {
                            // Link attacks tint the ghost trail blue and charge in first.
                            m_ghostingEffect.color = new Color32(100, 120, 255, 0);
                            ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.LinkAttack;
                            SetState(StateTypes.Preparation);
                        }
                        else
                        {
                            // Sets the follow-up after Preparation: finisher at 1 AP for allies, a
                            // random attack at 1 AP for enemies, otherwise a normal attack.
                            if (ActionPoint == 1)
                            {
                                if (isEnemy)
                                {
                                    ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = RandomizeAttack();
                                }
                                else
                                {
                                    ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                                }
                            }
                            else
                            {
                                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                            }

                            SetState(StateTypes.Preparation);
                        }
                    }

                    if (!isEnemy)
                    {
                        // Determines the grade by the number of hits
                        BattleManager.Instance.ComboSlotCounter = (BattleManager.Instance.ComboSlotCounter + 1) % BattleManager.Instance.SuperAttackHitRequirement;
                    }
                };
                States.Add(StateTypes.Preparation, new ChargeState(this, 900f, 0, 100f));
                States.Add(StateTypes.Attack, new AttackState(this));
                States.Add(StateTypes.Combo, new ComboState(this));
                States.Add(StateTypes.Finisher, new FinisherState(this));
                States.Add(StateTypes.LinkAttack, new LinkAttackState(this));
            }

            // The running bounds are read now, so they come from this actor's side-step box at
            // construction time.
            States.Add(StateTypes.Running, new RunningState(this, new Vector3(SideStepXMax, 0f, 0f), new Vector3(SideStepXMin, 0f, -30f), 2f, 1f, 1f, 2f));
            States.Add(StateTypes.Idle, new IdleState(this));
            States.Add(StateTypes.Die, new DieState(this));
            States.Add(StateTypes.Victory, new VictoryState(this));

            idleMoveFrontDelay = 0;
            idleMoveBackDelay = 0;
            if (SpineAnimationList.IdleToSideStepFront != string.Empty && SpineAnimationList.IdleToSideStepBack != string.Empty)
            {
                // Delays are 80% of each transition animation's duration.
                idleMoveFrontDelay = (float)SpineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(SpineAnimationList.IdleToSideStepFront).Duration * 0.8f;
                idleMoveBackDelay = (float)SpineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(SpineAnimationList.IdleToSideStepBack).Duration * 0.8f;
            }
            // Side-step, counter, block and flinch states are shared by every non-leader role.
            States.Add(StateTypes.SideStep, new SideStepJumpState(this, BaseStats.DashMinimumSpeed, BaseStats.DashDivider, idleMoveFrontDelay, idleMoveBackDelay, BaseStats.FrontLandingSpeed, BaseStats.BackLandingSpeed));
            States.Add(StateTypes.Counter, new CounterState(this, 1f));
            States.Add(StateTypes.Block, new BlockState(this));
            States.Add(StateTypes.Flinch, new FlinchState(this));
        }


        // Every path ends in Idle, which also resets block state, range and hold through SetState.
        SetState(StateTypes.Idle);
    }

    /// <summary>
    /// OnHit is cleared first so repeated setups do not stack handlers. A non-null OnHit also stops
    /// GetDamage's default light camera shake for these three heavy types.
    /// </summary>
    public void SetOnHitAction(CharacterTypes character)
    {
        OnHit = null;
        if (character == CharacterTypes.RedDragon || character == CharacterTypes.Treant || character == CharacterTypes.Hivetreant)
        {
            OnHit += () =>
            {
                AudioController.Play("impact");
                CameraShake.instance.ForceShake(0, 10);
            };
        }
    }

    /// <summary>
    /// Types not listed get null, and BattleStateUpdate then drives them with RunAI.
    /// </summary>
    public void AssignAIBehaviour(CharacterTypes character)
    {
        if(character == CharacterTypes.RedDragon)
        {
            AI = new DragonBehaviour(this);
        }
        else if (character == CharacterTypes.GoblinSword)
        {
            AI = new GoblinSwordBehaviour(this);
        }
        else if (character == CharacterTypes.Gladiator)
        {
            AI = new GladiatorBehaviour(this);
        }
        else if (character == CharacterTypes.SkeletonBride)
        {
            AI = new SkeletonBrideBehaviour(this);
        }
        else if (character == CharacterTypes.SkeletonBrideBoss)
        {
            AI = new SkeletonBrideBossBehaviour(this);
        }
        else if (character == CharacterTypes.Mushroom)
        {
            AI = new MushroomBehaviour(this);
        }
        else if (character == CharacterTypes.Manticore)
        {
            AI = new ManticoreBehaviour(this);
        }
        else if(character == CharacterTypes.GoldManticore)
        {
            AI = new GoldManticoreBehaviour(this);
        }
        else if (character == CharacterTypes.LesserManticore)
        {
            AI = new LesserManticoreBehaviour(this);
        }
        else if (character == CharacterTypes.Orc)
        {
            AI = new OrcBehaviour(this);
        }
        else if (character == CharacterTypes.Pendekar)
        {
            AI = new PendekarBehaviour(this);
        }
        else if (character == CharacterTypes.Werewolf)
        {
            AI = new WerewolfBehaviour(this);
        }
        else if (character == CharacterTypes.Hydra)
        {
            AI = new HydraBehaviour(this);
        }
        else if(character == CharacterTypes.HydraSpawn)
        {
            AI = new HydraSpawnBehaviour(this);
        }
        else if(character == CharacterTypes.Wraith)
        {
            AI = new WraithBehaviour(this);
        }
        else if (character == CharacterTypes.WraithClone || character == CharacterTypes.WraithThrone)
        {
            AI = new WraithCloneBehaviour(this);
        }
        else if (character == CharacterTypes.WraithThrone)
        {
            AI = new WraithThroneBehaviour(this);
        }
        else if (character == CharacterTypes.Paladin || character == CharacterTypes.PaladinIria)
        {
            AI = new PaladinBehaviour(this);
        }
        else if(character == CharacterTypes.Sniper)
        {
            AI = new SniperBehaviour(this);
        }
        else if(character == CharacterTypes.Micena)
        {
            AI = new MicenaBehaviour(this);
        }
        else if (character == CharacterTypes.CaptainSoldierShieldA)
        {
            AI = new CaptainShieldABehaviour(this);
        }
        else if (character == CharacterTypes.CaptainSoldierShieldBBoss)
        {
            AI = new ImperialShieldCaptainBehaviour(this);
        }
        else if (character == CharacterTypes.Mercer)
        {
            AI = new LegionSpellCaptainBehaviour(this);
        }
        else if (character == CharacterTypes.SpellweaverUnderlingHaster)
        {
            AI = new SpellweaverUnderlingBehaviour(this);
        }
        else if (character == CharacterTypes.CrystalGolem)
        {
            AI = new CrystalGolemBehaviour(this);
        }
        else if (character == CharacterTypes.Crystaling)
        {
            AI = new CrystalingBehaviour(this);
        }
        else if (character == CharacterTypes.Wolfman)
        {
            AI = new WolfmanBehaviour(this);
        }
        else if (character == CharacterTypes.EvilNoble)
        {
            AI = new EvilNobleBehaviour(this);
        }
        else if(character == CharacterTypes.IceDragon)
        {
            AI = new IceDragonBehaviour(this);
        }
        else if (character == CharacterTypes.GreenDragon)
        {
            AI = new GreenDragonBehaviour(this);
        }
        else if (character == CharacterTypes.Minotaur)
        {
            AI = new MinotaurBehaviour(this);
        }
        else if (character == CharacterTypes.Ogre)
        {
            AI = new OgreBehaviour(this);
        }
        else if(character == CharacterTypes.WillowBoss)
        {
            AI = new WillowBossBehaviour(this);
        }
        else if(character == CharacterTypes.HydraSpawnBoss)
        {
            AI = new HydraSpawnBossBehaviour(this);
        }
        else if (character == CharacterTypes.GigaGolem)
        {
            AI = new GigaGolemBehaviour(this);
        }
        else if(character == CharacterTypes.SkeletonMeleeBoss)
        {
            AI = new SkeletonMeleeBossBehaviour(this);
        }
        else if(character == CharacterTypes.MyrmidonArcherBoss)
        {
            AI = new MyrmidonArcherBossBehaviour(this);
        }
        else if (character == CharacterTypes.ThronePartA)
        {
            AI = new ThronePartABehaviour(this);
        }
        else if (character == CharacterTypes.ThronePartB)
        {
            AI = new ThronePartBBehaviour(this);
        }
        else if (character == CharacterTypes.ThronePartC)
        {
            AI = new ThronePartCBehaviour(this);
        }
        else if (character == CharacterTypes.SquireFinalBoss)
        {
            AI = new SquireFinalBossBehaviour(this);
        }
        else if (character == CharacterTypes.SquireBoss)
        {
            AI = new SquireFirstBossBehaviour(this);
        }
        else if(character == CharacterTypes.Grim || character == CharacterTypes.Grim2)
        {
            AI = new GrimBehaviour(this);
        }
        else if (character == CharacterTypes.Grim3)
        {
            AI = new FinalGrimBehaviour(this);
        }
        else if (character.ToString().Contains("Grim"))
        {
            // The substring test must stay after the Grim, Grim2 and Grim3 cases so those keep
            // their own behaviours.
            AI = new FallenLegionBehaviour(this);
        }
        else if (character == CharacterTypes.Gargoyle)
        {
            AI = new GargoyleBehaviour(this);
        }
        else if (character == CharacterTypes.ZulfiqarBoss)
        {
            AI = new ZulfiqarBossBehaviour(this);
        }
        else if (character == CharacterTypes.LonginusBoss)
        {
            AI = new ExemplarBossBehaviour(this);
        }
        else if (character == CharacterTypes.MjolnirBoss)
        {
            AI = new MjolnirBossBehaviour(this);
        }
        else if (character == CharacterTypes.ApollonBoss)
        {
            AI = new ApollonBossBehaviour(this);
        }
        else if (character == CharacterTypes.WinchesterBoss)
        {
            AI = new WinchesterBossBehaviour(this);
        }
        else if(character == CharacterTypes.DardanellesBossPrincess || character == CharacterTypes.DardanellesBossLegate)
        {
            AI = new DardanellesBossBehaviour(this);
        }
        else if (character == CharacterTypes.CaptainSoldierSpellBBoss)
        {
            AI = new GolemancerBehaviour(this);
        }
        else if (character == CharacterTypes.GladiatorBoss)
        {
            AI = new GladiatorBossBehaviour(this);
        }
        else if(character == CharacterTypes.CultRitualistAegis)
        {
            AI = new RitualistAegisBehaviour(this);
        }
        else if(character == CharacterTypes.GoblinLeader)
        {
            AI = new GoblinLeaderBehaviour(this);
        }
        else if(character == CharacterTypes.SoldierShieldABoss)
        {
            AI = new SoldierShieldABossBehaviour(this);
        }
        else if(character == CharacterTypes.Bacca)
        {
            AI = new BaccaBehaviour(this);
        }
        else if(character == CharacterTypes.CultRitualistBoss)
        {
            AI = new CultRitualistBossBehaviour(this);
        }
        else if(character == CharacterTypes.Placidus)
        {
            AI = new PlacidusBehaviour(this);
        }
        else if(character == CharacterTypes.SoldierSpellMagicTutorial)
        {
            AI = new MagicTutorialBehaviour(this);
        }
        else if(character == CharacterTypes.SoldierMeleeB)
        {
            AI = new SoldierMeleeBBehaviour(this);
        }
        else if(character == CharacterTypes.CaptainSoldierSpellA || character == CharacterTypes.CaptainSoldierSpellB)
        {
            AI = new CaptainSoldierSpellBehaviour(this);
        }
        else if (character == CharacterTypes.DarkPaladin)
        {
            AI = new DarkPaladinBehaviour(this);
        }
        else
        {
            AI = null;
        }
    }

    // The level SetBaseStat grows the stats with.
    private int StatLevel
    {
        get { return LevelModifier + (IsEnemy ? StageManager.Instance.m_data.EnemyLevelBoost : 0); }
    }

    /// <summary>
    /// Same formula as SetBaseStat. Example: base 200, growth 5, level 10, factor 1.2 gives
    /// floor((200 + 50 + 100) × 1.2) = 420.
    /// </summary>
    private int LeveledStat(float baseValue, float growth, float factor)
    {
        return Mathf.FloorToInt((baseValue + (StatLevel * growth) + (baseValue * 0.05f * StatLevel)) * factor);
    }

    /// <summary>
    /// Adds to HPFactor, while SetHP replaces it. The health fraction is read before MaxHealth
    /// changes, so it is kept: 850/1700 becomes 1020/2040.
    /// </summary>
    public void UpgradeHP(float addedFactor)
    {
        BattleManager.Instance.HpUpEffect(this);
        HPFactor += addedFactor;

        float modifier = HealthPercentage;
        MaxHealth = LeveledStat(BaseStats.MaxHealth, BaseStats.MaxHealthGrowth, HPFactor);
        Health = Mathf.FloorToInt(modifier * MaxHealth);
        BattleManager.Instance.UpdateCharacterMaxHP(BattleManager.Instance.GetActorFormation(BaseStats.CharacterType));
    }

    /// <summary>
    /// Same as UpgradeHP but with the factor replaced, so the kept fraction is applied to the new
    /// maximum.
    /// </summary>
    public void SetHP(float addedFactor)
    {
        BattleManager.Instance.HpUpEffect(this);
        HPFactor = addedFactor;

        float modifier = HealthPercentage;
        MaxHealth = LeveledStat(BaseStats.MaxHealth, BaseStats.MaxHealthGrowth, HPFactor);
        Health = Mathf.FloorToInt(modifier * MaxHealth);
        BattleManager.Instance.UpdateCharacterMaxHP(BattleManager.Instance.GetActorFormation(BaseStats.CharacterType));
    }

    /// <summary>
    /// Adds to ATKFactor and recomputes the three physical damages; Nether damage is left
    /// unchanged.
    /// </summary>
    public void UpgradeATK(float addedFactor)
    {
        BattleManager.Instance.AttackUpEffect(this);
        ATKFactor += addedFactor;
        SlashingDamage = LeveledStat(BaseStats.SlashingDamage, BaseStats.SlashingDamageGrowth, ATKFactor);
        PiercingDamage = LeveledStat(BaseStats.PiercingDamage, BaseStats.PiercingDamageGrowth, ATKFactor);
        CrushingDamage = LeveledStat(BaseStats.CrushingDamage, BaseStats.CrushingDamageGrowth, ATKFactor);
    }

    /// <summary>
    /// Replaces ATKFactor and recomputes the three physical damages with the level formula.
    /// </summary>
    public void SetATK(float addedFactor)
    {
        BattleManager.Instance.AttackUpEffect(this);
        ATKFactor = addedFactor;
        SlashingDamage = LeveledStat(BaseStats.SlashingDamage, BaseStats.SlashingDamageGrowth, ATKFactor);
        PiercingDamage = LeveledStat(BaseStats.PiercingDamage, BaseStats.PiercingDamageGrowth, ATKFactor);
        CrushingDamage = LeveledStat(BaseStats.CrushingDamage, BaseStats.CrushingDamageGrowth, ATKFactor);
    }

    public void UpgradeDEF(float addedFactor)
    {
        BattleManager.Instance.DefenseUpEffect(this);
        DEFFactor += addedFactor;
        // Truncation equals flooring here for non-negative products.
        SlashingDefense = (int)(BaseStats.SlashingDefense * DEFFactor);
        PiercingDefense = (int)(BaseStats.PiercingDefense * DEFFactor);
        CrushingDefense = (int)(BaseStats.CrushingDefense * DEFFactor);
    }

    public void SetDEF(float addedFactor)
    {
        BattleManager.Instance.DefenseUpEffect(this);
        DEFFactor = addedFactor;
        SlashingDefense = (int)(BaseStats.SlashingDefense * DEFFactor);
        PiercingDefense = (int)(BaseStats.PiercingDefense * DEFFactor);
        CrushingDefense = (int)(BaseStats.CrushingDefense * DEFFactor);
    }

    /// <summary>
    /// Adds to the block factor and rebuilds the reduction from the base value.
    /// </summary>
    public void UpgradeBlock(float addedFactor)
    {
        BattleManager.Instance.DefenseUpEffect(this);
        BlockReductionFactor += addedFactor;
        ReductionModifier = BaseStats.ReductionModifier + BlockReductionFactor;
    }

    /// <summary>
    /// Replaces the reduction with the given factor alone, unlike UpgradeBlock, which adds its
    /// increase to the base reduction.
    /// </summary>
    public void SetBlock(float addedFactor)
    {
        BattleManager.Instance.DefenseUpEffect(this);
        BlockReductionFactor = addedFactor;
        ReductionModifier = BlockReductionFactor;
    }

    public void UpgradeCriticalRate(float addedFactor)
    {
        BattleManager.Instance.AttackUpEffect(this);
        CriticalRateFactor += addedFactor;
        CriticalRate = BaseStats.CriticalRate * CriticalRateFactor;
    }

    /// <summary>
    /// The input is divided by 10, so 15 yields a factor of 1.5.
    /// </summary>
    public void SetCriticalRate(float addedFactor)
    {
        BattleManager.Instance.AttackUpEffect(this);
        CriticalRateFactor = (addedFactor) / 10f;
        CriticalRate = BaseStats.CriticalRate * CriticalRateFactor;
    }

    /// <summary>
    /// Uses StatLevel, so an enemy's stage boost is included just as in SetBaseStat.
    /// </summary>
    public void UpgradeAPRechargeRate(float addedFactor)
    {
        BattleManager.Instance.SpeedUpEffect(this);
        ATBRechargeRateFactor += addedFactor;
        ATBRechargeRate = Mathf.FloorToInt((BaseStats.ATBRechargeRate + (StatLevel * BaseStats.ATBRechargeRateGrowth)) * ATBRechargeRateFactor);
    }

    public void SetAPRechargeRate(float addedFactor)
    {
        BattleManager.Instance.SpeedUpEffect(this);
        ATBRechargeRateFactor = addedFactor;
        ATBRechargeRate = Mathf.FloorToInt((BaseStats.ATBRechargeRate + (StatLevel * BaseStats.ATBRechargeRateGrowth)) * ATBRechargeRateFactor);
    }

    void Update()
    {
        //ACCESSORIES
        if (States != null && CurrentState == States[StateTypes.Die])
        {
            // Runs even when isInitialized is false, so a dead Revivable actor's Die state can
            // count down its revive.
            if (Traits.ContainsKey(TraitTypes.Revivable) && ReviveTimer > 0 && !isReviving)
            {
                CurrentState.State(Time.deltaTime);
            }
        }

        if (!isInitialized)
        {
            return;
        }

        // Battle logic uses scaled time; PerfectBlockDelay below uses unscaled time.
        float deltaTime = Time.deltaTime * BattleManager.TimeScale;

        if (rankSwitchDelay > 0)
        {
            rankSwitchDelay -= deltaTime;
        }

        if (StageManager.CurrentState == StageState.EngageBattle || StageManager.CurrentState == StageState.EndingBattle)
        {
            if (Health > 0)
            {
                // A hidden actor watches for a Revivable member of its side in Die state. While
                // that ally is down, it reveals itself once; otherwise it stays parked 500 units
                // along +x from the ally.
                if (Traits.ContainsKey(TraitTypes.Hidden))
                {
                    List<Actor> enemies = GetActors(true);
                    for (int i = 0; i < enemies.Count; i++)
                    {
                        if (enemies[i] != this && enemies[i].Traits.ContainsKey(TraitTypes.Revivable))
                        {
                            if (enemies[i].CurrentState == enemies[i].States[StateTypes.Die])
                            {
                                if (!SpineAnimation.gameObject.activeInHierarchy && !isReviving)
                                {
                                    List<Actor> targets = GetActors(false);
                                    // Every opponent takes a hit with this actor as attacker and
                                    // 1500 knockback, which Knockback caps at 600, and then loses
                                    // all ATB.
                                    for (int j = 0; j < targets.Count; j++)
                                    {
                                        MotionModifier = 0f;
                                        KnockbackModifier = 1500f;
                                        targets[j].GetDamage(this, 0f, false, true);
                                        targets[j].CurrentATBPercentage = 0;
                                    }

                                    BattleManager.Instance.CurrentCameraPosition = new Vector3(CameraFocusOnActor.Instance.transform.localPosition.x, 195f, -400);
                                    BattleManager.Instance.UICamera.orthographicSize = 135f;
                                    BattleManager.Instance.LineSurpriseVFX.transform.localScale = new Vector3(600, 320, 0);
                                    CameraFocusOnActor.Instance.CameraXOffset = 0f;

                                    CameraFocusOnActor.Instance.transform.DOLocalMove(BattleManager.Instance.CurrentCameraPosition, 2).SetEase(Ease.OutQuad);
                                    SetState(StateTypes.Idle);
                                    CurrentATBPercentage = 0f;
                                    transform.position = new Vector3(enemies[i].transform.position.x, transform.position.y, transform.position.z);
                                    RemoveTraits(TraitTypes.SuperRegen);
                                    BattleManager.Instance.ThroneRevealEffect(enemies[i], new Vector3(0, 30, 0));
                                    m_spineAnimation.gameObject.SetActive(true);
                                    Shadow.gameObject.SetActive(true);
                                    SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[48]);

                                    // The callback runs when the ally revives and sends this
                                    // hidden actor back into hiding. Calls without a receiver act
                                    // on this actor, not on the ally.
                                    Actor actor = enemies[i];
                                    actor.OnRevive = () =>
                                    {
                                        if(actor != null)
                                        {
                                            if (BattleManager.Instance.EnemyLeader != null)
                                            {
                                                BattleManager.Instance.CurrentCameraPosition = new Vector3(CameraFocusOnActor.Instance.transform.localPosition.x, 195f, -400) + BattleManager.Instance.EnemyLeader.BaseStats.CameraOffset;
                                                float mod = Mathf.Abs(BattleManager.Instance.EnemyLeader.BaseStats.CameraOffset.z);
                                                BattleManager.Instance.UICamera.orthographicSize = 135f + (mod / 5);
                                                BattleManager.Instance.LineSurpriseVFX.transform.localScale = new Vector3(600 + mod, 320 + mod, 0);
                                                CameraFocusOnActor.Instance.CameraXOffset = BattleManager.Instance.EnemyLeader.BaseStats.CameraOffset.x;

                                                CameraFocusOnActor.Instance.transform.DOLocalMove(BattleManager.Instance.CurrentCameraPosition, 2).SetEase(Ease.OutQuad);
                                                RemoveTraits(false);
                                                isReviving = true;
                                                AddOrUpdateTraits(TraitTypes.SuperRegen, 99999f, 100, false);
                                                m_spineAnimation.gameObject.SetActive(false);
                                                Shadow.gameObject.SetActive(false);

                                                BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.WraithThrone, new Vector3(actor.Position.x + 200, 0, UnityEngine.Random.Range(-30f, 0f)));
                                                BattleManager.Instance.ThroneHideEffect(actor, new Vector3(0, 30, 0));
                                            }
                                        }
                                    };
                                }
                            }
                            else
                            {
                                // Leaving the Die state clears isReviving, so the next death of
                                // the ally can reveal this actor again.
                                isReviving = false;
                                Position = enemies[i].Position + new Vector3(500, 0, 0);
                            }
                        }
                    }
                }

                // Battle logic runs only for visible actors while the stage is neither cleared nor
                // lost.
                if (m_spineAnimation.gameObject.activeInHierarchy && !BattleManager.Instance.IsStageClear && !BattleManager.Instance.IsGameOver)
                {
                    BattleStateUpdate(deltaTime);
                }
            }

        }
        else if (StageManager.CurrentState == StageState.Running)
        {
            // Outside battle, only the Hidden trait decides visibility.
            m_spineAnimation.gameObject.SetActive(!Traits.ContainsKey(TraitTypes.Hidden));
            Shadow.gameObject.SetActive(!Traits.ContainsKey(TraitTypes.Hidden));
            if (!IsEnemy)
            {
                FlipHorizontal = false;
            }
            RunningStateUpdate(deltaTime);
        }
        else if (StageManager.CurrentState == StageState.EventDialogue)
        {
            m_spineAnimation.gameObject.SetActive(!Traits.ContainsKey(TraitTypes.Hidden));
            Shadow.gameObject.SetActive(!Traits.ContainsKey(TraitTypes.Hidden));
            if (States != null && CurrentState != States[StateTypes.Idle])
            {
                SetState(StateTypes.Idle);
            }
        }

        // HoldState freezes only the state tick; trait, recharge and AI logic above still run.
        if (IsHoldState)
        {
            m_holdStateTimer.Update(deltaTime);
        }
        else
        {
            CurrentState.State(deltaTime);
        }

        // Counted in unscaled time, so hit-stop slow-downs do not lengthen the perfect-block
        // cooldown.
        if (PerfectBlockDelay > 0f)
        {
            PerfectBlockDelay -= Time.deltaTime;
        }

    }

    /// <summary>
    /// Per-frame battle logic, run only while the actor is alive and visible.
    /// </summary>
    private void BattleStateUpdate(float deltaTime)
    {
        if (!IsEnemy && CurrentState == States[StateTypes.Running])
        {
            SetState(StateTypes.Idle);
        }

        // Paralysis, or Petrified on anything but Gargoyle, freezes the actor in Flinch with its
        // animation stopped and frees the current-attacker slot. Recharge and AI run only when
        // neither applies.
        if(!Traits.ContainsKey(TraitTypes.Paralysis))
        {
            if (!Traits.ContainsKey(TraitTypes.Petrified) || BaseStats.CharacterType == CharacterTypes.Gargoyle)
            {
                // Animation speed follows battle time scale unless the game is paused.
                if (!BattleManager.IsPaused)
                {
                    m_spineAnimation.timeScale = BattleManager.TimeScale * DefaultAnimationTimeScale;
                }

                // Sloth lets ATB recharge only when CheckLastStand reports true for this side.
                bool recharge = true;
                if (Traits.ContainsKey(TraitTypes.Sloth))
                {
                    recharge = BattleManager.Instance.CheckLastStand(IsEnemy);
                }

                if (recharge && CurrentState.IsRechargingATB)
                {
                    RechargeATB(deltaTime);
                }
                if (CurrentState.IsRechargingBP)
                {
                    RechargeBP(deltaTime);
                }

                // Berserk overrides the AI for both sides.
                if (Traits.ContainsKey(TraitTypes.Berserk))
                {
                    Berserk();
                }
                else if (IsEnemy && States != null)
                {
                    if (AI != null)
                    {
                        AI.State(deltaTime);
                    }
                    else if (BattleManager.Instance.CurrentAttacker == null || (BattleManager.Instance.CurrentAttacker == this && AIAPDecision))
                    {
                        // The fallback AI runs when nobody holds the attacker slot, or when this
                        // actor holds it in the middle of a decision.
                        RunAI();
                        ActionTimer += deltaTime;
                    }
                }
            }
            else
            {
                if (Traits.ContainsKey(TraitTypes.Petrified))
                {
                    SpineColor = new Color32(128, 128, 128, 255);
                }

                if (CurrentState != States[StateTypes.Flinch])
                {
                    SetState(StateTypes.Flinch);

                    BattleManager.Instance.CurrentAttacker = null;
                }
                m_spineAnimation.timeScale = 0;
            }
        }
        else
        {
            if (Traits.ContainsKey(TraitTypes.Petrified))
            {
                SpineColor = new Color32(128, 128, 128, 255);
            }

            if(CurrentState != States[StateTypes.Flinch])
            {
                SetState(StateTypes.Flinch);

                BattleManager.Instance.CurrentAttacker = null;
            }
            m_spineAnimation.timeScale = 0;
        }

        if (IsKnockback)
        {
            Knockback();
        }

        // Iterates a snapshot because a trait's State can remove traits; removed keys are skipped.
        List<TraitTypes> keys = new List<TraitTypes>(Traits.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (Traits.ContainsKey(keys[i]))
            {
                Traits[keys[i]].State(deltaTime);
            }
        }

        // A living Cover actor puts Covered back on every ally without Cover, each frame.
        if (Traits.ContainsKey(TraitTypes.Cover))
        {
            List<Actor> allies = GetActors(true);
            for (int i = 0; i < allies.Count; i++)
            {
                if (!allies[i].Traits.ContainsKey(TraitTypes.Covered) && !allies[i].Traits.ContainsKey(TraitTypes.Cover))
                {
                    Debug.Log("Doesnt have covered!");
                    allies[i].AddOrUpdateTraits(TraitTypes.Covered, -1f, ATB_AP_CONVERSION);
                }
            }
        }
    }

    /// <summary>
    /// Allies are forced into Running and their tint reset; enemies wait in Idle.
    /// </summary>
    private void RunningStateUpdate(float deltaTime)
    {
        if (!IsEnemy)
        {
            if (CurrentState != States[StateTypes.Running])
            {
                if(healthWarning != null)
                {
                    StopLowHealthWarning();
                }

                SetState(StateTypes.Running);
            }

            SpineColor = Color.white;
        }
        else
        {
            if (States != null && CurrentState != States[StateTypes.Idle])
            {
                SetState(StateTypes.Idle);
            }
        }
    }

    /// <summary>
    /// The rate is per second: a rate of 40 over 0.5 s adds 20. Below zero AP, the integer half is
    /// used, so 45 becomes 22.
    /// </summary>
    protected void RechargeATB(float deltaTime)
    {
        if (!IsATBFull)
        {
            if(ActionPoint < 0)
            {
                CurrentATBPercentage += (ATBRechargeRate / 2) * deltaTime;
            }
            else
            {
                CurrentATBPercentage += ATBRechargeRate * deltaTime;
            }
        }
    }

    /// <summary>
    /// Armored and WerewolfBerserk actors never regain break points.
    /// </summary>
    protected void RechargeBP(float deltaTime)
    {
        if (Traits.ContainsKey(TraitTypes.Armored) || Traits.ContainsKey(TraitTypes.WerewolfBerserk))
        {
            return;
        }

        if (BreakPoint < MaxBreakPoint)
        {
            BreakPoint += BreakPointRechargeRate * deltaTime;
            BreakPoint = Math.Min(BreakPoint, MaxBreakPoint);
        }
    }

    /// <summary>
    /// With duration 0 the change applies at once and resuming is left to the caller. Otherwise a
    /// DOTween sequence freezes the actor, holds for the duration, then resumes. enabled toggles
    /// this component, so Update stops while it is false.
    /// </summary>
    public void Pause(bool enabled = true, float duration = 0, float timeScale = 0f, bool impactVFX = false, float zoomPercentage = 0.1f)
    {
        if (duration == 0)
        {
            m_spineAnimation.timeScale = timeScale;
            base.enabled = enabled;
        }
        else
        {
            // Zoom and tilt are relative: with z = -400 and 0.1 the camera goes to -360, and a y
            // of 195 drops by 19.5.
            float currentZoom = BattleManager.Instance.CurrentCameraPosition.z;
            float zoomModifier = currentZoom * zoomPercentage;
            float currentCameraY = BattleManager.Instance.CurrentCameraPosition.y;
            float yMovementModifier = (currentCameraY * 0.1f);

            if (PauseSeq != null)
            {
                // A newer pause replaces the old one, so only the latest sequence resumes the
                // actor.
                PauseSeq.Kill();
            }

            PauseSeq = DOTween.Sequence();
            PauseSeq.AppendCallback(() =>
            {
                m_spineAnimation.timeScale = timeScale * DefaultAnimationTimeScale;
                base.enabled = enabled;

                if(!GeneralDataManager.Instance.PcLowSpecOn)
                {
                    CameraFocusOnActor.Instance.transform.DOLocalMoveZ(currentZoom - zoomModifier, 0.1f).SetEase(Ease.OutQuad);
                    CameraFocusOnActor.Instance.transform.DOLocalMoveY(currentCameraY - yMovementModifier, 0.1f).SetEase(Ease.OutQuad);
                }

                BattleManager.Instance.LineSurpriseVFX.enabled = impactVFX;
            });
            // After the hold, the camera eases back over 0.3 s.
            PauseSeq.AppendInterval(duration);
            PauseSeq.AppendCallback(() =>
            {
                Resume(true);

                if (!GeneralDataManager.Instance.PcLowSpecOn)
                {
                    CameraFocusOnActor.Instance.transform.DOLocalMoveZ(currentZoom, 0.3f).SetEase(Ease.OutQuad);
                    CameraFocusOnActor.Instance.transform.DOLocalMoveY(currentCameraY, 0.3f).SetEase(Ease.OutQuad);
                }

                // Ally pauses end any open attack link and clear the perfect-blocker list.
                if (!IsEnemy)
                {
                    BattleManager.Instance.AttackLink = false;
                    BattleManager.Instance.PerfectBlockActor.Clear();
                }

                BattleManager.Instance.LineSurpriseVFX.enabled = false;
            });
            PauseSeq.Play();
        }
    }

    /// <summary>
    /// While the game is paused, the sequence is halted and a retry is appended, so resuming
    /// happens after unpausing. resumeCombo also restores battle time to 1.
    /// </summary>
    public void Resume(bool resumeCombo = true)
    {
        if (BattleManager.IsPaused && PauseSeq != null)
        {
            PauseSeq.Pause();
            PauseSeq.AppendCallback(() =>
            {
                Resume(true);
            });
            return;
        }
        m_spineAnimation.timeScale = DefaultAnimationTimeScale;
        base.enabled = true;
        if (resumeCombo)
        {
            BattleManager.TimeScale = 1;
        }
    }

    /// <summary>
    /// Hits the frontmost targetable opponent if it is within Range; otherwise nothing happens and
    /// 0 is returned.
    /// </summary>
    public int DamageEnemy(TraitTypes trait, float duration, float specialModifier = 1, bool criticalModifier = false, bool isBreaker = false, AttackType attackType = AttackType.None, string hitStop = "", bool pauseVFX = false)
    {
        int totalDamage = 0;
        Actor actor = GetFrontmostActor(false);
        if (actor != null && IsActorInRange(actor))
        {
            // The Mjolnir types' link attacks always count as breakers.
            if (!IsEnemy && CurrentState == States[StateTypes.LinkAttack])
            {
                if(BaseStats.CharacterType == CharacterTypes.Mjolnir ||
                BaseStats.CharacterType == CharacterTypes.MjolnirOrder ||
                BaseStats.CharacterType == CharacterTypes.MjolnirChaos)
                {
                    isBreaker = true;
                }
            }

            // Cleave hits every opponent within Range, using a copy so entries can be removed.
            // Only the first hit plays a sound, and the returned value is the last target's
            // damage.
            if (Traits.ContainsKey(TraitTypes.Cleave))
            {
                List<Actor> targets = new List<Actor>(GetActors(false));
                for (int i = targets.Count - 1; i >= 0; i--)
                {
                    if (!IsActorInRange(targets[i]))
                    {
                        targets.RemoveAt(i);
                    }
                }

                for (int i = 0; i < targets.Count; i++)
                {
                    totalDamage = targets[i].GetDamage(this, specialModifier, criticalModifier, isBreaker, attackType, i == 0);

                    if (trait != TraitTypes.None)
                    {
                        targets[i].AddOrUpdateTraits(trait, duration, ATB_AP_CONVERSION);
                    }
                }
            }
            else
            {
                totalDamage = actor.GetDamage(this, specialModifier, criticalModifier, isBreaker, attackType);

                if (trait != TraitTypes.None)
                {
                    actor.AddOrUpdateTraits(trait, duration, ATB_AP_CONVERSION);
                }
            }

            // hitStop comes from the "hit" event's string. "link" opens an attack link if the
            // frontmost target survived; "stop" only freezes other actors for longer. Both checks
            // use the frontmost target even under Cleave.
            if (hitStop == "link")
            {
                if (actor.Health > 0 && BattleManager.Instance.IsLinkAttackAvailable())
                {
                    AudioController.Play("trigger01");

                    // Check if the actor who activated the link attack is an enemy or not
                    if (!IsEnemy)
                    {
                        BattleManager.Instance.AttackLink = true;
                    }

                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                    {
                        BattleManager.Instance.DisableOtherActors(null, true, 0.25f, 0, false, 0.1f, false, true);
                    }
                }
            }
            else if (hitStop == "stop" && actor.Health > 0)
            {
                if (!GeneralDataManager.Instance.PcLowSpecOn)
                {
                    BattleManager.Instance.DisableOtherActors(null, true, 0.375f, 0, true, 0.1f, pauseVFX, true);
                }
            }
        }
        return totalDamage;
    }

    /// <summary>
    /// Applies one hit from attacker, which is an Actor or a Projectile. It returns 0 for negated
    /// hits, the dealt total on a kill, and the pre-armor damage otherwise.
    /// </summary>
    public int GetDamage(BaseActor attacker, float specialModifier = 1, bool criticalModifier = false, bool isBreaker = false, AttackType attackType = AttackType.None, bool playSound = true)
    {
        // Once the battle is decided nothing takes damage, except the CultTutorial type.
        if (BattleManager.Instance.IsGameOver ||
            BattleManager.Instance.IsEndingBattle ||
            BattleManager.Instance.IsEndingStage ||
            BattleManager.Instance.IsStageClear ||
            BattleManager.Instance.Enemies.Count == 0 ||
            (BattleManager.Instance.Enemies.Count == 1 && BattleManager.Instance.Enemies[0].Health <= 0))
        {
            if (BaseStats.CharacterType != CharacterTypes.CultTutorial)
            {
                Debug.Log("Zero Damage");
                return 0;
            }
        }

        if (States == null)
        {
            return 0;
        }

        // The explicit attackType is preferred, then the attacker's own type. For example,
        // Piercing plays "hit_piercing".
        if (playSound)
        {
            if(attackType != AttackType.None)
            {
                AudioController.Play("hit_" + attackType.ToString().ToLower());
            }
            else if(attacker.AttackType == AttackType.None)
            {
                AudioController.Play("hit");
            }
            else
            {
                AudioController.Play("hit_" + attacker.AttackType.ToString().ToLower());
            }
        }

        if (!attacker.IsEnemy)
        {
            BattleManager.Instance.LastAttackerMotionModifier = attacker.MotionModifier;
        }

        // Marks the health change below as a direct hit for OnHealthChanged.
        isDOT = false;

        // Attackers with their own OnHit handle camera shake themselves.
        if(attacker.OnHit == null)
        {
            CameraShake.instance.ForceShake(2, 2);
        }

        BattleManager.Instance.DamageEffect(this, attackType == AttackType.None ? attacker.AttackType : attackType);

        if(gameObject.activeInHierarchy)
        {
            StartCoroutine(DamageEffect());
        }
       
        // Pound stacks step 5, 10, 15. A target holding only Pound15 matches neither test and
        // gains Pound5.
        if (IsEnemy && attacker.Traits.ContainsKey(TraitTypes.Pound))
        {
            if (Traits.ContainsKey(TraitTypes.Pound5))
            {
                AddOrUpdateTraits(TraitTypes.Pound10, 4f, ATB_AP_CONVERSION, false);
            }
            else if (Traits.ContainsKey(TraitTypes.Pound10))
            {
                AddOrUpdateTraits(TraitTypes.Pound15, 4f, ATB_AP_CONVERSION, false);
            }
            else
            {
                AddOrUpdateTraits(TraitTypes.Pound5, 4f, ATB_AP_CONVERSION, false);
            }
        }

        int damage = SolneraUtilities.CalculateDamage(this, attacker, specialModifier, criticalModifier);

        // Deflect turns this hit into a perfect block once and consumes the trait.
        if (!IsEnemy && Traits.ContainsKey(TraitTypes.Deflect))
        {
            SetState(StateTypes.Block);
            RemoveTraits(TraitTypes.Deflect);
            BlockState = BlockStates.Perfect;
        }

        #region Counter, Block, Perfect Block
        if (Traits.ContainsKey(TraitTypes.Phaseshift))
        {
            AddOrUpdateTraits(TraitTypes.Shield, 1, 20);
        }

        // Counter charges a counterattack from Idle or Parry regardless of the block outcome.
        if (Traits.ContainsKey(TraitTypes.Counter))
        {
            if (CurrentState == States[StateTypes.Idle])
            {
                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Counter;
                SetState(StateTypes.Preparation);
            }
            else if(States.ContainsKey(StateTypes.Parry) && CurrentState == States[StateTypes.Parry])
            {
                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Counter;
                SetState(StateTypes.Preparation);
            }
        }

        // Entered for perfect blocks, for any actor with a Parry state, and for Combo_Breaker.
        // Damage is negated only when OnPerfectBlock is set and BlockModifier is 0; otherwise
        // execution falls through to normal damage.
        if (BlockState == BlockStates.Perfect || States.ContainsKey(StateTypes.Parry) || Traits.ContainsKey(TraitTypes.Combo_Breaker))
        {
            //If blocking using a shied with parry move set
            if (Traits.ContainsKey(TraitTypes.Combo_Breaker))
            {
                // Combo_Breaker always answers with a counter charge and marks itself vulnerable
                // with PerfectBlockVulnerability.
                AudioController.Play("perfectblock01");
                if (IsEnemy)
                {
                    BattleManager.Instance.PerfectBlockEnemyEffect(this, new Vector3(0, 0, 0));
                }
                else
                {
                    BattleManager.Instance.PerfectBlockEffect(this, new Vector3(0, 0, 0));
                }
                
                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = StateTypes.Counter;
                SetState(StateTypes.Preparation);     

                AddOrUpdateTraits(TraitTypes.PerfectBlockVulnerability, 2f, ATB_AP_CONVERSION, false);

            }
            
            //Perfect Shield Block from non parrying unit
            if (OnPerfectBlock != null && BlockModifier == 0f)
            {
                // The effect chosen depends on a Fireball attacker first, then on the blocker's
                // side.
                AudioController.Play("perfectblock01");

                if (attacker.GetType() == typeof(Fireball))
                {
                    BattleManager.Instance.FirePerfectBlockEffect(this, new Vector3(30f * FrontMultiplier, 50f, 0f));
                }
                else if (IsEnemy)
                {
                    BattleManager.Instance.PerfectBlockEnemyEffect(this, new Vector3(0, 0, 0));

                    // A Grim-family enemy's perfect block sends one random other enemy into its
                    // skill release.
                    if (BaseStats.CharacterType.ToString().Contains("Grim"))
                    {
                        List<Actor> enemies = new List<Actor>(GetActors(true));
                        enemies.Remove(this);
                        enemies.Shuffle();
                        if (enemies.Count > 0)
                        {
                            enemies[0].SetState(StateTypes.Skill1Release);
                        }
                    }
                }
                else
                {
                    BattleManager.Instance.PerfectBlockEffect(this, new Vector3(0, 0, 0));
                }

                // Bonus effects fire at most once per second of unscaled time; the damage is still
                // negated during the cooldown.
                if(PerfectBlockDelay <= 0f)
                {
                    PerfectBlockDelay = 1f;
                    OnPerfectBlock.Call();
                    //Aegis Traits Perfect Block Effects
                    if (Traits.ContainsKey(TraitTypes.Valiant))
                    {
                        List<Actor> allies = GetActors(true);
                        AudioController.Play("heal01");
                        for (int i = 0; i < allies.Count; i++)
                        {
                            if (allies != null)
                            {
                                // Valiant heals each ally 7% of that ally's own maximum, for
                                // example 119 of 1700.
                                allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.07f);
                                allies[i].Health += allies[i].sb.HealAmount;

                                if (!GeneralDataManager.Instance.PcLowSpecOn)
                                {
                                    BattleManager.Instance.HealEffect(allies[i]);
                                }
                            }
                        }
                    }

                    if (Traits.ContainsKey(TraitTypes.SelfHeal))
                    {
                        AudioController.Play("heal01");
                        // SelfHeal restores 10% of this actor's maximum, for example 170 of 1700.
                        sb.HealAmount = (int)(MaxHealth * 0.1f);
                        Health += sb.HealAmount;
                        if (!GeneralDataManager.Instance.PcLowSpecOn)
                        {
                            BattleManager.Instance.HealEffect(this);
                        }
                    }

                    if (Traits.ContainsKey(TraitTypes.Soulbound) && !BattleManager.Instance.MagicJammer)
                    {
                        BattleManager.Instance.RestoreExtraPrincessMagic(0.8f);
                    }

                    if (Traits.ContainsKey(TraitTypes.Guardian))
                    {
                        List<Actor> allies = GetActors(true);
                        AudioController.Play("shield01");
                        for (int i = 0; i < allies.Count; i++)
                        {
                            if(allies[i] != null)
                            {
                                allies[i].AddOrUpdateTraits(TraitTypes.Shield, 4f, ATB_AP_CONVERSION);
                            }
                        }
                    }

                    if (Traits.ContainsKey(TraitTypes.Rush))
                    {
                        List<Actor> allies = GetActors(true);
                        AudioController.Play("accela");
                        for (int i = 0; i < allies.Count; i++)
                        {
                            if (allies[i] != null)
                            {
                                if (!GeneralDataManager.Instance.PcLowSpecOn)
                                {
                                    BattleManager.Instance.AccelaEffect(allies[i]);
                                }
                                allies[i].AddOrUpdateTraits(TraitTypes.Haste, 4f, ATB_AP_CONVERSION);
                            }
                        }
                    }

                    if (Traits.ContainsKey(TraitTypes.Energize) && !Traits.ContainsKey(TraitTypes.Aim))
                    {
                        AddOrUpdateTraits(TraitTypes.AutoAim, -2f, ATB_AP_CONVERSION, false);

                        sb.ShowText("h_bulletchange", Color.white, 1f);
                    }

                    if (Traits.ContainsKey(TraitTypes.Vengeance) && !Traits.ContainsKey(TraitTypes.Frenzy))
                    {
                        AudioController.Play("attackbuff01");
                        AddOrUpdateTraits(TraitTypes.Frenzy, -2f, ATB_AP_CONVERSION, false);
                    }

                    if (Traits.ContainsKey(TraitTypes.KineticBlock) && !Traits.ContainsKey(TraitTypes.Charged))
                    {
                        AddOrUpdateTraits(TraitTypes.Charged, -2f, ATB_AP_CONVERSION, false);
                    }

                    if (Traits.ContainsKey(TraitTypes.Poise) && !Traits.ContainsKey(TraitTypes.Fierce))
                    {
                        AddOrUpdateTraits(TraitTypes.Fierce, -2f, ATB_AP_CONVERSION, false);
                    }

                    if (Traits.ContainsKey(TraitTypes.GuardAmp))
                    {
                        AudioController.Play("magicamp");
                        BattleManager.Instance.PrincessMagicPowerUpEffect(BattleManager.Instance.AllyLeader);
                        BattleManager.Instance.magicBoost += 1;
                    }

                    if (Traits.ContainsKey(TraitTypes.Shockwave))
                    {
                        List<Actor> temp = GetActors(false);
                        for (int i = 0; i < temp.Count; i++)
                        {
                            if(temp[i] != null)
                            {
                                temp[i].AddOrUpdateTraits(TraitTypes.Defenseless, 5f, ATB_AP_CONVERSION);
                            }
                        }
                    }

                    //Handling perfect block ap gains
                    if (Traits.ContainsKey(TraitTypes.Mobilize))
                    {
                        // Mobilize gives every actor on this side, this one included, 200 ATB.
                        // Otherwise each gets 100, and Alert then fills this actor to 300.
                        List<Actor> allies = GetActors(true);
                        for (int i = 0; i < allies.Count; i++)
                        {
                            if (allies[i] != null)
                            {
                                allies[i].CurrentATBPercentage += 100f;
                                allies[i].CurrentATBPercentage += 100f;
                            }
                        }
                    }
                    else
                    {
                        List<Actor> allies = GetActors(true);
                        for (int i = 0; i < allies.Count; i++)
                        {
                            if (allies[i] != null)
                            {
                                allies[i].CurrentATBPercentage += 100f;
                            }
                        }

                        if (Traits.ContainsKey(TraitTypes.Alert))
                        {
                            CurrentATBPercentage = MAX_ATB;
                            sb.ShowText("h_fullAP", Color.white, 1f);
                        }
                    }
                }


                // Ally perfect blocks open an attack link and feed the shared grade counters.
                if (!IsEnemy)
                {
                    BattleManager.Instance.AttackLink = true;
                    BattleManager.Instance.PerfectBlockActor.Add(this);
                    BattleManager.Instance.PerfectBlockCounter++;
                    BattleManager.Instance.PerfectBlockGradeCounter += 10;
                    SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[4]);
                }

                // Every negated perfect block also triggers a hit-stop on other actors.
                BattleManager.Instance.DisableOtherActors(null, true, 0.5f, 0f, false, 0.1f, false, true);

                // A Combo_Breaker attacker is left Flatfooted after being perfect-blocked.
                if (attacker.Traits.ContainsKey(TraitTypes.Combo_Breaker))
                {
                    Actor actor = (Actor)attacker;
                    actor.AddOrUpdateTraits(TraitTypes.Flatfooted, 1.5f, ATB_AP_CONVERSION, false);
                }

                if (attacker.Traits.ContainsKey(TraitTypes.PerfectBlockVulnerability))
                {
                    Actor actor = (Actor)attacker;
                    actor.CurrentATBPercentage = 0f;
                    actor.SetState(StateTypes.Flinch);
                    actor.AddOrUpdateTraits(TraitTypes.Flatfooted, 0.5f, ATB_AP_CONVERSION, false);
                }

                // Exact type test, so projectile attackers skip the melee punishment below.
                if (attacker.GetType() == typeof(Actor))
                {
                    Actor actor = (Actor)attacker;

                    // Melee attackers without AntiPerfectBlock lose all ATB and become
                    // Defenseless. Ally blockers' Scorch, Freeze and Shock traits strike back.
                    if (!attacker.IsRanged && !attacker.Traits.ContainsKey(TraitTypes.AntiPerfectBlock))
                    {
                        actor.AddOrUpdateTraits(TraitTypes.Defenseless, 10f, ATB_AP_CONVERSION);
                        actor.CurrentATBPercentage = 0f;

                        if (!IsEnemy)
                        {
                            if (Traits.ContainsKey(TraitTypes.Scorch))
                            {
                                if (!GeneralDataManager.Instance.PcLowSpecOn)
                                {
                                    BattleManager.Instance.ScorchEffect(this);
                                }

                                AudioController.Play("scorch");
                                actor.GetDamage(this, 0.4f, false, true);
                                actor.AddOrUpdateTraits(TraitTypes.Burn, 3f, ATB_AP_CONVERSION);
                            }

                            if (Traits.ContainsKey(TraitTypes.Freeze))
                            {
                                if (!GeneralDataManager.Instance.PcLowSpecOn)
                                {
                                    BattleManager.Instance.GlacierEdgeEffect(this);
                                }

                                AudioController.Play("ice");
                                List<Actor> enemies = GetActors(false);

                                for (int i = 0; i < enemies.Count; i++)
                                {
                                    if (enemies[i] != null)
                                    {
                                        enemies[i].AddOrUpdateTraits(TraitTypes.Slow, 5f, ATB_AP_CONVERSION);
                                        enemies[i].GetDamage(this, 0.2f, false, true);
                                    }
                                }
                            }

                            if (Traits.ContainsKey(TraitTypes.Shock))
                            {
                                actor.GetDamage(this, 0.3f, false, true);
                                actor.AddOrUpdateTraits(TraitTypes.Paralysis, 2f, ATB_AP_CONVERSION);
                            }
                        }

                        if (!States.ContainsKey(StateTypes.Counter) || !States.ContainsKey(StateTypes.Parry))
                        {
                            actor.SetState(StateTypes.Flinch);
                        }
                    }

                    // Counts perfect blocks for the attacker's AI behaviour.
                    if (actor.AI != null)
                    {
                        actor.AI.PerfectBlocked++;
                    }
                    BattleManager.Instance.ResetAttackFlag((Actor)attacker);
                }

                // The attacker's -2 traits are spent even on a negated hit.
                RemoveAttackTraits(attacker);
                return 0;
            }
        }
        #endregion

        // Normal-block effects run on top of the damage below; nothing here skips it.
        if (BlockState == BlockStates.Normal)
        {
            if (OnBlock != null && BlockModifier == 0.5f)
            {
                OnBlock();
            }

            if (!IsEnemy)
            {
                //Aegis Traits Block Effects
                if (Traits.ContainsKey(TraitTypes.PainConversion))
                {
                    // PainConversion heals every other ally 4% of that ally's maximum.
                    List<Actor> allies = GetActors(true);
                    AudioController.Play("heal01");
                    for (int i = 0; i < allies.Count; i++)
                    {
                        if (allies[i] != this && allies[i] != null)
                        {
                            allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.04f);
                            allies[i].Health += allies[i].sb.HealAmount;

                            if (!GeneralDataManager.Instance.PcLowSpecOn)
                            {
                                BattleManager.Instance.HealEffect(allies[i]);
                            }
                        }
                    }
                }

                if (Traits.ContainsKey(TraitTypes.PainPower))
                {
                    List<Actor> allies = GetActors(true);

                    for (int i = 0; i < allies.Count; i++)
                    {
                        if (allies[i] != this && allies[i] != null)
                        {
                            allies[i].CurrentATBPercentage += 100f;
                        }
                    }
                }

                if (Traits.ContainsKey(TraitTypes.PainCrush) && !Traits.ContainsKey(TraitTypes.Fierce))
                {
                    AddOrUpdateTraits(TraitTypes.Fierce, -2f, ATB_AP_CONVERSION, false);
                }

                if (Traits.ContainsKey(TraitTypes.PainAmp))
                {
                    AudioController.Play("magicamp");
                    BattleManager.Instance.PrincessMagicPowerUpEffect(BattleManager.Instance.AllyLeader);
                    BattleManager.Instance.magicBoost += 1;
                }

                // PainSoul is checked first, so an actor with both traits restores 0.65.
                if (Traits.ContainsKey(TraitTypes.PainSoul))
                {
                    BattleManager.Instance.RestoreExtraPrincessMagic(0.65f);
                }
                else if (Traits.ContainsKey(TraitTypes.PainSoulPlus))
                {
                    BattleManager.Instance.RestoreExtraPrincessMagic(1f);
                }
            }
        }

        #region Armored
        // Works as a damage multiplier despite its name: below 1 reduces, above 1 increases.
        float negateIncomingDamage = 1f;

        if (Traits.ContainsKey(TraitTypes.Armored))
        {
            // Armored keeps 20% of the damage unless the actor is in Break. For an actor with no
            // Break state, ArmorShatter raises this to 40%, and Flinch lets full damage through.
            if (States.ContainsKey(StateTypes.Break))
            {
                if (CurrentState != States[StateTypes.Break])
                {
                    negateIncomingDamage = 0.2f; // 20% of incoming damage
                }
            }
            else if (attacker.Traits.ContainsKey(TraitTypes.ArmorShatter))
            {
                negateIncomingDamage = 0.4f; // 40% of incoming damage
            }
            else if(CurrentState != States[StateTypes.Flinch])
            {
                negateIncomingDamage = 0.2f; // 20% of incoming damage
            }
        }
        else if(Traits.ContainsKey(TraitTypes.EtherealArmor))
        {
            // Integer division: 1 / damage is 0 for any damage above 1, so the floor of 1 below
            // turns the hit into 1 point.
            if (States.ContainsKey(StateTypes.Break))
            {
                if (CurrentState != States[StateTypes.Break])
                {
                    negateIncomingDamage = 1 / (damage > 0 ? damage : 1);
                }
            }
            else if (CurrentState != States[StateTypes.Flinch])
            {
                negateIncomingDamage = 1 / (damage > 0 ? damage : 1);
            }
        }
        else if(attacker.Traits.ContainsKey(TraitTypes.DebuffSting) && HasDebuff)
        {
            // The stings are skipped for Armored or EtherealArmor targets because of the else
            // chain. A sting turns 100 into 135.
            negateIncomingDamage = 1.35f;
            sb.ShowText("h_extraDamage", Color.yellow, 1f);
        }
        else if(attacker.Traits.ContainsKey(TraitTypes.BuffSting) && HasBuff)
        {
            negateIncomingDamage = 1.35f;
            sb.ShowText("h_extraDamage", Color.yellow, 1f);
        }

        // Tenderize adds 0.2 on top, so 0.2 armor becomes 0.4 and a normal hit becomes 1.2.
        if (attacker.Traits.ContainsKey(TraitTypes.Tenderize) && HealthPercentage > 0.75f)
        {
            negateIncomingDamage += 0.2f;
        }

        // Decided now because the kill check below runs after traits and health change.
        bool toggleAttackerFierce = false;
        if (attacker.Traits.ContainsKey(TraitTypes.Inspirit) && HasDebuff)
        {
            toggleAttackerFierce = true;
        }

        // Every hit that reaches this point deals at least 1 before the overrides below.
        int totalDamage = Mathf.Max(1, Mathf.FloorToInt(damage * negateIncomingDamage));

        // Fury replaces the damage with 80% of current health, so 500 health takes 400.
        if(attacker.Traits.ContainsKey(TraitTypes.Fury) && HealthPercentage > 0.1f)
        {
            totalDamage = Mathf.Max(1, Mathf.FloorToInt(Health * 0.8f));
        }

        // EnduringSoul caps each hit at 1 once health is at or below its threshold.
        if((Traits.ContainsKey(TraitTypes.EnduringSoul75) && HealthPercentage <= 0.75f) ||
            (Traits.ContainsKey(TraitTypes.EnduringSoul50) && HealthPercentage <= 0.5f) ||
            (Traits.ContainsKey(TraitTypes.EnduringSoul25) && HealthPercentage <= 0.25f))
        {
            totalDamage = 1;
        }

        // Covered halves the hit, and every Cover ally also loses the halved amount: 135 becomes
        // 67 here and 67 on each cover.
        if(Traits.ContainsKey(TraitTypes.Covered))
        {
            totalDamage = Mathf.FloorToInt(totalDamage / 2);
            List<Actor> allies = GetActors(true);
            for(int i = 0; i < allies.Count; i++)
            {
                if(allies[i].Traits.ContainsKey(TraitTypes.Cover) && allies[i] != null)
                {
                    allies[i].Health -= totalDamage;
                }
            }
        }

        // The ally leader takes nothing from NegateLeaderDamage attackers, even after the floor of
        // 1.
        if (BattleManager.Instance.AllyLeader == this && attacker.Traits.ContainsKey(TraitTypes.NegateLeaderDamage))
        {
            totalDamage = 0;
        }

        sb.DamageAmount = totalDamage;
        Health -= totalDamage;

        if (!IsEnemy)
        {
            BattleManager.Instance.DamageTakenCounter += totalDamage;
        }

        // Traits with duration -4 expire when this actor is hit.
        RemoveDefenseTraits(this);
        #endregion

        // Recoil is 10% of the dealt damage, flagged as DOT, and skipped when it would exceed the
        // attacker's health; 135 dealt gives 13.
        if (attacker.Traits.ContainsKey(TraitTypes.Bloodedge) && attacker.GetType() == typeof(Actor))
        {
            Actor actor = (Actor)attacker;
            int recoilDamage = Mathf.FloorToInt((float)(totalDamage * 0.1f));
            actor.isDOT = true;

            //Prevent damage from killing Lv.100 x2 End Boss
            if (recoilDamage > ((Actor)attacker).Health)
            {
                recoilDamage = 0;
            }
            ((Actor)attacker).Health -= recoilDamage;
            actor.sb.ShowText(recoilDamage.ToString(), new Color32(165, 115, 200, 255), 0.25f);
        }

        // Below 40% health, Juggernaut grants long Haste and Charged.
        if (Traits.ContainsKey(TraitTypes.Juggernaut) && HealthPercentage < 0.4f)
        {
            AddOrUpdateTraits(TraitTypes.Haste, 999f, ATB_AP_CONVERSION);
            AddOrUpdateTraits(TraitTypes.Charged, 999f, ATB_AP_CONVERSION);
        }

        // Kill effects come from the attacker's traits. After them, the attacker's -2 traits are
        // removed and the dealt total is returned.
        if (Health <= 0)
        {
            if (attacker.Traits.ContainsKey(TraitTypes.Plague))
            {
                List<Actor> allies = GetActors(true);
                for (int i = 0; i < allies.Count; i++)
                {
                    if (allies[i] != null)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Venom, 8f, ATB_AP_CONVERSION);
                        allies[i].AddOrUpdateTraits(TraitTypes.Weak, 8f, ATB_AP_CONVERSION);
                    }
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Blitz))
            {
                List<Actor> enemies = GetActors(false);
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] != null)
                    {
                        enemies[i].CurrentATBPercentage += 100f;
                        enemies[i].sb.ShowText("h_extraAP", Color.white, 1f);
                    }
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Souleater) && !BattleManager.Instance.MagicJammer)
            {
                BattleManager.Instance.RestoreExtraPrincessMagic(2.5f);
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Intimidate))
            {
                List<Actor> enemies = GetActors(false);
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] != null)
                    {
                        enemies[i].AddOrUpdateTraits(TraitTypes.Focused, 8f, ATB_AP_CONVERSION);
                    }
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Devour))
            {
                List<Actor> enemies = GetActors(false);
                AudioController.Play("heal01");
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i] != null)
                    {
                        enemies[i].sb.HealAmount = (int)(enemies[i].MaxHealth * 0.15f);
                        enemies[i].Health += enemies[i].sb.HealAmount;
                        if (!GeneralDataManager.Instance.PcLowSpecOn)
                        {
                            BattleManager.Instance.HealEffect(enemies[i]);
                        }
                    }
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Purify))
            {
                List<Actor> enemies = GetActors(false);
                AudioController.Play("dispel");
                for (int i = 0; i < enemies.Count; i++)
                {
                    if (enemies[i].HasDebuff && enemies != null)
                    {
                        if (!GeneralDataManager.Instance.PcLowSpecOn)
                        {
                            BattleManager.Instance.DispelEffect(enemies[i]);
                        }
                        enemies[i].RemoveTraits(false);
                    }
                }
            }

            // Inspirit, decided before damage, gives Frenzy to a random member of the attacker's
            // side when the victim's side still has more than one member.
            if (toggleAttackerFierce)
            {
                List<Actor> enemies = GetActors(false);
                List<Actor> allies = GetActors(true);
                int index = UnityEngine.Random.Range(0, enemies.Count);
                AudioController.Play("attackbuff01");

                if (enemies[index] != null && allies.Count > 1)
                {
                    enemies[index].AddOrUpdateTraits(TraitTypes.Frenzy, -2f, ATB_AP_CONVERSION);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Frighten))
            {
                List<Actor> allies = GetActors(true);
                for (int i = 0; i < allies.Count; i++)
                {
                    if (allies[i] != null)
                    {
                        allies[i].AddOrUpdateTraits(TraitTypes.Startled, 4f, ATB_AP_CONVERSION);
                    }
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Amp))
            {
                AudioController.Play("magicamp");
                BattleManager.Instance.PrincessMagicPowerUpEffect(BattleManager.Instance.AllyLeader);
                BattleManager.Instance.magicBoost += 2;
            }

            if (attacker.Traits.ContainsKey(TraitTypes.FullFrenzy))
            {
                List<Actor> enemies = GetActors(false);
                int index = UnityEngine.Random.Range(0, enemies.Count);
                AudioController.Play("attackbuff01");

                if (enemies[index] != null)
                {
                    enemies[index].AddOrUpdateTraits(TraitTypes.Frenzy, -2f, ATB_AP_CONVERSION);
                }
            }

            // Bloodlust refills the killer to 300 ATB.
            if (attacker.Traits.ContainsKey(TraitTypes.Bloodlust))
            {
                Actor actor = (Actor)attacker;
                actor.CurrentATBPercentage = MAX_ATB;
                actor.sb.ShowText("h_fullAP", Color.white, 1f);
            }

            RemoveAttackTraits(attacker);
            return totalDamage;
        }
        else
        {
            // The surviving-target branch returns the pre-armor damage value rather than the dealt
            // total. Lifesteal heals 33% of that value to the attacker or the projectile's owner,
            // so 100 heals 33.
            if (attacker.Traits.ContainsKey(TraitTypes.Lifesteal))
            {
                if (attacker.GetType() == typeof(Actor))
                {
                    Actor actor = (Actor)attacker;
                    int healAmount = (int)(damage * 0.33f);

                    actor.sb.HealAmount = healAmount;
                    actor.Health += healAmount;
                }
                else
                {
                    Actor actor = ((Projectile)attacker).Actor;
                    int healAmount = (int)(damage * 0.33f);

                    actor.sb.HealAmount = healAmount;
                    actor.Health += healAmount;
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.FullLifesteal))
            {
                if (attacker.GetType() == typeof(Actor))
                {
                    Actor actor = (Actor)attacker;

                    actor.sb.HealAmount = damage;
                    actor.Health += actor.sb.HealAmount;
                }
                else
                {
                    Actor actor = ((Projectile)attacker).Actor;

                    actor.sb.HealAmount = damage;
                    actor.Health += actor.sb.HealAmount;
                }
            }

            // PartyLifesteal from an Actor heals each of its allies half the damage; from a
            // projectile, only the owner heals, by the full amount.
            if (attacker.Traits.ContainsKey(TraitTypes.PartyLifesteal))
            {
                if (attacker.GetType() == typeof(Actor))
                {
                    Actor actor = (Actor)attacker;
                    List<Actor> allies = actor.GetActors(true);
                    for(int i = 0; i < allies.Count; i++)
                    {
                        if(allies[i] != null)
                        {
                            int healAmount = (int)(damage * 0.5f);
                            allies[i].sb.HealAmount = healAmount;
                            allies[i].Health += healAmount;
                        }
                    }
                }
                else
                {
                    Actor actor = ((Projectile)attacker).Actor;

                    actor.sb.HealAmount = damage;
                    actor.Health += actor.sb.HealAmount;
                }
            }

            // Range(0, 9) yields 0 to 8, so clockwise wins 5 of 9 rolls. A shared 3-second
            // cooldown on BattleManager limits switching.
            if (attacker.Traits.ContainsKey(TraitTypes.RankSwitcher) && BattleManager.Instance.rankSwitchDelay <= 0f)
            {
                int randomValue = UnityEngine.Random.Range(0, 9);
                if (randomValue < 5)
                {
                    BattleManager.Instance.SwitchClockwise();
                }
                else
                {
                    BattleManager.Instance.SwitchCounterClockwise();
                }
                BattleManager.Instance.rankSwitchDelay = 3.0f;
            }

            // Haymaker knocks a living, movable, non-Revivable target out of formation and turns
            // on a white ghost trail.
            if (attacker.Traits.ContainsKey(TraitTypes.Haymaker) && HealthPercentage > 0 && !Traits.ContainsKey(TraitTypes.Stationary) && !Traits.ContainsKey(TraitTypes.Revivable))
            {
                BattleManager.Instance.SwitchFormation(false, this);
                GhostingEffect.color = new Color32(255, 255, 255, 0);
                GhostingEffect.ghostingEnabled = true;
            }

            // Coat traits inflict their debuff unless the matching anti trait blocks it. With
            // AbsorbDebuff, the victim also gains the coat itself.
            if (attacker.Traits.ContainsKey(TraitTypes.Coatberserk) && !Traits.ContainsKey(TraitTypes.Antiberserk))
            {
                AddOrUpdateTraits(TraitTypes.Berserk, 5f, 20);
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatpetrify) && !Traits.ContainsKey(TraitTypes.Antiparalysis))
            {
                AddOrUpdateTraits(TraitTypes.Petrified, 5f, 20);
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatseal) && !Traits.ContainsKey(TraitTypes.Antiseal))
            {
                AddOrUpdateTraits(TraitTypes.Seal, 5f, 20);
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatvenom) && !Traits.ContainsKey(TraitTypes.Antivenom))
            {
                AddOrUpdateTraits(TraitTypes.Venom, 10f, 20);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatvenom, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatburn) && !Traits.ContainsKey(TraitTypes.Antiburn))
            {
                AddOrUpdateTraits(TraitTypes.Burn, 10f, 20);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatburn, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.CoatCharredPox) && !Traits.ContainsKey(TraitTypes.Antiburn))
            {
                AddOrUpdateTraits(TraitTypes.Burn, 25f, 20);
                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatburn, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.CoatCripple) && !Traits.ContainsKey(TraitTypes.AntiCripple))
            {
                AddOrUpdateTraits(TraitTypes.Cripple, 10f, ATB_AP_CONVERSION);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.CoatCripple, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatslow) && !Traits.ContainsKey(TraitTypes.Antislow))
            {
                AddOrUpdateTraits(TraitTypes.Slow, 5f, ATB_AP_CONVERSION);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatslow, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatweak) && !Traits.ContainsKey(TraitTypes.Antiweak))
            {
                AddOrUpdateTraits(TraitTypes.Weak, 5f, 20);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatweak, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.CoatOffguard) && !Traits.ContainsKey(TraitTypes.AntiOffguard))
            {
                AddOrUpdateTraits(TraitTypes.Defenseless, 5f, 20);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.CoatOffguard, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.Coatparalysis) && !Traits.ContainsKey(TraitTypes.Antiparalysis))
            {
                AddOrUpdateTraits(TraitTypes.Paralysis, 5f, 20);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.Coatparalysis, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.PrecisionDeathblowDisable) && !Traits.ContainsKey(TraitTypes.AntiCripple))
            {
                AddOrUpdateTraits(TraitTypes.Cripple, 20f, ATB_AP_CONVERSION);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.CoatCripple, 5f, 20);
                }
            }

            if (attacker.Traits.ContainsKey(TraitTypes.PrecisionOffguard) && !Traits.ContainsKey(TraitTypes.AntiOffguard))
            {
                AddOrUpdateTraits(TraitTypes.Defenseless, 15f, ATB_AP_CONVERSION);

                if (Traits.ContainsKey(TraitTypes.AbsorbDebuff))
                {
                    AddOrUpdateTraits(TraitTypes.CoatOffguard, 5f, 20);
                }
            }

            // Durable halves break damage. Only the first matching rule below applies.
            float multiplier = 1f;
            if (Traits.ContainsKey(TraitTypes.Durable))
            {
                multiplier = 0.5f;
            }

            //Break Point Reduction
            if (attacker.Traits.ContainsKey(TraitTypes.SuperBreaker) && !Traits.ContainsKey(TraitTypes.AntiSuperBreaker))
            {
                BreakPoint = 0f;
            }
            else if (Traits.ContainsKey(TraitTypes.Flatfooted))
            {
                BreakPoint = 0f;
            }
            else if (attacker.Traits.ContainsKey(TraitTypes.Breaker) || isBreaker || Traits.ContainsKey(TraitTypes.Fragile))
            {
                // Breakers deal triple break damage, so 100 becomes 300, or 150 with Durable.
                BreakPoint -= Mathf.FloorToInt((damage * 3) * multiplier);
            }
            else if(Traits.ContainsKey(TraitTypes.WerewolfBerserk))
            {
                BreakPoint -= Mathf.FloorToInt((damage * 4) * multiplier);
            }
            else if (Traits.ContainsKey(TraitTypes.MagicVulnerability) && attacker.AttackType == AttackType.Magic)
            {
                BreakPoint = 0f;
            }
            else
            {
                if (!Traits.ContainsKey(TraitTypes.BreakProtection))
                {
                    BreakPoint -= Mathf.FloorToInt(damage * multiplier);
                }
            }
            
            // BreakEndurance keeps at least 1 break point, so the actor can never be broken.
            if (Traits.ContainsKey(TraitTypes.BreakEndurance))
            {
                BreakPoint = Mathf.Max(1, BreakPoint);
            }

            // Break, flinch and knockback follow only unblocked hits.
            if (BlockState == BlockStates.None)
            {
                if (BreakPoint <= 0f)
                {
                    BreakPoint = 0;

                    BattleManager.Instance.ResetAttackFlag(this);
                    // Actors with a Break state enter it. Actors with Exhausted and Staggered go
                    // Flinch, then Exhausted, then Staggered on repeated breaks. Others flinch
                    // unless Steadfast.
                    if (States.ContainsKey(StateTypes.Break))
                    {
                        if (CurrentState != States[StateTypes.Break])
                        {
                            SetState(StateTypes.Break);
                        }
                    }
                    else if(States.ContainsKey(StateTypes.Exhausted) && States.ContainsKey(StateTypes.Staggered))
                    {
                        if (CurrentState == States[StateTypes.Exhausted])
                        {
                            SetState(StateTypes.Staggered);
                        }
                        else if(CurrentState == States[StateTypes.Flinch])
                        {
                            SetState(StateTypes.Exhausted);
                        }
                        else if (CurrentState != States[StateTypes.Staggered])
                        {
                            SetState(StateTypes.Flinch);
                        }
                    }
                    else if(!Traits.ContainsKey(TraitTypes.Steadfast) && CurrentState != States[StateTypes.Flinch])
                    {
                        SetState(StateTypes.Flinch);
                    }
                }
                else
                {
                    Shake();
                }

                // Haymaker multiplies knockback by 10. The attacker's speed limiter is used up by
                // this hit.
                if (attacker.Traits.ContainsKey(TraitTypes.Haymaker))
                {
                    CurrentKnockBackSpeed += attacker.KnockbackModifier * 10;
                }
                else
                {
                    CurrentKnockBackSpeed += attacker.KnockbackModifier;
                }
                KnockbackSpeedLimit = attacker.KnockbackSpeedLimiter;
                attacker.KnockbackSpeedLimiter = 0f;
                IsKnockback = true;

                DeathblowRankModifier = 1f;
            }

            RemoveAttackTraits(attacker);

            // Enemy side-step delay grows 0.2 per hit up to 2.0, so ten hits reach the cap.
            if (IsEnemy && !Traits.ContainsKey(TraitTypes.ImmediateSidestep))
            {
                SideStepDelay += 0.2f;
                SideStepDelay = Mathf.Min(SideStepDelay, 2.0f);
            }

            // Returns the value from CalculateDamage, before armor, stings and caps.
            return damage;
        }
    }

    /// <summary>
    /// A projectile is resolved to its owning Actor; any attacker that is not exactly Actor is cast
    /// to Projectile. Iterates a snapshot of keys so traits can be removed.
    /// </summary>
    private void RemoveAttackTraits(BaseActor baseActor)
    {
        BaseActor actorToRemove = baseActor;
        if (actorToRemove.GetType() != typeof(Actor))
        {
            actorToRemove = ((Projectile)actorToRemove).Actor;
        }

        List<TraitTypes> list = new List<TraitTypes>(actorToRemove.Traits.Keys);
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (actorToRemove.Traits[list[i]].Duration == -2f) //-2 means its skill based buffs, removed after attacked
            {
                actorToRemove.Traits[list[i]].HideVFX();
                actorToRemove.RemoveTraits(list[i]);
            }
        }
    }

    /// <summary>
    /// GetDamage calls this with the victim itself, so the owner lookup is not used there.
    /// </summary>
    private void RemoveDefenseTraits(BaseActor baseActor)
    {
        BaseActor actorToRemove = baseActor;
        if (actorToRemove.GetType() != typeof(Actor))
        {
            actorToRemove = ((Projectile)actorToRemove).Actor;
        }

        List<TraitTypes> list = new List<TraitTypes>(actorToRemove.Traits.Keys);
        for (int i = list.Count - 1; i >= 0; i--)
        {
            if (actorToRemove.Traits[list[i]].Duration == -4f) //-4 means its skill based buffs, removed after gets attacked
            {
                actorToRemove.Traits[list[i]].HideVFX();
                actorToRemove.RemoveTraits(list[i]);
            }
        }
    }

    /// <summary>
    /// Heavy actors do not move, but the speed still decays. Positive speed moves the actor along
    /// BackMultiplier, capped at 600 or at the limiter up to 350, and stops at KnockbackXLimit.
    /// Negative speed ends with a clamp 50 units short of the frontmost opponent. Movement uses
    /// unscaled Time.deltaTime.
    /// </summary>
    private void Knockback()
    {
        if (!Traits.ContainsKey(TraitTypes.Heavy))
        {
            if (CurrentKnockBackSpeed < 0)
            {
                Vector3 position = new Vector3(0, 0, 0);

                if (KnockbackSpeedLimit == 0f)
                {
                    CurrentKnockBackSpeed = (CurrentKnockBackSpeed < -600f) ? -600f : CurrentKnockBackSpeed;

                    position = Position + (Vector3.right * CurrentKnockBackSpeed * Time.deltaTime * BackMultiplier);
                }
                else if (CurrentKnockBackSpeed < -KnockbackSpeedLimit)
                {
                    KnockbackSpeedLimit = (KnockbackSpeedLimit < -350f) ? -350f : KnockbackSpeedLimit;

                    Position -= Vector3.right * KnockbackSpeedLimit * Time.deltaTime * BackMultiplier;
                }
                else
                {
                    Position += Vector3.right * CurrentKnockBackSpeed * Time.deltaTime * BackMultiplier;
                }

                Actor target = GetFrontmostActor(false);

                // The clamp stops a pull from carrying the actor through the opponent's front
                // line.
                if (BackMultiplier == -1)
                {
                    if (Position.x > target.Position.x - 50f)
                    {
                        Position = new Vector3(GetFrontmostActor(false).Position.x - 50f, Position.y, Position.z);
                        KnockbackModifier = 0f;
                    }
                }
                if (BackMultiplier == 1)
                {
                    if (Position.x < target.Position.x + 50f)
                    {
                        Position = new Vector3(GetFrontmostActor(false).Position.x + 50f * BackMultiplier, Position.y, Position.z);
                        KnockbackModifier = 0f;
                    }
                }
            }
            else if ((IsEnemy && Position.x < KnockbackXLimit) || (!IsEnemy && Position.x > KnockbackXLimit))
            {
                if (KnockbackSpeedLimit == 0f)
                {
                    CurrentKnockBackSpeed = (CurrentKnockBackSpeed > 600f) ? 600f : CurrentKnockBackSpeed;
                    Position += Vector3.right * CurrentKnockBackSpeed * Time.deltaTime * BackMultiplier;
                }
                else
                {
                    KnockbackSpeedLimit = (KnockbackSpeedLimit > 350f) ? 350f : KnockbackSpeedLimit;

                    if (CurrentKnockBackSpeed > KnockbackSpeedLimit)
                    {
                        Position += Vector3.right * KnockbackSpeedLimit * Time.deltaTime * BackMultiplier;

                        if (Position.x >= KnockbackXLimit)
                        {
                            Position = new Vector3(KnockbackXLimit, Position.y, Position.z);
                        }
                    }
                    else
                    {
                        Position += Vector3.right * CurrentKnockBackSpeed * Time.deltaTime * BackMultiplier;
                        if (Position.x >= KnockbackXLimit)
                        {
                            Position = new Vector3(KnockbackXLimit, Position.y, Position.z);
                        }
                    }
                }
            }
        }
        // Decays 20% per frame regardless of frame time. A speed of 100 drops below Threshold 10
        // after 11 frames (100 × 0.8^11 ≈ 8.6), and knockback ends.
        CurrentKnockBackSpeed = CurrentKnockBackSpeed * Friction;

        if (CurrentKnockBackSpeed > 0)
        {
            if (CurrentKnockBackSpeed < Threshold)
            {
                KnockbackSpeedLimit = 0f;
                IsKnockback = false;
            }
        }
        else if (CurrentKnockBackSpeed < 0)
        {
            if (-CurrentKnockBackSpeed < Threshold)
            {
                KnockbackSpeedLimit = 0f;
                IsKnockback = false;
            }
        }
    }

    /// <summary>
    /// Flashes full red for 0.1 s, then returns to opaque white, overriding any low-health tint in
    /// progress.
    /// </summary>
    IEnumerator DamageEffect()
    {
        SpineColor = Color.red;
        yield return new WaitForSeconds(0.1f);
        SpineColor = Color.white;
    }

    /// <summary>
    /// Stops the previous shake. A fixed actor, or a paralyzed or petrified one, snaps back to its
    /// saved position so an interrupted shake leaves no offset.
    /// </summary>
    public void Shake(int distance = 8, float duration = 0)
    {
        if (shakeCoroutine != null)
        {
            StopCoroutine(shakeCoroutine);
        }

        if (IsPositionFixed)
        {
            Position = FixedPosition;
        }
        else if (m_preShakePosition != Vector3.zero)
        {
            if(Traits.ContainsKey(TraitTypes.Paralysis) || Traits.ContainsKey(TraitTypes.Petrified))
            {
                Position = m_preShakePosition;
            }
        }

        if (gameObject.activeInHierarchy)
        {
            shakeCoroutine = StartCoroutine(ShakeCharacter(distance, duration));
        }

    }

    /// <summary>
    /// Each round moves left, then right, by the distance (a net of zero) across two 0.016 s waits,
    /// then shrinks the distance by 1. Distance 8 gives 8 rounds, about 0.26 s. A non-zero duration
    /// keeps the distance at least 1 until the duration runs out.
    /// </summary>
    protected IEnumerator ShakeCharacter(int distance = 8, float duration = 0)
    {
        m_preShakePosition = Position;

        float shakeDuration = duration;
        int shakeDistance = distance;

        while (shakeDistance > 0 || shakeDuration > 0)
        {
            for (int i = 0; i < 2; i++)
            {
                if (i % 2 == 0)
                {
                    Position += new Vector3(-shakeDistance, 0f, 0f);
                }
                else
                {
                    Position += new Vector3(shakeDistance, 0f, 0f);
                }

                yield return new WaitForSeconds(0.016f);
                if (shakeDuration > 0)
                {
                    shakeDuration -= 0.016f;
                }
            }
            shakeDistance--;

            if (duration != 0)
            {
                shakeDistance = Mathf.Max(1, shakeDistance);
            }
        }

        if (IsPositionFixed)
        {
            Position = FixedPosition;
        }
    }

    #region Low Health Warning
    /// <summary>
    /// Every 1.5 s, fades to red at alpha 196 over 0.75 s and back to white, waiting while the game
    /// is paused. Loops until stopped.
    /// </summary>
    IEnumerator CharacterLowHealthWarning()
    {
        while (true)
        {
            while (BattleManager.IsPaused)
            {
                yield return null;
            }
            healthWarningSeq = DOTween.Sequence();
            healthWarningSeq.AppendCallback(() =>
            {
                DOTween.To(() => SpineColor, x => SpineColor = x, new Color32(255, 0, 0, 196), 0.75f).SetEase(Ease.OutQuad);
            });
            healthWarningSeq.AppendInterval(0.75f);
            healthWarningSeq.AppendCallback(() =>
            {
                DOTween.To(() => SpineColor, x => SpineColor = x, new Color32(255, 255, 255, 255), 0.75f).SetEase(Ease.OutQuad);
            });
            healthWarningSeq.Play();
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Stops the pulse, fades back to opaque white and kills the pending sequence so it cannot
    /// re-tint the actor.
    /// </summary>
    public void StopLowHealthWarning()
    {
        StopCoroutine(healthWarning);
        DOTween.To(() => SpineColor, x => SpineColor = x, new Color32(255, 255, 255, 255), 0.75f).SetEase(Ease.OutQuad);

        if (healthWarningSeq != null)
        {
            healthWarningSeq.Kill();
        }
    }
    #endregion

    /// <summary>
    /// Started by name so ResetCombo can stop it by name.
    /// </summary>
    public void WaitForComboInput()
    {
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine("_waitForComboInput");
        }
    }

    /// <summary>
    /// Range(2, 4) with ints gives 2 or 3 seconds before the attack flag is released.
    /// </summary>
    IEnumerator _waitForComboInput()
    {
        ComboInput = false;
        GhostingEffect.ghostingEnabled = false;
        SetState(StateTypes.Idle);
        yield return new WaitForSeconds(UnityEngine.Random.Range(2, 4));
        BattleManager.Instance.ResetAttackFlag(this);
    }

    public void ResetCombo()
    {
        ComboInput = false;
        StopCoroutine("_waitForComboInput");
    }

    /// <summary>
    /// An AI that stalled for 10 s or more loses its ATB and side-steps at once; otherwise it waits
    /// SideStepDelay. Afterwards, enemies wait 0.5 s the next time, and allies and
    /// ImmediateSidestep actors wait 0.
    /// </summary>
    public IEnumerator CheckPositionBeforeSideStep()
    {
        if (ActionTimer >= 10f && !Traits.ContainsKey(TraitTypes.Stationary))
        {
            CurrentATBPercentage = 0f;
            ActionTimer = 0f;
        }
        else
        {
            yield return new WaitForSeconds(SideStepDelay);
        }

        SetState(StateTypes.SideStep);
        SideStepDelay = IsEnemy ? 0.5f : 0f;
        if (Traits.ContainsKey(TraitTypes.ImmediateSidestep))
        {
            SideStepDelay = 0;
        }
    }

    /// <summary>
    /// The revive completes only when the Victory animation ends.
    /// </summary>
    public void Revive(bool stopRevivableSequence = true)
    {
        if (OnRevive != null)
        {
            OnRevive.Call();
        }

        SetUnloopedAnimation(SpineAnimationList.Victory, () =>
        {
            // Idle must be set before Health, because the setter ignores changes while in Die.
            // Health comes back at half the maximum.
            SetState(StateTypes.Idle);
            Health = Mathf.FloorToInt((float)MaxHealth * 0.5f);
            isInitialized = true;
        });
    }

    #region Battle Input, handles circle, triangle, and square
    /// <summary>
    /// Ally presses with AP cancel the pending camera reset and focus the camera on this actor
    /// before the role handler runs.
    /// </summary>
    public void BasicInput()
    {
        if (OnBasicInputTriggered != null)
        {
            if (!IsEnemy && ActionPoint > 0)
            {
                BattleManager.Instance.StopCoroutine("ResetCamera");
                BattleManager.Instance.ResetCameraNow = false;
                CameraFocusOnActor.Instance.SetActor(this, 100);
            }

            OnBasicInputTriggered.Call();
        }
    }

    public void SkillOffenseInput()
    {
        if (OnSkillOffenseInputTriggered != null && !Traits.ContainsKey(TraitTypes.Seal))
        {
            // The camera focuses on an ally only at a full 3 AP.
            if (!IsEnemy && ActionPoint == 3)
            {
                BattleManager.Instance.StopCoroutine("ResetCamera");
                BattleManager.Instance.ResetCameraNow = false;
                CameraFocusOnActor.Instance.SetActor(this, 100);
            }

            OnSkillOffenseInputTriggered.Call();
        }
    }

    /// <summary>
    /// Clears AIActionPoint so the AI rolls a fresh target after a defensive skill.
    /// </summary>
    public void SkillDefenseInput()
    {
        if (OnSkillDefenseInputTriggered != null && !Traits.ContainsKey(TraitTypes.Seal))
        {
            AIActionPoint = 0;
            OnSkillDefenseInputTriggered.Call();
        }
    }

    public void ButtonClick()
    {
        AudioController.Play("menu_click");
        StartCoroutine(ShowInputConfirmation());
    }

    /// <summary>
    /// Lights this actor's button and the troop button for 0.1 s.
    /// </summary>
    IEnumerator ShowInputConfirmation()
    {
        sb.ButtonForeground.fillAmount = 1f;
        BattleManager.Instance.TroopButtonForeground[(int)PlayerTroopInput - 2].fillAmount = 1f;
        yield return new WaitForSeconds(0.1f);
        sb.ButtonForeground.fillAmount = 0f;
        BattleManager.Instance.TroopButtonForeground[(int)PlayerTroopInput - 2].fillAmount = 0f;
    }

    public void ReassignButtonSprite()
    {
        sb.ReloadButtonSprites(this);
    }
    #endregion

    #region Sate & Spine Animation Controller

    /// <summary>
    /// Always stops the side-step coroutine and detaches the previous animation's end and complete
    /// callbacks so they cannot fire into the new state. Range, hold and BlockState are reset
    /// before the new state's Initialize.
    /// </summary>
    public void SetState(StateTypes state, params object[] Parameters)
    {
        StopCoroutine("CheckPositionBeforeSideStep");

        m_spineAnimation.state.End -= AnimEndCallback;
        m_spineAnimation.state.Complete -= AnimCompletedCallback;

        Range = BaseStats.Range;

        IsHoldState = false;
        m_holdStateTimer.Stop();

        BlockState = BlockStates.None;

        if (States != null)
        {
            CurrentState = States[state];
            CurrentState.Initialize(Parameters);
        }
    }

    /// <summary>
    /// Freezes the current state's tick for time seconds of scaled battle time.
    /// </summary>
    public void HoldState(float time)
    {
        IsHoldState = true;
        m_holdStateTimer.TimeInterval = time;
        m_holdStateTimer.Start();
    }

    /// <summary>
    /// Restarts only when the name changes and returns whether it did; the same name keeps playing
    /// and returns false.
    /// </summary>
    public bool SetAnimation(string animName, bool loop = true)
    {
        m_spineAnimation.state.End -= AnimEndCallback;
        m_spineAnimation.state.Complete -= AnimCompletedCallback;

        if (m_spineAnimation.AnimationName != animName)
        {
            m_spineAnimation.loop = loop;
            m_spineAnimation.AnimationName = animName;
            m_spineAnimation.Reset();
            m_spineAnimation.state.Event += AnimEventCallback;
            // Re-pushes the stored tint onto the skeleton after Reset.
            SpineColor = SpineColor;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Calls onComplete once, on the next completion of the current track. Detaching first keeps a
    /// single subscription.
    /// </summary>
    public void WaitLoopAnimationCompetedAndCall(Action onComplete)
    {
        onCompleteAnimation = onComplete;

        m_spineAnimation.state.Complete -= AnimCompletedCallback;
        m_spineAnimation.state.Complete += AnimCompletedCallback;
    }

    private void AnimCompletedCallback(Spine.AnimationState state, int trackIndex, int loop)
    {
        m_spineAnimation.state.Complete -= AnimCompletedCallback;
        onCompleteAnimation.Call();
    }

    protected Action onEndAnimation;
    protected Action onCompleteAnimation;
    /// <summary>
    /// Detaching before attaching keeps exactly one End subscription. The callback detaches itself
    /// before running onEnd, so onEnd may start another unlooped animation.
    /// </summary>
    public void SetUnloopedAnimation(string animName, Action onEnd)
    {
        SetAnimation(animName, false);
        onEndAnimation = onEnd;
        m_spineAnimation.state.End -= AnimEndCallback;
        m_spineAnimation.state.End += AnimEndCallback;
    }

    public void SetUnloopedAnimation(string animName, StateTypes changeStateAfterAnimation)
    {
        SetUnloopedAnimation(animName, () =>
        {
            SetState(changeStateAfterAnimation);
        });
    }

    public void SetUnloopedAnimation(string animName, string nextAnimation)
    {
        SetUnloopedAnimation(animName, () =>
        {
            SetAnimation(nextAnimation);
        });
    }

    private void AnimEndCallback(Spine.AnimationState state, int trackIndex)
    {
        m_spineAnimation.state.End -= AnimEndCallback;
        onEndAnimation.Call();
    }

    /// <summary>
    /// Spine events drive combat: "hit" deals damage, "shoot" spawns projectiles, "release" and
    /// "cancellable" set flags, and the others play voice, sound or VFX. Damage, projectile and
    /// release events are ignored during event dialogue.
    /// </summary>
    private void AnimEventCallback(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.Data.Name == "hit")
        {
            if (StageManager.CurrentState != StageState.EventDialogue)
            {
                // The event's float and int become this attacker's motion and knockback modifiers,
                // which the target's GetDamage reads.
                MotionModifier = e.Float;
                KnockbackModifier = e.Int;

                DamageEnemy(TraitTypes.None, 0, hitStop: e.String);
                OnHit.Call() ;
            }
        }
        else if (e.Data.Name == "shoot")
        {
            if (StageManager.CurrentState != StageState.EventDialogue)
            {
                string[] projectiles = ProjectileList;
                int index = e.Int;
                // Out-of-range indices use the last entry; Aim switches to entry 10 when more than
                // ten entries exist.
                if (index >= ProjectileList.Length)
                {
                    index = ProjectileList.Length - 1;
                }

                if (Traits.ContainsKey(TraitTypes.Aim) && ProjectileList.Length > 10)
                {
                    index = 10;
                }

                // Each ';'-separated name must parse as a ProjectileType, or Enum.Parse throws.
                projectiles = ProjectileList[index].Split(';');
                for (int i = 0; i < projectiles.Length; i++)
                {
                    BattleManager.NewProjectile((ProjectileType)Enum.Parse(typeof(ProjectileType), projectiles[i]), this, e.String);
                }
            }
        }
        else if (e.Data.Name == "cancellable")
        {
            Cancellable = true;
        }
        else if (e.Data.Name == "release")
        {
            if (StageManager.CurrentState != StageState.EventDialogue)
            {
                MotionModifier = e.Float;
                SkillRelease = true;
            }
        }
        else if (e.Data.Name == "warning")
        {
            if (IsEnemy && StageManager.CurrentState == StageState.EngageBattle)
            {
                BattleManager.Instance.AttackCueEffect(this);
            }
        }
        else if (e.Data.Name == "voice")
        {
            // Line breaks are stripped from the clip name. Grim, Grim2 and Grim3 share one bank,
            // other Grim-named types stay silent, and Throne types use their own bank. All others
            // use their prefab name, with a _JP suffix when Japanese voices are on.
            string clipName = e.String.Replace("\n", String.Empty);
            if(BaseStats.CharacterType == CharacterTypes.Grim || 
                BaseStats.CharacterType == CharacterTypes.Grim2 ||
                BaseStats.CharacterType == CharacterTypes.Grim3)
            {
                AudioController.PlayVoice("VOICE_grim", "grim_" + clipName);
            }
            else if(BaseStats.CharacterType.ToString().Contains("Grim"))
            {
                return;
            }
            else if (BaseStats.CharacterType.ToString().Contains("Throne"))
            {
                AudioController.PlayVoice("VOICE_throne", "throne_" + clipName);
            }
            else
            {
                // The flinch clip is flinch2 at 30% health or less, and flinch1 above that.
                if (clipName == "flinch")
                {
                    if (HealthPercentage <= 0.3f)
                    {
                        if (GeneralDataManager.IsJapaneseVoice)
                        {
                            AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_flinch2_JP");
                        }
                        else
                        {
                            AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_flinch2");
                        }
                    }
                    else
                    {
                        if (GeneralDataManager.IsJapaneseVoice)
                        {
                            AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_flinch1_JP");
                        }
                        else
                        {
                            AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_flinch1");
                        }
                    }
                }
                else
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_" + clipName + "_JP");
                    }
                    else
                    {
                        AudioController.PlayVoice("VOICE_" + BaseStats.CharacterPrefab.ToString().ToLower(), BaseStats.CharacterPrefab.ToString().ToLower() + "_" + clipName);
                    }
                }
            }
        }
        else if (e.Data.Name == "sound")
        {
            AudioController.Play(e.String.Replace("\n", String.Empty));
        }
        else if (e.Data.Name == "effect")
        {
            // Expected format is "VFXType;boneName"; an Int of 1 sets the final flag.
            string[] s = e.String.Split(';');
            BattleManager.Instance.PlayVFXByBone((VFXType)Enum.Parse(typeof(VFXType), s[0]), s[1], this, e.Float, (e.Int == 1 ? true : false));
        }
    }

    #endregion

    #region Battle Assistance Methods
    /// <summary>
    /// Returns BattleManager's live lists, so callers that remove entries copy first. An enemy
    /// whose opponents' list is empty gets a new one-item list holding the ally leader.
    /// </summary>
    public List<Actor> GetActors(bool isAlly)
    {
        if (IsEnemy)
        {
            if (isAlly)
            {
                return BattleManager.Instance.Enemies;
            }
            else
            {
                if(BattleManager.Instance.Allies.Count > 0)
                {
                    return BattleManager.Instance.Allies;
                }
                else
                {
                    List<Actor> allies = new List<Actor>();
                    allies.Add(BattleManager.Instance.AllyLeader);
                    return allies;
                }
            }

        }
        else
        {
            return isAlly ? BattleManager.Instance.Allies : BattleManager.Instance.Enemies;
        }
    }

    /// <summary>
    /// Later list entries win when several actors are casting, and only cast states count, not
    /// release. Falls back to the frontmost actor.
    /// </summary>
    public Actor GetCastingActor(bool isAlly = false)
    {
        List<Actor> actors = GetActors(isAlly);
        Actor cast = null;
        if (actors != null && actors.Count > 0)
        {
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].States.ContainsKey(StateTypes.Skill1Cast) && actors[i].CurrentState == actors[i].States[StateTypes.Skill1Cast])
                {
                    cast = actors[i];
                }

                if (actors[i].States.ContainsKey(StateTypes.Skill2Cast) && actors[i].CurrentState == actors[i].States[StateTypes.Skill2Cast])
                {
                    cast = actors[i];
                }

                if (actors[i].States.ContainsKey(StateTypes.Skill3Cast) && actors[i].CurrentState == actors[i].States[StateTypes.Skill3Cast])
                {
                    cast = actors[i];
                }
            }
        }

        if (cast == null)
        {
            cast = GetFrontmostActor(isAlly);
        }

        return cast;
    }

    /// <summary>
    /// For an ally looking at enemies the multiplier is -1, so the lowest x wins; for its own side
    /// it is +1 and the highest x wins. Enemies mirror this, so the pick is always the actor
    /// nearest the other side. Later candidates in Die state are skipped.
    /// </summary>
    public Actor GetFrontmostActor(bool isAlly = false)
    {
        List<Actor> actors = new List<Actor>(GetActors(isAlly));
        Actor frontmostActor = null;

        for (int i = actors.Count - 1; i >= 0; i--)
        {
            if (!actors[i].IsTargetable)
            {
                actors.RemoveAt(i);
            }
        }

        if (actors != null && actors.Count > 0)
        {
            frontmostActor = actors[0];
            float multiplier = isAlly ? FrontMultiplier : BackMultiplier;
            if (frontmostActor != null)
            {
                float posMult = frontmostActor.Position.x;
                for (int i = 1; i < actors.Count; i++)
                {
                    if (multiplier * posMult < multiplier * (actors[i].Position.x) && actors[i].CurrentState != actors[i].States[StateTypes.Die])
                    {
                        frontmostActor = actors[i];
                        posMult = frontmostActor.Position.x;
                    }
                }
            }
        }

        return frontmostActor;
    }

    public Actor GetRandomActor(bool isAlly = false)
    {
        List<Actor> actors = new List<Actor>(GetActors(isAlly));
        Actor target = null;

        for (int i = actors.Count - 1; i >= 0; i--)
        {
            if (!actors[i].IsTargetable)
            {
                actors.RemoveAt(i);
            }
        }

        if (actors.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, actors.Count);
            target = actors[index];
        }

        return target;
    }

    /// <summary>
    /// Same ordering reversed. With readyCheck, the result is null unless the pick is ready.
    /// </summary>
    public Actor GetRearActor(bool isAlly = false, bool readyCheck = false)
    {
        List<Actor> actors = new List<Actor>(GetActors(isAlly));
        Actor target = null;

        for (int i = actors.Count - 1; i >= 0; i--)
        {
            if (!actors[i].IsTargetable)
            {
                actors.RemoveAt(i);
            }
        }

        if (actors != null && actors.Count > 0)
        {
            target = actors[0];
            float multiplier = isAlly ? FrontMultiplier : BackMultiplier;
            if (target != null)
            {
                float posMult = target.Position.x;
                for (int i = 1; i < actors.Count; i++)
                {
                    if (multiplier * posMult > multiplier * (actors[i].Position.x) && actors[i].CurrentState != actors[i].States[StateTypes.Die])
                    {
                        target = actors[i];
                        posMult = actors[i].Position.x;
                    }
                }
            }
        }

        if (readyCheck && target != null && !target.isReady)
        {
            target = null;
        }

        return target;
    }

    /// <summary>
    /// Returns the first targetable, living actor carrying Marked, or null.
    /// </summary>
    public Actor GetMarkedActor(bool isAlly = false)
    {
        List<Actor> actors = new List<Actor>(GetActors(isAlly));
        Actor target = null;

        for (int i = actors.Count - 1; i >= 0; i--)
        {
            if (!actors[i].IsTargetable)
            {
                actors.RemoveAt(i);
            }
        }

        if (actors != null && actors.Count > 0)
        {
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].Traits.ContainsKey(TraitTypes.Marked) && actors[i].CurrentState != actors[i].States[StateTypes.Die])
                {
                    target = actors[i];
                    break;
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Compares fractions, so 0.2 beats 0.25; on ties, the earlier actor is kept.
    /// </summary>
    public Actor GetLowestHP(bool isAlly = false)
    {
        List<Actor> actors = new List<Actor>(GetActors(isAlly));
        Actor target = null;

        for (int i = actors.Count - 1; i >= 0; i--)
        {
            if (!actors[i].IsTargetable)
            {
                actors.RemoveAt(i);
            }
        }

        if (actors != null && actors.Count > 0)
        {
            target = actors[0];
            if (target != null)
            {
                float hpValue = target.HealthPercentage;
                for (int i = 0; i < actors.Count; i++)
                {
                    if (hpValue > actors[i].HealthPercentage && actors[i].CurrentState != actors[i].States[StateTypes.Die])
                    {
                        target = actors[i];
                        hpValue = target.HealthPercentage;
                    }
                }
            }
        }

        return target;
    }

    /// <summary>
    /// Horizontal distance only; depth is ignored and a distance equal to the range is out of
    /// range.
    /// </summary>
    public bool IsActorInRange(Actor actor)
    {
        return Mathf.Abs(actor.Position.x - this.Position.x) < Range;
    }

    public bool IsActorInRange(Actor actor, float range)
    {
        return Mathf.Abs(actor.Position.x - this.Position.x) < range;
    }

    public bool IsActorInFront(Actor actor)
    {
        return IsPositionInFront(actor.Position.x);
    }

    /// <summary>
    /// Enemies face -x, so for them a smaller x is in front.
    /// </summary>
    public bool IsPositionInFront(float posx)
    {
        return this.IsEnemy ? posx < Position.x : posx > Position.x;
    }

    public bool IsPositionInFront(float posx, float CurrentPositionX)
    {
        return this.IsEnemy ? posx < CurrentPositionX : posx > CurrentPositionX;
    }

    #endregion

    #region BattleStage Preparation
    /// <summary>
    /// Allies move to the center of their side-step box; x bounds of -300 and -270 give -285. Fixed
    /// enemies record where they stand, for the shake and depth rules.
    /// </summary>
    public void BattlePreparation()
    {
        if (!IsEnemy)
        {
            Position = new Vector3((SideStepXMin + SideStepXMax) / 2f, Position.y, (SideStepZMin + SideStepZMax) / 2f);
        }
        else
        {
            if (IsPositionFixed)
            {
                FixedPosition = Position;
            }
        }

        sb.gameObject.SetActive(true);
    }

    /// <summary>
    /// Morale above 30 restores that percentage of the maximum, else 30%; morale 50 with a maximum
    /// of 1700 adds 850. Writes the field directly, so OnHealthChanged and the death and low-health
    /// logic are skipped.
    /// </summary>
    public void RestoreHP()
    {
        if(BattleManager.Instance.Morale > 30f)
        {
            m_health += (int)(MaxHealth * (BattleManager.Instance.Morale / 100f));
        }
        else
        {
            m_health += (int)(MaxHealth * 0.3);
        }

        if (m_health > MaxHealth)
        {
            m_health = MaxHealth;
        }
        BattleManager.Instance.UpdateCharacterStatusHP(BattleManager.Instance.GetActorFormation(BaseStats.CharacterType), this, false);
    }

    /// <summary>
    /// Scales current health by modifier, flooring and bypassing the setter; 0.5 of 851 gives 425.
    /// </summary>
    public void SetCurrentHP(float modifier)
    {
        m_health = Mathf.FloorToInt(m_health * modifier);
        BattleManager.Instance.UpdateCharacterStatusHP(BattleManager.Instance.GetActorFormation(BaseStats.CharacterType), this, false);
    }
    #endregion

    #region AI Section
    /// <summary>
    /// Rolls a 1..3 AP target when AIActionPoint is 0, costing Bleeding actors 1% of their maximum
    /// per roll (17 of 1700). Acts once AP reaches the target and the animation is cancellable; the
    /// ATB setter then lowers AIActionPoint to what remains.
    /// </summary>
    public void Berserk()
    {
        GhostingEffect.color = new Color32(255, 0, 0, 255);
        GhostingEffect.ghostingEnabled = true;
        if (AIActionPoint == 0)
        {
            AIActionPoint = UnityEngine.Random.Range(1, 4); // choose number 1-3
            if (Traits.ContainsKey(TraitTypes.Bleeding))
            {
                Health -= Mathf.FloorToInt(MaxHealth * 0.01f); //1% of Max Health
            }
        }
        else if (ActionPoint >= AIActionPoint && Cancellable)
        {
            if (IsEnemy)
            {
                ((ChargeState)States[StateTypes.Preparation]).AfterChargeState = RandomizeAttack();
                SetState(StateTypes.Preparation);
            }
            else
            {
                BasicInput();
            }
        }
    }

    /// <summary>
    /// Makes one decision per frame: AP target, then the aggressiveness roll, then the skill roll,
    /// then the action. A roll above BaseStats.Aggressiveness takes the defensive side, a block or
    /// defensive skill; Aggressiveness 70 gives the offensive side 70 of 100 rolls.
    /// </summary>
    public void RunAI()
    {
        //Gets activated after first ready battle command.
        if (!isReady)
        {
            return;
        }

        if (!AIAPDecision)
        {
            AIActionPoint = UnityEngine.Random.Range(1, 4);
            AIAPDecision = true;
            AIReset = false;
        }
        else
        {
            if (m_aggressiveModifier == -1)
            {
                m_aggressiveModifier = UnityEngine.Random.Range(1, 101);
            }
            else
            {
                if (m_aggressiveModifier > BaseStats.Aggressiveness)
                {
                    if (m_LRSkillModifier == -1)
                    {
                        m_LRSkillModifier = UnityEngine.Random.Range(1, 101);
                    }
                    else
                    {
                        // Blocking needs a skill roll above SkillDependencies and
                        // BaseStats.CanBlock; otherwise enough AP and at least one skill lead to
                        // the defensive skill.
                        if (m_LRSkillModifier > BaseStats.SkillDependencies && BaseStats.CanBlock)
                        {
                            if (ActionPoint >= AIActionPoint && !m_AIBlockDecision)
                            {
                                m_AIBlockDecision = true;
                                StartCoroutine("AIBlock");
                            }
                            else if (AIReset)
                            {
                                AIReset = false;
                                StartCoroutine("ResetAI");
                            }
                        }
                        else if (ActionPoint >= AIActionPoint && ActionPoint > 0 && BaseStats.Skills.Length > 0)
                        {
                            if (CurrentState == States[StateTypes.Idle])
                            {
                                // ATB is emptied before the skill. A sealed actor instead gets
                                // exactly 1 AP (100) and a basic attack.
                                CurrentATBPercentage = 0;
                                if (!Traits.ContainsKey(TraitTypes.Seal))
                                {
                                    SkillDefenseInput();
                                }
                                else
                                {
                                    CurrentATBPercentage = 100f;
                                    BasicInput();
                                }
                            }
                        }
                        else
                        {
                            if (AIReset)
                            {
                                AIReset = false;
                                StartCoroutine("ResetAI");
                            }
                        }
                    }
                }
                else
                {
                    if (m_LRSkillModifier == -1)
                    {
                        m_LRSkillModifier = UnityEngine.Random.Range(1, 101);
                    }
                    else
                    {
                        if (m_LRSkillModifier <= BaseStats.SkillDependencies && BaseStats.Skills.Length > 0)
                        {
                            if (ActionPoint >= AIActionPoint && ActionPoint > 0)
                            {
                                if (CurrentState == States[StateTypes.Idle])
                                {
                                    CurrentATBPercentage = 0;
                                    if (!Traits.ContainsKey(TraitTypes.Seal))
                                    {
                                        SkillOffenseInput();
                                    }
                                    else
                                    {
                                        CurrentATBPercentage = 100f;
                                        BasicInput();
                                    }
                                }
                            }
                            else
                            {
                                if (AIReset)
                                {
                                    AIReset = false;
                                    StartCoroutine("ResetAI");
                                }
                            }
                        }
                        else
                        {
                            if (ActionPoint >= AIActionPoint && Cancellable && ActionPoint > 0)
                            {
                                // Non-combo or Crippled actors get exactly 1 AP so a single hit
                                // follows. Teamworking actors do not claim the attacker slot.
                                if (!BaseStats.CanCombo || Traits.ContainsKey(TraitTypes.Cripple))
                                {
                                    CurrentATBPercentage = 100f;
                                    BasicInput();

                                    if (!Traits.ContainsKey(TraitTypes.Teamworking))
                                    {
                                        BattleManager.Instance.CurrentAttacker = this;
                                    }
                                }
                                else
                                {
                                    BasicInput();

                                    if (!Traits.ContainsKey(TraitTypes.Teamworking))
                                    {
                                        BattleManager.Instance.CurrentAttacker = this;
                                    }
                                }
                            }
                            else if (AIActionPoint == 0)
                            {
                                // Everything is spent, so all rolls are cleared and the next frame
                                // starts a new cycle.
                                AIAPDecision = false;
                                m_AIBlockDecision = false;
                                m_aggressiveModifier = -1;
                                m_LRSkillModifier = -1;
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Each of Attack, Combo and Finisher has a one-in-three chance.
    /// </summary>
    public StateTypes RandomizeAttack()
    {
        int value = UnityEngine.Random.Range(0, 3);
        if (value == 0)
        {
            return StateTypes.Attack;
        }
        else if (value == 1)
        {
            return StateTypes.Combo;
        }
        else
        {
            return StateTypes.Finisher;
        }
    }

    /// <summary>
    /// Holds Block for 1, 2 or 3 seconds, then clears AIActionPoint so RunAI resets.
    /// </summary>
    public IEnumerator AIBlock()
    {
        SetState(StateTypes.Block);
        IsSkillDefenseInputOn = true;
        float blockTime = UnityEngine.Random.Range(1, 4);
        yield return new WaitForSeconds(blockTime);
        IsSkillDefenseInputOn = false;
        AIActionPoint = 0;
    }

    /// <summary>
    /// Clears every roll after 1.5 s so the next RunAI call starts a fresh cycle.
    /// </summary>
    IEnumerator ResetAI()
    {
        yield return new WaitForSeconds(1.5f);
        AIAPDecision = false;
        m_AIBlockDecision = false;
        AIReset = false;
        m_aggressiveModifier = -1;
        m_LRSkillModifier = -1;
    }

    #endregion

    /// <summary>
    /// Hidden actors with an inactive skeleton ignore new traits. DebuffRevenge grants Charged and
    /// Haste with duration 5 when a trait change leaves the actor debuffed and not hasted.
    /// </summary>
    public override void AddOrUpdateTraits(TraitTypes type, float duration, int percentage = 20, bool showEffect = true)
    {
        if (Traits.ContainsKey(TraitTypes.Hidden) && !m_spineAnimation.gameObject.activeInHierarchy)
        {
            return;
        }

        base.AddOrUpdateTraits(type, duration, percentage, showEffect);

        if(Traits.ContainsKey(TraitTypes.DebuffRevenge) && HasDebuff && !Traits.ContainsKey(TraitTypes.Haste))
        {
            AddOrUpdateTraits(TraitTypes.Charged, 5f, ATB_AP_CONVERSION);
            AddOrUpdateTraits(TraitTypes.Haste, 5f, ATB_AP_CONVERSION);
        }
    }
}
