/*
 * Damages foes and buffs the whole team. When SuperAttackHitRequirement is 7, ReleaseInitialize
 * raises DeathblowRankModifier to 2.25 and renames the skill. Release sets motion and knockback by
 * caster type and deals one DamageEnemy hit with war-cry and shockwave effects. It then gives
 * Cleave to every non-null ally, the caster included. A MjolnirOrder caster also grants AutoAim to
 * allies of the Apollon, Winchester and Dardanelles lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class WarCry : SkillReleaseState
{
	public WarCry (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		State = Release;
		
		SkillName = "d_WarCry";
		
		IsRechargingBP = false;
		
		Cost = 3;
		
		CastTime = 5.0f;
		
		IsCloseRange = true;
		
		IsOverdrive = false;
		
		OverdriveType = type;
	}
	
	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.ghostingEnabled = true;
		
		if (BattleManager.Instance.SuperAttackHitRequirement == 7)
		{
			m_actor.DeathblowRankModifier = 2.25f;
			SkillName = "d_WarCry+";
		}
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(m_actor);
			// MjolnirChaos gets 0.5 motion and 425 knockback, against 0.425 and 500 for every
			// other caster.
			if (m_actor.BaseStats.CharacterType == CharacterTypes.MjolnirChaos)
            {
                m_actor.MotionModifier = 0.5f;
                m_actor.KnockbackModifier = 425;
            }
            else
            {
                m_actor.MotionModifier = 0.425f;
                m_actor.KnockbackModifier = 500;
            }
			
			m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty, false);
			BattleManager.Instance.WarcryEffect(m_actor);
			BattleManager.Instance.ShockwaveEffect(m_actor);
			List<Actor> allies = m_actor.GetActors(true);
			for (int i = 0; i < allies.Count; i++)
			{
				if (allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Cleave,10, 100);
					
					// This test is on the caster, so only a MjolnirOrder war cry adds AutoAim. The
					// inner test then matches nine ally types: the base, Order and Chaos form of
					// each line.
					if (m_actor.BaseStats.CharacterType == CharacterTypes.MjolnirOrder)
					{
						if (allies[i].BaseStats.CharacterType == CharacterTypes.Apollon ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.ApollonOrder ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.ApollonChaos ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.Winchester ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.WinchesterOrder ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.WinchesterChaos ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.Dardanelles ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.DardanellesOrder ||
						    allies[i].BaseStats.CharacterType == CharacterTypes.DardanellesChaos)
						{
							allies[i].AddOrUpdateTraits(TraitTypes.AutoAim, 5, 100);
						}
					}
				}
			}
			m_actor.SkillRelease = false;
		}
	}
}
