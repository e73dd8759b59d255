/*
 * Arrow with base speed 10, motion 0.8, knockback 100 and no blast; Targeting is not assigned in
 * this class.
 */
using UnityEngine;

public class Arrow03: Projectile {
	public Arrow03()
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
		this.MotionModifier = 0.8f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
	}


}
