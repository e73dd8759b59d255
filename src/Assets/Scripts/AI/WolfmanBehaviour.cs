/*
 * Wolfman enemy AI whose turns are taken only from Idle. When the actor is not berserk, a
 * BerserkCommand trait zeros ATB, enters BerserkInstantState and is consumed; while berserk, each
 * Idle update charges into a link attack. Berserk shows red ghosting and forces the ATB rate to
 * 10000 until berserkTime runs out, and both expiry and Break reset the rate to 120.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class WolfmanBehaviour : AIBehaviour
{
    public bool isBerserk;
    public bool hasBerserked;
    public float berserkTime;
    Bone m_eyeBone;

    public WolfmanBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.Break, (BehaviourState)new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, (BehaviourState)new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.BerserkInstantState, (BehaviourState)new BerserkInstantState(m_actor));
        m_actor.AIAPDecision = true;
        isBerserk = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Checked before the berserk block, so entering Break ends berserk on that same update.
        if (m_actor.CurrentState == m_actor.States[StateTypes.Break])
        {
            m_actor.RemoveAllTraits(false);
            berserkTime = 0f;
            isBerserk = false;
            m_actor.ATBRechargeRate = 120;
        }
        if (isBerserk)
        {
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;
            m_actor.ATBRechargeRate = 10000;
            berserkTime -= deltaTime;
            if (berserkTime <= 0)
            {
                m_actor.RemoveAllTraits(false);
                berserkTime = 0f;
                isBerserk = false;
                m_actor.ATBRechargeRate = 120;
            }
        }
        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            if (!isBerserk)
            {
                if (m_actor.Traits.ContainsKey(TraitTypes.BerserkCommand))
                {
                    Debug.Log("Berserk Command detected");
                    m_actor.CurrentATBPercentage = 0;
                    m_actor.SetState(StateTypes.BerserkInstantState);
                    // Removing the trait keeps one command from starting berserk twice.
                    m_actor.RemoveTraits(TraitTypes.BerserkCommand);
                }
            }
            else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.LinkAttack;
                // No ATB or Decision check gates this, so every update that finds the actor in
                // Idle while berserk starts another charge.
                m_actor.SetState(StateTypes.Preparation);
            }
        }    
    }

}
