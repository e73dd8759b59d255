/*
 * Self-buff: on release the caster gains Breaker and Heavy, each for 10 and each rolled at 100, so
 * both apply unless an existing entry at -1 or -3 keeps its duration. No SkillName or CastTime is
 * set.
 */
using UnityEngine;

public class ArtilleryStance : SkillReleaseState
{
    public ArtilleryStance(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            m_actor.AddOrUpdateTraits(TraitTypes.Breaker, 10, 100);
            m_actor.AddOrUpdateTraits(TraitTypes.Heavy, 10, 100);

            m_actor.SkillRelease = false;
        }
    }
}
