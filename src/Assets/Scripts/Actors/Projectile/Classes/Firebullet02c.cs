/*
 * Moves a burning bullet along a sine wave: a hidden anchor point advances straight ahead, and the
 * visible position swings 45 units above and below it. It applies Burn for 10 seconds.
 */
using UnityEngine;

public class Firebullet02c : Projectile
{
	private float m_frequency;

	private float m_amplitudo;

	private Vector3 m_pos;

	private Vector3 m_axis;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = 500f;
		this.m_frequency = 10f;
		this.m_amplitudo = 45f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.m_pos = spawnPoint;
		this.m_axis = base.transform.up;
		this.MotionModifier = 0.45f;
		this.KnockbackModifier = 50f;
		this.IsBlast = false;
		this.m_debuffTraits = TraitTypes.Burn;
		this.m_debuffDuration = 10f;
	}

	protected override void UpdatePosition()
	{
		// Only the anchor accumulates motion, so the wave offset never compounds from frame to
		// frame.
		this.m_pos += new Vector3(1f * this.Actor.FrontMultiplier, 0f, 0f) * Time.deltaTime * this.m_speed * BattleManager.TimeScale;
		// The absolute offset is recomputed each frame: at most 45 units, with a period of about
		// 0.63 s on global Time.time.
		base.transform.position = this.m_pos + this.m_axis * Mathf.Sin(Time.time * this.m_frequency) * this.m_amplitudo;
	}
}
