/*
 * Runs a tutorial enemy in fixed stages. On its first turn it gains Aegis and sets the health of
 * every actor from GetActors(false) to 0. While Aegis is present, its health is refilled every
 * update. Once that list again holds two or more actors, a later turn grants MagicBarrier and
 * removes Aegis. Every turn casts Skill1Cast while MagicBarrier is present and Skill2Cast
 * otherwise.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MagicTutorialBehaviour : AIBehaviour
{
    private bool UseSoulEater;
    private bool ActivateMagicBarrier;
    private bool CheckMagicBarrier;

    public MagicTutorialBehaviour(Actor actor) : base(actor)
    {
        State = BehaviourUpdate;
        m_actor.States.Add(StateTypes.WakeUpAttack, new WakeUpAttackState(m_actor));

        m_actor.AIAPDecision = true;

        ActivateMagicBarrier = false;
        UseSoulEater = false;
        CheckMagicBarrier = false;
    }

    public void BehaviourUpdate(float deltaTime)
    {
        // With Aegis, any damage taken is undone on the next update, so the actor cannot be
        // brought down.
        if(m_actor.Traits.ContainsKey(TraitTypes.Aegis))
        {
            m_actor.Health = m_actor.MaxHealth;
        }
        if(m_actor.CurrentState == m_actor.States[StateTypes.Idle])
        {
            Decision = false;
        }

        // This method never resets CurrentATBPercentage. Only Decision, which is cleared when the
        // actor returns to Idle, spaces out the turns.
        if(Decision || m_actor.CurrentATBPercentage < 300f)
        {
            return;
        }

        if(!UseSoulEater)
        {
            m_actor.AddOrUpdateTraits(TraitTypes.Aegis, 9999f, 100, true);
            BattleManager.Instance.ShowSkillName("d_Devons_Judgment", m_actor.IsEnemy);
            List<Actor> allies = m_actor.GetActors(false);

            AudioController.Play("gloom");

            for(int i = 0; i < allies.Count; i++)
            { 
                if(allies[i] != null)
                {
                    allies[i].Health = 0;
                    BattleManager.Instance.GloomEffect(allies[i]);
                }
            }
            
            UseSoulEater = true;
            CheckMagicBarrier = true; 
        }
        else if(CheckMagicBarrier)
        {
            // This check repeats turn after turn until at least two actors are back in the list,
            // and only then arms the barrier.
            List<Actor> allies = m_actor.GetActors(false);
            if(allies.Count >= 2)
            {
                ActivateMagicBarrier = true;
                CheckMagicBarrier = false;
            }
        }

        // The cast is chosen before the barrier is applied below, so the turn that grants
        // MagicBarrier still casts Skill2Cast.
        if(m_actor.Traits.ContainsKey(TraitTypes.MagicBarrier))
        {
            m_actor.SetState(StateTypes.Skill1Cast);
        }
        else
        {
            m_actor.SetState(StateTypes.Skill2Cast);
            BattleManager.Instance.RegenTraitVFX(m_actor, 1f);
        }

        if(ActivateMagicBarrier)
        {
            BattleManager.Instance.ShowSkillName("d_Ethereal_Barrier", m_actor.IsEnemy);
            AudioController.Play("shield01");
            // Both flags end up false, so the barrier stage runs once. Later turns only choose
            // between the two casts.
            m_actor.AddOrUpdateTraits(TraitTypes.MagicBarrier, 9999f, 100, true);
            m_actor.RemoveTraits(TraitTypes.Aegis); 
            ActivateMagicBarrier = false;
            CheckMagicBarrier = false;
        }

        Decision = true;
        BattleManager.Instance.CurrentAttacker = m_actor; 
    }
}
