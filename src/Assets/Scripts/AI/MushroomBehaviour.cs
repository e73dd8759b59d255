/*
 * Controls a mushroom enemy on the usual Idle-and-300-ATB turn gate, choosing between Skill2Cast
 * and a charged attack. It answers a perfect block by raising its own slashing damage.
 */
using UnityEngine;
using DG.Tweening;

public class MushroomBehaviour : AIBehaviour
{
    public MushroomBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // specialAttackLoopCounter marks the buff as used. For example, 10 slashing damage becomes
        // floor(12.5) = 12. Choosing the charged attack clears the marker, so the buff can apply
        // again after a later block.
        if(PerfectBlocked >= 1 && m_actor.specialAttackLoopCounter == 0)
        {
            PerfectBlocked = 0;
            m_actor.specialAttackLoopCounter = 1;

            BattleManager.Instance.ShowSkillName("d_Shock_Absorber", m_actor.IsEnemy);
            m_actor.SlashingDamage = Mathf.FloorToInt(1.25f * m_actor.SlashingDamage);
            BattleManager.Instance.ConcentrateEffect(m_actor);
        }
        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {  
            return;
        }

        int r = Random.Range(0,100);

        // r from 71 to 99 (29%) casts Skill2Cast. Otherwise a charged attack follows Preparation.
        if(r > 70)
        {
            m_actor.SetState(StateTypes.Skill2Cast);
        }
        else
        {
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = 
                GetRandomAction(0, 60, StateTypes.Skill1Cast);

            m_actor.SetState(StateTypes.Preparation);
            m_actor.specialAttackLoopCounter = 0;
        }

        m_actor.CurrentATBPercentage = 0f;
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
