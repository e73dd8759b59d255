/*
 * Tints the Wraith red and channels for three seconds. When the timer fires, it sets its own
 * health to zero, shows the martyrdom effect and deals damage to every actor returned by
 * GetActors(false). The cast timer is built and started on entry and advanced only by the
 * per-frame update, which is what triggers the explosion.
 */
using UnityEngine;

public class WraithSuicideState : BehaviourState
{

    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public WraithSuicideState(Actor actor)
        : base(actor)
	{
        IsRechargingBP = false;
		StateInitializer = WraithCastInitialize;
		State = WraithCast;
	}

    protected void WraithCastInitialize(params object[] parameters)
    {

        
        
        BattleManager.Instance.ShowSkillName("d_Eternal_Flame", m_actor.IsEnemy);
        BattleManager.Instance.UseDeathblowEffect(m_actor, new Vector3(0, 0, 0));
        BattleManager.Instance.FireBurnEffect(m_actor);
        AudioController.Play("deathblowcharge01");
        // Darkens the sprite and turns the ghost trail red for the length of the channel.
        m_actor.SpineColor = new Color32(60, 22, 22, 255); 
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);
        m_castTimer = new RGTimer(3f, delegate ()
        {
            explodeWraith();
        });

        m_castTimer.Start();

        AudioController.Play("phantompain_charge");
      
	}

    private void explodeWraith() {
        // The Wraith's health is set to zero before the blast damage is applied.
        m_actor.Health = 0;
        BattleManager.Instance.MartyrdomEffect(m_actor);
        AudioController.Play("phantompain_explosion");

        System.Collections.Generic.List<Actor> targetActors = m_actor.GetActors(false);
        foreach (Actor actor in targetActors)
        {
            if (actor != null)
            {
                // Each non-null actor in the list takes a GetDamage call with this Wraith as the
                // source, value 3 and the Fireball attack type.
                actor.GetDamage(m_actor, 3f, false, true, AttackType.Fireball);
            }
        }

    }

	protected void WraithCast( float deltaTime )
	{
        // The only place the timer advances; without this call explodeWraith never runs.
        m_castTimer.Update(deltaTime);
    }
}
