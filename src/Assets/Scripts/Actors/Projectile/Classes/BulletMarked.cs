/*
 * Configures a speed-15 bullet that aims at the lowest-health actor and applies Marked for 10
 * seconds with 100 knockback.
 */
using UnityEngine;

public class BulletMarked : Projectile
{
	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 15f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		// Assigned before base.SetValue so the targeting choice is already in place while the base
		// setup runs.
		this.Targeting = TargetingType.lowestHealth;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.m_debuffTraits = TraitTypes.Marked;
		this.m_debuffDuration = 10f;
	}
}
