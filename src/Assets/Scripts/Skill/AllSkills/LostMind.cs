using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LostMind : SkillReleaseState
{
	#region Constructors
	/// <summary>
	/// Create an instance of LostMind.
	/// </summary>
	/// <param name="actor">Actor that owns the state.</param>
	public LostMind(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Lost_Mind";
        IsRechargingBP = false;
        // This skill costs nothing to cast.
        Cost = 0;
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    /// <summary>
    /// Method for the different code paths for the state.
    /// </summary>
    /// <param name="deltaTime">Time since the last frame.</param>
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            Sequence animationDelay = DOTween.Sequence();
            // The sequence is listed in SkillSequenceList while it is pending and takes itself off
            // the list in its own callback.
            BattleManager.Instance.SkillSequenceList.Add(animationDelay);
            // The effect lands on the ally leader, not on a chosen target.
            BattleManager.Instance.LostMindEffect(BattleManager.Instance.AllyLeader);
            AudioController.Play("lostmind");
            // The jammer and Exhausted state wait 0.4 seconds after the visual effect and sound
            // start.
            animationDelay.AppendInterval(0.4f);
            animationDelay.AppendCallback(delegate
                {
                    BattleManager.Instance.SetMagicJammer(true);
                    BattleManager.Instance.AllyLeader.SetState(StateTypes.Exhausted, 20f);
                    BattleManager.Instance.SkillSequenceList.Remove(animationDelay);
                });
            animationDelay.Play();
            
            // The flag is cleared right away rather than in the callback, so later frames do not
            // queue a second sequence during the delay.
            m_actor.SkillRelease = false;
        }
    }
	#endregion
}
