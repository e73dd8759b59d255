/// <summary>
/// Skill that plays the Skill3 clip with ghosting and, on release, puts the Venom trait with value
/// 10 on the enemy returned by GetFrontmostActor(false).
/// </summary>
public class Venom : SkillReleaseState
{
    public Venom(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () =>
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

            Actor front = m_actor.GetFrontmostActor(false);
            // With no frontmost enemy, no trait is added, but the release flag below is still
            // cleared.
            if (front != null)
                front.AddOrUpdateTraits(TraitTypes.Venom, 10f, 100, true);
            m_actor.SkillRelease = false;
        }
    }
}
