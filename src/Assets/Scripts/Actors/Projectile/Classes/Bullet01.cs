/*
 * Fast bullet with base speed 20, full motion and knockback 100, and no blast.
 */
using UnityEngine;

public class Bullet01: Projectile {
	public Bullet01()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 20f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
	}


}
