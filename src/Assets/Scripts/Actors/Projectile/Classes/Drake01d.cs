/*
 * Flies a rear-targeting projectile that advances at a fixed rate, bobs on an inverted sine wave,
 * and tilts to face its travel direction each frame, with 300 knockback and no on-hit effect.
 * Reflect returns it to the height taken right after the base setup.
 */
using UnityEngine;

public class Drake01d : Projectile
{
	private float m_frequency;

	private float m_amplitudo;

	private Vector3 m_pos;

	private Vector3 m_axis;

	private Vector3 defaultPos;

	public float xSpeed;

	public float ySpeed;

	public float hSpeed;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 30f;
		this.m_frequency = 4f;
		this.m_amplitudo = 100f;
		this.xSpeed = 1f;
		this.ySpeed = 0f;
		this.hSpeed = 350f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		// Set after base.SetValue, so the base setup runs with whatever Targeting held before.
		this.Targeting = TargetingType.rear;
		this.m_pos = spawnPoint;
		this.m_axis = base.transform.up;
		this.MotionModifier = 0.7f;
		this.KnockbackModifier = 300f;
		this.IsBlast = false;
		this.defaultPos = base.transform.position;
	}

	public override void Reflect(Actor perfectBlockActor)
	{
		base.transform.position = new Vector3(base.transform.position.x, this.defaultPos.y, base.transform.position.z);
		base.Reflect(perfectBlockActor);
	}

	protected override void UpdatePosition()
	{
		this.xSpeed = this.Actor.FrontMultiplier * this.hSpeed * BattleManager.TimeScale * Time.deltaTime;
		// The negated amplitude makes it dip where the non-negated wave rises; the period stays
		// about 1.57 s.
		this.ySpeed = this.m_axis.y * Mathf.Sin(Time.time * this.m_frequency) * -this.m_amplitudo * BattleManager.TimeScale * Time.deltaTime;
		// Converts atan2 to degrees; a step of 2 down against 7 forward gives about -15.9°.
		float z = 57.29578f * Mathf.Atan2(this.ySpeed, this.xSpeed * this.Actor.FrontMultiplier);
		base.transform.position += new Vector3(this.xSpeed, this.ySpeed, 0f) * BattleManager.TimeScale;
		base.transform.eulerAngles = new Vector3(0f, base.transform.rotation.eulerAngles.y, z);
	}
}
