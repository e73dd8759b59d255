/*
 * Laser shot that moves along x in the front direction while swaying along its starting up axis in
 * a wide sine wave of amplitude 60.
 */
using DG.Tweening;
using UnityEngine;

public class Laser01c : Projectile {
    private float m_frequency;
    private float m_amplitudo;
    private Vector3 m_pos;
    private Vector3 m_axis;

    protected override void Awake() {
        base.Awake();
        DEFAULT_SPEED = 500f;
        m_frequency = 10f;
        // This amplitude of 60 sets the peak sideways offset of the shot in world units.
        m_amplitudo = 60f;
    }

    public override void SetValue(Actor actor, Vector3 spawnPoint, string isFinisher, float speed) {
        base.SetValue(actor, spawnPoint, isFinisher, speed);

        m_pos = spawnPoint;
        // The axis is captured at setup so the sway direction stays fixed for the whole flight.
        m_axis = transform.up;

        MotionModifier = 0.25f;
        KnockbackModifier = 50f;
        IsBlast = false;
    }

    protected override void UpdatePosition() {
        m_pos += new Vector3(Actor.FrontMultiplier, 0, 0) * Time.deltaTime * m_speed * BattleManager.TimeScale;
        // The offset is measured from the unswayed centre m_pos. At Time.time 0.157 the sine is
        // about 1, putting the shot about 60 units along up at TimeScale 1.
        transform.position = m_pos + m_axis * Mathf.Sin(Time.time * m_frequency) * m_amplitudo * BattleManager.TimeScale;
    }
}
