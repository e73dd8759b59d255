/*
 * Defines a close-range skill that, when the actor's SkillRelease flag is raised, plays its spell
 * and inferno effects and then deals eight timed hits to every enemy through one DOTween sequence.
 * ReleaseInitialize starts the unlooped Skill1 animation, whose completion callback returns the
 * actor to Idle, and turns on ghosting. Release does its work only while the flag is set and
 * clears it at once. The sequence stays in BattleManager's SkillSequenceList from creation until
 * its final callback removes it.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class InfernalJudgment : SkillReleaseState
{
	#region Constructors
	/// <summary>
	/// Create an instance of InfernalJudgment.
	/// </summary>
	/// <param name="actor">Actor that owns the state.</param>
	public InfernalJudgment(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
        StateInitializer = ReleaseInitialize;
        SkillName = "d_InfernalJudgmentFull";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        // A cast time of zero; Inferno below has the same structure with a 6 second cast time and
        // smaller damage multipliers.
        CastTime = 0f;
        IsCloseRange = true;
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
        m_actor.GhostingEffect.color = new Color32(255, 249, 100, 0);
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
            BattleManager.Instance.SpellUnblockableActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            // Set before the sequence is built, so the value is already in place when the first
            // scheduled hit runs 0.75 seconds later.
            m_actor.MotionModifier = 2.5f;
            // The enemy list is taken once, here; every callback walks this same list later, so an
            // entry that is null by then is skipped rather than re-fetched.
            List<Actor> enemies = m_actor.GetActors(false);
            BattleManager.Instance.InfernoEffect(m_actor, false);
            AudioController.Play("inferno");

            // Hits land 0.75, 1.05, 1.45, 1.85, 2.3, 2.65, 2.9 and 3.3 seconds after release, with
            // multipliers 0.1, 0.15, 0.2, 0.05, 0.25, 0.25, 0.15 and 0.5, a total of 1.65 per
            // enemy; only the first hit is Cannon, the rest Fireball.
            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            damageDelay.AppendInterval(0.75f);
            // Unblockable is added to the caster, not the target, once for each non-null enemy
            // right before that enemy's GetDamage call, so every single hit goes out with the
            // trait refreshed.
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.1f, false, true, AttackType.Cannon, true); } } });
            damageDelay.AppendInterval(0.3f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.15f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.4f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.2f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.4f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.05f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.45f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.25f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.35f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.25f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.25f);
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); target.GetDamage(m_actor, 0.15f, false, true, AttackType.Fireball, true); } } });
            damageDelay.AppendInterval(0.4f);
            // The final hit also adds Coatburn to the caster, and only this callback takes the
            // sequence off SkillSequenceList, after the loop has finished.
            damageDelay.AppendCallback(delegate { for (int i = 0; i < enemies.Count; i++) { Actor target = enemies[i]; if (target != null) { m_actor.AddOrUpdateTraits(TraitTypes.Unblockable, -2, 100, false); m_actor.AddOrUpdateTraits(TraitTypes.Coatburn, -2, 100, false); target.GetDamage(m_actor, 0.5f, false, true, AttackType.Fireball, true); } } BattleManager.Instance.SkillSequenceList.Remove(damageDelay); });
            damageDelay.Play();

            CameraShake.instance.ForceShake(0.0f, 3f);
            // Clearing the flag makes this branch run once per release; if it stayed set, the next
            // call to Release would schedule another full eight-hit sequence.
            m_actor.SkillRelease = false;
        }
    }
	#endregion
}
