/*
 * Close-range skill that shatters every enemy in turn, 0.15 seconds apart, starting from the last
 * in the list. Each enemy takes one unit of Shatter damage and gets a Slow trait, a crystal
 * effect, a camera shake and a DisableOtherActors call. ReleaseInitialize starts the Skill2
 * animation, which returns the actor to Idle. A SuperAttackHitRequirement of 7 selects the plus
 * variant with a 1.5 DeathblowRankModifier. Release acts once for each time SkillRelease is set.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShatteredValor : SkillReleaseState
{
    private int enemyNumber = 0;
    private int i = 0;

    public ShatteredValor(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_ShatteredValor";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1.5f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });

        if (BattleManager.Instance.SuperAttackHitRequirement == 7)
        {
            SkillName = "d_ShatteredValor+";
            m_actor.DeathblowRankModifier = 1.5f;
        }
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            if(m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarOrder)
            {
                m_actor.MotionModifier = 1.275f;
            }
            else
                if (m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarChaos)
                {
                    m_actor.MotionModifier = 1.725f;
                }
                else
                {
                    m_actor.MotionModifier = 1.5f;
                }

            List<Actor> enemies = m_actor.GetActors(false);
            enemyNumber = enemies.Count;
            AudioController.Play("shatter01");

            var crystalSeq = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(crystalSeq);

            // There is no leading delay: with four enemies the hits land at 0, 0.15, 0.3 and 0.45
            // seconds, and the sequence leaves SkillSequenceList at 0.6s.
            for (i = enemyNumber - 1; i >= 0; i--)
            {
                // j is a copy made on each pass; the field i would read -1 in every callback by
                // the time they run.
                int j = i;

                crystalSeq.AppendCallback(delegate
                {
                    // enemies is the list GetActors returned, and the callbacks read it later. An
                    // index past its current end is skipped instead of throwing.
                    if (j < enemies.Count)
                    {
                        Actor target = enemies[j];

                        if (target != null)
                        {
                            target.GetDamage(m_actor, 1, false, true, AttackType.Shatter);

                            target.AddOrUpdateTraits(TraitTypes.Slow, 3f, 100, true);

                            BattleManager.Instance.CrystalEffect(target);

                            CameraShake.instance.ForceShake(0, 3f);

                            BattleManager.Instance.DisableOtherActors(null, true, 0.15f, 0f, true, 0.1f, false, true);
                        }
                    }
                });

                crystalSeq.AppendInterval(0.15f);
            }

            crystalSeq.AppendCallback(delegate
            {
                BattleManager.Instance.SkillSequenceList.Remove(crystalSeq);
            });

            crystalSeq.Play();

            m_actor.SkillRelease = false;
        }
    }
}
