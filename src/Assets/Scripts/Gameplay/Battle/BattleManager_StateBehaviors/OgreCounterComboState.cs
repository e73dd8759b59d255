/*
 * Runs an ogre's counter combo as a battle state. On entry it announces the skill, turns on red
 * ghosting and starts a DOTween sequence that plays Combo, then Finisher, then Attack, two seconds
 * apart. Each of the first two animations moves the actor to Parry when it ends, and the last
 * moves it to OgreFragileState. When the sequence ends, a living actor without Fragile is sent to
 * OgreFragileState, and a dead one has its ATB cleared and plays Die.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class OgreCounterComboState : BehaviourState
{
    /// <summary>
    /// Hooks this state's entry and per-frame handlers into the base state's fields.
    /// </summary>
    public OgreCounterComboState(Actor actor) : base(actor)
    {
        StateInitializer = OgreCounterComboInitialize;
        State = OgreCounterCombo;
    }

    protected void OgreCounterComboInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Avenging_Strike", m_actor.IsEnemy);
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.GhostingEffect.ghostingEnabled = true;

        // The id lets DOTween's id-based calls address this sequence. Each AppendInterval delays
        // the callback after it, so the strikes fire at 0s, 2s and 4s, and OnComplete runs at 6s.
        var counterComboSequence = DOTween.Sequence().SetId("OgreCounterCombo");
        counterComboSequence.AppendInterval(0f).AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo,
            () =>
            {
                m_actor.SetState(StateTypes.Parry);
            });
        });
        counterComboSequence.AppendInterval(2f).AppendCallback(() =>
        {
            m_actor.m_spineAnimation.timeScale = 1.25f;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
            {
                m_actor.SetState(StateTypes.Parry);
            });
        });
        counterComboSequence.AppendInterval(2f).AppendCallback(() =>
        {
            // This trait is added only before the final Attack, not for the first two strikes.
            m_actor.AddOrUpdateTraits(TraitTypes.AntiPerfectBlock, -2f, 100);
            m_actor.m_spineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
            m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
            m_actor.GhostingEffect.ghostingEnabled = true;
            m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
            {
                m_actor.SetState(StateTypes.OgreFragileState);
            });
        });
        counterComboSequence.AppendInterval(2f);

        counterComboSequence.OnComplete(() =>
        {
            Debug.Log("Counter combo completed!");

            // A living actor that already carries Fragile is not sent to OgreFragileState again
            // here.
            if (m_actor.Health > 0)
            {
                if (!m_actor.Traits.ContainsKey(TraitTypes.Fragile))
                {
                    m_actor.SetState(StateTypes.OgreFragileState);
                }
            }
            else
            {
                m_actor.CurrentATBPercentage = 0;
                m_actor.GhostingEffect.ghostingEnabled = false;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                {
                    Debug.Log("Counter combo killed!");
                });
            }
        });
        counterComboSequence.Play();
    }

    protected void OgreCounterCombo(float deltaTime)
    {
        // Only logs, because the sequence started on entry does all the timing.
        Debug.Log("Ogre counter combo state!");
    }
}
