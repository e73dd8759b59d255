/*
 * Defines a close-range ice skill that, after a 0.15 second delay, damages every enemy and copies
 * certain traits those enemies hold onto the caster's side. ReleaseInitialize plays the unlooped
 * Skill3 animation, which returns the actor to Idle when done. Release runs its body only while
 * SkillRelease is set, builds a one-callback DOTween sequence registered in SkillSequenceList, and
 * clears the flag. The callback removes the sequence from the list itself after all enemies are
 * handled.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class LeechingFrost : SkillReleaseState
{
	#region Constructors
	/// <summary>
	/// Create an instance of LeechingFrost.
	/// </summary>
	/// <param name="actor">Actor that owns the state.</param>
	public LeechingFrost(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
	{
        StateInitializer = ReleaseInitialize;
        State = Release;
        SkillName = "d_Soul_Devour";
        IsRechargingBP = false;
        Cost = 5;
        CastTime = 0.5f;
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
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, () => { m_actor.SetState(StateTypes.Idle); });
    }

    /// <summary>
    /// Method for the different code paths for the state.
    /// </summary>
    /// <param name="deltaTime">Time since the last frame.</param>
    protected override void Release(float deltaTime)
    {
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            // Both modifiers are set at release, before the delayed callback deals any damage.
            m_actor.MotionModifier = 1.25f;
            m_actor.KnockbackModifier = 150;
            // Taken now and read 0.15 seconds later inside the callback; entries that are null by
            // then are skipped.
            List<Actor> enemies = m_actor.GetActors(false);
            BattleManager.Instance.LeechWaveEffect(m_actor, false);

            Sequence damageDelay = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(damageDelay);
            damageDelay.AppendInterval(0.15f);
            damageDelay.AppendCallback(delegate
            {
                AudioController.Play("wind01");
                AudioController.Play("leechshot");
                for (int i = 0; i < enemies.Count; i++)
                {
                    Actor target = enemies[i];
                    if (target != null)
                    {
                        // The caster's allies are fetched again for every non-null enemy, so the
                        // list reflects the side at the moment each enemy is processed.
                        List<Actor> targetAllies = m_actor.GetActors(true);
                        // Coatslow and CoatCripple go on the caster, not the target, once per
                        // non-null enemy.
                        m_actor.AddOrUpdateTraits(TraitTypes.Coatslow, -2, 75, false);
                        m_actor.AddOrUpdateTraits(TraitTypes.CoatCripple, -2, 75, false);
                        // Each of the six checks that follow copies one trait (Aegis, Charged,
                        // Haste, Regen, Focused, Shield) to every ally when the enemy has it;
                        // nothing here removes it from the enemy. With two enemies that both hold
                        // Haste, every ally gets the Haste call twice.
                        if (target.Traits.ContainsKey(TraitTypes.Aegis) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Aegis, 10, 100, true);
                        }
                        if (target.Traits.ContainsKey(TraitTypes.Charged) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Charged, 10, 100, true);
                        }
                        if (target.Traits.ContainsKey(TraitTypes.Haste) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Haste, 10, 100, true);
                        }
                        if (target.Traits.ContainsKey(TraitTypes.Regen) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Regen, 10, 100, true);
                        }
                        if (target.Traits.ContainsKey(TraitTypes.Focused) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Focused, 10, 100, true);
                        }
                        if (target.Traits.ContainsKey(TraitTypes.Shield) && target != null)
                        {
                            for (int t = 0; t < targetAllies.Count; t++)
                                targetAllies[t].AddOrUpdateTraits(TraitTypes.Shield, 10, 100, true);
                        }

                        // The damage multiplier depends on the caster's health: at a
                        // HealthPercentage of 0.15 the hit uses 1.5, while at exactly 0.2 or above
                        // it uses 1.
                        if (m_actor.HealthPercentage < .2f)
                        {
                            if (target != null)
                                target.GetDamage(m_actor, 1.5f, false, true, AttackType.Ice, true);
                        }
                        else
                        {
                            if (target != null)
                                target.GetDamage(m_actor, 1, false, true, AttackType.Ice, true);
                        }
                    }
                }
                // Runs after the loop, so the sequence leaves SkillSequenceList only once every
                // enemy has been handled.
                BattleManager.Instance.SkillSequenceList.Remove(damageDelay);
            });
            damageDelay.Play();
            // Cleared right after scheduling so the branch does not run again on the next call.
            m_actor.SkillRelease = false;
        }
    }
	#endregion
}
