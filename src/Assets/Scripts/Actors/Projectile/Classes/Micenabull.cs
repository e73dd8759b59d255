/*
 * Front-targeted projectile that is placed at (0, 18, 0) when it wakes. During setup it quarters
 * the target's BreakPoint, rounding down, if the target holds AbsorbBee.
 */
using DG.Tweening;
using UnityEngine;

public class Micenabull : Projectile
{
    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 1.5f;
        // The position is set once in Awake, before any SetValue call.
        transform.position = new Vector3(0, 18f, 0);
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        Targeting = TargetingType.front;
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 1f;
        KnockbackModifier = 500f;
        IsBlast = false;

        if (m_enemyToDamage.Traits.ContainsKey(TraitTypes.AbsorbBee))
        {
            // The value is divided by 4 and floored; for example a BreakPoint of 10 becomes 2, and
            // anything below 4 becomes 0.
            m_enemyToDamage.BreakPoint = Mathf.FloorToInt(m_enemyToDamage.BreakPoint / 4f);
        }
    }


}
