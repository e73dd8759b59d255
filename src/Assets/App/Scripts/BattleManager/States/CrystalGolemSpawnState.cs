/*
 * Summons a crystaling. Entry shows the skill name, plays the effects and animation, and starts a
 * 0.7-second timer that the update ticks each frame. When the timer fires, callCrystaling summons
 * the minion 100 units left of the actor and sets knockback, motion and Cleave values before a
 * DamageEnemy call. It then sends a zero-amount GetDamage to each actor from GetActors(false),
 * replays the skill animation into Idle and puts the minion in Idle.
 */
using UnityEngine;
using DG.Tweening;

public class CrystalGolemSpawnState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public CrystalGolemSpawnState( Actor actor ) : base( actor )
    {
        IsRechargingBP = false;

        StateInitializer = GolemSpawnInitialize;
        State = GolemSpawn;
    }

    protected void GolemSpawnInitialize( params object[] parameters )
    {
        BattleManager.Instance.UseDeathblowEffect(m_actor, new Vector3(0, 0, 0));
        AudioController.Play("deathblowcharge01");
        BattleManager.Instance.ShowSkillName("d_Crystaling", m_actor.IsEnemy);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, StateTypes.Idle);

        m_castTimer = new RGTimer(0.7f, () => { callCrystaling(); });
        m_castTimer.Start();
    }
    void callCrystaling()
    {
        var Actors = m_actor.GetActors(false);
        var crystaling = BattleManager.Instance.SummonEnemyCharacter(CharacterTypes.Crystaling, new Vector3(m_actor.Position.x - 100, m_actor.Position.y, m_actor.Position.z) );
        BattleManager.Instance.CrystalEffect(crystaling);
        m_actor.KnockbackModifier = 600f;
        m_actor.MotionModifier = 1f;
        m_actor.AddOrUpdateTraits(TraitTypes.Cleave, -2f, 100, false);
        m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None , "stop");
        for (int i = 0; i < Actors.Count; i++)
        {
            // Null entries in the list are skipped rather than passed to GetDamage.
            if (Actors[i] != null)
            {
                Actors[i].GetDamage(m_actor, 0, false, true);
                Debug.Log("yay");
            }
        }
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle, new object[0]); });
        crystaling.SetState(StateTypes.Idle, new object[0]);
    }

    protected void GolemSpawn( float deltaTime )
    {
        m_castTimer.Update( deltaTime );
    }
}
