/*
 * Defines an overdrive skill state that, once the actor's release flag is set, plays voice and
 * cast audio and then schedules five delayed strikes through a DOTween sequence. Each strike picks
 * an actor with GetRandomActor(false), damages it with a factor of 0.35, removes its MagicBarrier
 * trait and shows fire effects. The sequence is added to BattleManager.SkillSequenceList while it
 * runs, and its last callback removes it from that list. ReleaseInitialize starts the Skill1
 * animation, and when that animation ends the actor goes back to Idle.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// [CLASS DESCRIPTION]
/// Wildfire inherits from SkillReleaseState and manages the behaviour of Wildfire state in the battle logic.
/// </summary>
public class Wildfire : SkillReleaseState
{
    #region BuildUp Phase
    public Wildfire(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Wildfire";
        IsRechargingBP = false;
        Cost = 185;
        CastTime = 0;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle, new object[0]);
        });
    }
    #endregion BuildUp Phase

    #region Release Phase
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // The achievement unlocks only when both conditions hold: the caster is the ally
            // leader and the game version is Princess.
            if (m_actor == BattleManager.Instance.AllyLeader && GeneralDataManager.Instance.Version == GameVersion.Princess)
            {
                SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[39]);
            }
            // Voice lines play only for casters that are not enemies. The clip is chosen by game
            // version and by the Japanese voice setting, and any version other than Princess or
            // Legate gets no voice line.
            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_wildfire_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_wildfire");
                    }
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_wildfire_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_wildfire");
                    }
                }
            }
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            AudioController.Play("wildfire_intro");
            // These motion and knockback modifiers are set on the caster before any strike is
            // scheduled, and every strike passes m_actor as the attacker to GetDamage.
            m_actor.MotionModifier = 1;
            m_actor.KnockbackModifier = 100f;
            Sequence laserDelay = DOTween.Sequence();
            // Adding the sequence to SkillSequenceList lets BattleManager see it while it is
            // active; the final callback takes it off the list again.
            BattleManager.Instance.SkillSequenceList.Add(laserDelay);
            // The first strike lands 1 second after Play, and each later one follows 0.2 seconds
            // after the previous, so the fifth lands at 1 + 4 × 0.2 = 1.8 seconds.
            laserDelay.AppendInterval(1);
            laserDelay.AppendCallback(() =>
            {
                // A new target is drawn for each strike. A null result skips only this strike, and
                // the remaining intervals and callbacks still run.
                Actor randomActor = m_actor.GetRandomActor(false);
                if (randomActor != null)
                {
                    AudioController.Play("wildfire_explosion");
                    BattleManager.Instance.WildFireEffect(randomActor);
                    randomActor.GetDamage(m_actor, 0.35f, false, true, AttackType.None, true);
                    // MagicBarrier is removed after the damage call, so a barrier the target holds
                    // is still present while GetDamage runs.
                    randomActor.RemoveTraits(TraitTypes.MagicBarrier);
                    BattleManager.Instance.FireBurnEffect(randomActor);
                }
            });
            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(() =>
            {
                Actor randomActor = m_actor.GetRandomActor(false);
                if (randomActor != null)
                {
                    AudioController.Play("wildfire_explosion");
                    BattleManager.Instance.WildFireEffect(randomActor);
                    randomActor.GetDamage(m_actor, 0.35f, false, true, AttackType.None, true);
                    randomActor.RemoveTraits(TraitTypes.MagicBarrier);
                    BattleManager.Instance.FireBurnEffect(randomActor);
                }
            });
            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(() =>
            {
                Actor randomActor = m_actor.GetRandomActor(false);
                if (randomActor != null)
                {
                    AudioController.Play("wildfire_explosion");
                    BattleManager.Instance.WildFireEffect(randomActor);
                    randomActor.GetDamage(m_actor, 0.35f, false, true, AttackType.None, true);
                    randomActor.RemoveTraits(TraitTypes.MagicBarrier);
                    BattleManager.Instance.FireBurnEffect(randomActor);
                }
            });
            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(() =>
            {
                Actor randomActor = m_actor.GetRandomActor(false);
                if (randomActor != null)
                {
                    AudioController.Play("wildfire_explosion");
                    BattleManager.Instance.WildFireEffect(randomActor);
                    randomActor.GetDamage(m_actor, 0.35f, false, true, AttackType.None, true);
                    randomActor.RemoveTraits(TraitTypes.MagicBarrier);
                    BattleManager.Instance.FireBurnEffect(randomActor);
                }
            });
            laserDelay.AppendInterval(0.2f);
            laserDelay.AppendCallback(() =>
            {
                Actor randomActor = m_actor.GetRandomActor(false);
                if (randomActor != null)
                {
                    AudioController.Play("wildfire_explosion");
                    BattleManager.Instance.WildFireEffect(randomActor);
                    randomActor.GetDamage(m_actor, 0.35f, false, true, AttackType.None, true);
                    randomActor.RemoveTraits(TraitTypes.MagicBarrier);
                    BattleManager.Instance.FireBurnEffect(randomActor);
                }
                // The removal sits in the last callback, after the fifth strike, and it runs even
                // when that strike finds no target.
                BattleManager.Instance.SkillSequenceList.Remove(laserDelay);
            });
            // Release returns right after Play, and the strikes happen later as the tween
            // advances.
            laserDelay.Play();
            // Clearing the flag keeps a second sequence from being built on the next Release call.
            m_actor.SkillRelease = false;
        }
    }
    #endregion Release Phase
}
