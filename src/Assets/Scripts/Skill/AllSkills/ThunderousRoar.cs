/// <summary>
/// Skill that plays the Skill1 clip with yellow ghosting. When SkillRelease is raised, it sets the
/// motion and knockback modifiers, plays WarcryEffect and hits only the actor returned by
/// GetRearActor(false, false). That actor takes a damage multiplier of 2 and then gets Paralysis
/// with values 20 and 100.
/// </summary>
public class ThunderousRoar : SkillReleaseState
{
    public ThunderousRoar(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Thunderous_Roar";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
        m_actor.GhostingEffect.color = new UnityEngine.Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 1f;
            m_actor.KnockbackModifier = 300f;

            Actor rear = m_actor.GetRearActor(false, false);
            BattleManager.Instance.WarcryEffect(m_actor);
            rear.GetDamage(m_actor, 2f, false, false, AttackType.None, true);
            rear.AddOrUpdateTraits(TraitTypes.Paralysis, 20f, 100, true);
            // Cleared so the single hit and Paralysis are applied once per release.
            m_actor.SkillRelease = false;
        }
    }
}
