/*
 * Bullet with base speed 10, motion 1.3 and knockback 200, and no blast.
 */
using UnityEngine;

public class Bullet02: Projectile {
	public Bullet02()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 10f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1.3f;
		this.KnockbackModifier = 200f;
		this.IsBlast = false;
	}


}
