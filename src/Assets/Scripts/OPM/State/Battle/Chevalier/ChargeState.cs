/*
 * Moves an actor up to the frontmost opposing actor and then hands off to the follow-up state
 * stored in AfterChargeState. AfterChargeState defaults to Attack, and other states can overwrite
 * it before entering this one. On entry the initializer resets the per-charge flags and, when the
 * follow-up is LinkAttack, plays the link presentation. Each frame Charge runs whichever step
 * m_internalState points at: first ChargeForward, then Landing once a windup animation has
 * started. ChargeInitialize does not reset AfterChargeState, so a value set by one caller stays in
 * force for later charges until it is assigned again.
 */
using System;
using UnityEngine;

public class ChargeState : BehaviourState
{
    //--------------------------- Variables ---------------------------

    public StateTypes AfterChargeState;
    private Vector3 m_moveDestination;
    private Vector3 m_direction;
    private float m_chargeSpeed;
    private float m_moveDelay;
    private float m_landingSpeed;
    /// <summary>
    /// Set once the actor has had to move during this charge; on arrival it decides whether the
    /// windup plays before the follow-up state.
    /// </summary>
    private bool m_chargeNeeded;
    /// <summary>
    /// Current per-frame step: ChargeForward until the windup starts, then Landing.
    /// </summary>
    private Action<float> m_internalState;

    //--------------------------- PUlic Methods ---------------------------

    public ChargeState(Actor actor, float chargeSpeed, float moveDelay, float landingSpeed)
        : base(actor)
    {
        StateInitializer = ChargeInitialize;
        State = Charge;
        IsReadInput = true;

        m_chargeSpeed = chargeSpeed;
        m_moveDelay = moveDelay;
        m_landingSpeed = landingSpeed;
        
        AfterChargeState = StateTypes.Attack;
    }

    //--------------------------- Private Methods ---------------------------

    void ChargeInitialize(params object[] parameters)
    {
        m_actor.HoldState(m_moveDelay);
        
        // Each entry restarts from the forward step with no movement recorded, so a Landing step
        // left over from an earlier charge does not carry over.
        m_internalState = ChargeForward;
        m_chargeNeeded = false;

        m_actor.Cancellable = false;

        // Link attacks get extra presentation: ghosting, a spell effect, other actors disabled and
        // the camera slowed. A player actor also clears AttackLink so the link is used up once.
        if (AfterChargeState == StateTypes.LinkAttack)
        {
            AudioController.Play("link01");

            if (!m_actor.IsEnemy)
                BattleManager.Instance.AttackLink = false;

            m_actor.GhostingEffect.ghostingEnabled = true;
            BattleManager.Instance.SpellActivateEffect(m_actor);
            BattleManager.Instance.DisableOtherActors(null, true, 0.15f, 0, false, 0.1f);
            CameraFocusOnActor.Instance.CameraSpeedDivider = 0.1f;

            Debug.Log("charging:" + m_actor.BaseStats.CharacterType);
            // These four character types enter the link charge in the perfect block state.
            if (m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarOrder || m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarChaos || m_actor.BaseStats.CharacterType == CharacterTypes.Zulfiqar || m_actor.BaseStats.CharacterType == CharacterTypes.Paladin)
            {
                m_actor.BlockState = Actor.BlockStates.Perfect;
            }
        }
        else
        {
            // Restores normal camera speed, because an earlier link charge leaves the divider at
            // 0.1.
            CameraFocusOnActor.Instance.CameraSpeedDivider = 1f;
        }
    }

    void Charge(float deltaTime)
    {
        if (m_internalState != null)
        {
            m_internalState(deltaTime);
        }
    }

    void ChargeForward(float deltaTime)
    {
        // Looked up again every frame, so the target is whoever is frontmost now; if no actor is
        // left, the charger goes back to Idle.
        Actor frontmostActor = m_actor.GetFrontmostActor(false);
        if (frontmostActor != null)
        {
            // The arrival band is 70% of Range while the stop point below sits 60% short of the
            // target, which leaves a margin between the two. Example: with Range 10, arrival
            // counts within 7 and the destination is 6 short.
            if (m_actor.IsActorInRange(frontmostActor, m_actor.Range * 0.7f))
            {
                // Only an actor that actually moved plays the windup; one already in range
                // switches straight to the follow-up.
                if (m_chargeNeeded)
                {
                    if (!string.IsNullOrEmpty(m_actor.SpineAnimationList.AttackWindup))
                    {
                        // The windup animation ends in AfterChargeState; until then Landing keeps
                        // sliding the actor forward.
                        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.AttackWindup, AfterChargeState);
                        m_internalState = Landing;
                    }

                    else
                    {
                        m_actor.SetState(AfterChargeState);
                        
                    }
                   
                }
                else
                {
                    m_actor.SetState(AfterChargeState);
                }
            }
            else
            {
                // Stationary actors never move, so they start the follow-up from where they stand.
                if (m_actor.Traits.ContainsKey(TraitTypes.Stationary))
                {
                    m_actor.SetState(AfterChargeState);
                    
                }
                else
                {

                    m_chargeNeeded = true;
                    m_actor.SetAnimation(m_actor.SpineAnimationList.SideStepFront, true);
                    // The stop point is 0.6 × Range × FrontMultiplier behind the target on x.
                    // Example: target x 100, Range 10 and multiplier 1 give x 94.
                    Vector3 m_moveDestination = frontmostActor.Position - new Vector3(0.6f * m_actor.Range * m_actor.FrontMultiplier, 0, 0);
                    // Blink actors jump straight to the stop point instead of walking.
                    if (m_actor.Traits.ContainsKey(TraitTypes.Blink))
                    {
                        m_actor.Position = m_moveDestination;
                    }
                    else if (m_actor.IsActorInFront(frontmostActor))
                    {
                        // Steps forward by chargeSpeed × deltaTime. If the step carries the actor
                        // past the target, the next lines snap it back to the stop point.
                        m_actor.Position += new Vector3(1, 0, 0) * m_chargeSpeed * deltaTime * m_actor.FrontMultiplier;
                        if (!m_actor.IsActorInFront(frontmostActor))
                        {
                            m_actor.Position = m_moveDestination;
                        }
                    }
                    else
                    {
                        // The target is no longer in front, so the follow-up starts without any
                        // movement.
                        m_actor.SetState(AfterChargeState);
                    }
                }
            }
        }
        else
        {
            m_actor.SetState(StateTypes.Idle);
        }
    }

    void Landing(float deltaTime)
    {
        // Drifts forward at landing speed for as long as the windup plays; the movement ends only
        // when the follow-up state replaces this one.
        m_actor.Position += new Vector3(1, 0, 0) * m_landingSpeed * deltaTime * m_actor.FrontMultiplier;
    }
}
