/*
 * Zeroes the OD gauges. Entering the state focuses the camera on the caster, calls
 * DisableOtherActors for 0.25 and plays Skill2 with Idle on finish. Once SkillRelease is set,
 * Release calls DisableOtherActors on the ally leader for 0.5 and shows a drained text on that
 * leader. It then zeroes the main, up and down gauges and clears the flag.
 */
using UnityEngine;

public class Counterspell : SkillReleaseState {

	public Counterspell (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);

		SkillName = "d_Counterspell";
		State = Release;

		IsRechargingBP = false;
		Cost = 0 ;
		CastTime = 0f;
		IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize ();
		CameraFocusOnActor.Instance.SetActor( m_actor, -100f );
		BattleManager.Instance.DisableOtherActors (m_actor, true, 0.25f);
		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill2, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.color = new Color32((byte)255, (byte)0, (byte)0, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			BattleManager.Instance.DisableOtherActors ( BattleManager.Instance.AllyLeader, true, 0.5f);
			BattleManager.Instance.AllyLeader.sb.ShowText ( "h_magicdrained" , Color.red, 1.0f );
			// All three gauges are set to 0 whatever their previous level.
			BattleManager.Instance.MainODGauge = 0 ;
			BattleManager.Instance.UpODGauge = 0 ;
			BattleManager.Instance.DownODGauge = 0 ;
			m_actor.SkillRelease = false;
		}
	}
}
