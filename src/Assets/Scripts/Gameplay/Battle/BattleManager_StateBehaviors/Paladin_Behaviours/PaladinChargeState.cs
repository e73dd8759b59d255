/*
 * Casts a charge. On entry it shows the spell effect, plays the sound and shows the skill name,
 * sets a red ghost colour and loops SkillCast. After 1 s of updates it hands over to Preparation,
 * with PaladinShieldState as the follow-up.
 */
using UnityEngine;
using DORROLIXNetwork;
using DG.Tweening;
using QuameVio;

public class PaladinChargeState : BehaviourState
{
    private RGTimer m_castTimer;
    private bool m_isTimerStart;

    public PaladinChargeState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = PaladinChargeInitialize;
        State = ChargeCast;
    }

    protected void PaladinChargeInitialize(params object[] parameters)
    {
        BattleManager.Instance.SpellActivateEffect(m_actor);
        AudioController.Play("link01");

        BattleManager.Instance.ShowSkillName("d_Bulwark_Rush", m_actor.IsEnemy);

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 255);
        m_actor.SetAnimation(m_actor.SpineAnimationList.SkillCast, true);

        m_castTimer = new RGTimer(1.0f,
        () =>
        {
             ((ChargeState)m_actor.States[StateTypes.Preparation]).AfterChargeState = StateTypes.PaladinShieldState;
             // AfterChargeState is assigned just before this, so Preparation already has the
             // follow-up when it starts.
             m_actor.SetState(StateTypes.Preparation);
        }
        , false);

        m_castTimer.Start();
    }

    protected void ChargeCast(float deltaTime)
    {
        m_castTimer.Update(deltaTime);
    }
}
