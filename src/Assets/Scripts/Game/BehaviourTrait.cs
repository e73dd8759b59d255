/*
 * Runs one trait on one actor: it owns the trait's remaining duration, its on-screen effect and a
 * repeating interval timer for periodic healing or damage. TraitsTimer is exposed through State
 * and must be invoked with elapsed time to drive everything. It pauses particles while the battle
 * is paused, counts positive durations down, and removes the trait through BaseActor.RemoveTraits
 * once the duration runs out. It then advances the interval timer built around TraitsCalculation.
 * Durations of -1, -2 and -3 never count down or expire here, and effects and periodic changes
 * happen only when the owner's exact type is Actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BehaviourTrait
{
    #region Constructor & Variables

    private TraitTypes m_type;
    private BaseActor m_actor;
    private float m_duration;
    /// <summary>
    /// Built with TraitsCalculation as its callback and advanced only by the Update call at the end
    /// of TraitsTimer, so it stops while the battle is paused.
    /// </summary>
    private RGTimer m_traitInterval;

    /// <summary>
    /// Null when the trait type has no effect branch or the owner is not exactly an Actor; every
    /// use checks for null.
    /// </summary>
    private GameObject m_VFXObject;

    /// <summary>
    /// One wrapper per particle system under the effect, used to pause and resume them with the
    /// battle.
    /// </summary>
    private VFXItem[] m_vfxItem;

    public BehaviourTrait(BaseActor actor, TraitTypes type, float duration = -1f, float traitInterval = 1.0f)
    {
        // TraitsTimer is the only handler assigned to State, and the setter is protected, so
        // outside code can only invoke it.
        State = TraitsTimer;

        m_actor = actor;
        m_type = type;
        m_duration = duration;
        m_traitInterval = new RGTimer(traitInterval, TraitsCalculation, true);
        m_traitInterval.Start();
        // Must run before the particle scan below, because ShowVFX is what assigns m_VFXObject.
        ShowVFX();

        if (m_VFXObject != null)
        {
            ParticleSystem[] ps = m_VFXObject.GetComponentsInChildren<ParticleSystem>();
            m_vfxItem = new VFXItem[ps.Length];
            if (ps != null)
            {
                for (int i = 0; i < ps.Length; i++)
                {
                    m_vfxItem[i] = new VFXItem(ps[i]);
                }
            }
        }
    }

    #endregion
    #region Properties

    public System.Action<float> State
    {
        get; protected set;
    }

    /// <summary>
    /// BaseActor writes this on refresh, so a refresh changes the countdown without recreating the
    /// trait or its timer.
    /// </summary>
    public float Duration
    {
        get => m_duration;
        set => m_duration = value;
    }
    #endregion
    #region Public Functions 

    /// <summary>
    /// Assigns m_VFXObject from the matching BattleManager call, passing the current Duration;
    /// types without a branch, and owners that are not exactly Actor, leave it as it was. Regen and
    /// SuperRegen share one effect.
    /// </summary>
    public void ShowVFX()
    {
        if (m_type == TraitTypes.Aegis)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.AegisTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Charged)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.ChargedTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Cripple)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.CrippleTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Haste)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.HasteTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Focused)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.KeenTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Marked)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.MarkTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Defenseless)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.OffguardTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Paralysis)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.ParalysisTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Regen || m_type == TraitTypes.SuperRegen)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.RegenTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Shield)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.ShieldTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Slow)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.SlowTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Venom)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.VenomTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Burn)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.BurnTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Weak)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.WeakTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.SpellGuarded)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.SpellguardedTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Startled)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                 m_VFXObject = BattleManager.Instance.VulnerableTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Frenzy)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.FrenzyTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.Fierce)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
                m_VFXObject = BattleManager.Instance.SupercriticalTraitVFX((Actor)m_actor, Duration);
            }
        }
        else if (m_type == TraitTypes.MagicBarrier)
        {
            if (m_actor.GetType() == typeof(Actor))
            {
               m_VFXObject = BattleManager.Instance.MagicBarrierTraitVFX((Actor)m_actor, Duration);
            }
        }

        // Outside the EngageBattle stage state the effect is hidden at once, so the re-show
        // attempts in TraitsTimer end hidden again there.
        if (StageManager.CurrentState != StageState.EngageBattle)
        {
            HideVFX();
        }
    }

    public void HideVFX()
    {
        if (m_VFXObject != null)
        {
            m_VFXObject.SetActive(false);
        }
    }

    #endregion
    #region Private Functions

    private void TraitsTimer(float deltaTime)
    {
        // While paused nothing advances: particles are paused and the method returns before the
        // countdown and the interval timer.
        if (BattleManager.IsPaused)
        {
            if (m_vfxItem != null)
            {
                for (int i = 0; i < m_vfxItem.Length; i++)
                {
                    m_vfxItem[i].VFXPS.Pause();
                }
            }
            return;
        }
        else
        {
            // On resume only systems left paused are played, so ones already running are not
            // restarted.
            if (m_vfxItem != null)
            {
                for (int i = 0; i < m_vfxItem.Length; i++)
                {
                    if (m_vfxItem[i].VFXPS.isPaused)
                    {
                        m_vfxItem[i].VFXPS.Play();
                    }
                }
            }
        }

        // Duration 0.01 with a delta of 0.02 becomes -0.01 and expires on the next call, since
        // -0.01 is not one of the three markers.
        if (Duration > 0)
        {
            Duration -= deltaTime;
            if (m_VFXObject != null)
            {
                if (!m_VFXObject.activeInHierarchy)
                {
                    ShowVFX();
                }
            }
        }
        else if (Duration <= 0 && Duration != -1 && Duration != -2 && Duration != -3)
        {
            // Ending Cover first strips Covered from every actor returned by GetActors(true).
            if (m_type == TraitTypes.Cover)
            {
                Actor cover = (Actor)m_actor;
                Debug.Log("Cover finished");
                List<Actor> coveredList = cover.GetActors(true);
                for (int i = 0; i < coveredList.Count; i++)
                {
                    coveredList[i].RemoveTraits(TraitTypes.Covered);
                }
            }

            // Removes the dictionary entry and hides the effect; the interval timer below is still
            // advanced this one last time.
            m_actor.RemoveTraits(m_type);
        }
        else
        {
            // Marker durations keep their effect visible by re-showing it whenever it is inactive.
            if (m_VFXObject != null)
            {
                if (!m_VFXObject.activeInHierarchy)
                {
                    ShowVFX();
                }
            }
        }

        m_traitInterval.Update(deltaTime);
    }

    /// <summary>
    /// Runs on each interval tick; the trait checks are separate ifs on m_type, and only an owner
    /// whose exact type is Actor is affected.
    /// </summary>
    private void TraitsCalculation()
    {
        if (m_actor.GetType() == typeof(Actor))
        {
            Actor actor = (Actor)m_actor;
            if (m_type == TraitTypes.Regen)
            {
                // Only heal while idle
                if (actor.CurrentState != actor.States[StateTypes.Idle]) return;
                // Heals floor(3.5% of MaxHealth) per tick, e.g. 1000 max gives 35, and skips any
                // tick where the actor is not idle.
                actor.sb.HealAmount = Mathf.FloorToInt(actor.MaxHealth * 0.035f);
                actor.Health += actor.sb.HealAmount;
            }

            if (m_type == TraitTypes.SuperRegen)
            {
                // Heals floor(0.5%) with no idle check: 1000 max gives 5, while 199 max gives 0.
                actor.sb.HealAmount = Mathf.FloorToInt(actor.MaxHealth * 0.005f);
                actor.Health += actor.sb.HealAmount;
            }

            if (m_type == TraitTypes.Venom)
            {
                actor.isDOT = true;
                // Venom never kills. The threshold uses the unrounded 1.1% while the damage is
                // floored, so with MaxHealth 500 (threshold 5.5, damage 5), health 6 drops to 1,
                // and health 5 is set to 1 and Venom ends.
                if (actor.Health <= actor.MaxHealth * 0.011f)
                {
                    actor.Health = 1;
                    actor.RemoveTraits(m_type);
                }
                else
                {
                    int randomPercent = Mathf.FloorToInt(actor.MaxHealth * 0.011f);
                    actor.Health -= randomPercent;
                    actor.sb.ShowText(randomPercent.ToString(), new Color32(165, 115, 200, 255));
                }
            }

            if (m_type == TraitTypes.Burn)
            {
                // Only targets within 50 units of the burning actor along the world x axis take
                // damage; y and z are ignored.
                float actorBurnSplashRange = 50;
                // A copy is walked so that removing index 0 on each pass does not touch the list
                // returned by GetActors. isDOT is set on every listed target, even ones out of
                // range.
                List<Actor> targetsToBeBurned = new List<Actor>(actor.GetActors(true));

                while (targetsToBeBurned.Count > 0)
                {
                    // Flag as DOT
                    targetsToBeBurned[0].isDOT = true;
                    // Check distance
                    if (Math.Abs(actor.transform.position.x - targetsToBeBurned[0].transform.position.x) < actorBurnSplashRange)
                    {
                        // If already burning, doubled damage
                        if (targetsToBeBurned[0].Traits.ContainsKey(TraitTypes.Burn))
                        {
                            // A target already burning takes 2% instead of 1%, e.g. 1000 max gives
                            // 20 instead of 10; damage that would reach or pass current health
                            // leaves the target at 1 with no number shown.
                            int randomPercentBurn = Mathf.FloorToInt(targetsToBeBurned[0].MaxHealth * 0.020f);
                            if (targetsToBeBurned[0].Health <= randomPercentBurn)
                            {
                                targetsToBeBurned[0].Health = 1;
                            }
                            else
                            {
                                targetsToBeBurned[0].Health -= randomPercentBurn;
                                targetsToBeBurned[0].sb.ShowText(randomPercentBurn.ToString(), new Color32(255, 110, 0, 255));
                            }
                        }
                        else
                        {
                            int randomPercentBurn = Mathf.FloorToInt(targetsToBeBurned[0].MaxHealth * 0.010f);
                            if (targetsToBeBurned[0].Health <= randomPercentBurn)
                            {
                                targetsToBeBurned[0].Health = 1;
                            }
                            else
                            {
                                targetsToBeBurned[0].Health -= randomPercentBurn;
                                targetsToBeBurned[0].sb.ShowText(randomPercentBurn.ToString(), new Color32(255, 110, 0, 255));
                            }
                        }
                    }

                    targetsToBeBurned.RemoveAt(0);
                }
            }
        }
    }

    #endregion
}
