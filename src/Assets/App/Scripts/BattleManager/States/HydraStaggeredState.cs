/*
 * Staggers a hydra on entry. It stops the summon voice, fires the cast-released callback, applies
 * Defenseless, zeroes ATB, sets break-point recharge to 200 and unlocks an achievement. When the
 * break animation ends, break points are refilled, break mode is cleared, the actor returns to
 * Idle and Defenseless is removed.
 */
using UnityEngine;

public class HydraStaggeredState : BehaviourState
{

    public HydraStaggeredState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize(params object[] parameters)
    {
        AudioController.Stop("hydra_summon");
        m_actor.OnCastReleased.Call();
        m_actor.AddOrUpdateTraits(TraitTypes.Defenseless, -1, 100, true);
        m_actor.CurrentATBPercentage = 0;

        m_actor.BreakPointRechargeRate = 200;
        SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[10]);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Break,
            () =>
            {
                m_actor.BreakPoint = m_actor.MaxBreakPoint;
                BattleManager.Instance.SetBreakMode(false);
                m_actor.SetState(StateTypes.Idle, new object[] { });
                m_actor.RemoveTraits(TraitTypes.Defenseless);
            });
    }

    protected void Break(float deltaTime)
    {
    }
}
