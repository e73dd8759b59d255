/*
 * Overdrive skill state that turns the stored overdrive gauges into a damage scale and deals it to
 * GetActors(false) in five timed waves. ReleaseInitialize takes a snapshot of the three gauges
 * before starting the Skill1 animation. Once SkillRelease is set, Release voices the cast,
 * computes ODModifier from that snapshot (or a fixed value for enemy casters), empties the gauges
 * and builds a DOTween sequence whose callbacks apply the hits and camera shakes. The sequence
 * stays in BattleManager's SkillSequenceList until its last callback removes it. The release flag
 * is cleared right after the sequence starts, so it is built only once.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CassandrasLunacy : SkillReleaseState
{
    public CassandrasLunacy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = new StateInitializerDelegate(ReleaseInitialize);
        State = Release;
        SkillName = "d_CassandrasLunacy";
        IsRechargingBP = false;
        Cost = 200;
        CastTime = 6f;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    /// <summary>
    /// Gauge values captured at cast start; Release reads these rather than the live BattleManager
    /// gauges, so gauge changes during the cast do not alter the damage.
    /// </summary>
    private int m_upGauge;
    private int m_midGauge;
    private int m_downGauge;

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        m_upGauge = BattleManager.Instance.UpODGauge;
        m_midGauge = BattleManager.Instance.MainODGauge;
        m_downGauge = BattleManager.Instance.DownODGauge;
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // Achievement entry 40 is unlocked only when the caster is the ally leader and the
            // version is Princess.
            if (m_actor == BattleManager.Instance.AllyLeader)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[40]);

                }
            }

            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_cassandraslunacy_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_cassandraslunacy");
                    }
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_cassandraslunacy_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_cassandraslunacy");
                    }
                }
            }
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("deathblow_charge02");
            // The starting value of 5 is always overwritten by one of the two branches below.
            float ODModifier = 5f;
            if (!m_actor.IsEnemy)
            {
                // Player damage scales with the total gauge: gauges of 100, 100 and 100 give 300 ×
                // 0.007 = 2.1. Each of the four small hits then uses 2.1 × 0.15 = 0.315, and the
                // final blast uses 2.1 × 0.4 = 0.84. All three gauges are then zeroed, spending
                // the whole overdrive.
                ODModifier = (m_upGauge + m_midGauge + m_downGauge) * 0.007f;
                BattleManager.Instance.UpODGauge = 0;
                BattleManager.Instance.MainODGauge = 0;
                BattleManager.Instance.DownODGauge = 0;
            }
            else
            {
                // Enemy casters use a fixed 3 and leave the gauges untouched, giving 0.45 per
                // small hit and 1.2 for the final blast.
                ODModifier = 3f;
            }
            m_actor.MotionModifier = 1f;
            m_actor.KnockbackModifier = 100f;

            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);
            // The first callback runs at once and picks the enemy or player visual. Hits follow at
            // 1.55, 1.96, 2.47 and 3.01 seconds, the final blast at 4.14, and removal from
            // SkillSequenceList at 7.14.
            skillDelaySequence.AppendCallback(delegate
            {
                AudioController.Play("cassandraslunacy01");
                if (m_actor.IsEnemy)
                {
                    BattleManager.Instance.CassandraLunacyEnemyEffect(m_actor, false);
                }
                else
                {
                    BattleManager.Instance.CassandraLunacyEffect(m_actor, false);
                }
            }).AppendInterval(1.55f).AppendCallback(delegate
            {
                // Each wave takes a fresh copy of GetActors(false), so its targets reflect the
                // field at that moment. Draining the copy with RemoveAt(0) leaves the source list
                // untouched.
                List<Actor> actorList = new List<Actor>(m_actor.GetActors(false));
                while (actorList.Count > 0)
                {
                    Debug.Log("name:" + actorList[0].name);
                    if (actorList[0] != null)
                    {
                        actorList[0].GetDamage(m_actor, ODModifier * 0.15f, false, true, AttackType.Cannon);
                        actorList.RemoveAt(0);
                    }
                }
                CameraShake.instance.ForceShake(5f, 2f);
            }).AppendInterval(0.41f).AppendCallback(delegate
            {
                List<Actor> actorList = new List<Actor>(m_actor.GetActors(false));
                while (actorList.Count > 0)
                {
                    Debug.Log("name:" + actorList[0].name);
                    if (actorList[0] != null)
                    {
                        actorList[0].GetDamage(m_actor, ODModifier * 0.15f, false, true, AttackType.Cannon);
                        actorList.RemoveAt(0);
                    }
                }
                CameraShake.instance.ForceShake(5f, 2f);
            }).AppendInterval(0.51f).AppendCallback(delegate
            {
                List<Actor> actorList = new List<Actor>(m_actor.GetActors(false));
                while (actorList.Count > 0)
                {
                    Debug.Log("name:" + actorList[0].name);
                    if (actorList[0] != null)
                    {
                        actorList[0].GetDamage(m_actor, ODModifier * 0.15f, false, true, AttackType.Cannon);
                        actorList.RemoveAt(0);
                    }
                }
                CameraShake.instance.ForceShake(5f, 2f);
            }).AppendInterval(0.54f).AppendCallback(delegate
            {
                List<Actor> actorList = new List<Actor>(m_actor.GetActors(false));
                while (actorList.Count > 0)
                {
                    Debug.Log("name:" + actorList[0].name);
                    if (actorList[0] != null)
                    {
                        actorList[0].GetDamage(m_actor, ODModifier * 0.15f, false, true, AttackType.Cannon);
                        actorList.RemoveAt(0);
                    }
                }
                CameraShake.instance.ForceShake(5f, 2f);
            }).AppendInterval(1.13f).AppendCallback(delegate
            {
                List<Actor> actorList = new List<Actor>(m_actor.GetActors(false));
                while (actorList.Count > 0)
                {
                    Debug.Log("name:" + actorList[0].name);
                    if (actorList[0] != null)
                    {
                        // The last wave uses the Fireball attack type with the larger 0.4 factor,
                        // strips MagicBarrier from each target, and shakes the camera harder than
                        // the earlier waves.
                        actorList[0].GetDamage(m_actor, ODModifier * 0.4f, false, true, AttackType.Fireball);
                        actorList[0].RemoveTraits(TraitTypes.MagicBarrier);
                        actorList.RemoveAt(0);
                    }
                }
                CameraShake.instance.ForceShake(8f, 8f);
            }).AppendInterval(3f).AppendCallback(delegate
            {
                BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
            }).Play();

            m_actor.SkillRelease = false;
        }
    }
}
