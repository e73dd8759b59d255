/*
 * Summons a Goblin on the caster's side in ReleaseInitialize, so Release has no per-frame step.
 * The side is picked from IsEnemy: enemy casters spawn it at x + 200 and others at x - 200. Each
 * spawn gets a random depth in [-30, 0].
 */
using UnityEngine;
using DG.Tweening;

public class CallGolem : SkillReleaseState
{
	public CallGolem( Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor){
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		IsRechargingBP = false;
		Cost = 3 ;
		IsOverdrive = false;
		CastTime = 3f;
		IsCloseRange = false;

		SkillName = "Summon Reinforcement";
		OverdriveType = type ;
	}

	public override bool IsUsable {
		get {
			// The skill is allowed only while the caster's side has fewer than four actors, so a
			// side of three can still summon a fourth.
			return m_actor.GetActors(true).Count < 4 ;
		}
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill2, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.ghostingEnabled = true;

		BattleManager.Instance.SpellActivateEffect( m_actor );

		if( m_actor.IsEnemy )
		{
			BattleManager.Instance.SummonEnemyCharacter( CharacterTypes.Goblin , new Vector3(m_actor.Position.x + 200f , 0f , Random.Range(-30f ,0f) ));
		}
		else
		{
			BattleManager.Instance.SummonCharacter( CharacterTypes.Goblin , new Vector3(m_actor.Position.x - 200f , 0f , Random.Range(-30f ,0f) ));
		}
	}

	protected override void Release (float deltaTime)
	{
		

	}

}
