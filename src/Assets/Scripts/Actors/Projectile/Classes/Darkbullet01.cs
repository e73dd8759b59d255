/*
 * Configures a speed-5 explosive Dark projectile aimed at the rear target; Targeting is assigned
 * before the base setup, and the rest after it.
 */
using UnityEngine;

public class Darkbullet01 : Projectile
{
	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 5f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		this.Targeting = TargetingType.rear;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.IsExplosive = true;
		this.AttackType = AttackType.Dark;
	}
}
