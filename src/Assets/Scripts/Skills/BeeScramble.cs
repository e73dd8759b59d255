/*
 * Summons a Stinger on the enemy side, doing all its work once in ReleaseInitialize. It starts the
 * Skill1 animation with a callback back to Idle, plays an activation effect and sound, and spawns
 * the summon at once, so Release has no per-frame step.
 */
using UnityEngine;
using DG.Tweening;

public class BeeScramble : SkillReleaseState
{
	public BeeScramble (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		IsRechargingBP = false;
		Cost = 3 ;
		IsOverdrive = false;
		CastTime = 3f;
		IsCloseRange = false;
		SkillName = "d_Bee_Scramble";
		OverdriveType = type;
	}

	public override bool IsUsable {
		get {
			// The skill is usable only while the caster's side has fewer than four actors; e.g.
			// three allows a summon, four does not.
			return m_actor.GetActors (true).Count < 4 ;
		}
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill1, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.ghostingEnabled = true;

		BattleManager.Instance.SpellActivateEffect( m_actor );
		AudioController.Play("spiritbee");
		// Spawns 20 units past the caster on x, at a random depth in [-30, 0], and flags the
		// summon as a reinforcement.
		Actor stinger = BattleManager.Instance.SummonEnemyCharacter( CharacterTypes.Stinger , new Vector3(m_actor.Position.x + 20f , 0f , Random.Range(-30f ,0f) ));
		stinger.IsReinforcement = true;

	}

	protected override void Release (float deltaTime)
	{
		

	}
}
