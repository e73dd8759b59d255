/*
 * Explosive blast projectile with negative knockback and a three-second Slow debuff. Its hit
 * handler calls SwitchFormation(true, target), but only when the struck actor is still alive and
 * can be moved.
 */
using DG.Tweening;
using UnityEngine;

public class Gravity01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 10f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 0.5f;
        KnockbackModifier = -2000f;
        IsBlast = true;
        IsExplosive = true;
        OnHit = delegate()
        {
            // The formation switch is skipped in three cases: the target's health percentage is
            // zero or below, or it holds the Stationary trait, or it holds the Revivable trait.
            if (m_enemyToDamage.HealthPercentage > 0 &&
                !m_enemyToDamage.Traits.ContainsKey(TraitTypes.Stationary) &&
                !m_enemyToDamage.Traits.ContainsKey(TraitTypes.Revivable))
            {
                BattleManager.Instance.SwitchFormation(true, m_enemyToDamage);
            }
        };
        // The debuff type and its duration go into base-class fields; this class does not apply
        // the debuff itself.
        m_debuffTraits = TraitTypes.Slow;
        m_debuffDuration = 3f;
    }

    
}
