/*
 * Runs a combo finisher. For allies it first applies the bonus trait of the combo slot at the
 * actor's cached attack index. It then spends any Sanctuary trait (heals each ally) or Wash trait
 * (dispels one random actor). Finally, for each actor, it deducts 100 ATB percent and plays the
 * finisher animation, after which the actor waits for further combo input.
 */
using System.Collections.Generic;

public class FinisherState : BehaviourState
{
    public FinisherState(Actor actor) : base(actor)
    {
        StateInitializer = FinisherInitialize;
        State = Finisher;
    }

    private void FinisherInitialize(params object[] parameters)
    {
        if (!m_actor.IsEnemy)
        {
            SlotItem slot = BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter];
            if (slot.BonusTraits != TraitTypes.None)
            {
                if (slot.BonusTraits == TraitTypes.Dispel)
                {
                    // A Dispel bonus removes the finisher's own traits instead of adding one; the
                    // effect is skipped in low-spec mode.
                    m_actor.RemoveTraits(false);
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                    {
                        BattleManager.Instance.DispelEffect(m_actor);
                    }
                }
                else
                {
                    int bonusTraitsDuration = slot.BonusTraitsDuration;

                    // Scholar doubles only positive durations, so 3 becomes 6 while zero stays
                    // zero.
                    if (m_actor.Traits.ContainsKey(TraitTypes.Scholar) && bonusTraitsDuration > 0)
                    {
                        bonusTraitsDuration *= 2;
                    }

                    m_actor.AddOrUpdateTraits(slot.BonusTraits, bonusTraitsDuration, 100, true);
                }
            }

            if (m_actor.Traits.ContainsKey(TraitTypes.Sanctuary))
            {
                List<Actor> allyTeam = m_actor.GetActors(true);
                AudioController.Play("heal01");
                for (int i = 0; i < allyTeam.Count; i++)
                {
                    // Each ally heals 2% of MaxHealth, truncated to an int: 1234 max health gives
                    // 24.
                    allyTeam[i].sb.HealAmount = (int)(allyTeam[i].MaxHealth * 0.02f);
                    allyTeam[i].Health += allyTeam[i].sb.HealAmount;
                    if (!GeneralDataManager.Instance.PcLowSpecOn)
                    {
                        BattleManager.Instance.HealEffect(allyTeam[i]);
                    }
                }
                m_actor.RemoveTraits(TraitTypes.Sanctuary);
            }

            if (m_actor.Traits.ContainsKey(TraitTypes.Wash))
            {
                Actor random = m_actor.GetRandomActor(true);
                AudioController.Play("dispel");
                if (!GeneralDataManager.Instance.PcLowSpecOn)
                {
                    BattleManager.Instance.DispelEffect(random);
                }
                random.RemoveTraits(false);
                // Wash is consumed after one dispel.
                m_actor.RemoveTraits(TraitTypes.Wash);
            }
        }

        // Subtracting 100 rather than resetting keeps any ATB above 100 percent, so 130 leaves 30.
        m_actor.CurrentATBPercentage -= 100;
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
        {
            m_actor.WaitForComboInput();
        });
        m_actor.GhostingEffect.ghostingEnabled = false;
    }

    private void Finisher(float deltaTime)
    {
    }
}
