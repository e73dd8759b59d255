/*
 * Rear-targeted falcon arrow that flies level for a short delay and then curves upward, applying
 * Defenseless for 5 on hit.
 */
using UnityEngine;

public class Arrow06: Projectile {

	private float m_riseTimer;
	private float m_riseVel;
	private float m_riseVelRate;
	public Arrow06()
	{
	}
	
	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 7f;
	}
	
	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher = "", float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1.5f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.AttackType = AttackType.Falcon;
		m_debuffTraits = TraitTypes.Defenseless;
		m_debuffDuration = 5f;
		m_riseVelRate = 0.1f;
		m_riseVel = 0f;
		// Delay before climbing starts, counted down in UpdatePosition.
		m_riseTimer = 0.35f;
		Targeting = TargetingType.rear;
	}

	protected override void UpdatePosition()
	{
		// Horizontal speed is 7·100 = 700 units/s times FrontMultiplier, and vertical speed is
		// m_riseVel·100 units/s.
		transform.position += new Vector3(DEFAULT_SPEED * Actor.FrontMultiplier * Time.deltaTime * 100f, m_riseVel * Time.deltaTime * 100f);
		
		// The countdown uses Time.deltaTime alone; once it reaches zero, m_riseVel grows by 0.1
		// every frame, for example 1.0 after ten frames, which means 100 units/s upward.
		m_riseTimer -= Time.deltaTime;
		if(m_riseTimer <= 0)
		{
			m_riseVel += m_riseVelRate;
		}
	}
}
