/*
 * Summon skill with no cast time and a cost of 25. When SkillRelease is raised during the Skill1
 * animation, it resets the caster's motion modifier, plays effect and sound, and spawns one wolf
 * projectile from the caster.
 */
using UnityEngine;

public class SummonWolf : SkillReleaseState
{
    public SummonWolf(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Spirit_of_the_Howl";

        IsRechargingBP = false;
        Cost = 25;
        CastTime = 0f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // Motion modifier reset to 1 before spawning, matching the other summon skills.
            m_actor.MotionModifier = 1f;
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spiritwolf");
            BattleManager.NewProjectile(ProjectileType.wolf01, m_actor);
            // Cleared so only one wolf is spawned per raise of the flag.
            m_actor.SkillRelease = false;
        }
    }
}
