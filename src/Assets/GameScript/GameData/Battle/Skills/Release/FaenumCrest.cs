/*
 * Strikes the frontmost actor with a Jotunn hit, then heals and shields the caster's allies.
 * ReleaseInitialize chooses the plain or boosted form from SuperAttackHitRequirement and records
 * the choice in extraBuff. Release reads that flag when buffing each ally. The boosted form raises
 * DeathblowRankModifier, renames the skill and adds Sharpshooter with a critical-up popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class FaenumCrest : SkillReleaseState
{
	/// <summary>
	/// Reset in ReleaseInitialize on every cast, so a boosted cast never carries into the next one.
	/// </summary>
	private bool extraBuff = false;
	
	public FaenumCrest (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		State = Release;
		
		SkillName = "d_FaenumCrest";
		
		IsRechargingBP = false;
		
		Cost = 10;
		
		CastTime = 0f;
		
		IsCloseRange = true;
		
		IsOverdrive = false;
		
		OverdriveType = type;
	}
	
	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		extraBuff = false;
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.color = new Color32(255,0,0,0);
		m_actor.GhostingEffect.ghostingEnabled = true;
		
		if (BattleManager.Instance.SuperAttackHitRequirement == 7)
		{
			m_actor.DeathblowRankModifier = 1.5f;
			extraBuff = true;
			SkillName = "d_FaenumCrest+";
		}
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			BattleManager.Instance.SpellActivateEffect(m_actor);
			AudioController.Play("spiritdrake");
			m_actor.MotionModifier = 0.75f;
			Actor frontmostActor = m_actor.GetFrontmostActor();
			if (frontmostActor != null)
            {
                frontmostActor.GetDamage(m_actor, 1.0f, false, true, AttackType.Jotunn, true);
                BattleManager.Instance.CrestHitEffect(frontmostActor);
            }
			List<Actor> allies = m_actor.GetActors(true);
			AudioController.Play("shield01");
			for (int i = 0; i < allies.Count; i++)
			{
				if (allies[i] == m_actor) continue;
				if (allies[i] != null)
				{
					// The heal is 15% of max health truncated to int, so MaxHealth 1000 gives 150.
					// It is stored in sb.HealAmount before being added.
					allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.15f);
					allies[i].Health += allies[i].sb.HealAmount;
					BattleManager.Instance.HealEffect2(allies[i],Vector3.zero);
					allies[i].AddOrUpdateTraits(TraitTypes.Shield,10, 100);
					// Grows by one per healed ally, so two allies besides the caster add 2.
					BattleManager.Instance.magicBoost++;
					if (extraBuff)
					{
						allies[i].sb.ShowText("h_criticalup",Color.yellow);
						allies[i].AddOrUpdateTraits(TraitTypes.Sharpshooter,5, 100, false);
					}
				}
			}
			m_actor.SkillRelease = false;
		}
	}
}
