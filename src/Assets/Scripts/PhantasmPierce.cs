/*
 * Runs a close-range skill that strikes every opposing actor in turn with a delay between hits,
 * paralysing armored targets and boosting allies' gauge. The constructor sets the skill's cost and
 * cast time and wires ReleaseInitialize and Release in as the state's entry and per-frame
 * handlers. ReleaseInitialize starts the unlooped Skill3 animation, which returns the actor to
 * Idle when it ends. Release does nothing until SkillRelease is set, then builds one DOTween
 * sequence of timed hits and clears the flag so the hits are scheduled only once. The sequence
 * stays in BattleManager's SkillSequenceList until its last step removes it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PhantasmPierce : SkillReleaseState
{
    private int enemyNumber = 0;
    private int i = 0;

    public PhantasmPierce(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_PhantasmPierce";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3.0f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            // The motion modifier starts from a per-character-type base and then grows by half a
            // point per enemy. For example, ApollonChaos facing 3 enemies gets 1.225 + 1.5 =
            // 2.725.
            if(m_actor.BaseStats.CharacterType == CharacterTypes.ApollonOrder)
            {
                m_actor.MotionModifier = 0.775f;
            }
            else
                if (m_actor.BaseStats.CharacterType == CharacterTypes.ApollonChaos)
                {
                    m_actor.MotionModifier = 1.225f;
                }
                else
                {
                    m_actor.MotionModifier = 1;
                }

            List<Actor> enemies = m_actor.GetActors(false);
            enemyNumber = enemies.Count;
            m_actor.MotionModifier += enemyNumber / 2f;
            AudioController.Play("phantasm_fall");

            var crystalSeq = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(crystalSeq);

            // Hits start after a 0.75 s lead-in and then come every 0.15 s, from the last enemy in
            // the list to the first.
            crystalSeq.AppendInterval(0.75f);

            for (i = enemyNumber - 1; i >= 0; i--)
            {
                // The callback must capture a per-iteration copy. The field i is shared and will
                // already be -1 by the time any callback runs.
                int j = i;

                crystalSeq.AppendCallback(delegate
                {
                    Actor target = null;
                    // The index is checked against the list's count when the callback fires, so an
                    // out-of-range index skips the hit instead of throwing.
                    if (j < enemies.Count)
                    {
                        target = enemies[j];
                    }

                    if (target != null)
                    {
                        target.GetDamage(m_actor, 1, false, true, AttackType.None, false);

                        BattleManager.Instance.StrikefallEffect(target);

                        // Each armored target that is hit gives every non-null ally +50 ATB
                        // percentage. Two armored enemies therefore add 100 in total.
                        if (target.Traits.ContainsKey(TraitTypes.Armored))
                        {
                            target.AddOrUpdateTraits(TraitTypes.Paralysis, 10f, 100, true);

                            List<Actor> allies = m_actor.GetActors(true);
                            if (allies.Count > 0)
                            {
                                foreach (Actor a in allies)
                                {
                                    if (a != null)
                                    {
                                        a.sb.ShowText("h_extraAP", Color.white, 1f);
                                        a.CurrentATBPercentage += 50f;
                                    }
                                }
                            }
                        }

                        AudioController.Play("phantasm_explosion");
                        CameraShake.instance.ForceShake(0, 3f);
                    }
                });

                crystalSeq.AppendInterval(0.15f);
            }

            // This runs after the final interval and takes the finished sequence out of the shared
            // list.
            crystalSeq.AppendCallback(delegate
            {
                BattleManager.Instance.SkillSequenceList.Remove(crystalSeq);
            });

            crystalSeq.Play();

            m_actor.SkillRelease = false;
        }
    }
}
