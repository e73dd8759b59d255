/*
 * Spinning blast axe with knockback 200 that moves straight along the facing direction while
 * turning about its z axis.
 */
using UnityEngine;

public class Axe01: Projectile {

	private Vector3 m_pos = new Vector3();
	private Vector3 m_axis = new Vector3();
    private float rotationspeed = 500;
    private float rotationZ = 1;
	public Axe01()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 500f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
		m_pos = spawnPoint;
		// A unit vector copied once, so the spin applied later does not move this offset.
		m_axis = transform.up;
		this.MotionModifier = 0.7f;
		this.KnockbackModifier = 200f;
		this.IsBlast = true;
	}

    protected override void UpdatePosition()
    {
        // Recomputed each frame as a per-frame angle, which gives 500 degrees per second at
        // TimeScale 1.
        rotationZ = (rotationspeed * Time.deltaTime* BattleManager.TimeScale);
        m_pos += new Vector3(Actor.FrontMultiplier, 0f, 0f) * Time.deltaTime * m_speed * BattleManager.TimeScale;
		// The axe is drawn one unit along the launch-time up axis from its travelling base point.
		transform.position = m_pos + m_axis;
        transform.Rotate(0, 0, rotationZ);
	}

	
}
