/*
 * Wolf projectile placed at (0, 18, 0) when created, moving at base speed 3 toward the front
 * target, with an extra strike against enemies that carry a buff.
 */
using UnityEngine;

public class ApollonWolf : Projectile {
    public ApollonWolf() {
    }

    protected override void Awake() {
        base.Awake();
        DEFAULT_SPEED = 3f;
        transform.position = new Vector3(0, 18, 0);
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed) {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        this.MotionModifier = 1f;
        this.KnockbackModifier = 100f;
        this.IsBlast = false;
        // On a hit, an enemy with HasBuff set loses its traits through RemoveTraits(true), shows a
        // popup, then takes one more GetDamage call credited to the actor captured from this
        // SetValue call.
        OnHit = delegate {
            if(m_enemyToDamage.HasBuff)
            {
                m_enemyToDamage.RemoveTraits(true);
                m_enemyToDamage.sb.ShowText("h_extraDamage", Color.yellow, 1f);
                m_enemyToDamage.GetDamage(actor, 1f, false, true, AttackType.Arrow, true);
            }
		};
	}
}
