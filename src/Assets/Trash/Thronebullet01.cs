using UnityEngine;

public class Thronebullet01 : Projectile
{
    private float m_frequency;
    private float m_amplitudo;
    private Vector3 m_pos, m_axis;

    protected override void Awake()
    {
        base.Awake();
        DEFAULT_SPEED = 200f;

        m_frequency = 10f;
        m_amplitudo = 10f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed)
    {

        // Assigned before base.SetValue, so anything the base call does with Targeting already
        // sees rear targeting.
        Targeting = TargetingType.rear;

        base.SetValue(actor, spawnPoint, isFinisher, speed);

        if (m_enemyToDamage != null)
        {
            BattleManager.Instance.MarkSplashEffect(m_enemyToDamage);
        }

        m_pos = spawnPoint;
        // The wave axis is captured once at spawn, so later rotation of the transform does not
        // change the direction of the sideways wobble.
        m_axis = transform.up;

        MotionModifier = 1.0f;
        KnockbackModifier = 50f;

        IsBlast = true;
        AttackType = AttackType.Cannon;
    }

    protected override void UpdatePosition()
    {
        // m_pos is the undisturbed centre line: it moves only along x, in the direction given by
        // FrontMultiplier, scaled by speed and the battle time scale.
        m_pos += new Vector3(Actor.FrontMultiplier, 0, 0) * Time.deltaTime * m_speed * BattleManager.TimeScale;
        // The drawn position is the centre line plus a sine offset along the spawn axis, which
        // swings between -10 and +10 units at 10 radians per second of Time.time.
        transform.position = m_pos + (m_axis * Mathf.Sin(Time.time * m_frequency) * m_amplitudo);
    }
}
