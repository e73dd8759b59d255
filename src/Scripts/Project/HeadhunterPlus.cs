/*
 * HeadhunterPlus, an instant ranged throw costing 3. The release frame raises the caster's motion
 * modifier to 2.5, plays the throw sound and spawns one axe projectile. During the animation it
 * turns on red ghosting.
 */
using UnityEngine;
using DG.Tweening;

public class HeadhunterPlus : SkillReleaseState
{
    public HeadhunterPlus(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Headhunter+";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 0f;

        IsCloseRange = false;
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
        // The whole effect sits inside this block, so it runs only on the frame SkillRelease is
        // set. Clearing the flag at the end stops a second throw.
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 2.5f;
            AudioController.Play("headhunter");
            BattleManager.NewProjectile(ProjectileType.axe02, m_actor);

            m_actor.SkillRelease = false;
        }
    }
}
