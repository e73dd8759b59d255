/*
 * Keeps the actor trailing a fixed distance to the left of the actor returned by GetRearActor, and
 * picks its resting animation when there is nothing to follow or it has arrived. The initializer
 * resets the move target to the current position and switches the magic jammer off if it is on.
 * Each tick, StayBehind retargets only when the rear actor is idle in its side-step area and has
 * moved far enough, eases toward the target, and otherwise runs a prioritised animation choice
 * that both branches share.
 */
using UnityEngine;

public class StayBehindState : BehaviourState
{
    /// <summary>
    /// Tolerance on the x difference below which a new follow target is ignored, so small moves by
    /// the rear actor do not restart the run animation.
    /// </summary>
    const float DELTA_MOVE = 15.0f;
    /// <summary>
    /// Horizontal gap kept between the actor and the rear actor; the target x is the rear actor's x
    /// minus this.
    /// </summary>
    const float OFFSET_FROM_BEHIND = 50f;

    private float m_minimumSpeed;
    /// <summary>
    /// Divider passed to RGMath.Zeno when computing each movement step.
    /// </summary>
    private float m_currentDivider = 0.2f;

    /// <summary>
    /// Current follow target; only its x ever changes from the actor's own position.
    /// </summary>
    private Vector3 m_moveDestination = Vector3.zero;

    public StayBehindState(Actor actor, float minimumSpeed) : base(actor)
    {
        IsReadInput = true;
        IsRechargingATB = true;

        StateInitializer = StayBehindInitialize;
        State = StayBehind;

        m_minimumSpeed = minimumSpeed;
    }

    private void StayBehindInitialize(params object[] Parameters)
    {
        // Starting with the target at the actor's own position means no movement until a rear
        // actor gives a new target.
        m_moveDestination = m_actor.Position;
        if (BattleManager.Instance.MagicJammer)
        {
            BattleManager.Instance.SetMagicJammer(false, false);
        }
    }

    private void StayBehind(float deltaTime)
    {
        // The second argument is true only while the stage is in EngageBattle.
        Actor backActor = m_actor.GetRearActor(true, StageManager.CurrentState == StageState.EngageBattle);
        if (backActor != null)
        {
            if (backActor.CurrentState == backActor.States[StateTypes.Idle] && backActor.IsInSideStepArea())
            {
                // Example: a rear actor at x=200 gives target 150; with a stored target of 140 the
                // difference is 10, so nothing changes, but with 130 it is 20 and the target moves
                // to 150.
                if (Mathf.Abs(backActor.Position.x - OFFSET_FROM_BEHIND - m_moveDestination.x) > DELTA_MOVE)
                {
                    m_moveDestination = new Vector3(backActor.Position.x - OFFSET_FROM_BEHIND, m_actor.Position.y, m_actor.Position.z);
                    // Flips the actor when the new target lies to its left.
                    m_actor.FlipHorizontal = m_moveDestination.x < m_actor.Position.x;

                    m_actor.SetAnimation(m_actor.SpineAnimationList.Run, true);
                }
            }

            // Within 5 units the actor counts as arrived and stops moving.
            if (Vector3.Distance(m_moveDestination, m_actor.Position) > 5.0f)
            {
                // The Zeno step toward the target has its magnitude raised to at least
                // m_minimumSpeed, so the approach never stalls near the end, then is scaled by the
                // frame time.
                m_actor.Position += RGMath.ClampMinimumMagnitude(RGMath.Zeno(m_actor.Position, m_moveDestination, m_currentDivider), m_minimumSpeed) * Time.deltaTime;
            }
            else
            {
                // Animation priority is dialogue idle scene, then skill cast while the
                // spell-charged effect is active, then side-step when there are no allies, then a
                // return to idle.
                if (StageManager.CurrentState == StageState.EventDialogue && !string.IsNullOrEmpty(m_actor.SpineAnimationList.IdleScene))
                {
                    m_actor.SetAnimation(m_actor.SpineAnimationList.IdleScene, true);
                }
                else if (BattleManager.Instance.SpellChargedVFX.gameObject.activeInHierarchy)
                {
                    if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.SideStepFront)
                    {
                        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.SideStepFrontToIdle, m_actor.SpineAnimationList.SkillCast);
                    }
                    else
                    {
                        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
                    }
                }
                else if (BattleManager.Instance.Allies.Count == 0)
                {
                    // The side-step transition starts only from Idle, so it is not restarted every
                    // tick.
                    if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.Idle)
                        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.IdleToSideStepFront, m_actor.SpineAnimationList.SideStepFront);
                }
                else if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.SideStepFront)
                {
                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.SideStepFrontToIdle, m_actor.SpineAnimationList.Idle);
                }
                else
                {
                    m_actor.SetAnimation(m_actor.SpineAnimationList.Idle, true);
                }

                // Resets facing after arrival, undoing any flip from the run.
                m_actor.FlipHorizontal = false;
            }
        }
        else
        {
            // With no rear actor, the same animation choice runs without any movement.
            if (StageManager.CurrentState == StageState.EventDialogue && !string.IsNullOrEmpty(m_actor.SpineAnimationList.IdleScene))
            {
                m_actor.SetAnimation(m_actor.SpineAnimationList.IdleScene, true);
            }
            else if (BattleManager.Instance.SpellChargedVFX.gameObject.activeInHierarchy)
            {
                if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.SideStepFront)
                {
                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.SideStepFrontToIdle, m_actor.SpineAnimationList.SkillCast);
                }
                else
                {
                    m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
                }
            }
            else if (BattleManager.Instance.Allies.Count == 0)
            {
                if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.Idle)
                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.IdleToSideStepFront, m_actor.SpineAnimationList.SideStepFront);
            }
            else if (m_actor.m_spineAnimation.AnimationName == m_actor.SpineAnimationList.SideStepFront)
            {
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.SideStepFrontToIdle, m_actor.SpineAnimationList.Idle);
            }
            else
            {
                m_actor.SetAnimation(m_actor.SpineAnimationList.Idle, true);
            }

            m_actor.FlipHorizontal = false;
        }
    }
}
