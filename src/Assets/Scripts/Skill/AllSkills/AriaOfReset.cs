/*
 * Clears traits across the battle. On release it calls RemoveAllTraits without deleteAll on each
 * entry of AllActors, so entries at -1 or -3 stay but have their effects hidden. No SkillName or
 * CastTime is set here.
 */
using UnityEngine;

public class AriaOfReset : SkillReleaseState
{
    public AriaOfReset(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);

            var allActors = BattleManager.Instance.AllActors; 
            for (int i = 0; i < allActors.Count; i++)
            {
                allActors[i].RemoveAllTraits();
            }
            
            m_actor.SkillRelease = false;
        }
    }
}
