/*
 * Configures a speed-10, non-blast bullet with 100 knockback that applies Weak for 15 seconds;
 * these are assigned after the base setup, so they replace whatever it set.
 */
using UnityEngine;

public class BulletWeak : Projectile
{
	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 10f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.m_debuffTraits = TraitTypes.Weak;
		this.m_debuffDuration = 15f;
	}
}
