/*
 * Skill state that plays the Skill3 animation with ghosting and returns to Idle when it ends. On
 * release it damages the enemy. If the actor from GetFrontmostActor(false) is in any of the three
 * skill-cast states, the hit carries Seal and that actor is marked Defenseless. Otherwise a plain
 * hit is dealt.
 */
using UnityEngine;

public class Headshot : SkillReleaseState
{
    public Headshot(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        IsRechargingBP = false;
        Cost = 3;

		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }



    protected override void Release(float deltaTime)
    {
        if(!m_actor.SkillRelease) return;
        Actor fm = m_actor.GetFrontmostActor(false);

        // A null result skips the cast check and falls through to the plain hit.
        if (fm != null && (fm.CurrentState == fm.States[StateTypes.Skill1Cast] || fm.CurrentState == fm.States[StateTypes.Skill3Cast] || fm.CurrentState == fm.States[StateTypes.Skill2Cast]))
        {
            m_actor.DamageEnemy(TraitTypes.Seal, 10f, 1f, false, false, AttackType.None, string.Empty);
            fm.AddOrUpdateTraits(TraitTypes.Defenseless, 10f, 100, true);
        }
        else
        {
            m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty);
        }

        // Resetting the flag limits each release signal to one damage call.
        m_actor.SkillRelease = false;
    }
}
