/*
 * Handles a break: turns on break mode, sets every non-boss actor from GetActors(true) to zero
 * health, clears enemy ATB, unlocks an achievement and plays a flinch. When the flinch ends it
 * refills break points, clears break mode and moves to WakeUpAttack.
 */
using UnityEngine;

public class WraithBreakState : BehaviourState
{
	public WraithBreakState(Actor actor)
		:base(actor)
	{
        IsRechargingBP = false;
		StateInitializer = BreakInitialize;
		State = Break;
	}
	
	protected void BreakInitialize( params object[] parameters )
	{
        if (!BattleManager.Instance.BreakMode)
        {
            BattleManager.Instance.SetBreakMode(true);
        }

        System.Collections.Generic.List<Actor> allyActors = m_actor.GetActors(true);
        // Bosses are skipped; every other actor in the list has its health set to zero.
        for (int i = allyActors.Count - 1; i >= 0; i--)
        {
            if (!allyActors[i].BaseStats.isBoss)
            {
                allyActors[i].Health = 0;
            }
        }

        if (m_actor.IsEnemy)
        {
            m_actor.CurrentATBPercentage = 0f;
        }

        SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[12]);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Flinch, delegate ()
        {
            m_actor.BreakPoint = m_actor.MaxBreakPoint;
            // Break mode must be cleared before entering WakeUpAttack, because that state's
            // initializer does nothing while break mode is on.
            BattleManager.Instance.SetBreakMode(false);
            m_actor.SetState(StateTypes.WakeUpAttack);
        });
	}
	
	protected void Break( float deltaTime )
	{
		
	}
}
