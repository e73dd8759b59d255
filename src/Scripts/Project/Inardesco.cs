/*
 * Inardesco, a self-targeted skill costing 3. On release it gives the caster Charged, Coatburn and
 * Defenseless, each for 10, and takes away 5% of its maximum health.
 */
using UnityEngine;

public class Inardesco : SkillReleaseState
{
    public Inardesco(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Dying_Ember";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 1f;

        IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
		if (m_actor.SkillRelease)
		{
			BattleManager.Instance.CoatBurnEffect(m_actor);
			m_actor.AddOrUpdateTraits(TraitTypes.Charged, 10f, 100, true);
			m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, 10f, 100, false);
			m_actor.AddOrUpdateTraits(TraitTypes.Defenseless, 10, 100, true);
			// The cost is floored, so MaxHealth 250 loses 12 health.
			m_actor.Health -= Mathf.FloorToInt(m_actor.MaxHealth * 0.05f);

			m_actor.SkillRelease = false;
		}
	}
}
