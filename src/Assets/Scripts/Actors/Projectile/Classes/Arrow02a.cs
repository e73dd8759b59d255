/*
 * Weaving arrow: a base point m_pos moves straight along the facing direction, and the drawn
 * position swings around it on a sine wave along the launch-time up axis.
 */
using UnityEngine;

public class Arrow02a: Projectile {
	private float m_frequency;
	private float m_amplitudo;
	private Vector3 m_pos;
	private Vector3 m_axis = new Vector3();
	public Arrow02a()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 500f;
		m_frequency = 10f;
		m_amplitudo = 15f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		m_pos = spawnPoint;
		// transform.up is copied here once, so the swing axis stays as it was at launch.
		m_axis = transform.up;
		this.MotionModifier = 0.45f;
		this.KnockbackModifier = 50f;
		this.IsBlast = false;
	}
	
	protected override void UpdatePosition()
	{
		m_pos += new Vector3(Actor.FrontMultiplier, 0f, 0f) * Time.deltaTime * m_speed * BattleManager.TimeScale;;
		// The offset peaks at ±15 units with a period of 2π/10 ≈ 0.63 s, and Time.time gives every
		// such arrow the same phase.
		transform.position = m_pos +  m_axis * Mathf.Sin(Time.time * m_frequency) * m_amplitudo * BattleManager.TimeScale;
	}
}
