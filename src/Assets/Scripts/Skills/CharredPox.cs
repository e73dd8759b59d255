/*
 * Defines an overdrive skill state costing 100. Initialization plays a one-shot animation that
 * returns the actor to Idle when it ends. On the first Release tick where SkillRelease is set, it
 * hits every non-null actor from GetActors(false), then clears the flag so the burst fires only
 * once per cast.
 */
using DG.Tweening;
using UnityEngine;

public class CharredPox : SkillReleaseState
{

	public CharredPox (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_Charred_Pox";
		IsRechargingBP = false;
		Cost = 100;
		CastTime = 2.5f;
		IsCloseRange = true;
		IsOverdrive = true;
		OverdriveType = type;
	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);

		m_actor.SetUnloopedAnimation( m_actor.SpineAnimationList.Skill1, delegate 
			{
				m_actor.SetState(StateTypes.Idle);
			} );

		m_actor.GhostingEffect.ghostingEnabled = true;
	}

	protected override void Release (float deltaTime)
	{
		if( m_actor.SkillRelease )
		{
			m_actor.MotionModifier = 2f;
			m_actor.KnockbackModifier = 250f ;
			BattleManager.Instance.SpellUnblockableActivateEffect( m_actor );
			AudioController.Play("spell_charge01");
			AudioController.Play("charredpox");

			Sequence burstActiveEffects = DOTween.Sequence ();
			BattleManager.Instance.SkillSequenceList.Add(burstActiveEffects);
			var enemies = m_actor.GetActors(false);

			for(int i = 0 ; i < enemies.Count ; i++)
			{
				if( enemies[i] != null )
				{	
					BattleManager.Instance.CharredPoxEffect( enemies[i] );
					if (enemies [i].HasDebuff)
					{
						enemies [i].sb.ShowText ("h_extraDamage", Color.yellow, 1.0f);
						// Knockback rises to 450 here and is not reset inside the loop, so every
						// target processed after the first debuffed one also uses 450.
						m_actor.KnockbackModifier = 450f ;
						enemies [i].GetDamage (m_actor, 1.00f, true, true, AttackType.Fireball, true);
						enemies [i].RemoveTraits (TraitTypes.Burn);
					}
					else
					{
						// Each target without a debuff grants the caster these three traits again,
						// then takes a 0.15-multiplier Dark hit.
						m_actor.AddOrUpdateTraits (TraitTypes.CoatCharredPox, -2f, 100 ,false);
						m_actor.AddOrUpdateTraits (TraitTypes.Coatvenom, -2f, 100 ,false);
						m_actor.AddOrUpdateTraits (TraitTypes.Unblockable, -2f, 100 ,false);
						enemies [i].GetDamage (m_actor, 0.15f , true, false, AttackType.Dark, true);
					}
				}
			}

			burstActiveEffects.Play ();
			m_actor.SkillRelease = false;
		}
	}


}
