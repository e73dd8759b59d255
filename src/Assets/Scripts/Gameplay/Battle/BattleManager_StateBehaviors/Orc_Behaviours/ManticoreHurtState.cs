/*
 * Plays Flinch once, returning to Idle when it ends. After 0.2 s of updates it also applies a
 * Sword-type GetDamage by the actor on itself, with factor 1, and adds the Venom trait.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class ManticoreHurtState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public ManticoreHurtState(Actor actor) : base(actor)
    {
        StateInitializer = ManticoreHurtInitialize;
        State = ManticoreHurt;
    }

    protected void ManticoreHurtInitialize(params object[] parameters)
    {
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Flinch, () =>
        {
             m_actor.SetState(StateTypes.Idle);
        });

        // The timer is rebuilt on each entry. The hit lands only if this state is still being
        // updated after 0.2 s, because only its update advances the timer.
        m_castTimer = new RGTimer(0.2f,
        () =>
        {
            m_actor.GetDamage(m_actor, 1f, attackType: AttackType.Sword);
            m_actor.AddOrUpdateTraits(TraitTypes.Venom, 10f, 100);
        }
        , false);

        m_castTimer.Start();
    }

    protected void ManticoreHurt(float deltaTime)
    {
        m_castTimer.Update(deltaTime);
    }
}
