/*
 * Configures a grenade-style projectile: speed 10 on wake, then after the base setup it forces a
 * blast hit with 300 knockback.
 */
using UnityEngine;

public class BulletGrenade : Projectile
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
		this.KnockbackModifier = 300f;
		this.IsBlast = true;
	}
}
