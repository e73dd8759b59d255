/*
 * Free, instant self-buff: Cost and CastTime are both 0. Entering the state plays Skill2 with a
 * red ghost trail and returns to Idle at the end. Once SkillRelease is set, Release plays a buff
 * sound and two effects and gives the caster the Charged trait with arguments -2 and 100. It then
 * clears the flag so it fires once.
 */
using UnityEngine;
using DG.Tweening;

public class Concentrate : SkillReleaseState
{
	public Concentrate(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{	
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Concentrate";
		IsRechargingBP = false;
		Cost = 0 ;
		CastTime = 0f;
		IsCloseRange = false;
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

		m_actor.GhostingEffect.color = new Color32((byte)255, (byte)0, (byte)0, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			AudioController.Play("generic_buff");
			BattleManager.Instance.SpellActivateEffect( m_actor );
			BattleManager.Instance.ConcentrateEffect(m_actor);
			m_actor.AddOrUpdateTraits(TraitTypes.Charged , -2f , 100 , true);
			m_actor.SkillRelease = false;
		}
	}
}
