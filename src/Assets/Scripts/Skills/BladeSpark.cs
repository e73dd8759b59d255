/*
 * Ranged skill that fires a bladebeam projectile. ReleaseInitialize only starts the Skill1
 * animation, whose end returns the actor to Idle. Release waits for the SkillRelease flag, plays
 * the activation effect and two sounds, and launches the projectile with offsets 0 and -50. It
 * then clears the flag so it fires once.
 */
using UnityEngine;

public class BladeSpark : SkillReleaseState
{
	public BladeSpark (Actor actor , OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release ;

		SkillName = "Blade Spark";
		IsRechargingBP = false;
		Cost = 175;
		CastTime = 1f;
		IsCloseRange = false;
		IsOverdrive = false;

		OverdriveType =  type ;
	}

	protected override void ReleaseInitialize (  params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1 , delegate {
			m_actor.SetState(StateTypes.Idle);
		});


	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			BattleManager.Instance.SpellActivateEffect(m_actor);
			AudioController.Play("spell_charge01");
			BattleManager.NewProjectile(ProjectileType.bladebeam , m_actor , string.Empty , 0f , -50f );
			AudioController.Play("bywrnishblade01");
			m_actor.SkillRelease = false;
		}
	}
}
