/*
 * Drives the crystal golem each update: once ATB reaches 100 it may summon crystalings through
 * CrystalGolemSpawnState, depending on its health and how many actors GetActors(true) returns, and
 * otherwise it falls back to BasicInput, paced by a randomly drawn ATB threshold.
 * HaveSpawnedCrystaling blocks further summons; the spawn branches set it and the actor's OnBreak
 * callback clears it, so a break allows summoning again. Decision blocks new choices until the
 * actor is back in Idle.
 */
using UnityEngine;

public class CrystalGolemBehaviour : AIBehaviour
{
    private int currentAPDecision;
    public bool HaveSpawnedCrystaling;
    public CrystalGolemBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        HaveSpawnedCrystaling = false;

        m_actor.States.Add(StateTypes.Parry, new ParryState(m_actor));
        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.States.Add(StateTypes.CrystalGolemSpawnState, new CrystalGolemSpawnState(m_actor));
        m_actor.AIAPDecision = true;
        // The integer overload of Random.Range excludes its upper bound, so this gives 100, 200 or
        // 300.
        currentAPDecision = (Random.Range(0, 3) + 1) * 100;

        m_actor.OnBreak = () => HaveSpawnedCrystaling = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if (m_actor.CurrentState == 
            (BehaviourState)m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < 100)
            return;
        if (m_actor.HealthPercentage < 0.6f)
        {
            // Below 60% health the golem summons while GetActors(true) holds fewer than 3 actors,
            // but it sets the guard only at a count of 2, so a summon made at a count of 1 leaves
            // room for one more.
            var composite = m_actor.GetActors(true);
            if (composite.Count < 3 && !HaveSpawnedCrystaling)
            {
                int chance = Random.Range(0, 100);
                // chance runs from 0 to 99, so 80 rolls in 100 summon and the rest fall through to
                // paced basic input.
                if (chance < 80)
                {
                    m_actor.CurrentATBPercentage = 0;
                    Decision = true;

                    m_actor.SetState(StateTypes.CrystalGolemSpawnState, m_actor);
                    if(composite.Count == 2)
                    {
                        HaveSpawnedCrystaling = true;
                    }
                }
                else if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    // Paced basic input: with a threshold of 200 and ATB at 250, BasicInput runs.
                    // If ATB is then 150, a new threshold is drawn; at 200 or more the threshold
                    // stays 0, so the next update acts again.
                    currentAPDecision = 0;
                    Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                    m_actor.BasicInput();
                    if (m_actor.CurrentATBPercentage < 200)
                    {
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                        Debug.Log("New AP Decision" + currentAPDecision);
                    }
                }
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;
                Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200)
                {
                    currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                    Debug.Log("New AP Decision" + currentAPDecision);
                }
            }
        }
        else if (m_actor.HealthPercentage < 0.9f)
        {
            var composite = m_actor.GetActors(true);
            // Between 60% and 90% health the golem summons only when GetActors(true) returns a
            // single actor, and it sets the guard at once, so this band allows one summon until a
            // break clears it.
            if (composite.Count == 1 && !HaveSpawnedCrystaling)
            {
                int chance = Random.Range(0, 100);
                if (chance < 80)
                {
                    m_actor.CurrentATBPercentage = 0;
                    Decision = true;

                    m_actor.SetState(StateTypes.CrystalGolemSpawnState, m_actor);
                    HaveSpawnedCrystaling = true;
                }
                else if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    currentAPDecision = 0;
                    Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                    m_actor.BasicInput();
                    if (m_actor.CurrentATBPercentage < 200)
                    {
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                        Debug.Log("New AP Decision" + currentAPDecision);
                    }
                }
            }
            else if (m_actor.CurrentATBPercentage >= currentAPDecision)
            {
                currentAPDecision = 0;
                Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
                m_actor.BasicInput();
                if (m_actor.CurrentATBPercentage < 200)
                {
                    currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                    Debug.Log("New AP Decision" + currentAPDecision);
                }
            }
        }
        else if (m_actor.CurrentATBPercentage >= currentAPDecision)
        {
            // At 90% health or more the golem never summons and uses only paced basic input.
            currentAPDecision = 0;
            Debug.Log("Current AP:" + m_actor.CurrentATBPercentage);
            m_actor.BasicInput();  
            if(m_actor.CurrentATBPercentage < 200)
            {
                currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                Debug.Log("New AP Decision" + currentAPDecision);
            }
        }
        
    }
}
