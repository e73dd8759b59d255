/*
 * Jotunn-type projectile with high knockback and a knockback speed limit. Its hit calls
 * SwitchFormation(false, target) on a live, movable target and then turns on that target's
 * ghosting effect.
 */
using DG.Tweening;
using UnityEngine;

public class Hammer01 : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 10f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);
        MotionModifier = 1.5f;
        // The limiter is set together with the large 3000 knockback modifier, so changing one
        // without the other changes how hard a hit pushes.
        KnockbackSpeedLimiter = 450f;
        KnockbackModifier = 3000f;
        IsBlast = false;
        IsExplosive = false;
        AttackType = AttackType.Jotunn;
        OnHit = delegate ()
        {
            // Dead targets and targets holding Stationary or Revivable are left in place and get
            // no ghosting.
            if(m_enemyToDamage.HealthPercentage > 0 &&
                !m_enemyToDamage.Traits.ContainsKey(TraitTypes.Stationary) &&
                !m_enemyToDamage.Traits.ContainsKey(TraitTypes.Revivable))
            {
                BattleManager.Instance.SwitchFormation(false, m_enemyToDamage);
                // The colour is white with alpha 0 and is assigned before ghosting is switched on.
                m_enemyToDamage.GhostingEffect.color = new Color32(255, 255, 255, 0);
                m_enemyToDamage.GhostingEffect.ghostingEnabled = true;
            }
        };
        m_debuffDuration = 3f;
    }


}
