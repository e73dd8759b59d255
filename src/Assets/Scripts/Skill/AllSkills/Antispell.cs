/*
 * Self-cast guard that costs 0 and takes 4 to cast. It plays the first skill animation with a red
 * ghosting trail. Once SkillRelease is set, it gives the caster SpellGuarded at a certain roll and
 * clears the flag so it applies once.
 */
using UnityEngine;
public class Antispell : SkillReleaseState
{
    public Antispell(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Antispell";
        IsRechargingBP = false;
        Cost = 0;
        CastTime = 4;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize();
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, delegate ()
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            AudioController.Play("generic_buff");
            BattleManager.Instance.SpellActivateEffect(m_actor);
            BattleManager.Instance.ConcentrateEffect(m_actor);
            // A duration of -1 never expires by timer, RemoveAllTraits keeps it unless deleteAll
            // is set, and a repeat cast leaves an existing entry unchanged.
            m_actor.AddOrUpdateTraits(TraitTypes.SpellGuarded, -1, 100);
            m_actor.SkillRelease = false;
        }
    }
}
