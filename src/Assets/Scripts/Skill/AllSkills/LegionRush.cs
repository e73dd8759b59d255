/*
 * Defines a skill that makes up to three other allies attack in turn, run by a coroutine on the
 * actor. ReleaseInitialize plays the Skill1 animation, enables ghosting, stops any earlier run and
 * starts AllOutAttack. AllOutAttack shuffles the caster's allies and then, after fixed or
 * conditional waits, drives the first into a finisher, the second into a link attack and the third
 * into its first skill. Melee allies go through their Preparation state with its follow-up state
 * set; ranged ones switch directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegionRush : SkillReleaseState
{
	#region Constructors
	/// <summary>
	/// Create an instance of LegionRush.
	/// </summary>
	/// <param name="actor">Actor that owns the state.</param>
	public LegionRush(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Legion_Rush";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
	#endregion

	#region Fields
	/// <summary>
	/// The coroutine to handle everything.
	/// </summary>
	private Coroutine m_attackCoroutine = null;
	#endregion

	#region Methods
	/// <summary>
	/// Initialize the state to its starting point.
	/// </summary>
	/// <param name="Parameters">Parameters for the state.</param>
	protected override void ReleaseInitialize(params object[] Parameters)
	{
		BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
        // Stops an earlier coroutine still in progress, so two sequences of ally attacks never run
        // at once for this state.
        if (m_attackCoroutine != null)
        {
            m_actor.StopCoroutine(m_attackCoroutine);
        }
        m_attackCoroutine = m_actor.StartCoroutine(AllOutAttack());
    }
    public IEnumerator AllOutAttack()
    {
        // The returned list is copied, so removing the caster and shuffling do not alter it. After
        // the removal, allies[0..2] are picked at random.
        List<Actor> allies = new List<Actor>(m_actor.GetActors(true));
        allies.Remove(m_actor);
        allies.Shuffle();
        // One second passes before the first ally acts; with no other allies, the coroutine ends
        // after this wait.
        yield return new WaitForSeconds(1);
        if (allies.Count >= 1)
        {
            if (allies[0].States != null)
            {
                if (allies[0].IsRanged)
                    allies[0].SetState(StateTypes.Finisher);
                else
                {
                    ((ChargeState)allies[0].States[StateTypes.Preparation]).AfterChargeState = StateTypes.Finisher;
                    allies[0].SetState(StateTypes.Preparation);
                }
                CameraFocusOnActor.Instance.SetActor(allies[0]);
                // The ATB percentage is set below zero and AIReset is raised for each ally this
                // coroutine drives.
                allies[0].CurrentATBPercentage = -150;
                allies[0].AIReset = true;
            }

            // Resumes only once TimeScale is 0, the game is not paused, and either there is no
            // attack link or PerfectBlockActor is non-empty; because && binds tighter than ||, the
            // link part is a single clause.
            yield return new WaitWhile(() => BattleManager.TimeScale != 0f || BattleManager.Instance.AttackLink && BattleManager.Instance.PerfectBlockActor.Count == 0 || BattleManager.IsPaused);
            if (allies.Count >= 2)
            {
                if (allies[1].States != null)
                {
                    // The wait conditions are checked again before the link attack; if they no
                    // longer hold, the second ally still gets the ATB and AIReset changes but no
                    // attack.
                    if (BattleManager.TimeScale == 0f)
                    {
                        if (!BattleManager.Instance.AttackLink || BattleManager.Instance.PerfectBlockActor.Count != 0)
                        {
                            if (allies[1].IsRanged)
                                allies[1].SetState(StateTypes.LinkAttack);
                            else
                            {
                                ((ChargeState)allies[1].States[StateTypes.Preparation]).AfterChargeState = StateTypes.LinkAttack;
                                allies[1].SetState(StateTypes.Preparation);
                            }
                            CameraFocusOnActor.Instance.SetActor(allies[1]);
                        }
                    }
                    allies[1].CurrentATBPercentage = -150;
                    allies[1].AIReset = true;
                }
                yield return new WaitForSeconds(2);
                if (allies.Count >= 3)
                {
                    if (allies[2].States != null)
                    {
                        // Decides by whether the ally's Skill1Release state is close range: a
                        // close-range skill goes through Preparation first, otherwise the skill is
                        // released at once.
                        if (((SkillReleaseState)allies[2].States[StateTypes.Skill1Release]).IsCloseRange)
                        {
                            ((ChargeState)allies[2].States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                            allies[2].SetState(StateTypes.Preparation);
                        }
                        else
                        {
                            allies[2].SetState(StateTypes.Skill1Release);
                        }
                        CameraFocusOnActor.Instance.SetActor(allies[2]);
                        allies[2].CurrentATBPercentage = -150;
                        allies[2].AIReset = true;
                    }
                }
            }
        }
    }
    #endregion
}
