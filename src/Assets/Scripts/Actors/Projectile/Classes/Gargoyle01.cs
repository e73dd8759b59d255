/*
 * Moves a cannon projectile with randomized motion: each activation rolls a backward horizontal
 * speed and a vertical drift, then a per-frame acceleration turns it forward. Awake also places it
 * at a fixed start height, and OnEnable re-rolls the speeds for each pooled reuse. Reflect snaps
 * it to the height recorded after the base setup and freezes the current speed.
 */
using System;
using UnityEngine;

public class Gargoyle01 : Projectile
{
	private float acceleration;

	private Vector3 defaultPos;

	private float hSpeed;

	private float vSpeed;

	protected override void Awake()
	{
		base.Awake();
		// Horizontal speed is drawn from -750 to -250 and vertical drift from -100 to 100 units
		// per second.
		this.hSpeed = UnityEngine.Random.Range(-750f, -250f);
		this.vSpeed = UnityEngine.Random.Range(-100f, 100f);
		this.acceleration = 30f;
		base.transform.position = new Vector3(0f, 18f, 0f);
	}

	private void OnEnable()
	{
		this.hSpeed = UnityEngine.Random.Range(-750f, -250f);
		this.vSpeed = UnityEngine.Random.Range(-100f, 100f);
		this.acceleration = 30f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		this.Targeting = TargetingType.front;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.25f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.defaultPos = base.transform.position;
		this.MotionModifier = 1f;
		this.KnockbackModifier = 500f;
		this.IsBlast = false;
		this.AttackType = AttackType.Cannon;
	}

	public override void Reflect(Actor perfectBlockActor)
	{
		base.transform.position = new Vector3(base.transform.position.x, this.defaultPos.y, base.transform.position.z);
		this.acceleration = 0f;
		base.Reflect(perfectBlockActor);
	}

	protected override void UpdatePosition()
	{
		float num = this.hSpeed * this.Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
		base.transform.position += new Vector3(num, 0f, 0f);
		if (this.hSpeed < 0f)
		{
			// Vertical drift applies only while the horizontal speed is still negative.
			base.transform.position += new Vector3(0f, this.vSpeed, 0f) * BattleManager.TimeScale * Time.deltaTime;
		}
		// The acceleration is added once per frame with no deltaTime: from -250 at TimeScale 1,
		// hSpeed turns non-negative after 9 frames.
		this.hSpeed += this.acceleration * BattleManager.TimeScale;
	}
}
