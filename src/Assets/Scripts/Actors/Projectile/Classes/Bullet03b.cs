/*
 * Very fast bullet that follows m_speedDirection while rising 150 units per second, scaled by
 * TimeScale.
 */
using UnityEngine;

public class Bullet03b: Projectile {
	public Bullet03b()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 3000f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.4f;
		this.KnockbackModifier = 50f;
		this.IsBlast = false;
	}

	protected override void UpdatePosition()
	{
		// FrontMultiplier is not applied, so the heading comes entirely from m_speedDirection.
		transform.position += m_speedDirection * Time.deltaTime * BattleManager.TimeScale;
		// Fired alongside the falling variant, the two paths spread apart by 300 units per second.
		transform.position += new Vector3(0, 150f* Time.deltaTime,0) * BattleManager.TimeScale;
	}
	
}
