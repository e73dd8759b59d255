/*
 * Runs a werewolf's berserk wind-up. When the state is entered, a one-shot animation plays. When
 * it finishes, the actor takes magic vulnerability, holds a looping block pose and starts a
 * two-second timer that plays a recover animation into Idle. Each frame the update ticks that
 * timer once it has started. Whenever SkillRelease is set, the update turns on berserk in the
 * werewolf AI, trades the vulnerability for haste, lifesteal and berserk traits, and clears the
 * flag so the release is applied once.
 */
using UnityEngine;
using DG.Tweening;

public class BerserkCastState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public BerserkCastState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = BerserkCastInitialize;
        State = BerserkCast;
    }

    void beginCasting( )
    {
        m_actor.AddOrUpdateTraits(TraitTypes.MagicVulnerability, 5f, 100, true);
        m_actor.SetAnimation(m_actor.SpineAnimationList.Block, true);
        m_castTimer = new RGTimer( 2f, () => { m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.BlockRecover, StateTypes.Idle); } );
        m_castTimer.Start( );
        m_isTimerStart = true;
    }

    protected void BerserkCastInitialize( params object[] parameters )
    {
        // Reset so that a timer left over from an earlier cast is not ticked before beginCasting
        // builds the new one.
        m_isTimerStart = false;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock, ( ) => { beginCasting( ); } );
    }

    protected void BerserkCast( float deltaTime )
    {
        if (m_isTimerStart)
        {
            m_castTimer.Update(deltaTime);
        }

        if (m_actor.SkillRelease)
        {
            WerewolfBehaviour ai = m_actor.AI as WerewolfBehaviour;
            ai.isBerserk = true;
            ai.hasBerserked = true;
            // Health at or below 35% gives the longer berserk: 0.30 yields 18 seconds, while 0.50
            // yields 12.
            if (m_actor.HealthPercentage <= 0.35)
            {
                ai.berserkTime = 18f;
            }
            else
            {
                ai.berserkTime = 12f;
            }

            BattleManager.Instance.WerewolfBerserkEffect( m_actor, new Vector3( 6, 0, 0 ) );
            m_actor.AddOrUpdateTraits(TraitTypes.Haste, 30f, 100, true);
            m_actor.AddOrUpdateTraits(TraitTypes.Lifesteal, 30f, 100, true);
            m_actor.AddOrUpdateTraits(TraitTypes.WerewolfBerserk, 30f, 100, false);
            m_actor.RemoveTraits(TraitTypes.MagicVulnerability);
            CameraShake.instance.ForceShake(10, 10);
            m_actor.SkillRelease = false;
        }
    }
}
