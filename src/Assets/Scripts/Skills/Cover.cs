/*
 * Guard skill: on release the caster takes the Cover trait (arguments 10 and 100) and a block
 * effect shows on each other non-null ally. Entering the state plays Skill1 with a red ghost trail
 * and returns to Idle when it ends. Clearing SkillRelease keeps the effect to one run.
 */
using UnityEngine;

public class Cover : SkillReleaseState {
	public Cover(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		SkillName = "d_Cover";
		State = Release;
		IsRechargingBP = false;
		Cost = 3 ;
		CastTime = 1.5f;
		IsOverdrive = false;
		OverdriveType = type ;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill1, delegate 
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
			BattleManager.Instance.SpellActivateEffect( m_actor );
			m_actor.AddOrUpdateTraits (TraitTypes.Cover , 10f , 100, true);
			var allies = m_actor.GetActors (true);
			for(int i = 0; i < allies.Count; i++){
				// The caster is skipped so only teammates show the block effect; a side with only
				// the caster shows none.
				if (allies [i] == m_actor) {
					continue;
				}
				if (allies [i] != null) {
					BattleManager.Instance.BlockEffect (allies [i], new Vector3(0f,0f,0f) );
				}
			}
			m_actor.SkillRelease = false;
		}
	}
}
