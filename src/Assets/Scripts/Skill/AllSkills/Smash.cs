/*
 * Implements a close-range knockback strike on the frontmost enemy. When SkillRelease is set, it
 * sets the caster's motion and a knockback of 1500, then plays an impact sound. It pushes the
 * target through SwitchFormation unless the target is Stationary or blocking. It then deals
 * damage, after first adding Coatparalysis to the caster. A shockwave plays on the caster whether
 * or not a target was found.
 */
using UnityEngine;
using DG.Tweening;

public class Smash : SkillReleaseState
{
    public Smash(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None)
       : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Seismic_Slash";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1.5f;
        IsCloseRange = true;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease == true)
        {
            m_actor.MotionModifier = 1.5f;
            m_actor.KnockbackSpeedLimiter = 0;
            m_actor.KnockbackModifier = 1500f;
            var target = m_actor.GetFrontmostActor();
            if (target != null)
            {
                AudioController.Play("impact_heavy");
                // Blocking is detected by comparing CurrentState with the Block entry of the
                // target's own States table. A target that is blocking or Stationary still takes
                // the damage below.
                if (!target.Traits.ContainsKey(TraitTypes.Stationary) && target.CurrentState != target.States[StateTypes.Block])
                {
                    target.GhostingEffect.color = new Color32(255, 255, 255, 0);
                    target.GhostingEffect.ghostingEnabled = true;
                    BattleManager.Instance.SwitchFormation(true, target);
                }
                // This is added right before DamageEnemy. Unlike the push, it runs for every
                // target that was found.
                m_actor.AddOrUpdateTraits(TraitTypes.Coatparalysis, -2, 100, false);
                m_actor.DamageEnemy(TraitTypes.None, 0, 1f, false, true);
            }
            BattleManager.Instance.ShockwaveEffect(m_actor);
            m_actor.SkillRelease = false;

        }
    }
}
