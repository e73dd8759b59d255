/*
 * Lands a close-range lightning strike. Release picks MotionModifier by caster type: 4.5 for
 * Order, 5.5 for Chaos, 5 otherwise. It zeroes knockback, shows a thunder effect on the frontmost
 * actor if there is one, and deals a DamageEnemy hit carrying Paralysis as lightning damage.
 */
using UnityEngine;

public class WhirlingThunder : SkillReleaseState
{
	public WhirlingThunder (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		State = Release;
		
		SkillName = "d_WhirlingThunderFull";
		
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
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3,() => m_actor.SetState(StateTypes.Idle));
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
            if (m_actor.BaseStats.CharacterType == CharacterTypes.MjolnirOrder) m_actor.MotionModifier = 4.5f;
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.MjolnirChaos) m_actor.MotionModifier = 5.5f;
            else m_actor.MotionModifier = 5f;
            // Knockback is set to zero on every cast instead of keeping whatever value it already
            // had.
            m_actor.KnockbackModifier = 0;
			Actor enemy = m_actor.GetFrontmostActor();
			if (enemy != null) BattleManager.Instance.ThunderEffect(enemy);
			
			m_actor.DamageEnemy(TraitTypes.Paralysis, 3f, 1f, false, true, AttackType.Lightning, "stop", false);
			m_actor.SkillRelease = false;
		}
	}
}
