/*
 * Orders a joint attack. Entry shows the skill name, plays the charge effect and sound, tints the
 * captain's ghosting red, plays the skill animation into Idle and starts a 0.5-second timer that
 * is ticked each frame. When the timer fires, every other actor from GetActors(true) gets a spell
 * effect, has its ATB set to 300, receives a BasicInput call and turns to blue ghosting.
 */
using UnityEngine;
using System;
using DG.Tweening;
using System.Linq;

public class ImperialShieldCaptainCommandState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ImperialShieldCaptainCommandState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = CommandInitialize;
        State = WraithCast;
    }

    protected void CommandInitialize( params object[] parameters )
    {
        BattleManager.Instance.ShowSkillName( "d_Union_Attack", m_actor.IsEnemy );
        BattleManager.Instance.UseDeathblowEffect(m_actor, new Vector3(0,0,0));
        AudioController.Play("deathblowcharge01");
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, StateTypes.Idle);
        m_castTimer = new RGTimer(0.5f, () => { allAttack(); });
        m_castTimer.Start();
    }
    private void allAttack()
    {
        var actors = m_actor.GetActors(true);
        for (int i = 0; i < actors.Count(); i++)
        {
            // The list includes the captain itself, so it is skipped to keep the captain from
            // commanding itself.
            if (actors[i] != m_actor)
            {
                BattleManager.Instance.SpellActivateEffect( actors[i] );
                actors[i].CurrentATBPercentage = 300;
                actors[i].BasicInput();
                actors[i].GhostingEffect.color = new Color32(0, 0, 255, 255);
            }
        }
    }

    protected void WraithCast( float deltaTime )
    {
        m_castTimer.Update( deltaTime );
    }
}
