/*
 * Overdrive skill state that rolls a random outcome on release and applies it after a one-second
 * DOTween delay. ReleaseInitialize starts the Skill3 animation and turns on the caster's ghosting
 * effect. Once SkillRelease is set, Release voices the cast, shows the miasma effect and draws a
 * number from 0 to 99. It then appends exactly one outcome callback to a sequence held in
 * SkillSequenceList, and each branch's callback removes the sequence when it finishes. The flag is
 * then cleared, so the roll happens once per release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class DevonsWager : SkillReleaseState
{
    public DevonsWager(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = new StateInitializerDelegate(ReleaseInitialize);
        State = Release;
        SkillName = "d_DevonsWager";
        IsRechargingBP = false;
        Cost = 100;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 2.5f;
            m_actor.KnockbackModifier = 250f;
            BattleManager.Instance.SpellActivateEffect(m_actor);

            if (!m_actor.IsEnemy)
            {
                if (GeneralDataManager.Instance.Version == GameVersion.Princess)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("princess_devonswager_JP");
                    }
                    else
                    {
                        AudioController.Play("princess_devonswager");
                    }
                }
                else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
                {
                    if (GeneralDataManager.IsJapaneseVoice)
                    {
                        AudioController.Play("legate_devonswager_JP");
                    }
                    else
                    {
                        AudioController.Play("legate_devonswager");
                    }
                }
            }


            AudioController.Play("spell_charge01");
            // Candidate debuffs for the default outcome; each target without a debuff draws one of
            // these five independently.
            List<TraitTypes> possibleTraits = new List<TraitTypes>();
            possibleTraits.Add(TraitTypes.Venom);
            possibleTraits.Add(TraitTypes.Slow);
            possibleTraits.Add(TraitTypes.Weak);
            possibleTraits.Add(TraitTypes.Paralysis);
            possibleTraits.Add(TraitTypes.Startled);

            BattleManager.Instance.MiasmaEffect(m_actor, false);
            AudioController.Play("miasma01");
            // Random.Range with int arguments excludes the maximum, so randnum runs from 0 to 99.
            // The branches below split it as 95–99, 90–94, 85–89 and 0–84.
            int randnum = UnityEngine.Random.Range(0, 100);
            Sequence skillDelaySequence = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(skillDelaySequence);
            // Rolls of 95 or higher (5%) heal every GetActors(false) actor by 35% of max health,
            // truncated, and add Regen for 5; for example, MaxHealth 200 gives a heal of 70. The
            // devoncurse sound plays at release for this branch and the next two only.
            if (randnum >= 95)
            {
                AudioController.Play("devoncurse");
                skillDelaySequence.AppendInterval(1f).AppendCallback(delegate
                {
                    AudioController.Play("heal01");
                    List<Actor> actorList = m_actor.GetActors(false);
                    for (int count = 0; count < actorList.Count; count++)
                    {
                        if (actorList[count] != null)
                        {
                            actorList[count].sb.HealAmount = (int)(actorList[count].MaxHealth * 0.35f);
                            actorList[count].Health += actorList[count].sb.HealAmount;
                            actorList[count].AddOrUpdateTraits(TraitTypes.Regen, 5f, 100, true);
                            BattleManager.Instance.HealEffect(actorList[count]);

                            actorList[count].RemoveTraits(TraitTypes.MagicBarrier);
                        }
                    }
                    BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
                }).Play();
            }
            else if (randnum >= 90)
            {
                // Rolls 90–94 give the GetActors(false) actors Shield for 10 and strip their
                // MagicBarrier.
                AudioController.Play("devoncurse");
                skillDelaySequence.AppendInterval(1f).AppendCallback(delegate
                {
                    AudioController.Play("shield01");
                    List<Actor> actorList = m_actor.GetActors(false);
                    for (int count = 0; count < actorList.Count; count++)
                    {
                        if (actorList[count] != null)
                        {
                            actorList[count].AddOrUpdateTraits(TraitTypes.Shield, 10f, 100, true);

                            actorList[count].RemoveTraits(TraitTypes.MagicBarrier);
                        }
                    }
                    BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
                }).Play();
            }
            else if (randnum >= 85)
            {
                // Rolls 85–89 target GetActors(true) instead, granting Focused and Charged for 5
                // each and removing MagicBarrier.
                AudioController.Play("devoncurse");
                skillDelaySequence.AppendInterval(1f).AppendCallback(delegate
                {
                    AudioController.Play("attackbuff02");
                    List<Actor> actorList = m_actor.GetActors(true);
                    for (int count = 0; count < actorList.Count; count++)
                    {
                        if (actorList[count] != null)
                        {
                            actorList[count].AddOrUpdateTraits(TraitTypes.Focused, 5f, 100, true);
                            actorList[count].AddOrUpdateTraits(TraitTypes.Charged, 5f, 100, true);

                            actorList[count].RemoveTraits(TraitTypes.MagicBarrier);
                        }
                    }
                    BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
                }).Play();
            }
            else
            {
                // Rolls 0–84 are the default outcome. What happens depends on each
                // GetActors(false) target's state when the callback runs, one second after the
                // roll.
                skillDelaySequence.AppendInterval(1f).AppendCallback(delegate
                {
                    List<Actor> actorList = m_actor.GetActors(false);
                    for (int count = 0; count < actorList.Count; count++)
                    {
                        if (actorList[count] != null)
                        {
                            // A target already carrying a debuff takes damage of factor 3, with
                            // itself passed as the attacker, and loses MagicBarrier. Any other
                            // target instead gets one random trait from possibleTraits for 10, so
                            // no target is both damaged and newly debuffed in one cast.
                            if (actorList[count].HasDebuff)
                            {
                                actorList[count].GetDamage(actorList[count], 3f, true, true, AttackType.Dark);
                                actorList[count].RemoveTraits(TraitTypes.MagicBarrier);
                            }
                            else
                            {
                                actorList[count].AddOrUpdateTraits(possibleTraits[UnityEngine.Random.Range(0, possibleTraits.Count)],
                                    10f, 100, true);

                                actorList[count].RemoveTraits(TraitTypes.MagicBarrier);
                            }
                        }
                    }
                    // Within the default outcome, rolls 0–14 also give every GetActors(true) actor
                    // Lifesteal for 10. A roll of 10 curses the targets and grants Lifesteal,
                    // while a roll of 40 only curses.
                    if (randnum < 15)
                    {
                        List<Actor> allyActorList = m_actor.GetActors(true);
                        for (int count = 0; count < allyActorList.Count; count++)
                        {
                            if (allyActorList[count] != null)
                            {
                                allyActorList[count].AddOrUpdateTraits(TraitTypes.Lifesteal, 10f, 100, true);
                            }
                        }
                    }
                    BattleManager.Instance.SkillSequenceList.Remove(skillDelaySequence);
                }).Play();
            }

            m_actor.SkillRelease = false;
        }
    }
}
