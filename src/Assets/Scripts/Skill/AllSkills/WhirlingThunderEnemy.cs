/// <summary>
/// Close-range lightning skill that plays the Skill3 clip. On release it shows a thunder effect on
/// the frontmost enemy and deals damage through the caster's DamageEnemy with multiplier 1 and the
/// Lightning attack type.
/// </summary>
public class WhirlingThunderEnemy : SkillReleaseState
{
    public WhirlingThunderEnemy(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_WhirlingThunderFull";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 3f;
        IsCloseRange = true;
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
    }

    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 2.5f;
            // Knockback modifier 0 applies to the DamageEnemy hit below.
            m_actor.KnockbackModifier = 0f;
            Actor front = m_actor.GetFrontmostActor(false);
            // The null check guards only the effect; DamageEnemy runs whether or not a frontmost
            // enemy exists.
            if (front != null)
            {
                BattleManager.Instance.ThunderEffect(front);
            }
            m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, true, AttackType.Lightning, "stop", false);
            m_actor.SkillRelease = false;
        }
    }
}
