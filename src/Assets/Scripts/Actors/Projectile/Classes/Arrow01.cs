/*
 * Plain arrow with front targeting, base speed 10, full motion, 100 knockback and no blast; its
 * flight is left to the Projectile base class.
 */
using UnityEngine;

public class Arrow01: Projectile {
	public Arrow01()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 10f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
	}


}
