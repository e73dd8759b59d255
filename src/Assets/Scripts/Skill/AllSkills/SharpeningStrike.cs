/*
 * Implements a self-buffing strike. When SkillRelease is set, the caster gains Focused and then
 * deals one DamageEnemy hit with 3f, while the Skill3 animation returns it to Idle when done.
 * Unlike most of these skills, it sets no SkillName, no CastTime and no ghosting.
 */
using UnityEngine;
using DG.Tweening;

public class SharpeningStrike : SkillReleaseState
{
    public SharpeningStrike(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 1;
            // Focused is added before the hit, so it is already on the caster when DamageEnemy
            // runs.
            m_actor.AddOrUpdateTraits(TraitTypes.Focused, 10, 100, true);
            m_actor.DamageEnemy(TraitTypes.None, 0, 3f, false, false, AttackType.None, string.Empty, false);
            m_actor.SkillRelease = false;
        }
    }
}
