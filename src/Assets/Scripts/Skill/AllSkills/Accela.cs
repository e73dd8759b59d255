/*
 * Gives a random ally haste. Starting the skill plays the second skill animation with ghosting and
 * returns to Idle when it ends. Once the actor's SkillRelease flag is set, Release gives a random
 * ally Haste for 10 at a certain roll, plays the cast effects, and clears the flag so the effect
 * runs once.
 */
using UnityEngine;

public class Accela : SkillReleaseState
{
    public Accela(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Accela";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 1;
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
            Actor randAlly = m_actor.GetRandomActor(true);

            if (randAlly != null)
            {
                // If that ally has Reversal, this becomes Paralysis, which Antiparalysis can then
                // block.
                randAlly.AddOrUpdateTraits(TraitTypes.Haste, 10, 100);
                BattleManager.Instance.AccelaEffect(randAlly);
            }
            AudioController.Play("accela");

            m_actor.SkillRelease = false;
        }
    }
}
