/*
 * Chooses a boss's actions each frame. It reacts at once to two events before the ATB gate: an
 * ally count that has dropped, and a perfect block. Once ATB reaches 300 with no decision pending,
 * it either summons when it stands alone as an enemy, or rolls 0–99 within one of three health
 * bands. allyCount carries the ally total between calls, so a drop since the last snapshot can be
 * detected.
 */
using System;
using Assets.Scripts.UI.Extensions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WillowBossBehaviour : AIBehaviour
{
    /// <summary>
    /// Set when a perfect block triggers a hydra change and cleared at each normal decision;
    /// nothing in this class reads it.
    /// </summary>
    private bool perfectBlockReset;
    /// <summary>
    /// Last known ally count, starting at 2; a smaller current count triggers Skill2Cast.
    /// </summary>
    private int allyCount = 2;

    public WillowBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.WillowChangeHydraState, (BehaviourState)new WillowChangeHydraState(m_actor));
        m_actor.States.Add(StateTypes.WillowSummonHydraState, (BehaviourState)new WillowSummonHydraState(m_actor));

        m_actor.AIAPDecision = true;
        perfectBlockReset = false;
       
    }


    /// <summary>
    /// The ally check runs every frame, not only on ready turns, so a loss is answered immediately;
    /// for example, with allyCount 2 and one ally remaining, Skill2Cast fires and allyCount becomes
    /// 1.
    /// </summary>
    public void BehaviourUpdate(float deltaTime)
    {
        var allies = m_actor.GetActors(true);
        if(allyCount > allies.Count)
        {
            Debug.Log("Using Nightmare Cry");
            m_actor.SetState(StateTypes.Skill2Cast);
            allyCount = allies.Count; 
        }
        // A perfect block resets the counter and queues a hydra change through Preparation, whose
        // AfterChargeState selects the state that follows the charge.
        if (PerfectBlocked >= 1)
        {

            PerfectBlocked = 0;
            perfectBlockReset = true;
            ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.WillowChangeHydraState;
            m_actor.SetState(StateTypes.Preparation);
            Decision = true;

        }

        if (m_actor.CurrentState == m_actor.States[StateTypes.Idle])
            Decision = false;

        if (Decision || m_actor.CurrentATBPercentage < 300) return;


        // When this is the only enemy left, summoning takes precedence over the random roll.
        if (BattleManager.Instance.Enemies.Count == 1)
        {
            m_actor.SetState(StateTypes.WillowSummonHydraState);
            Decision = true;
            perfectBlockReset = false;
            BattleManager.Instance.CurrentAttacker = m_actor;
            return;
        }


        int random = UnityEngine.Random.Range(0, 100);


        // Bands at ≤50% health: 81–99 gives Skill1 (19%), 46–80 gives summon (35%), 26–45 gives a
        // charged action (20%), and 0–25 gives a hydra change (26%).
        if(m_actor.HealthPercentage <= 0.50f)
        {
            if(random > 80)
            {
                m_actor.SetState(StateTypes.Skill1Cast);

            }else if(random > 45)
            {
                m_actor.SetState(StateTypes.WillowSummonHydraState);

            }else if(random > 25)
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 60, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
                // Re-snapshotting allies after a charge makes the next ally check compare against
                // the current count.
                var copyAllies = m_actor.GetActors(true);
                allyCount = copyAllies.Count;

            }else
            {
                m_actor.SetState(StateTypes.WillowChangeHydraState);
            }
            

        }else if(m_actor.HealthPercentage <= 0.75f){

            // Bands at 50–75% health: >60 gives hydra change (39%), 36–60 gives summon (25%), and
            // 0–35 gives Skill1 (36%).
            if(random > 60)
            {
                m_actor.SetState(StateTypes.WillowChangeHydraState);
            
            }else if(random > 35)
            {
                m_actor.SetState(StateTypes.WillowSummonHydraState);
            }else
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            }
            

        }else
        {
            // Bands above 75% health: >70 gives summon (29%), 41–70 gives Skill1 (30%), and 0–40
            // gives the charged action (41%).
            if(random > 70)
            {
                m_actor.SetState(StateTypes.WillowSummonHydraState);
            
            }else if(random > 40)
            {
                m_actor.SetState(StateTypes.Skill1Cast);
            
            }else
            {
                ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = GetRandomAction(0, 60, StateTypes.Finisher);
                m_actor.SetState(StateTypes.Preparation);
                var copyAllies = m_actor.GetActors(true);
                allyCount = copyAllies.Count;
            
            }
            
        }
        


       
        Decision = true;
        perfectBlockReset = false;
        BattleManager.Instance.CurrentAttacker = m_actor;



    }
}
