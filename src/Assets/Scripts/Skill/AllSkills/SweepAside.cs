/*
 * Close-range sword strike that can also shove the front enemy out of its place. On release it
 * sets strong knockback values on the caster and deals a sword hit through DamageEnemy. It then
 * asks the battle manager to switch formation around the frontmost enemy, unless that enemy
 * resists.
 */
using UnityEngine;

public class SweepAside : SkillReleaseState
{
    public SweepAside(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Sweep_Aside";
        
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 0f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Attack, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });

        // Yellow afterimage on the caster; the Color32 alpha channel is 0 here.
        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 1f;
            // Knockback limit and strength are set on the caster before DamageEnemy is called, so
            // they are already in place for this hit.
            m_actor.KnockbackSpeedLimiter = 350f;
            m_actor.KnockbackModifier = 6000f;

            m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, true, AttackType.Sword, string.Empty, false);
            
            Actor frontmost = m_actor.GetFrontmostActor(false);

            // The frontmost enemy is moved only when one exists, it has no Stationary trait, and
            // its current state is not its Block state. A white afterimage marks the enemy that is
            // being moved.
            if (frontmost != null && !frontmost.Traits.ContainsKey(TraitTypes.Stationary) && frontmost.CurrentState != frontmost.States[StateTypes.Block])
            {
                frontmost.GhostingEffect.color = new Color32(255, 255, 255, 0);
                frontmost.GhostingEffect.ghostingEnabled = true;

                BattleManager.Instance.SwitchFormation(true, frontmost);
            }

            m_actor.SkillRelease = false;
        }
    }
}
