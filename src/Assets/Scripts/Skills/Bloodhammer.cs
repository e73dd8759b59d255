/*
 * Area hit with a delayed damage step that rewards a follow-up. On release it plays the hammer
 * effect at the frontmost enemy, then a DOTween sequence waits 0.25 seconds before damaging each
 * enemy. An enemy already Startled takes 2.75 times damage and shows extra-damage text; any other
 * takes 1.5 times and becomes Startled, so a second cast hits harder. The sequence stays in
 * SkillSequenceList while pending and removes itself after its callback.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;

public class Bloodhammer : SkillReleaseState
{
	float attackDelayTime;

	public Bloodhammer(Actor actor , OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Bloodhammer";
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

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill3, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.color = new Color32 ((byte)255, (byte)0, (byte)0, (byte)0);
		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		
		if( m_actor.SkillRelease )
		{
			m_actor.MotionModifier = 1.85f;
			m_actor.KnockbackModifier = 250f;
			AudioController.Play("ripple_impact");

			// The enemy list is captured now, before the 0.25 s delay, so actors that join during
			// the wait are not hit.
			List<Actor> enemies = m_actor.GetActors(false);
			Actor frontmostEnemy = m_actor.GetFrontmostActor();
			BattleManager.Instance.BloodhammerEffect( frontmostEnemy );
			Sequence damageDelay = DOTween.Sequence ();
			BattleManager.Instance.SkillSequenceList.Add (damageDelay);

			damageDelay.AppendInterval (0.25f).AppendCallback (delegate {
				
				for (int i = 0; i < enemies.Count; i++) {
					Actor enemy = enemies [i];
					// Null entries are skipped when the delayed callback runs.
					if (enemy != null) {
						if (enemy.Traits.ContainsKey (TraitTypes.Startled)) {
							enemy.sb.ShowText ("h_extraDamage", Color.yellow, 1.0f);
							enemy.GetDamage (m_actor, 2.75f, false, true, AttackType.Cannon, true);
						} else {
							enemy.GetDamage (m_actor, 1.5f, false, true, AttackType.Cannon, true);
							enemy.AddOrUpdateTraits (TraitTypes.Startled, -2f, 100, false);
						}
					}
				}
				BattleManager.Instance.SkillSequenceList.Remove (damageDelay);
			}).Play ();

			m_actor.SkillRelease = false;
		}
	}

}
