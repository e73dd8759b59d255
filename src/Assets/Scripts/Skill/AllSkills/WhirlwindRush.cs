/// <summary>
/// Close-range skill with a 5 second cast. It plays the Skill2 clip with the same yellow ghosting
/// colour as ThunderousRoar. On release it deals damage through DamageEnemy, then launches a
/// whirlwind01 projectile and a shockwave effect around the caster.
/// </summary>
public class WhirlwindRush : SkillReleaseState
{
    public WhirlwindRush(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Whirlwind_Rush";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 5f;
        IsCloseRange = true;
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
        m_actor.GhostingEffect.color = new UnityEngine.Color32(255, 249, 100, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            // At 0.5, this is the lowest motion modifier set by the skills here.
            m_actor.MotionModifier = 0.5f;
            // The damage call runs before the projectile and effect are created.
            m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, true, AttackType.None, string.Empty, false);
            BattleManager.NewProjectile(ProjectileType.whirlwind01, m_actor, "stop", 0f, 0f);
            BattleManager.Instance.ShockwaveEffect(m_actor);
            m_actor.SkillRelease = false;
        }
    }
}
