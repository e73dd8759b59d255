using UnityEngine;

public class LifeLeech : SkillReleaseState
{
    #region Constructors
    /// <summary>
    /// Create an instance of LifeLeech.
    /// </summary>
    /// <param name="actor">Actor that owns the state.</param>
    public LifeLeech(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    /// <summary>
    /// Method for the different code paths for the state.
    /// </summary>
    /// <param name="deltaTime">Time since the last frame.</param>
    protected override void Release(float deltaTime)
    {
        // The flag is cleared at the end so the drain happens once per release signal, not once
        // per frame.
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            int finalPlayerHealth = m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None);
            // Only a positive result from DamageEnemy is added, so a zero or negative value never
            // lowers the caster's health.
            if (finalPlayerHealth > 0)
            {
                m_actor.Health += finalPlayerHealth;
            }
            m_actor.SkillRelease = false;
        }
    }
    #endregion
}
