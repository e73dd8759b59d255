/*
 * Implements a self-buff. After the Skill2 animation starts and ghosting is switched on, the
 * release frame plays the spell effect and gives the caster both Nethereal and Shield, each with
 * arguments 10, 100 and true. It sets no SkillName or CastTime and deals no damage.
 */
using UnityEngine;
using DG.Tweening;

public class SneakForm : SkillReleaseState
{
    public SneakForm(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => { m_actor.SetState(StateTypes.Idle); });
        // No color is set here, so the ghosting uses whatever color GhostingEffect already holds.
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            m_actor.AddOrUpdateTraits(TraitTypes.Nethereal, 10, 100, true);
            m_actor.AddOrUpdateTraits(TraitTypes.Shield, 10, 100, true);
            m_actor.SkillRelease = false;
        }
    }
}
