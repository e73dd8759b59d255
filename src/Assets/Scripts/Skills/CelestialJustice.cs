/*
 * Close-range skill with a CastTime of 5. Entering the state plays Skill2 with its own ghost
 * color, then returns to Idle. Once SkillRelease is set, Release calls DamageEnemy at multiplier 1
 * with no trait, fires a hammer01 projectile with "stop" and shows a shockwave on the caster. It
 * then clears the flag so this runs once.
 */
using DG.Tweening;

public class CelestialJustice : SkillReleaseState {
	public CelestialJustice(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Celestial_Justice";
		IsRechargingBP = false;
		Cost = 3;
		CastTime = 5f;
		IsCloseRange = true;
		IsOverdrive = false;
		OverdriveType = type ;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill2, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.color = new UnityEngine.Color32((byte)255, (byte)249, (byte)100, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			m_actor.MotionModifier = 1f ;
			m_actor.DamageEnemy( TraitTypes.None, 0f , 1f, false , true, AttackType.None , string.Empty, false);
			BattleManager.NewProjectile(ProjectileType.hammer01 , m_actor , "stop" );
			BattleManager.Instance.ShockwaveEffect( m_actor );
			m_actor.SkillRelease = false;
		}
	}


}
