/*
 * Runs an ogre's super combo as a battle state, in the same pattern as the counter combo but with
 * five strikes. On entry it announces the skill, plays the berserk effect on the ogre and turns on
 * red ghosting. It then starts a DOTween sequence whose callbacks play Attack, Finisher, Attack,
 * Attack and Combo, 1.75 seconds apart. Every strike but the last returns the actor to Parry when
 * its animation ends, and the last leads to OgreFragileState. On completion, a living actor
 * without Fragile goes to OgreFragileState, and a dead one loses its ATB and plays Die.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;

public class OgreSuperComboState : BehaviourState
{
    public OgreSuperComboState(Actor actor) : base(actor)
    {
        StateInitializer = OgreSuperComboInitialize;
        State = OgreSuperCombo;
    }

    protected void OgreSuperComboInitialize(params object[] parameters)
    {
        BattleManager.Instance.ShowSkillName("d_Oblivion_Typhoon", m_actor.IsEnemy);
        // Unlike the counter combo, this state also starts this effect on the ogre as soon as it
        // is entered.
        BattleManager.Instance.WerewolfBerserkEffect(m_actor, Vector3.zero);

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.GhostingEffect.ghostingEnabled = true;

        // The callbacks fire at 0, 1.75, 3.5, 5.25 and 7.0 seconds. The trailing interval makes
        // OnComplete run at 8.75 seconds.
        var counterComboSequence = DOTween.Sequence().SetId("OgreSuperCombo");
        counterComboSequence.AppendInterval(0f).AppendCallback(() =>
        {
              Debug.Log("flag1");
              m_actor.m_spineAnimation.timeScale = 1.25f;
              m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack,
              () =>
              {
                  m_actor.SetState(StateTypes.Parry);
              });
        });
        counterComboSequence.AppendInterval(1.75f).AppendCallback(() =>
        {
              Debug.Log("flag2");
              m_actor.m_spineAnimation.timeScale = 1.25f;
              m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
              m_actor.GhostingEffect.ghostingEnabled = true;
              m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Finisher, () =>
              {
                  m_actor.SetState(StateTypes.Parry);
              });
        });
        counterComboSequence.AppendInterval(1.75f).AppendCallback(() =>
        {
              Debug.Log("flag3");
              m_actor.m_spineAnimation.timeScale = 1.25f;
              m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
              m_actor.GhostingEffect.ghostingEnabled = true;
              m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
              {
                  m_actor.SetState(StateTypes.Parry);
              });
        });
        counterComboSequence.AppendInterval(1.75f).AppendCallback(() =>
        {
              Debug.Log("flag4");
              m_actor.m_spineAnimation.timeScale = 1.25f;
              m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
              m_actor.GhostingEffect.ghostingEnabled = true;
              m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, () =>
              {
                  m_actor.SetState(StateTypes.Parry);
              });
        });
        counterComboSequence.AppendInterval(1.75f).AppendCallback(() =>
        {
              Debug.Log("flag5");
              // This trait is set only before the fifth strike, and that strike is also the only
              // one to go back to the default animation speed.
              m_actor.AddOrUpdateTraits(TraitTypes.AntiPerfectBlock, -2f, 100);
              m_actor.m_spineAnimation.timeScale = m_actor.DefaultAnimationTimeScale;
              m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
              m_actor.GhostingEffect.ghostingEnabled = true;
              m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Combo, () =>
              {
                  m_actor.SetState(StateTypes.OgreFragileState);
              });
        });
        counterComboSequence.AppendInterval(1.75f);

        counterComboSequence.OnComplete(() =>
        {
            Debug.Log("Super Combo completed!");

            // Health at or below zero is treated as dead.
            if (m_actor.Health > 0)
            {
                if (!m_actor.Traits.ContainsKey(TraitTypes.Fragile))
                {
                    m_actor.SetState(StateTypes.OgreFragileState);
                }
            }
            else
            {
                // For a dead actor, the ATB percentage is zeroed, ghosting is turned off and Die
                // is played, and the Die callback only logs.
                m_actor.CurrentATBPercentage = 0;
                m_actor.GhostingEffect.ghostingEnabled = false;
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                {
                    Debug.Log("Super combo killed!");
                });
            }
        });
        counterComboSequence.Play();
    }

    protected void OgreSuperCombo(float deltaTime)
    {
        // Only logs, because the sequence drives the whole combo.
        Debug.Log("Ogre Super combo state!");
    }
}
