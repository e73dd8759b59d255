/// <summary>
/// Skill that plays the Skill2 clip with ghosting and, on release, adds the Aegis trait with value
/// 10 to each non-null actor in BattleManager.AllActors.
/// </summary>
public class WhiteStacatto2 : SkillReleaseState
{
    public WhiteStacatto2(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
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

            // Reads BattleManager.AllActors instead of the caster's GetActors(true) list, so no
            // side filter is applied before the trait is added.
            var actors = BattleManager.Instance.AllActors;
            for (int i = 0; i < actors.Count; i++)
            {
                // Null entries in the list are skipped.
                if (actors[i] != null)
                {
                    actors[i].AddOrUpdateTraits(TraitTypes.Aegis, 10f, 100, true);
                }
            }
            m_actor.SkillRelease = false;
        }
    }
}
