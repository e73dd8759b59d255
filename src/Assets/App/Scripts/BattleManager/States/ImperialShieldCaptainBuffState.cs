/*
 * Casts a self-buff. Entry shows the skill name, plays the effect and three sounds, tints ghosting
 * red, plays the skill animation into Idle and starts a 0.5-second timer that the update ticks.
 * When the timer fires, allAttack plays the berserk effect and gives the actor Haste and
 * CoatOffguard traits.
 */
using UnityEngine;
using DG.Tweening;

public class ImperialShieldCaptainBuffState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ImperialShieldCaptainBuffState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = CommandInitialize;
        State = WraithCast;
    }

    protected void CommandInitialize( params object[] parameters )
    {
        BattleManager.Instance.ShowSkillName( "d_Fighting_Spirit", m_actor.IsEnemy );
        BattleManager.Instance.UseDeathblowEffect(m_actor, new Vector3(0, 0, 0));
        AudioController.Play("deathblowcharge01");
        AudioController.Play("generic_buff");
        AudioController.Play("warcry_stomp");
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, StateTypes.Idle);
        m_castTimer = new RGTimer(0.5f, () => { allAttack(); });
        m_castTimer.Start();
    }
    /// <summary>
    /// Only the caster receives these traits; no other actor is touched.
    /// </summary>
    private void allAttack()
    {
        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);
        m_actor.AddOrUpdateTraits( TraitTypes.Haste, 20f, 100, true );
        m_actor.AddOrUpdateTraits( TraitTypes.CoatOffguard, 20f, 100, true );
    }

    protected void WraithCast( float deltaTime )
    {
        m_castTimer.Update( deltaTime );
    }
}
