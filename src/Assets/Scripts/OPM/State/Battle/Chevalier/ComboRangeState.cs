/*
 * Plays an actor's combo animation, then waits for a follow-up input and routes it to a deathblow,
 * a link attack or a finisher. For player actors, the initializer first applies the bonus trait of
 * the combo slot at CachedAttackCounter, and then uses up the one-shot Sanctuary and Wash traits.
 * Every entry costs 100 ATB percent. Combo acts only when the actor is cancellable and has combo
 * input; the animation's end calls WaitForComboInput.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboRangeState : BehaviourState
{
    public ComboRangeState(Actor actor)
        : base(actor)
    {
        StateInitializer = ComboInitialize;
        State = Combo;
        // Character state conditions
        IsReadInput = true;
    }

    //--------------------------- Private Methods ---------------------------

    void ComboInitialize(params object[] parameters)
    {
        if (!m_actor.IsEnemy )
        {
            SlotItem item = BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter];
            if (item.BonusTraits != TraitTypes.None)
            {
                // Dispel clears the actor's traits instead of adding a new one.
                if (item.BonusTraits == TraitTypes.Dispel)
                {
                    m_actor.RemoveTraits(false);
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                        BattleManager.Instance.DispelEffect(m_actor);
                }
                else
                {
                    int duration = item.BonusTraitsDuration;
                    // Scholar doubles only positive durations: 3 becomes 6, while 0 or -1 are
                    // passed on unchanged.
                    if (m_actor.Traits.ContainsKey(TraitTypes.Scholar) && duration > 0)
                    {
                        duration *= 2;
                    }
                    m_actor.AddOrUpdateTraits(item.BonusTraits, duration, 100, true);


                }

            }


            // Sanctuary heals each actor returned by GetActors(true) by 2% of its max health,
            // truncated, and is then removed. Example: max health 1234 heals 24.
            if (m_actor.Traits.ContainsKey(TraitTypes.Sanctuary))
            {
                List<Actor> alliedActors = m_actor.GetActors(true);
                AudioController.Play("heal01");
                for (int i = 0; i < alliedActors.Count; i++)
                {
                    alliedActors[i].sb.HealAmount = (int)(alliedActors[i].MaxHealth * 0.02f);
                    alliedActors[i].Health += alliedActors[i].sb.HealAmount;

                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                        BattleManager.Instance.HealEffect(alliedActors[i]);
                }

                m_actor.RemoveTraits(TraitTypes.Sanctuary);
            }

            // Wash clears the traits of one actor from GetRandomActor(true) and is then removed.
            if (m_actor.Traits.ContainsKey(TraitTypes.Wash))
            {
                Actor target = m_actor.GetRandomActor(true);
                AudioController.Play("dispel");
                if (!GeneralDataManager.Instance.PcLowSpecOn)
                    BattleManager.Instance.DispelEffect(target);
                target.RemoveTraits(false);
                m_actor.RemoveTraits(TraitTypes.Wash);
            }
        }

        m_actor.CurrentATBPercentage -= 100f;
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo, delegate()
            {
                m_actor.WaitForComboInput();
            });
        // Cleared so Combo ignores input until the actor becomes cancellable again.
        m_actor.Cancellable = false;
    }

    void Combo(float deltaTime)
    {
        if (m_actor.Cancellable && m_actor.ComboInput)
        {
            m_actor.ResetCombo();

            // A super slot used by a non-crippled player starts a deathblow. Close-range skills
            // first charge in, with Preparation's follow-up pointed at Skill1Release; other skills
            // release at once. This check runs before the link check, so it takes priority.
            if (BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter].IsSuper && !m_actor.IsEnemy && !m_actor.Traits.ContainsKey(TraitTypes.Cripple))
            {
                BattleManager.Instance.isDeathblow = true;
                if (((SkillCastState)m_actor.States[StateTypes.Skill1Cast]).IsCloseRange)
                {
                    ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.Skill1Release;
                    m_actor.SetState(StateTypes.Preparation);
                }
                else
                {
                    m_actor.SetState(StateTypes.Skill1Release);
                }
            }
            else if (BattleManager.Instance.AttackLink && !m_actor.IsEnemy)
            {
                m_actor.SetState(StateTypes.LinkAttack);
            }
            else
            {
                m_actor.SetState(StateTypes.Finisher);
            }
        }
    }
}
