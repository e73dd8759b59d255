/*
 * Front-targeted fire arrow with base speed 100 and Fireball attack type that applies Burn for 15
 * on hit.
 */
using UnityEngine;

public class ArrowBurn: Projectile {
	public ArrowBurn()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 100f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		Targeting = TargetingType.front;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.65f;
		this.KnockbackModifier = 100f;
		// IsExplosive is set here rather than IsBlast.
		this.IsExplosive = false;
		this.AttackType = AttackType.Fireball;

		m_debuffTraits = TraitTypes.Burn;
		m_debuffDuration = 15f;
	}
}
