/*
 * Blast falcon arrow that flies level for 0.35 scaled seconds and then climbs faster each frame,
 * applying Defenseless for 3 on hit.
 */
using UnityEngine;

public class ArrowFalcon: Projectile {
	private float m_riseTimer;
	private float m_riseVel;
	private float m_riseVelRate;
	public ArrowFalcon()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 7f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.75f;
		this.KnockbackModifier = 100f;
		this.IsBlast = true;
		this.AttackType = AttackType.Falcon;
		m_debuffTraits = TraitTypes.Defenseless;
		m_debuffDuration = 3f;
		m_riseVelRate = 0.1f;
		m_riseVel = 0f;
		m_riseTimer = 0.35f;
	}

	protected override void UpdatePosition()
	{
		// Horizontal speed is 700 units/s times FrontMultiplier, and vertical speed is
		// m_riseVel·100 units/s; neither is multiplied by TimeScale.
		transform.position += new Vector3(DEFAULT_SPEED * Actor.FrontMultiplier * Time.deltaTime * 100f, m_riseVel * Time.deltaTime * 100f);

		// Both the countdown and the climb rate scale with BattleManager.TimeScale; at TimeScale
		// 0.5 the delay lasts 0.7 s and m_riseVel gains 0.05 per frame.
		m_riseTimer -= Time.deltaTime * BattleManager.TimeScale;
		if(m_riseTimer <= 0)
		{
			m_riseVel += m_riseVelRate * BattleManager.TimeScale;
		}
	}
}
