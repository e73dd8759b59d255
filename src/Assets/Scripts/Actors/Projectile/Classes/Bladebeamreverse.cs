/*
 * Slow magic blast beam with base speed 2 and knockback 200; its flight is left to the base class.
 */
using UnityEngine;

public class Bladebeamreverse: Projectile {
	public Bladebeamreverse()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 2f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.9f;
		this.KnockbackModifier = 200f;
		this.IsBlast = true;
		this.AttackType = AttackType.Magic;
	}


}
