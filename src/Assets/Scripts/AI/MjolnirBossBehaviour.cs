/*
 * Drives a boss through an action point budget instead of the ATB gauge. When AIAPDecision is
 * false, it rolls two thresholds and a target AIActionPoint and derives two modifiers from
 * attackCounter. While AIAPDecision is true, each update with enough action points and a
 * cancellable actor picks Skill1Release, LinkAttack or a basic input. Basic inputs raise
 * attackCounter, which lowers the modifiers, and either special move resets it to 2.
 */
using UnityEngine;
using DG.Tweening;

public class MjolnirBossBehaviour : AIBehaviour
{
    private int m_deathblowThreshold;
    private int m_blockThreshold;
    private int m_linkattackThreshold;
    private int attackCounter;
    private int linkAttackModifier;
    private int deathblowModifier;

    public MjolnirBossBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.AIAPDecision = true;
        attackCounter = 2;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        if(!m_actor.AIAPDecision)
        {
            m_deathblowThreshold = Random.Range(0,100);
            m_linkattackThreshold = Random.Range(0,100);
            m_blockThreshold = Random.Range(0,100);
            m_actor.AIAPDecision = true;

            if(m_actor.HealthPercentage < 0.4f)
            {
                // Int Random.Range excludes the maximum, so this gives 2-3 action points below 40%
                // health and 1-3 otherwise.
                m_actor.AIActionPoint = Random.Range(2, 4);
            }
            else
            {
                m_actor.AIActionPoint = Random.Range(1, 4);
            }

            // Integer division: attackCounter 2 gives 100 and 100, 3 gives 50 and 100, and 4 gives
            // 33 and 50. The thresholds are 0-99, so at 2 neither special can trigger.
            linkAttackModifier = Mathf.FloorToInt(100 / (attackCounter-1));
            deathblowModifier = Mathf.FloorToInt(100 / (attackCounter/2));
        }
        else
        {
            if(m_actor.HealthPercentage < 0.5f &&
                m_actor.ActionPoint >= m_actor.AIActionPoint &&
                m_actor.Cancellable &&
                m_actor.ActionPoint > 0)
            {
                if(m_deathblowThreshold >= deathblowModifier)
                {
                    m_actor.SetState(StateTypes.Skill1Release);
                    attackCounter = 2;
                }
                else if(m_linkattackThreshold >= linkAttackModifier)
                {
                    m_actor.SetState(StateTypes.LinkAttack);
                    attackCounter = 2;
                }
                else
                {
                    
                    m_actor.BasicInput();
                    // Below half health each basic input adds 2 to attackCounter instead of 1, so
                    // the special moves unlock sooner.
                    attackCounter+=2;
                }
            }
            else if(m_actor.ActionPoint >= m_actor.AIActionPoint &&
                m_actor.Cancellable &&
                m_actor.ActionPoint > 0)
            {
                if(m_deathblowThreshold >= deathblowModifier)
                {
                    m_actor.SetState(StateTypes.Skill1Release);  
                    attackCounter = 2; 
                }
                else if(m_linkattackThreshold >= linkAttackModifier)
                {
                    m_actor.SetState(StateTypes.LinkAttack);
                    attackCounter = 2;
                }
                else
                {
                    
                    m_actor.BasicInput();
                    attackCounter++;
                }
            }
            else if(m_actor.AIActionPoint == 0)
            {
                // A new roll is requested only when AIActionPoint is 0 and neither action branch
                // ran.
                m_actor.AIAPDecision = false;  
            }
        }
    }
}
