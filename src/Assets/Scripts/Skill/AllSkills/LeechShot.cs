using UnityEngine;

/// <summary>
/// Fires a single projectile from the caster once the release signal arrives, and tints the
/// caster's ghosting effect while the skill plays.
/// </summary>
public class LeechShot : SkillReleaseState
{
	#region Constructors
	/// <summary>
	/// Create an instance of LeechShot.
	/// </summary>
	/// <param name="actor">Actor that owns the state.</param>
	public LeechShot(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Leech_Shot";
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 2f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }
	#endregion

	#region Methods
	/// <summary>
	/// Initialize the state to its starting point.
	/// </summary>
	/// <param name="Parameters">Parameters for the state.</param>
	protected override void ReleaseInitialize(params object[] Parameters)
	{
		BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
        // The tint is assigned before ghosting is turned on, so the effect starts with this
        // colour.
        m_actor.GhostingEffect.color = new Color32(255, 0, 0, 0);
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    /// <summary>
    /// Method for the different code paths for the state.
    /// </summary>
    /// <param name="deltaTime">Time since the last frame.</param>
    protected override void Release(float deltaTime)
    {
        // The flag is cleared at the end so one release signal spawns exactly one projectile and
        // one sound, even though Release runs every frame.
        if (m_actor.SkillRelease)
        {
            m_actor.MotionModifier = 1;
            // These modifiers stay on the actor afterwards, because this state never puts them
            // back.
            m_actor.KnockbackModifier = 75;
            BattleManager.NewProjectile(ProjectileType.leech01, m_actor, "stop", 0f, 0f);
            AudioController.Play("leech_release");
            m_actor.SkillRelease = false;
        }
    }
	#endregion
}
