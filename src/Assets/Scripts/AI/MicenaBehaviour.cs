/*
 * Controls a summoner enemy whose turns depend on its health band. Above 90% health it only fires
 * Combo or Finisher. Between 50% and 90%, every fourth turn is a charged Bee or Wolf summon. At
 * 50% or below, the summon is a charged Drake or Wolf instead, with bulletCounter switching
 * between the two. When it is Idle at 90% health or less and GetActors(true) returns fewer than
 * two actors, it enters MicenaSummonState instead of taking a normal turn. After each turn the ATB
 * gauge is set to a random 0-199.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MicenaBehaviour : AIBehaviour
{
    private int golemTrigger;
    private int drakeTrigger;
    private Actor CheckAllyAttacker;
    private bool isCounterSpelling;
    private bool alreadyCounterspelled;
    private int actionCounter;
    private int bulletCounter;

    public MicenaBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.MicenaSummonState, new MicenaSummonState(m_actor));
        m_actor.States.Add(StateTypes.MicenaBeeState, new SummonBee(m_actor, OverdriveAlligntment.None));
        m_actor.States.Add(StateTypes.MicenaWolfState, new SummonWolf(m_actor, OverdriveAlligntment.None));
        m_actor.States.Add(StateTypes.MicenaDrakeState, new SummonDrake(m_actor, OverdriveAlligntment.None));

        m_actor.AIAPDecision = true;

        actionCounter = 0;
        // bulletCounter starts at 0 or 1, so the first summon type in a band is random. After that
        // the two types alternate.
        bulletCounter = Random.Range(0, 2);

        alreadyCounterspelled = false;
        isCounterSpelling = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;

            // Setting Decision here makes the ATB check below return, so no other action is chosen
            // in this update.
            if(m_actor.HealthPercentage <= 0.9f)
            {
                List<Actor> allies = m_actor.GetActors(true);
                
                if(allies.Count < 2)
                {
                    m_actor.SetState(StateTypes.MicenaSummonState, this.m_actor);
                    Decision = true;
                }
            }
        }

        // While the ally leader is in any skill release state, isCounterSpelling is raised once.
        // alreadyCounterspelled blocks repeats until the end of the next turn clears it.
        if(BattleManager.Instance.AllyLeader.CurrentState == BattleManager.Instance.AllyLeader.States[StateTypes.Skill1Release] ||
            BattleManager.Instance.AllyLeader.CurrentState == BattleManager.Instance.AllyLeader.States[StateTypes.Skill2Release] ||
            BattleManager.Instance.AllyLeader.CurrentState == BattleManager.Instance.AllyLeader.States[StateTypes.Skill3Release])
        {
            if(!alreadyCounterspelled)
            {
                isCounterSpelling = true;
                alreadyCounterspelled = true;   
            }
        }

        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        if(m_actor.HealthPercentage <= 0.5f)
        {
            // Trace from 0: four shots raise the counter to 4, then a summon resets it to 0. The
            // shared increment after this if/else makes it 1, so later cycles are three shots and
            // then a summon.
            if(actionCounter >= 4)
            {
                if(bulletCounter == 0)
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaDrakeState;
                    m_actor.SetState(StateTypes.Preparation);
                    bulletCounter++;
                }
                else
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaWolfState;
                    m_actor.SetState(StateTypes.Preparation);
                    bulletCounter = 0;
                }
                actionCounter = 0;
            }
            else
            {
                ShootNormalProjectiles();
            }
            actionCounter++;
        }
        else
        if(m_actor.HealthPercentage <= 0.9f)
        {
            // In this band the counter is reset only on a summon and raised only on a shot, giving
            // three shots and then a summon.
            if(actionCounter >= 3)
            {
                if(bulletCounter == 0)
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaBeeState;
                    m_actor.SetState(StateTypes.Preparation);
                    bulletCounter++;
                }
                else
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.MicenaWolfState;
                    m_actor.SetState(StateTypes.Preparation);
                    bulletCounter = 0;
                }
                actionCounter = 0;
            }
            else
            {
                ShootNormalProjectiles();
                actionCounter++;
            }        
        }
        else
        {
            // Above 90% health actionCounter is left unchanged, so a later drop into a lower band
            // continues from its current value.
            ShootNormalProjectiles();
        }

        // Int Random.Range gives 0-199, so the next turn needs between 101 and 300 points of
        // refill.
        m_actor.CurrentATBPercentage = Mathf.Round(UnityEngine.Random.Range(0, 200));
        alreadyCounterspelled = false;
        Decision = true;
    }

    private void ShootNormalProjectiles()
    {
        // r from 51 to 99 (49%) picks Combo, and 0-50 (51%) picks Finisher.
        int r = Random.Range(0, 100);
        if(r > 50)
        {
            m_actor.SetState(StateTypes.Combo);
        }
        else
        {
            m_actor.SetState(StateTypes.Finisher);
        }
    }
}
