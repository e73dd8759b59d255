/*
 * Runs a manticore boss with the same turn loop as the lesser variant, plus a break mechanic.
 * Holding Venom and Cripple together turns them into Fragile and sends the actor to
 * ManticoreVulnerableState. Break point recharge is 0 while both are held and 20000 otherwise. A
 * turn starts when the actor is Idle with 300 ATB, or at once on a perfect block. A weighted
 * random roll then picks the attack.
 */
using UnityEngine;
using DG.Tweening;

public class ManticoreBehaviour : AIBehaviour
{
    private bool isSpecialAttack;

    public ManticoreBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.ManticoreVulnerableState, new ManticoreVulnerableState(m_actor));
        m_actor.States.Add(StateTypes.ManticoreHurtState, new ManticoreHurtState(m_actor));
        m_actor.States.Add(StateTypes.ManticoreLeapState, new ManticoreLeapState(m_actor));
        m_actor.States.Add(StateTypes.ManticoreLeapAttackState, new ManticoreLeapAttackState(m_actor));
        
        m_actor.AIAPDecision = true;

        isSpecialAttack = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // This runs on every update, before the turn gate, so the conversion can happen in the
        // middle of an action.
        if(m_actor.Traits.ContainsKey(TraitTypes.Venom) && m_actor.Traits.ContainsKey(TraitTypes.Cripple))
        {
            // Fragile already present prevents a second conversion. Both source traits are removed
            // here, so the next update takes the else branch and restores the 20000 rate.
            if(!m_actor.Traits.ContainsKey(TraitTypes.Fragile))
            {
                m_actor.RemoveTraits(TraitTypes.Cripple);
                m_actor.RemoveTraits(TraitTypes.Venom);
                BattleManager.Instance.FragileTraitVFX(m_actor);
                AudioController.Play("fragile");
                m_actor.AddOrUpdateTraits(TraitTypes.Fragile, 10f, 100, false);
                m_actor.SetState(StateTypes.ManticoreVulnerableState);
            }
            m_actor.BreakPointRechargeRate = 0f;
        }
        else
        {
            m_actor.BreakPointRechargeRate = 20000f;
        }

        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // PerfectBlocked equal to exactly 1 skips the wait so the block is handled straight away.
        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {
            if(PerfectBlocked != 1)
            {
                return;
            }
        }

        // Only a blocked charged ranged attack staggers the manticore. Any other block is just
        // cleared.
        if(PerfectBlocked >= 1)
        {
            if(isSpecialAttack)
            {
                m_actor.SetState(StateTypes.ManticoreHurtState);
            }
            PerfectBlocked = 0;
            return;
        }
        
        if(m_actor.HealthPercentage <= 0.2f && 
            !m_actor.Traits.ContainsKey(TraitTypes.Haste))
        {
            m_actor.AddOrUpdateTraits(TraitTypes.Haste, 10f, 100, true);
        }

        // For r from 0 to 99: 76-99 is ranged through Preparation and then Attack, 51-75 is Combo,
        // 26-50 is Finisher, and 0-25 is the leap.
        int r = Random.Range(0, 100);
        if(r > 75) //Range Attack
        {
            // This sets Range, not BaseStats.Range as the lesser variant does. The value stays
            // until the leap branch sets it to 50.
            m_actor.Range = 200f;
            isSpecialAttack = true;
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Attack;
            m_actor.SetState(StateTypes.Preparation);
        }
        else if(r > 50) //Combo 
        {
            isSpecialAttack = false;
            m_actor.SetState(StateTypes.Combo);
        }
        else if(r > 25) // Leap Melee Attck
        {
            isSpecialAttack = false;
            m_actor.SetState(StateTypes.Finisher);
        }
        else //Leap Range Attack
        {
            m_actor.Range = 50f;
            isSpecialAttack = false;
            m_actor.SetState(StateTypes.ManticoreLeapState);
        }

        // With the gauge at 0, the next turn waits for a full refill to 300.
        m_actor.CurrentATBPercentage = 0f;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
