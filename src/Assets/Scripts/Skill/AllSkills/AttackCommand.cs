/*
 * Overdrive command that pushes every allied actor into a charged attack. On release it plays the
 * cast effects, then waits 0.1 seconds through a DOTween delay that stays in SkillSequenceList
 * until its callback ends. The callback walks the ally list as it is at that moment. Each ally
 * gets the deathblow effect and gains BerserkCommand when the caster is at or below 60% health. An
 * idle ally is also sent into its Preparation state with a randomly chosen follow-up.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class AttackCommand : SkillReleaseState
{
    public AttackCommand(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Ambush";
        IsRechargingBP = false;
        Cost = 200;
        CastTime = 0;
        IsCloseRange = false;
        IsOverdrive = true;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");

            Sequence animeDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(animeDelay);
            animeDelay.AppendInterval(0.1f).AppendCallback(() =>
            {
                // Fetched inside the callback, so the list reflects the allies at the end of the
                // delay, not at release.
                List<Actor> isInOrder = m_actor.GetActors(true);

                foreach (Actor actor in isInOrder)
                {
                    if (actor != null)
                    {
                        BattleManager.Instance.UseDeathblowEffect(actor, Vector3.zero);

                        // Checked per ally against the caster's current health; exactly 60% still
                        // qualifies, and the trait is added without its effect.
                        if (m_actor.HealthPercentage <= 0.6f)
                        {
                            actor.AddOrUpdateTraits(TraitTypes.BerserkCommand, 10, 100, false);
                        }

                        // Allies in any other state are not redirected.
                        if (actor.CurrentState == actor.States[StateTypes.Idle])
                        {
                            // Unity's integer Range gives 0 to 99: 67–99 (33 values) picks Attack,
                            // 34–66 (33 values) Combo, and 0–33 (34 values) Finisher.
                            int randomState = Random.Range(0, 100);
                            // AfterChargeState is set before SetState in each branch, and the cast
                            // throws if the Preparation state is not a ChargeState.
                            if (randomState > 66)
                            {
                                ((ChargeState)actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
                                actor.SetState(StateTypes.Preparation);
                            }
                            else if (randomState > 33)
                            {
                                ((ChargeState)actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Combo;
                                actor.SetState(StateTypes.Preparation);
                            }
                            else
                            {
                                ((ChargeState)actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                                actor.SetState(StateTypes.Preparation);
                            }
                        }
                    }
                }

                BattleManager.Instance.SkillSequenceList.Remove(animeDelay);
            });
            animeDelay.Play();

            m_actor.SkillRelease = false;
        }
    }
}
