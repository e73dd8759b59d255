/*
 * Magic blast beam that strips MagicBarrier from the enemy it hits and speeds up along x every
 * frame.
 */
using UnityEngine;

public class Bladebeam: Projectile {

	public Bladebeam()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 200f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 0.45f;
		this.KnockbackModifier = 400f;
		this.IsBlast = true;
		this.AttackType = AttackType.Magic;
        
		OnHit = delegate {
            // Only the MagicBarrier trait is removed; other traits on the target stay.
            m_enemyToDamage.RemoveTraits(TraitTypes.MagicBarrier);
        };
	}

	protected override void UpdatePosition()
	{
		transform.position += m_speedDirection * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
		// 15·TimeScale is added per frame, so at TimeScale 1 and 60 frames the x speed has grown
		// by 900.
		m_speedDirection.x += 15f * BattleManager.TimeScale;
	}
}
