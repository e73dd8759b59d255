/*
 * Rear-targeted fast arrow that flies at 1000 units per second horizontally with a random vertical
 * drift.
 */
using UnityEngine;

public class Arrow05: Projectile {
	private float YSpeed;
	public Arrow05()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 1000f;
		// Drawn once in Awake, so a reused object keeps the same drift on every launch.
		YSpeed = Random.Range(-200f, 200f);
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		Targeting = TargetingType.rear;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		MotionModifier = 0.3f;
		KnockbackModifier = 25f;
		IsBlast = false;
	}

	protected override void UpdatePosition()
	{
		// Each second this moves 1000·FrontMultiplier horizontally and YSpeed vertically, scaled
		// by BattleManager.TimeScale; m_speed is not used.
		transform.position += new Vector3(DEFAULT_SPEED * Actor.FrontMultiplier, YSpeed, 0) * Time.deltaTime * BattleManager.TimeScale;
	}
}
