/*
 * Bee shot that first drifts backward and downward, then accelerates forward, with the same
 * trait-based hit effects as the other bee shot except that no magic restore is made.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bee01Backup: Projectile {
    private float hSpeed;
    private float acceleration;
    private Vector3 defaultPos;
	public Bee01Backup()
	{
	}

	protected override void Awake()
	{
		base.Awake();
        // Starting horizontal speed is backward relative to facing; the 2970 per second
        // acceleration brings it to zero after about 0.2 s at TimeScale 1.
        hSpeed = -600f;
        acceleration = 2970f;

        transform.position = new Vector3(0, 18, 0);
	}

    /// <summary>
    /// Unity calls OnEnable every time the object is enabled, so a reused bee restarts the same
    /// speed curve.
    /// </summary>
    private void OnEnable()
    {
        hSpeed = -600f;
        acceleration = 2970f;
    }
    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed = 0f)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 0.25f;
        this.KnockbackModifier = 100f;
        this.IsBlast = false;
        // Captured after base.SetValue, so Reflect can restore the launch height.
        defaultPos = transform.position;
        this.MotionModifier = 1f;
        this.KnockbackModifier = 500f;
        this.IsBlast = false;
        this.AttackType = AttackType.Cannon;
        OnHit = delegate
        {
            // AbsorbBee purges non-boss actors from GetActors(true); SpiritBeast is only tested
            // when AbsorbBee is absent.
            if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.AbsorbBee))
            {

                List<Actor> actors = m_enemyToDamage.GetActors(true);
                for (int i = actors.Count - 1; i >= 0; i--)
                {
                    if (!actors[i].BaseStats.isBoss)
                    {
                        BattleManager.Instance.HealEffect2(actors[i], new Vector3(0f, 30f, 0f));
                        actors[i].sb.ShowText("h_purged", Color.yellow, 1f);
                        actors[i].Health = 0;
                    }
                }
            }
            else if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.SpiritBeast))
            {
                m_enemyToDamage.sb.ShowText("h_absorbed", new Color32(165, 115, 200, 255), 1f);
                m_enemyToDamage.AddOrUpdateTraits(TraitTypes.Haste, 10f, 100, false);
                BattleManager.Instance.HealEffect(m_enemyToDamage);
                m_enemyToDamage.Health = m_enemyToDamage.MaxHealth;
                // A SpiritBeast target gains Haste for 10 and full health, and the bee goes back
                // to the pool.
                DestroyToPool();
            }
        };
    }

    /// <summary>
    /// Reflect snaps the bee back to its launch height and sets acceleration to zero, so hSpeed
    /// keeps the value it had at that moment for the rest of the flight.
    /// </summary>
    public override void Reflect(Actor perfectBlockActor)
    {
        transform.position = new Vector3(transform.position.x, defaultPos.y, transform.position.z);
        acceleration = 0f;
        base.Reflect(perfectBlockActor);
        
    }

    /// <summary>
    /// Horizontal motion uses hSpeed, which starts at -600 and rises by 2970 per second.
    /// </summary>
    protected override void UpdatePosition()
    {
        float xSpeed = hSpeed * Actor.FrontMultiplier * BattleManager.TimeScale * Time.deltaTime;
        transform.position += new Vector3(xSpeed, 0f, 0f);

        // While hSpeed is negative the bee also sinks 60 units per second; at TimeScale 1 it sinks
        // about 12 units before turning.
        if(hSpeed < 0)
        {
            transform.position += new Vector3(0, -60, 0) * BattleManager.TimeScale * Time.deltaTime;
        }
        else
        {
            
        }
        // If Reflect has zeroed acceleration while hSpeed is still negative, the bee keeps sinking
        // and moving backward.
        hSpeed += acceleration * BattleManager.TimeScale * Time.deltaTime;
    }
}
