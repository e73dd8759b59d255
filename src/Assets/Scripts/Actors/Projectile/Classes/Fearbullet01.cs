/*
 * Moves an explosive rear-targeting projectile that first drifts backward against its facing while
 * sinking, then accelerates forward, and on a hit it buffs and startles actors found through the
 * target. OnEnable restores the -900 start and the 2970 acceleration so pooled reuse repeats the
 * path. Reflect returns to the spawn height and zeroes the acceleration, so the speed then holds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fearbullet01 : Projectile
{
	private float acceleration;

	private Vector3 defaultPos;

	private float hSpeed;

	protected override void Awake()
	{
		base.Awake();
		this.DEFAULT_SPEED = -900f;
		this.hSpeed = -900f;
		this.acceleration = 2970f;
	}

	private void OnEnable()
	{
		this.hSpeed = -900f;
		this.acceleration = 2970f;
	}

	public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
	{
		this.Targeting = TargetingType.rear;
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.defaultPos = spawnPoint;
		this.MotionModifier = 1.5f;
		this.KnockbackModifier = 450f;
		this.IsExplosive = true;
		this.OnHit = delegate()
		{
			// Both lists come from the damaged actor; the first receives Aegis for 2 seconds and
			// the second Startled for 3, and null entries are skipped.
			AudioController.Play("accela");
			List<Actor> actors = this.m_enemyToDamage.GetActors(false);
			List<Actor> actors2 = this.m_enemyToDamage.GetActors(true);
			for (int i = 0; i < actors.Count; i++)
			{
				if (actors[i] != null)
				{
					actors[i].AddOrUpdateTraits(TraitTypes.Aegis, 2f, 100, true);
				}
			}
			for (int j = 0; j < actors2.Count; j++)
			{
				if (actors2[j] != null)
				{
					actors2[j].AddOrUpdateTraits(TraitTypes.Startled, 3f, 100, true);
				}
			}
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
		// Example: from -900, gaining 2970 per scaled second, hSpeed crosses zero after about 0.30
		// s, ending the 60-per-second sink.
		float num = this.hSpeed * this.Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
		base.transform.position += new Vector3(num, 0f, 0f);
		if (this.hSpeed < 0f)
		{
			base.transform.position += new Vector3(0f, -60f, 0f) * BattleManager.TimeScale * Time.deltaTime;
		}
		this.hSpeed += this.acceleration * BattleManager.TimeScale * Time.deltaTime;
	}
}
