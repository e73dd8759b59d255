/*
 * Interrupts a hydra's casting. Entry stops its suck and summon sounds. If the magic orb effect is
 * active, it turns the magic jammer off, sends the ally leader through a block animation to Idle
 * and removes Fragile from the hydra. The hydra then gets magic vulnerability, loses its ATB
 * progress, has its break points refilled and plays a block animation whose end returns it to Idle
 * without the vulnerability.
 */
using UnityEngine;
using DG.Tweening;

public class HydraFlinchState : BehaviourState
{
    public HydraFlinchState(Actor actor) : base(actor)
    {
        IsRechargingBP = true;

        StateInitializer = FlinchInitialize;
        State = Flinch;
    }

    protected void FlinchInitialize(params object[] parameters)
    {
        Debug.Log("Flinch");

        AudioController.Stop("hydra_suck");
        AudioController.Stop("hydra_summon");

        if (BattleManager.Instance.MagicOrbVFX != null)
        {
            if (BattleManager.Instance.MagicOrbVFX.gameObject.activeInHierarchy)
            {
                BattleManager.Instance.SetMagicJammer(false, true);

                BattleManager.Instance.AllyLeader.SetUnloopedAnimation(BattleManager.Instance.AllyLeader.SpineAnimationList.Block, StateTypes.Idle);

                m_actor.RemoveTraits(TraitTypes.Fragile);
            }
        }

        m_actor.AddOrUpdateTraits(TraitTypes.MagicVulnerability, -1, 100, true);
        m_actor.CurrentATBPercentage = 0;
        m_actor.BreakPoint = m_actor.MaxBreakPoint;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Block,
            () =>
            {
                Debug.Log("Recovered from flinch to idle");
                m_actor.BreakPoint = m_actor.MaxBreakPoint;
                m_actor.SetState(StateTypes.Idle, new object[] { });
                m_actor.RemoveTraits(TraitTypes.MagicVulnerability);
            });
    }

    protected void Flinch(float deltaTime)
    {
    }
}
