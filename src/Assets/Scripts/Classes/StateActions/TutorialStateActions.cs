/*
 * Battle behaviour states for scripted boss and special moves, each a BehaviourState subclass
 * whose constructor assigns StateInitializer, a setup delegate taking params, and State, an update
 * delegate taking a time step. Most classes do all their work in the initializer: they start Spine
 * animations on m_actor and schedule later steps on DOTween sequences that run on their own clock,
 * so those steps still fire whatever state the actor has moved to. The two ThroneA states instead
 * create an RGTimer in the initializer and advance it in the update delegate, so the initializer
 * must run before the first update. State crosses classes through the shared Actor, notably
 * specialAttackLoopCounter, GhostingEffect and the Spine timeScale.
 */
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

#region PendekarSuperComboState
/// <summary>
/// Chains six unlooped animations at double speed on a fixed timeline, then a completion handler
/// either settles the actor in Idle or plays Die if its Health has reached zero.
/// </summary>
public class PendekarSuperComboState : BehaviourState
{
    public PendekarSuperComboState(Actor actor) : base(actor)
    {
        // The update delegate is empty, so everything this state does is scheduled from the
        // initializer.
        StateInitializer = PendekarSuperComboInitialize;
        State = PendekarSuperCombo;
    }

    protected void PendekarSuperComboInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Tiger_Tail", m_actor.IsEnemy);

        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);
        // Red ghosting is switched on before the sequence starts so the trail is visible from the
        // first step; each later step sets it again.
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.GhostingEffect.ghostingEnabled = true;

        // Gaps of 0, 0.5, 0.6, 0.6, 0.5 and 0.5 seconds put the six steps at 0, 0.5, 1.1, 1.7, 2.2
        // and 2.7 seconds after Play.
        Sequence comboSequence = DOTween.Sequence();

        // The id lets other code find or kill this sequence by name through DOTween.
        comboSequence.SetId("PendekarSuperCombo");

        // A zero interval places the first callback at the very start of the timeline.
        comboSequence.AppendInterval(0f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 2f;
            // Each step's completion handler sends the actor to Idle, but the sequence does not
            // check the current state, so the next step still fires on schedule after such a
            // switch.
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Block, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        comboSequence.AppendInterval(0.50f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 2f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });


        comboSequence.AppendInterval(0.6f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 2f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        comboSequence.AppendInterval(0.6f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 2f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            // Flatfooted is added at the fourth step, 1.7 seconds in, not when the combo begins.
            m_actor.AddOrUpdateTraits(TraitTypes.Flatfooted, 1f, 100, false);

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        comboSequence.AppendInterval(0.5f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 2f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        comboSequence.AppendInterval(0.5f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.AddOrUpdateTraits(TraitTypes.AntiPerfectBlock, -2f, 100, false);

            // The last step restores DefaultAnimationTimeScale so the Combo animation, and
            // anything after it, does not keep the 2x speed set by the earlier steps.
            m_actor.m_spineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        // Runs once the 2.7-second callback has fired, which may be before the Combo animation
        // finishes.
        comboSequence.OnComplete(() =>
        {
            Debug.Log("Super Combo completed!");

            if (m_actor.Health > 0)
            {
                // The States entry is compared by reference, so SetState is only called when the
                // actor is not already in its Idle state.
                if (m_actor.CurrentState != m_actor.States[StateTypes.Idle])
                {
                    m_actor.SetState(StateTypes.Idle);
                }
            } else
            {
                // A dead actor has its ATB bar emptied and its ghosting switched off before Die
                // plays.
                m_actor.CurrentATBPercentage = 0;

                m_actor.GhostingEffect.ghostingEnabled = false;

                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                {
                    Debug.Log("Counter combo killed!");
                });
            }
        });

        comboSequence.Play();
    }

    protected void PendekarSuperCombo(float deltaTime)
    {

    }
}
#endregion

#region PendekarUnblockableCounterState
/// <summary>
/// A counter move that picks one of three skills from specialAttackLoopCounter, applies a trait and
/// a DeathblowRankModifier for that skill, and then plays Counter before returning to Idle.
/// </summary>
public class PendekarUnblockableCounterState : BehaviourState
{
    public PendekarUnblockableCounterState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = PendekarUnblockableCounterInitialize;
        State = PendekarUnblockableCounter;

        IsReadInput = true;
    }

    private void PendekarUnblockableCounterInitialize(params object[] parameters)
    {
        BattleManager.Instance.ComboBreakerEffect(m_actor, Vector3.zero);

        Debug.Log("Special attack counter? " + m_actor.specialAttackLoopCounter);

        // The target is chosen before branching, and each branch's skill effect is drawn on this
        // frontmost actor.
        Actor lastTarget = m_actor.GetFrontmostActor(false);

        // Every branch adds one to the counter and nothing here resets it. Starting from 0,
        // successive entries give Scorpion Sting, then Mammoth Tusk, then Jaguar Tooth on the
        // third and every later entry. A negative counter also takes the Scorpion Sting branch.
        if (m_actor.specialAttackLoopCounter >= 2)
        {
            BattleManager.Instance.ShowSkillName("d_Jaguar_Tooth", m_actor.IsEnemy);


            BattleManager.Instance.PendekarCastDeathblowDisableEffect(m_actor, Vector3.zero);
            m_actor.AddOrUpdateTraits(TraitTypes.FullLifesteal, -2f, 100, false);
            // The modifier rises through the cycle: 2.5 for Scorpion Sting, 5 for Mammoth Tusk and
            // 10 for Jaguar Tooth.
            m_actor.DeathblowRankModifier = 10;
            BattleManager.Instance.JaguarToothEffect(lastTarget);
            m_actor.specialAttackLoopCounter += 1;
        }
        else if (m_actor.specialAttackLoopCounter == 1)
        {
            BattleManager.Instance.ShowSkillName("d_Mammoth_Tusk", m_actor.IsEnemy);

            BattleManager.Instance.PendekarCastOffguardEffect(m_actor, Vector3.zero);
            m_actor.AddOrUpdateTraits(TraitTypes.PrecisionOffguard, -2f, 100, false);
            m_actor.DeathblowRankModifier = 5;
            BattleManager.Instance.MammothTuskEffect(lastTarget);
            m_actor.specialAttackLoopCounter += 1;
        }
        else
        {
            BattleManager.Instance.ShowSkillName("d_Scorpion_Sting", m_actor.IsEnemy);

            BattleManager.Instance.PendekarCastUnblockableEffect(m_actor, Vector3.zero);
            m_actor.AddOrUpdateTraits(TraitTypes.PrecisionDeathblowDisable, -2f, 100, false);
            m_actor.DeathblowRankModifier = 2.5f;
            BattleManager.Instance.ScorpionStingEffect(lastTarget);
            m_actor.specialAttackLoopCounter += 1;
        }

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

        // No colour is set here, so the ghosting keeps whatever colour GhostingEffect last had.
        m_actor.GhostingEffect.ghostingEnabled = true;

    }

    private void PendekarUnblockableCounter(float deltaTime)
    {
    }
}

#endregion

#region SkeletonBossAttackState
/// <summary>
/// Plays Skill2 with a berserk effect and sets Health to zero on every actor in the list from
/// GetActors(true) except the caster itself.
/// </summary>
public class SkeletonBossKillAlliesState : BehaviourState
{
    public SkeletonBossKillAlliesState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = SkeletonBossKillAlliesInitialize;
        State = SkeletonBossKillAllies;
    }

    protected void SkeletonBossKillAlliesInitialize(params object[] parameters)
    {
        // This overload takes the state to enter when Skill2 ends, here Idle.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, StateTypes.Idle);

        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);

        List<Actor> playerActors = m_actor.GetActors(true);

        // Walking the list backwards keeps the loop valid if zeroing an actor's Health removes it
        // from this same list.
        for (int i = playerActors.Count - 1; i >= 0; i--)
        {
            Debug.Log("Checking " + playerActors[i]);
            if (playerActors[i] != m_actor)
            {
                Debug.Log(playerActors[i] + " is OK");
                playerActors[i].sb.ShowText("h_purged", Color.yellow);

                BattleManager.Instance.GateToElysiaSelfEffect(playerActors[i]);

                // The text, effect, Health change and sound run once per purged actor, so with
                // three other actors the sound plays three times.
                playerActors[i].Health = 0;

                AudioController.Play("soul_charge01");
            }
        }

        // The counter is set to 1 whatever it held before. If the same actor then enters
        // PendekarUnblockableCounterState, that state takes its Mammoth Tusk branch.
        m_actor.specialAttackLoopCounter = 1;
    }

    protected void SkeletonBossKillAllies(float deltaTime)
    {

    }
}
#endregion

#region SniperBreakState
/// <summary>
/// On entry, turns on break mode, removes every other actor on the list from GetActors(true), and
/// plays Break. When Break ends, it refills the actor's break points and moves it into
/// WakeUpAttack.
/// </summary>
public class SniperBreakState : BehaviourState
{
    public SniperBreakState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize(params object[] parameters)
    {
        // Break mode is only turned on for a living actor and only if it is not already active.
        if (m_actor.Health > 0)
        {
            if (!BattleManager.Instance.BreakMode)
            {
                BattleManager.Instance.SetBreakMode(true);
            }
        }

        List <Actor> enemies = m_actor.GetActors(true);

        // Set hp to zero for all the allies
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            // Each other non-null actor gets a heal effect 30 units above it, is moved to x = 1500
            // with y and z kept, and has its Health set to zero.
            if (enemies[i] != null && enemies[i] != m_actor)
            {

                BattleManager.Instance.HealEffect2(enemies[i], new Vector3(0, 30, 0));

                enemies[i].gameObject.transform.position = new Vector3(1500, enemies[i].gameObject.transform.position.y, enemies[i].gameObject.transform.position.z);
                enemies[i].Health = 0;
            }
        }

        // Only an actor on the enemy side has its ATB bar emptied.
        if (m_actor.IsEnemy) 
        {
            m_actor.CurrentATBPercentage = 0;
        }

        // The achievement at slot 47 of the list is unlocked each time this state is entered.
        SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[47]);

        // The Break animation's completion handler does the recovery, so everything below waits
        // until that animation ends.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Break, () =>
        {
            m_actor.BreakPoint = m_actor.MaxBreakPoint;

            // Break mode is turned off here without checking it, so this also runs when the
            // initializer skipped turning it on for a dead actor.
            BattleManager.Instance.SetBreakMode(false);
            
            m_actor.BaseStats.SideStepOffset = 50;

            m_actor.BreakPointRechargeRate = 2000;
            // Side-step offset and recharge rate are set before the state change, so WakeUpAttack
            // starts with the new values.
            m_actor.SetState(StateTypes.WakeUpAttack);
        });

    }

    protected void Break(float deltaTime)
    {

    }
}
#endregion

#region SquireSuperComboState

/// <summary>
/// Five animations at 1.25x speed on a fixed timeline. Every step but the last ends in Parry, and
/// the last ends in Idle. There is no id and no completion handler.
/// </summary>
public class SquireSuperComboState : BehaviourState
{
    public SquireSuperComboState(Actor actor) : base(actor)
    {
        StateInitializer = SquireSuperComboInitialize;
        State = SquireSuperCombo;
    }

    protected void SquireSuperComboInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Bywwdis_Memory", m_actor.IsEnemy);

        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.GhostingEffect.ghostingEnabled = true;

        Sequence comboSequence = DOTween.Sequence();

        // Gaps of 0, 1.5, 1.5, 1.25 and 1.25 seconds put the steps at 0, 1.5, 3.0, 4.25 and 5.5
        // seconds.
        comboSequence.AppendInterval(0f);

        comboSequence.AppendCallback(() => 
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link, () => 
            {
                // Intermediate steps return the actor to Parry rather than Idle between hits.
                m_actor.SetState(StateTypes.Parry);
            });
        });

        comboSequence.AppendInterval(1.5f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
            {
                m_actor.SetState(StateTypes.Parry);
            });
        });

        comboSequence.AppendInterval(1.5f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo, () =>
            {
                m_actor.SetState(StateTypes.Parry);
            });
        });

        comboSequence.AppendInterval(1.25f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.Parry);
            });
        });

        comboSequence.AppendInterval(1.25f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.AddOrUpdateTraits(TraitTypes.AntiPerfectBlock, -2f, 100, false);

            // The final Finisher plays at DefaultAnimationTimeScale, undoing the 1.25x speed set
            // by the earlier steps.
            m_actor.m_spineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });
        });

        comboSequence.Play();
    }

    protected void SquireSuperCombo(float deltaTime)
    {

    }
}
#endregion

#region ThroneAState
/// <summary>
/// Loops SkillCast for the timer's one-second wind-up, then plays Skill3 while a sequence lands
/// four hits on randomly chosen targets.
/// </summary>
public class ThroneARandomShockwaveState : BehaviourState
{
    public ThroneARandomShockwaveState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = ShockwaveInitialize;
        State = ShockwaveCast;
    }

    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    protected void ShockwaveInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Seismic_Wave", m_actor.IsEnemy);

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
        
        // The timer only advances in ShockwaveCast through Update(deltaTime), so the release waits
        // on this state's update delegate being called.
        m_castTimer = new RGTimer(1f, () =>
        {
            ReleaseShockwave();
        });

        m_castTimer.Start();
    }

    private void ReleaseShockwave()
    {
        // Skill3 plays while the hit sequence runs separately on the DOTween clock.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, StateTypes.Idle);

        Sequence TripleAttackSequence = DOTween.Sequence();

        // Gaps of 1.4, 0.35, 0.35 and 0.35 seconds place the hits at 1.4, 1.75, 2.1 and 2.45
        // seconds after release. The damage factors are 0.4, 0.4, 0.4 and 0.9.
        TripleAttackSequence.AppendInterval(1.4f);

        TripleAttackSequence.AppendCallback(() =>
        {
            // A target is drawn anew for each hit, so one actor can be hit more than once. When no
            // actor is returned, the effect and damage are skipped but the camera still shakes.
            Actor hitActor = m_actor.GetRandomActor(false);

            if (hitActor != null)
            {
                BattleManager.Instance.ThroneShockwaveEffect(hitActor);
                hitActor.GetDamage(m_actor, 0.4f, false, true, AttackType.Dark);
            }

            CameraShake.instance.ForceShake(1, 2);
        });

        TripleAttackSequence.AppendInterval(0.35f);

        TripleAttackSequence.AppendCallback(() =>
        {
            Actor hitActor = m_actor.GetRandomActor(false);

            if (hitActor != null)
            {
                BattleManager.Instance.ThroneShockwaveEffect(hitActor);
                hitActor.GetDamage(m_actor, 0.4f, false, true, AttackType.Dark);
            }

            CameraShake.instance.ForceShake(1, 2);
        });

        TripleAttackSequence.AppendInterval(0.35f);

        TripleAttackSequence.AppendCallback(() =>
        {
            Actor hitActor = m_actor.GetRandomActor(false);

            if (hitActor != null)
            {
                BattleManager.Instance.ThroneShockwaveEffect(hitActor);
                hitActor.GetDamage(m_actor, 0.4f, false, true, AttackType.Dark);
            }

            CameraShake.instance.ForceShake(1, 2);
        });

        TripleAttackSequence.AppendInterval(0.35f);

        TripleAttackSequence.AppendCallback(() =>
        {
            Actor hitActor = m_actor.GetRandomActor(false);

            if (hitActor != null)
            {
                BattleManager.Instance.ThroneShockwaveEffect(hitActor);
                hitActor.GetDamage(m_actor, 0.9f, false, true, AttackType.Dark);
            }

            CameraShake.instance.ForceShake(1, 2);
        });

        TripleAttackSequence.Play();


        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

    }
    
    protected void ShockwaveCast(float deltaTime)
    {
        m_castTimer.Update(deltaTime);
    }
}

#endregion
#region ThroneAState
/// <summary>
/// After a one-second SkillCast wind-up, plays Skill3 and 1.4 seconds later deals 1.25 Dark damage
/// to every actor in a target list captured at release.
/// </summary>
public class ThroneAShockwaveState : BehaviourState
{
    public ThroneAShockwaveState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = ShockwaveInitialize;
        State = ShockwaveCast;
    }

    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    protected void ShockwaveInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Shockwave", m_actor.IsEnemy);

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
        
        m_castTimer = new RGTimer(1f, () =>
        {
            ReleaseShockwave();
        });

        m_castTimer.Start();
    }

    private void ReleaseShockwave()
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, StateTypes.Idle);

        // The list and the effect target are taken at release time, so actors added to that side
        // during the 1.4-second wait are not hit.
        List<Actor> enemies = m_actor.GetActors(false);

        Actor VFXtarget = m_actor.GetFrontmostActor(false);

        Sequence TripleAttackSequence = DOTween.Sequence();

        TripleAttackSequence.AppendInterval(1.4f);

        TripleAttackSequence.AppendCallback(() =>
        {
            // One shockwave effect is drawn on the frontmost actor, while damage goes to each
            // actor in the list.
            BattleManager.Instance.ThroneShockwaveEffect(VFXtarget);

            for (int i = 0; i < enemies.Count; i++)
            {
                Actor hitActor = enemies[i];

                if (hitActor != null)
                {
                    hitActor.GetDamage(m_actor, 1.25f, false, true, AttackType.Dark);
                }
            }
            
            // The shake uses 3 as its second argument, where the random shockwave's hits use 2.
            CameraShake.instance.ForceShake(1, 3);
        });

        TripleAttackSequence.Play();


        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

    }
    
    protected void ShockwaveCast(float deltaTime)
    {
        m_castTimer.Update(deltaTime);
    }
}

#endregion

#region ThroneBDoubleAttackState
/// <summary>
/// Two Attack animations, the second after a random gap of 2 to 3 seconds, followed by the same
/// alive-or-Die completion check as the super combo.
/// </summary>
public class ThroneBDoubleAttackState : BehaviourState
{
    public ThroneBDoubleAttackState(Actor actor) : base(actor)
    {
        StateInitializer = ThroneBDoubleAttackInitialize;
        State = ThroneBDoubleAttack;
    }

    

    private RGTimer m_castTimer;
    private bool m_isTimerStart;


    protected void ThroneBDoubleAttackInitialize(params object[] parameters)
    {
        // UnityEngine.Random.Range with floats can return any value from 2 to 3. For example, 2.4
        // puts the second slash 2.4 seconds after the first.
        float randomInterval = Random.Range(2f, 3f);

        Sequence comboSequence = DOTween.Sequence();

        comboSequence.SetId("ThroneDoubleAttack");

        comboSequence.AppendInterval(0f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                // The first slash ends in the Attack state rather than Idle while the second slash
                // is still waiting.
                m_actor.SetState(StateTypes.Attack);
            });

            Debug.Log("Slash 1");
        });

        comboSequence.AppendInterval(randomInterval);

        comboSequence.AppendCallback(() =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });

            Debug.Log("Slash 2");
        });

        // This handler fires right after the second slash's callback, not when its animation ends.
        comboSequence.OnComplete(() =>
        {
            if (m_actor.Health > 0)
            {
                if (m_actor.CurrentState != m_actor.States[StateTypes.Idle])
                {
                    m_actor.SetState(StateTypes.Idle);
                }
            }
            else
            {
                m_actor.CurrentATBPercentage = 0;

                m_actor.GhostingEffect.ghostingEnabled = false;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                {
                    Debug.Log("combo sequence killed!");
                });
            }
        });

        comboSequence.Play();
    }




    protected void ThroneBDoubleAttack(float deltaTime)
    {

    }
}
#endregion

#region ThroneBProjectileState
/// <summary>
/// Plays Link once and lets SetUnloopedAnimation move the actor to Idle when it ends. The update
/// delegate is empty.
/// </summary>
public class ThroneBProjectileState : BehaviourState
{
    public ThroneBProjectileState(Actor actor) : base(actor)
    {
        StateInitializer = ThroneBProjectileInitialize;
        State = ThroneBProjectile;
    }

    private bool m_isTimerStart;


    protected void ThroneBProjectileInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Link, StateTypes.Idle);
    }

    protected void ThroneBProjectile(float deltaTime)
    {

    }
}
#endregion

#region ThroneBTripleAttackState
/// <summary>
/// Three slashes, Attack, Combo and Finisher, whose completion handlers step the actor through the
/// Combo, Finisher and Idle states.
/// </summary>
public class ThroneBTripleAttackState : BehaviourState
{
    public ThroneBTripleAttackState(Actor actor) : base(actor)
    {
        StateInitializer = ThroneBTripleAttackInitialize;
        State = ThroneBTripleAttack;
    }

    protected void ThroneBTripleAttackInitialize(params object[] parameters)
    {
        // One random value serves as both gaps, so the slashes land at 0, r and 2r. For example, r
        // = 2.5 gives 0, 2.5 and 5.0 seconds.
        float randomInterval = Random.Range(2f, 3f);

        Sequence comboSequence = DOTween.Sequence();

        comboSequence.SetId("ThroneTripleAttack");

        comboSequence.AppendInterval(0f);

        comboSequence.AppendCallback(() =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.Combo);
            });

            Debug.Log("Slash 1");
        });

        comboSequence.AppendInterval(randomInterval);

        comboSequence.AppendCallback(() =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo, () =>
            {
                m_actor.SetState(StateTypes.Finisher);
            });

            Debug.Log("Slash 2");
        });

        comboSequence.AppendInterval(randomInterval);

        comboSequence.AppendCallback(() =>
        {
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });

            Debug.Log("Slash 3");
        });

        // Runs after the third callback at 2r seconds, then applies the same alive-or-Die check as
        // the other combo sequences.
        comboSequence.OnComplete(() =>
        {
            if (m_actor.Health > 0)
            {
                if (m_actor.CurrentState != m_actor.States[StateTypes.Idle])
                {
                    m_actor.SetState(StateTypes.Idle);
                }
            }
            else
            {
                m_actor.CurrentATBPercentage = 0;

                m_actor.GhostingEffect.ghostingEnabled = false;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                {
                    Debug.Log("combo sequence killed!");
                });
            }
        });

        comboSequence.Play();
    }

    protected void ThroneBTripleAttack(float deltaTime)
    {

    }
}
#endregion
