/*
 * Blast arrow with base speed 10 that picks one random debuff on each SetValue call and applies it
 * for 30.
 */
using UnityEngine;
using System.Collections.Generic;

public class Arrow04: Projectile {
	public Arrow04()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		DEFAULT_SPEED = 10f;
	}

	public override void SetValue(Actor actor , Vector3 spawnPoint, string isFinisher, float speed = 0f)
	{
		base.SetValue(actor, spawnPoint, isFinisher, speed);
		this.MotionModifier = 1f;
		this.KnockbackModifier = 100f;
		this.IsBlast = true;

		List<TraitTypes> traits = new List<TraitTypes>(){TraitTypes.Venom, TraitTypes.Slow, TraitTypes.Weak};
		// Integer Random.Range excludes its upper bound, so index is 0, 1 or 2 and each of Venom,
		// Slow and Weak is equally likely.
		int index = Random.Range(0, 3);
		m_debuffTraits = traits[index];
		m_debuffDuration = 30f;
	}


}
