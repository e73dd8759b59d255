/*
 * Moves a magic projectile that first drifts backward against its facing while sinking, then is
 * pulled forward by a constant acceleration, and each hit strips MagicBarrier from the damaged
 * actor. OnEnable runs after Awake on activation, so the -900 it sets, not Awake's -600, is the
 * starting speed, and it is reapplied each time a pooled instance is reused. Reflect returns to
 * the spawn height from SetValue and zeroes the acceleration, so the speed then holds constant.
 */
using UnityEngine;

public class Cassandra01b : Projectile
{
	private float acceleration;

	private Vector3 defaultPos;

	private float hSpeed;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = -1200f;
		this.hSpeed = -600f;
		this.acceleration = 2970f;
		base.transform.position = new Vector3(0f, 18f, 0f);
	}

	private void OnEnable()
	{
		this.hSpeed = -900f;
		this.acceleration = 2970f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.defaultPos = spawnPoint;
		this.MotionModifier = 0.25f;
		this.KnockbackModifier = 100f;
		this.IsBlast = false;
		this.AttackType = AttackType.Magic;
		this.OnHit = delegate()
		{
			this.m_enemyToDamage.RemoveTraits(TraitTypes.MagicBarrier);
		};
	}

	public override void Reflect(Actor perfectBlockActor)
	{
		base.transform.position = new Vector3(base.transform.position.x, this.defaultPos.y, base.transform.position.z);
		this.acceleration = 0f;
		base.Reflect(perfectBlockActor);
	}

	protected override void UpdatePosition()
	{
		// Example: starting at -900 and gaining 2970 per scaled second, hSpeed reaches zero after
		// about 0.30 s; until then the projectile also sinks 90 units per second.
		float num = this.hSpeed * this.Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
		base.transform.position += new Vector3(num, 0f, 0f);
		if (this.hSpeed < 0f)
		{
			base.transform.position += new Vector3(0f, -90f, 0f) * BattleManager.TimeScale * Time.deltaTime;
		}
		this.hSpeed += this.acceleration * BattleManager.TimeScale * Time.deltaTime;
	}
}
