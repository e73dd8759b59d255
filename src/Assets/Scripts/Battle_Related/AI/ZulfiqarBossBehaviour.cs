/*
 * Runs a boss's action choice on each BehaviourUpdate call using an action-point budget. When
 * AIAPDecision is false it rolls three percentile thresholds and a target AIActionPoint. Once
 * ActionPoint reaches that target and the actor is cancellable, the stored rolls choose a
 * deathblow charge, link-attack charge, block coroutine or basic input, with lower trigger values
 * under 50% health. Perfect blocks separately arm a forced deathblow counterattack.
 */
using System;
using UnityEngine;

public class ZulfiqarBossBehaviour : AIBehaviour {
	private int m_deathblowThreshold;
	private int m_blockThreshold;
	private int m_linkattackThreshold;
    /// <summary>
    /// Set from the perfect-block count and consumed by the deathblow branch, which it forces
    /// regardless of the rolled threshold.
    /// </summary>
    private bool deathblowCounterAttack;
	
	// Use this for initialization
	public ZulfiqarBossBehaviour(Actor actor):base(actor) {
        State = new Action<float>(BehaviourUpdate);

        m_actor.AIAPDecision = true;
        deathblowCounterAttack = false;
    }

    public void BehaviourUpdate(float deltaTime) {
        // Below 40% health a single perfect block arms the counterattack, otherwise three are
        // needed, and the counter resets each time it fires.
        if(m_actor.HealthPercentage < 0.4f) {
            if(PerfectBlocked >= 1) {
                PerfectBlocked = 0;
                deathblowCounterAttack = true;
            }
            
        }
        else {
            if (PerfectBlocked >= 3) {
                PerfectBlocked = 0;
                deathblowCounterAttack = true;
            }
        }


        // The three rolls persist until the next reroll, so the choice they make repeats within
        // the cycle; before the first reroll they keep the int default of 0.
        if (!m_actor.AIAPDecision) {
			m_deathblowThreshold = UnityEngine.Random.Range(0, 100);
			m_linkattackThreshold = UnityEngine.Random.Range(0, 100);
			m_blockThreshold = UnityEngine.Random.Range(0, 100);
			
			m_actor.AIAPDecision = true;
			if (m_actor.HealthPercentage < 0.3f) {
				// Integer Random.Range excludes its upper bound: below 30% health the target is 2
				// or 3, otherwise 1 to 3.
				m_actor.AIActionPoint = UnityEngine.Random.Range(2, 4);
            }
			else {
				m_actor.AIActionPoint = UnityEngine.Random.Range(1, 4);
            }
		}
        else if (m_actor.HealthPercentage < 0.5f && m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0) {
			// Under 50% health the checks run in order: 85–99 (15%) gives a deathblow, else 75–99
			// gives a link attack, else 95–99 gives a block.
			if (m_deathblowThreshold >= 85 || deathblowCounterAttack) {
                AudioController.Play("deathblow01");
                BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                m_actor.SetState(StateTypes.Preparation);
                deathblowCounterAttack = false;
            }
            else if (m_linkattackThreshold >= 75) {
                AudioController.Play("link01");
                BattleManager.Instance.SpellActivateEffect(m_actor);
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.LinkAttack;
                m_actor.SetState(StateTypes.Preparation);
			}
			else if (m_blockThreshold >= 95) {
                // The block runs as a coroutine started by name on the actor, and ATB is zeroed
                // alongside it.
                m_actor.StartCoroutine("AIBlock");
                m_actor.CurrentATBPercentage = 0;
            }
			else {
				m_actor.BasicInput();
                deathblowCounterAttack = false;
			}
		}
		else if (m_actor.ActionPoint >= m_actor.AIActionPoint && m_actor.Cancellable && m_actor.ActionPoint > 0) {
			// Above half health each option needs a roll of 90–99, a 10% chance, checked in the
			// same order.
			if (m_deathblowThreshold >= 90 || deathblowCounterAttack) {
                AudioController.Play("deathblow01");
                BattleManager.Instance.UseDeathblowEffect(m_actor, Vector3.zero);
                m_actor.SetState(StateTypes.Skill1Release);
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                m_actor.SetState(StateTypes.Preparation);
                deathblowCounterAttack = false;
            }
			else if (m_linkattackThreshold >= 90) {
                AudioController.Play("link01");
                BattleManager.Instance.SpellActivateEffect(m_actor);
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.LinkAttack;
                m_actor.SetState(StateTypes.Preparation);
            }
			else if (m_blockThreshold >= 90) {
                m_actor.StartCoroutine("AIBlock");
                m_actor.CurrentATBPercentage = 0;
            }
			else {
				m_actor.BasicInput();
                deathblowCounterAttack = false;
            }
		}
		else if (m_actor.AIActionPoint == 0) {
			// When AIActionPoint reaches 0, clearing AIAPDecision makes the next call reroll the
			// thresholds and pick a new target.
			m_actor.AIAPDecision = false;
		}
    }
}
