/*
 * Holds an actor's combat stats and its active traits, keyed by TraitTypes, with each entry owning
 * a BehaviourTrait that has its own countdown and effect. AddOrUpdateTraits runs a requested trait
 * through a Reversal swap, immunity checks and a percentage roll, then refreshes or adds it and
 * raises OnTraitsChanged. The three removal methods hide a trait's effect before dropping it from
 * the dictionary. Durations of -1 and -3 mark entries that a refresh leaves untouched and that
 * bulk removal keeps unless deleteAll is set. A duration of -2 refreshes an existing entry only
 * once that entry's duration has reached zero or below. Traits must be assigned before any of
 * these methods run, since none of them create the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseActor : MonoBehaviour
{
    [HideInInspector]
    public CharacterCategory Category;
    [HideInInspector]
    public float CriticalRate;
    [HideInInspector]
    public int SlashingDamage;
    [HideInInspector]
    public int PiercingDamage;
    [HideInInspector]
    public int CrushingDamage;
    [HideInInspector]
    public int NetherDamage;
    [HideInInspector]
    public bool IsRanged;
    [HideInInspector]
    public AttackType AttackType;
    /// <summary>
    /// Active traits by type, at most one entry per type; every method here indexes it directly, so
    /// it must be non-null before they run.
    /// </summary>
    public Dictionary<TraitTypes, BehaviourTrait> Traits;
    public bool IsEnemy;
    [HideInInspector]
    public float BuffModifier;
    [HideInInspector]
    public float MotionModifier;
    [HideInInspector]
    public float KnockbackModifier;
    [HideInInspector]
    public float KnockbackSpeedLimiter;
    public Action OnHit;
    /// <summary>
    /// Raised after a successful roll with the final type, after any Reversal swap, and the
    /// caller's showEffect flag, for new and refreshed traits alike.
    /// </summary>
    public Action<TraitTypes, bool> OnTraitsChanged;
    /// <summary>
    /// Snapshot of Position taken when Petrified or Paralysis is first added; a refresh of an
    /// existing entry does not update it.
    /// </summary>
    protected Vector3 m_preShakePosition;
    [HideInInspector]
    public LayerItem LayerItem;

    public Vector3 Position
    {
        get => transform.localPosition;
        set
        {
            transform.localPosition = value;
            // Draw order falls as z rises: ItemOrder = max(0, 30 - floor(z + 30)), so z = -30
            // gives 30, z = -10.5 gives 30 - 19 = 11, and any z at or above 0 gives 0.
            LayerItem.ItemOrder = Mathf.Max(0, 30 - Mathf.FloorToInt(value.z - (-30)));
        }
    }

    protected virtual void Awake()
    {
        // The Position setter writes through this reference, so it must be set before Position is
        // assigned.
        LayerItem = GetComponent<LayerItem>();
    }

    public virtual void AddOrUpdateTraits(TraitTypes type, float duration, int percentage = 20, bool showEffect = true)
    {
        Debug.Log($"Adding trait! {type}");
        // Remove TraitType.None
        if (type == TraitTypes.None) return;

        // Under Reversal each of five pairs is swapped both ways, e.g. Venom becomes Lifesteal and
        // Lifesteal becomes Venom; types outside the pairs pass through unchanged.
        if (Traits.ContainsKey(TraitTypes.Reversal))
        {
            if (type == TraitTypes.Venom)
                type = TraitTypes.Lifesteal;
            else if (type == TraitTypes.Paralysis)
                type = TraitTypes.Haste;
            else if (type == TraitTypes.Weak)
                type = TraitTypes.Aegis;
            else if (type == TraitTypes.Seal)
                type = TraitTypes.Magemind;
            else if (type == TraitTypes.Berserk)
                type = TraitTypes.Focused;
            else if (type == TraitTypes.Lifesteal)
                type = TraitTypes.Venom;
            else if (type == TraitTypes.Haste)
                type = TraitTypes.Paralysis;
            else if (type == TraitTypes.Aegis)
                type = TraitTypes.Weak;
            else if (type == TraitTypes.Magemind)
                type = TraitTypes.Seal;
            else if (type == TraitTypes.Focused)
                type = TraitTypes.Berserk;
        }

        // Immunities are checked after the swap, so under Reversal a Haste request becomes
        // Paralysis and is then blocked by Antiparalysis.
        if (type == TraitTypes.Berserk && Traits.ContainsKey(TraitTypes.Antiberserk)) return;
        if (type == TraitTypes.Paralysis && Traits.ContainsKey(TraitTypes.Antiparalysis)) return;
        if (type == TraitTypes.Seal && Traits.ContainsKey(TraitTypes.Antiseal)) return;
        if (type == TraitTypes.Venom && Traits.ContainsKey(TraitTypes.Antivenom)) return;
        if (type == TraitTypes.Weak && Traits.ContainsKey(TraitTypes.Antiweak)) return;
        if (type == TraitTypes.Burn && Traits.ContainsKey(TraitTypes.Antiburn)) return;

        // Unity's integer Range excludes the maximum, so the roll is 1 to 100 and the trait lands
        // with exactly percentage percent chance: 20 passes on 20 of 100 values, 100 always
        // passes, 0 never does.
        int randomNumber = UnityEngine.Random.Range(1, 101);

        if (randomNumber <= percentage)
        {
            // if similar trait found
            if(Traits.ContainsKey(type))
            {
                // Entries at -1 or -3 keep their duration, though OnTraitsChanged still fires
                // below.
                if (Traits[type].Duration != -1  && Traits[type].Duration != -3)
                {
                    // A -2 request only replaces a duration at or below zero, so an entry with 4
                    // seconds left keeps its 4.
                    if (duration == -2)
                    {
                        if (Traits[type].Duration <= 0) // Make sure only refreshes specifically its waiting timer, not buff duration
                        {
                            Traits[type].Duration = duration;
                        }                    
                    }
                    else
                    {
                        // Any other request overwrites outright, so a refresh can shorten a
                        // running trait: 10 left, refreshed with 3, leaves 3.
                        Traits[type].Duration = duration;
                    }
                }
            }
            else // if didn't find
            {
                if(type == TraitTypes.Marked)
                {
                    // Marked stays unique within the Allies list: any actor there that already has
                    // it loses it before this actor gains it.
                    List<Actor> aliveEnemies = BattleManager.Instance.Allies;
                    for (int i = 0; i < aliveEnemies.Count; i++)
                    {
                        if (aliveEnemies[i].Traits.ContainsKey(TraitTypes.Marked))
                        {
                            aliveEnemies[i].RemoveTraits(TraitTypes.Marked);
                        }
                    }
                }

                if (type == TraitTypes.Petrified || type == TraitTypes.Paralysis)
                {
                    m_preShakePosition = Position;
                }

                // Constructing the BehaviourTrait starts its interval timer and shows its effect
                // at once.
                Traits.Add(type, new BehaviourTrait(this, type, duration));
            }

            if (OnTraitsChanged != null)
            {
                OnTraitsChanged( type, showEffect );
            }
        }
    }

    /// <summary>
    /// Clears every trait except those at -1 or -3, whose effects are only hidden, unless deleteAll
    /// is set, and returns the types actually removed. Looping over the enum rather than the
    /// dictionary allows removal during the loop.
    /// </summary>
    public List<TraitTypes> RemoveAllTraits(bool deleteAll = false)
    {
        List<TraitTypes> tempList = new List<TraitTypes>();

        foreach (TraitTypes value in Enum.GetValues(typeof(TraitTypes)))
        {
            if (Traits.ContainsKey(value))
            {
                if (Traits[value].Duration == -1 || Traits[value].Duration == -3)
                {
                    if (!deleteAll)
                    {
                        Traits[value].HideVFX();

                        continue;
                    }
                }

                Traits[value].HideVFX();
                Traits.Remove(value);
                tempList.Add(value);
            }
        }

        return tempList;
    }

    /// <summary>
    /// Remove a certain amount of positive or negative traits based on parameter
    /// </summary>
    /// <param name="isBuff">Specifies whether it buff or debuff</param>
    public List<TraitTypes> RemoveTraits(bool isBuff)
    {
        // These lists decide which traits RemoveTraits(bool) may strip; types in neither list,
        // such as Cover or SpellGuarded, are never removed here.
        List<TraitTypes> debuffList = new List<TraitTypes>()
        {
            TraitTypes.Berserk,
            TraitTypes.Marked,
            TraitTypes.Defenseless,
            TraitTypes.Paralysis,
            TraitTypes.Seal,
            TraitTypes.Slow,
            TraitTypes.Venom,
            TraitTypes.Startled,
            TraitTypes.Weak,
            TraitTypes.Flatfooted,
            TraitTypes.MagicVulnerability,
            TraitTypes.Cripple,
            TraitTypes.Burn,
            TraitTypes.Petrified
        };

        List<TraitTypes> buffList = new List<TraitTypes>()
        {
            TraitTypes.Aegis,
            TraitTypes.Charged,
            TraitTypes.Haste,
            TraitTypes.Focused,
            TraitTypes.Lifesteal,
            TraitTypes.Shield,
            TraitTypes.Regen,
            TraitTypes.Fierce,
            TraitTypes.Steadfast,
            TraitTypes.Magemind
        };

        foreach (TraitTypes value in Enum.GetValues(typeof(TraitTypes)))
        {
            bool isRemovable;
            if (isBuff)
            {
                isRemovable = Traits.ContainsKey(value) && (buffList.Contains(value));
            }
            else
            {
                isRemovable = Traits.ContainsKey(value) && (debuffList.Contains(value));
            }

            if (isRemovable)
            {
                // The tint reset runs before the persistence check below, so a Petrified entry at
                // -1 or -3 gets its tint reset but stays in Traits. The exact type check skips
                // subclasses of Actor.
                if (value == TraitTypes.Petrified)
                {
                    if (GetType() == typeof(Actor))
                    {
                        Debug.Log("Normalizing Color");
                        Actor actor = this as Actor;
                        actor.SpineColor = new Color32(255, 255, 255, 255);
                    }
                }

                // Entries at -1 or -3 survive and, unlike in RemoveAllTraits, their effects stay
                // visible.
                if (Traits[value].Duration != -1 && Traits[value].Duration != -3)
                {
                    Traits[value].HideVFX();
                    Traits.Remove(value);
                    Debug.Log("Removing " + value + " trait.");
                }
            }
        }

        return debuffList;
    }

    /// <summary>
    /// Removes one trait if present and does nothing otherwise. It ignores the -1 and -3 markers,
    /// so those entries are removed too. BehaviourTrait also calls it when a timed trait expires.
    /// </summary>
    public void RemoveTraits(TraitTypes type)
    {
        if (Traits.ContainsKey(type))
        {
            if (type == TraitTypes.Petrified)
            {
                Debug.Log("petrify detected");
                if (GetType() == typeof(Actor))
                {
                    Debug.Log("Normalizing Color");
                    Actor actor = this as Actor;
                    actor.SpineColor = new Color32(255, 255, 255, 255);
                }
            }

            Traits[type].HideVFX();
            Traits.Remove(type);
        }
    }
}
