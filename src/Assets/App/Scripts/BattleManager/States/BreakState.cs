/*
 * Handles an actor being broken. Entry zeroes an enemy's ATB, turns on the battle-wide break mode
 * while the actor is alive, strips Fragile and plays the break animation. When that animation
 * ends, the actor gains break protection, its break points are refilled, break mode is turned off
 * and it moves to WakeUpAttack. In between, entry fires the OnBreak callback, unlocks a
 * per-character achievement and kills tween sequences by id so that combos queued for that
 * character stop. The per-frame update is empty; all work happens on entry and in the animation
 * callback.
 */
using UnityEngine;
using DG.Tweening;

public class BreakState : BehaviourState
{
    public BreakState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = BreakInitialize;
        State = Break;
    }

    protected void BreakInitialize( params object[] parameters )
    {
        if ( m_actor.IsEnemy == true )
        {
            // Only enemies lose their ATB progress here; an ally keeps its gauge through the
            // break.
            m_actor.CurrentATBPercentage = 0;
        }

        // Break mode is switched on only for a living actor, and only when it is not already on.
        if ( m_actor.Health > 0 && !BattleManager.Instance.BreakMode )
        {
            BattleManager.Instance.SetBreakMode( true );
        }

        if (m_actor.Traits.ContainsKey(TraitTypes.Fragile))
        {
            m_actor.RemoveTraits(TraitTypes.Fragile);
        }

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Break, ( ) =>
        {
            m_actor.AddOrUpdateTraits(TraitTypes.BreakProtection, 10f,  100, false);
            m_actor.BreakPoint = m_actor.MaxBreakPoint;
            BattleManager.Instance.SetBreakMode( false );
            m_actor.SetState( StateTypes.WakeUpAttack, new object[0] );
        } );

        if (m_actor.OnBreak != null)
        {
            m_actor.OnBreak.Call();
        }

        // The achievement index is chosen by character type; a type not listed in this chain
        // unlocks nothing here.
        if(m_actor.BaseStats.CharacterType == CharacterTypes.RedDragon)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[8]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Orc)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[9]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Hydra)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[10]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Wraith)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[12]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Grim3)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[13]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Manticore)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[43]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Werewolf)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[44]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Micena)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[45]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.CrystalGolem)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[46]);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Sniper)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[47]);
        }

        // This chain is separate from the one above, so a Pendekar both unlocks its achievement
        // and has its super combo tween stopped.
        if (m_actor.BaseStats.CharacterType == CharacterTypes.Pendekar)
        {
            SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[11]);
            // Killing by id stops any running sequence created with that id, so its pending
            // callbacks do not fire during the break.
            DOTween.Kill("PendekarSuperCombo");
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Ogre)
        {
            Debug.Log("Killing sequence!");
            int test = 0;
            test = DOTween.Kill("OgreSuperCombo");
            test = DOTween.Kill("OgreCounterCombo");
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.IceDragon)
        {
            DOTween.Kill("IceDragonDamageDelay");
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartB)
        {
            DOTween.Kill("ThroneDoubleAttack");
            DOTween.Kill("ThroneTripleAttack");
        }
    }

    protected void Break( float deltaTime )
    {
    }
}
