/*
 * Drives the dark paladin. Each update first consumes a Cripple trait by cutting BreakPoint; then,
 * once ATB reaches attackThreshold, the paladin picks a skill. Against several enemies it chooses
 * randomly between two casts. Against a lone enemy it first runs a one-time empowerment, marked by
 * the DebuffSting trait, that lowers attackThreshold from 300 to 100; after that it mixes
 * Skill3Cast with paced basic input.
 */
using UnityEngine;

public class DarkPaladinBehaviour : AIBehaviour
{
    private int currentAPDecision;
    private int attackThreshold;
    public DarkPaladinBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;

        m_actor.States.Add(StateTypes.Break, new BreakState(m_actor));
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));
        m_actor.AIAPDecision = true;
        attackThreshold = 300;
        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // Cripple is removed right after use, so each application costs a truncated 10% of the
        // current BreakPoint once: 55 drops by 5 to 50.
        if (m_actor.Traits.ContainsKey(TraitTypes.Cripple) && m_actor.BreakPoint > 0)
        {
            m_actor.BreakPoint = m_actor.BreakPoint - (int)(m_actor.BreakPoint * 0.10);
            m_actor.GetDamage(m_actor, 0, false, true, AttackType.Dark, true);
            m_actor.RemoveTraits(TraitTypes.Cripple);
        }

        if (m_actor.CurrentState ==
            (BehaviourState)m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        if (Decision || m_actor.CurrentATBPercentage < attackThreshold)
            return;
        int chance = Random.Range(0, 100);

        if(BattleManager.Instance.Enemies.Count > 1)
        {
            // chance 51–99 casts Skill2, and 0–50 casts Skill1.
            if (chance > 50)
            {
                m_actor.SetState(StateTypes.Skill2Cast);
                currentAPDecision = 0;
                m_actor.CurrentATBPercentage = 0;
            }
            else
            {
                m_actor.SetState(StateTypes.Skill1Cast);
                currentAPDecision = 0;
                m_actor.CurrentATBPercentage = 0;
            }
        }
        else
        {
            // DebuffSting is added below and marks that this block has already run; while the
            // actor keeps that trait, the block is skipped.
            if(!m_actor.Traits.ContainsKey(TraitTypes.DebuffSting))
            {
                BattleManager.Instance.ShowSkillName("d_Lonesome_Vow", m_actor.IsEnemy);
                BattleManager.Instance.WerewolfBerserkEffect(m_actor, new Vector3(6f, 0, 0));
                CameraShake.instance.ForceShake(10f, 10);
                // After this the paladin refills BreakPoint and acts at a third of its former ATB
                // threshold.
                m_actor.BreakPoint = m_actor.MaxBreakPoint;
                attackThreshold = 100;
                //Juggernaut
                m_actor.AddOrUpdateTraits(TraitTypes.Juggernaut, -1.0f, 100, false);
                m_actor.AddOrUpdateTraits(TraitTypes.DebuffSting, -1.0f, 100, false);
                //Rend
                m_actor.AddOrUpdateTraits(TraitTypes.Rend, -1.0f, 100, false);
                currentAPDecision = 0;
                m_actor.CurrentATBPercentage = 0;
            }
            else
            {
                if (chance > 70)
                {
                    m_actor.SetState(StateTypes.Skill3Cast);
                    currentAPDecision = 0;
                    m_actor.CurrentATBPercentage = 0;
                }
                else if (m_actor.CurrentATBPercentage >= currentAPDecision)
                {
                    currentAPDecision = 0;
                    m_actor.BasicInput();
                    
                    if (m_actor.CurrentATBPercentage < 200)
                    {
                        currentAPDecision = (Random.Range(0, 3) + 1) * 100;
                    }
                }
            }
        }    

        // Decision is set on every path past the gate, even when ATB was below currentAPDecision
        // and nothing ran; it clears on the next update that finds the actor Idle.
        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor;
    }
}
