/*
 * Hawkeye, a buff costing 3 with a 2-second cast. On release it plays the mind's-eye effect and
 * gives every non-null ally the Fierce trait, the caster included. IsCloseRange is not set here,
 * so it keeps whatever the base class gives it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Hawkeye : SkillReleaseState
{
    public Hawkeye(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_Hawkeye";
        State = Release;

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 2f;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });

        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (!m_actor.SkillRelease) return;

        BattleManager.Instance.SpellActivateEffect(m_actor);
        BattleManager.Instance.MindsEyeEffect(m_actor, true);
		AudioController.Play("generic_buff");

		List<Actor> allies = m_actor.GetActors(true);

        for (int i = 0; i < allies.Count; i++)
        {
            // Unlike Heal and Golemancy, the caster is not skipped, so the caster is buffed too.
            if (allies[i] != null) allies[i].AddOrUpdateTraits(TraitTypes.Fierce, -2f, 100, true);
        }

		m_actor.SkillRelease = false;
	}
}
