/// <summary>
/// Attack state that never checks the distance to its target. On entry, for a non-enemy actor, it
/// applies the current combo slot's bonus trait and any pending Sanctuary or Wash effect. Every
/// actor then spends 100 ATB percent and plays the Attack clip. Each frame after that, it waits
/// until the actor is cancellable and has combo input, then moves on to a deathblow skill, a link
/// attack, a finisher or a combo.
/// </summary>
public class AttackRangeState : BehaviourState
{
    public AttackRangeState(Actor actor) : base(actor)
    {
        StateInitializer = AttackInitialize;
        State = Attack;
        IsReadInput = true;
    }

    private void AttackInitialize(params object[] parameters)
    {
        // Check if there is any trait should be applied
        if (!m_actor.IsEnemy)
        {
            // The slot comes from the shared BattleManager.ComboSlotItem list, indexed by this
            // actor's CachedAttackCounter, so that counter must be a valid index.
            var CurSlotItem = BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter];
            if (CurSlotItem.BonusTraits != TraitTypes.None)
            {
                // Dispel clears the actor's own traits instead of adding a trait.
                if (CurSlotItem.BonusTraits == TraitTypes.Dispel)
                {
                    m_actor.RemoveTraits(false);
                    AudioController.Play("dispel");
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                    {
                        BattleManager.Instance.DispelEffect(m_actor);
                    }
                }
                else
                {
                    // A Scholar actor doubles positive durations, so 3 becomes 6; zero or negative
                    // durations pass through unchanged.
                    int duration = CurSlotItem.BonusTraitsDuration;
                    if (m_actor.Traits.ContainsKey(TraitTypes.Scholar) && duration > 0)
                    {
                        duration *= 2;
                    }
                    m_actor.AddOrUpdateTraits(CurSlotItem.BonusTraits, duration, 100, true);
                }
            }

            // Heals team
            if (m_actor.Traits.ContainsKey(TraitTypes.Sanctuary))
            {
                var allies = m_actor.GetActors(true);
                AudioController.Play("heal01");
                for (int i = 0; i < allies.Count; i++)
                {
                    // Each ally heals 2% of MaxHealth, truncated to int: MaxHealth 1250 gives 25,
                    // and any MaxHealth below 50 gives 0.
                    allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.02f);
                    allies[i].Health += allies[i].sb.HealAmount;
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                    {
                        BattleManager.Instance.HealEffect(allies[i]);
                    }
                }
                // Sanctuary is consumed after one heal.
                m_actor.RemoveTraits(TraitTypes.Sanctuary);
            }

            // Remove a buff of enemies
            if (m_actor.Traits.ContainsKey(TraitTypes.Wash))
            {
                // Wash strips traits from the actor GetRandomActor(true) returns, and the Wash
                // trait is then removed from this actor.
                Actor enemy = m_actor.GetRandomActor(true);
                AudioController.Play("dispel");
                if (!GeneralDataManager.Instance.PcLowSpecOn)
                {
                    BattleManager.Instance.DispelEffect(enemy);
                }
                enemy.RemoveTraits(false);
                m_actor.RemoveTraits(TraitTypes.Wash);
            }
        }

        // The 100 ATB cost applies to enemies and non-enemies alike.
        m_actor.CurrentATBPercentage -= 100f;
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
       {
           m_actor.WaitForComboInput();
       });
        // Cancellable is cleared so Attack ignores input until it is set again; the clip's
        // completion callback calls WaitForComboInput.
        m_actor.Cancellable = false;
    }

    private void Attack(float deltaTime)
    {
        if (m_actor.Cancellable)
        {
            if (m_actor.ComboInput)
            {
                m_actor.ResetCombo();

                // Branch order sets priority: a super slot on a non-enemy, non-crippled actor wins
                // over AttackLink, which wins over the finisher at exactly one action point;
                // anything else continues the combo.
                if (BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter].IsSuper && !m_actor.IsEnemy && !m_actor.Traits.ContainsKey(TraitTypes.Cripple))
                {
                    BattleManager.Instance.isDeathblow = true;
                    // If the Skill1Cast state is close-range, the actor enters Preparation first,
                    // and AfterChargeState tells that charge state to go to Skill1Release next;
                    // otherwise Skill1Release is entered directly.
                    if ((m_actor.States[StateTypes.Skill1Cast] as SkillCastState).IsCloseRange)
                    {
                        (m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Skill1Release;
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
                else if (m_actor.ActionPoint == 1)
                {
                    m_actor.SetState(StateTypes.Finisher);
                }
                else
                {
                    m_actor.SetState(StateTypes.Combo);
                }
            }
        }
    }
}
