/// <summary>
/// Self-buff skill with a 0.5 second cast. It plays the Skill1 clip with red ghosting. On release
/// it adds NegateLeaderDamage to the caster itself, launches a magictutorial02 projectile and plays
/// the scorch sound.
/// </summary>
public class VigorSpark : SkillReleaseState
{
    public VigorSpark(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Vigor_Spark";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 0.5f;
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
        m_actor.GhostingEffect.color = new UnityEngine.Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // The motion and knockback modifiers are set on the caster before the projectile is
            // created.
            m_actor.MotionModifier = 1.5f;
            m_actor.KnockbackModifier = 75f;
            // The trait goes on the caster with a final argument of false, where the ally and
            // enemy trait calls in these skills pass true.
            m_actor.AddOrUpdateTraits(TraitTypes.NegateLeaderDamage, -2f, 100, false);
            BattleManager.NewProjectile(ProjectileType.magictutorial02, m_actor, "stop", 0f, 0f);
            AudioController.Play("scorch");
            m_actor.SkillRelease = false;
        }
    }
}
