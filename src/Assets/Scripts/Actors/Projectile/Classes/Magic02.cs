/*
 * Magic projectile that switches between straight travel and random jitter. m_distance drops by
 * m_speed each frame while the shot moves along m_speedDirection. When it reaches zero, one random
 * nudge is applied and the counter is reset to a random whole number from 0 to 9.
 */
using DG.Tweening;
using UnityEngine;

public class Magic02 : Projectile
{
    private float m_distance;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 30f;
        // The starting count of 20 is set only in Awake, so an object that is enabled again keeps
        // whatever count it had left.
        m_distance = 20f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        MotionModifier = 0.3f;
        KnockbackModifier = 50f;
        IsBlast = false;
        AttackType = AttackType.Magic;

    }

    protected override void UpdatePosition()
    {
        if (m_distance <= 0)
        {
            // The x offset ranges from -5 to 15 and the y offset from -10 to 10, both scaled by
            // deltaTime. For example, an x value of 15 at 60 fps moves the shot 0.25 units.
            transform.position += new Vector3(Random.Range(0f, 20f) - 5f, (Random.Range(0f, 20f) - 10f), 0) * Time.deltaTime * BattleManager.TimeScale;
            // The integer Range overload gives 0 to 9. A result of 0 sends the very next frame
            // back into jitter.
            m_distance = Random.Range(0, 10);
        }
        else
        {
            transform.position += m_speedDirection * BattleManager.TimeScale * Time.deltaTime;
            m_distance -= m_speed;
        }

    }

}
