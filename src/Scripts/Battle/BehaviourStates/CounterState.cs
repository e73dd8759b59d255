/*
 * Counters for an actor: after a delay (1 second by default) it plays the counter animation, turns
 * ghosting on and returns to idle once the animation ends. For one character type it also disables
 * the other actors and shows a combo-breaker effect. All the work is done by a DOTween sequence
 * built on entry, and the per-frame update is empty.
 */
using DG.Tweening;
using UnityEngine;

public class CounterState : BehaviourState
{
    private float m_delay;

    public CounterState(Actor actor, float delay = 1f) : base(actor)
    {
        m_delay = delay;
        StateInitializer = CounterInitialize;
        State = Counter;
        IsReadInput = true;
    }

    private void CounterInitialize(params object[] parameters)
    {
        var seq = DOTween.Sequence();
        seq.AppendInterval(m_delay);
        seq.AppendCallback(() =>
        {
            // The delay can outlast the state, so if the actor has already switched states the
            // callback does nothing rather than overriding the newer state.
            if (m_actor.CurrentState != this)
            {
                return;
            }

            if (m_actor.BaseStats.CharacterType == CharacterTypes.Pendekar)
            {
                BattleManager.Instance.DisableOtherActors(null, true, 0.25f, 0, false, 0.1f, false, true);
                BattleManager.Instance.ComboBreakerEffect(m_actor, Vector3.zero);
            }

            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Counter, () =>
            {
                m_actor.SetState(StateTypes.Idle);
            });

            m_actor.GhostingEffect.ghostingEnabled = true;
        });
        seq.Play();
    }

    private void Counter(float deltaTime)
    {
    }
}
