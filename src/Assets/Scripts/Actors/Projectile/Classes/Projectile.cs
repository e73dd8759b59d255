/*
 * Base class for pooled battle projectiles. SetValue copies the firing actor's combat stats and
 * traits, picks a target and enables the component, and then Update moves the projectile each
 * frame and tests whether it has reached that target. On arrival DamageEnemy deals damage,
 * debuffs, splash damage and hit-stop effects, then pools the object, unless the target blocked
 * perfectly or parried, in which case Reflect turns it against the blocker's opponents. Subclasses
 * set DEFAULT_SPEED in Awake, set Targeting before base.SetValue, and change flags and debuffs
 * after it, because the base resets some of them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Projectile Class
/// </summary>
public class Projectile : BaseActor
{
    /// <summary>
    /// Serves both as the splash radius around the struck target and as the factor that turns
    /// m_speedDirection into units per second.
    /// </summary>
    public const float BLAST_RADIOUS = 100f;
    public Actor Actor;
    protected float m_speed;
    protected Vector3 m_speedDirection;
    protected Renderer m_spriteRenderer;
    protected bool m_hit;
    protected string m_isHitStop;
    protected TraitTypes m_debuffTraits;
    protected float m_debuffDuration;
    protected int m_debuffChance;
    [SerializeField]
    protected Actor m_enemyToDamage;
    protected Actor DEFAULT_TARGET;
    public bool IsBlast;
    public bool IsExplosive;
    public bool IsHitWeakest;
    public bool HitRearActor;
    public Action OnDestroyed;
    [HideInInspector]
    public TargetingType Targeting;
    /// <summary>
    /// Speed used by the three-argument SetValue; subclasses replace it in Awake.
    /// </summary>
    protected float DEFAULT_SPEED = 10f;

    /// <summary>
    /// Starts disabled so that Update does not run before SetValue has set an owner and a target.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        enabled = false;
    }

    /// <summary>
    /// Sets the value.
    /// </summary>
    public void SetValue(Actor actor, Vector3 spawnPoint, string isHitStop)
    {
        SetValue(actor, spawnPoint, isHitStop, DEFAULT_SPEED);
    }

    /// <summary>
    /// Readies a pooled instance for a new launch and must run before the first Update.
    /// </summary>
    public virtual void SetValue(Actor actor, Vector3 spawnPoint, string isHitStop, float speed)
    {
        enabled = true;
        gameObject.SetActive(true);
        Actor = actor;
        m_hit = false;
        m_speed = speed;
        m_speedDirection = new Vector3(m_speed * Actor.FrontMultiplier, 0, 0);
        m_spriteRenderer = GetComponent<Renderer>();
        LayerItem = GetComponent<LayerItem>();
        LayerItem.ItemOrder = 21;
        transform.position = spawnPoint + new Vector3(0f, 0f, -1f);
        CriticalRate = Actor.CriticalRate;
        SlashingDamage = Actor.SlashingDamage;
        PiercingDamage = Actor.PiercingDamage;
        CrushingDamage = Actor.CrushingDamage;
        NetherDamage = Actor.NetherDamage;
        IsEnemy = Actor.IsEnemy;
        // A new dictionary, so traits later added to the projectile, as Reflect does, do not
        // change the owner's dictionary.
        Traits = new Dictionary<TraitTypes, BehaviourTrait>(Actor.Traits);
        BuffModifier = Actor.BuffModifier;
        IsRanged = true;
        m_isHitStop = isHitStop;
        m_debuffTraits = TraitTypes.None;
        m_debuffChance = 100;
        // A marked actor overrides Targeting. Any Targeting value without its own case falls back
        // to the frontmost actor.
        var enemyMarked = Actor.GetMarkedActor();
        if (enemyMarked != null)
        {
            m_enemyToDamage = enemyMarked;
        }
        else
        {
            switch (Targeting)
            {
                case TargetingType.lowestHealth:
                    m_enemyToDamage = Actor.GetLowestHP();
                    break;
                case TargetingType.random:
                    m_enemyToDamage = Actor.GetRandomActor();
                    break;
                case TargetingType.rear:
                    m_enemyToDamage = Actor.GetRearActor();
                    break;
                case TargetingType.casting:
                    m_enemyToDamage = Actor.GetCastingActor();
                    break;
                default:
                    m_enemyToDamage = Actor.GetFrontmostActor();
                    break;
            }
        }
        transform.localEulerAngles = Actor.IsEnemy ? new Vector3(0f, 180f, 0f) : new Vector3(0f, 0f, 0f);
        m_spriteRenderer.enabled = true;
        // Callbacks are cleared because instances are reused from the pool; subclasses assign
        // OnHit after this call.
        OnHit = null;
        AttackType = Actor.BaseStats.AttackType;
        OnDestroyed = null;
    }

    protected void Update()
    {
        UpdatePosition();
        // Once a hit has landed, m_hit stops further collision checks while the object keeps
        // moving.
        if (!m_hit)
            CheckCollision();
    }

    protected virtual void UpdatePosition()
    {
        // Example: speed 10, FrontMultiplier 1, TimeScale 1 and deltaTime 0.02 give 10 × 1 × 0.02
        // × 100 = 20 units this frame.
        transform.position += m_speedDirection * BattleManager.TimeScale * Time.deltaTime * BLAST_RADIOUS;
    }

    public void CheckCollision()
    {
        // While the battle is ending, the projectile is pooled after one second instead of hitting
        // anything.
        if (StageManager.CurrentState == StageState.EndingBattle)
        {
            DestroyToPool(1f);
            return;
        }

        if (m_enemyToDamage != null)
        {
            // A target with no health left is not damaged; the projectile keeps flying until a
            // branch below or OnBecameInvisible deals with it.
            if (HasReachTarget(m_enemyToDamage) && m_enemyToDamage.Health > 0)
            {
                DamageEnemy(m_enemyToDamage);
            }

            else if (!m_enemyToDamage.gameObject.activeInHierarchy)
            {
                ResetCamera();
            }
            else if (m_enemyToDamage.Position.x < transform.position.x && !IsEnemy || m_enemyToDamage.Position.x > transform.position.x && IsEnemy)
            {
                ResetCamera();
            }
        }
    }

    public void DamageEnemy(Actor enemyToDamage)
    {
        // Damage is applied before the block check, so a perfectly blocked hit still goes through
        // GetDamage.
        enemyToDamage.GetDamage(this, 1f);

        if (enemyToDamage.Health <= 0 && enemyToDamage.BaseStats.isBoss)
            CameraFocusOnActor.Instance.SetActor(enemyToDamage, 0, false);
        else
            ResetCamera();

        bool isParry = false;
        // A parry counts only while BlockModifier is 0, the same condition as for a perfect block.
        if (enemyToDamage.States != null && enemyToDamage.States.ContainsKey(StateTypes.Parry) && enemyToDamage.BlockModifier == 0)
            isParry = true;
        if (enemyToDamage.BlockState == Actor.BlockStates.Perfect && enemyToDamage.BlockModifier == 0 || isParry)
        {
            // Reflect leaves m_hit false, so the projectile keeps flying and later checks
            // collision against its new target.
            Reflect(enemyToDamage);
        }
        else
        {
            m_hit = true;
            if (m_debuffTraits != TraitTypes.None)
                enemyToDamage.AddOrUpdateTraits(m_debuffTraits, m_debuffDuration, m_debuffChance, true);
            if (IsBlast)
            {
                // Iterates a copy from the end, skipping the primary target. The last argument is
                // true only for the list's first element.
                var actorList = new List<Actor>(enemyToDamage.GetActors(true));
                for (int i = actorList.Count - 1; i >= 0; i--)
                {
                    if (actorList[i] == enemyToDamage)
                        continue;
                    // Range is measured from the struck target, not from the projectile.
                    if (enemyToDamage.IsActorInRange(actorList[i], BLAST_RADIOUS))
                    {
                        actorList[i].GetDamage(this, 1f, false, false, AttackType.None, i == 0);
                        if(m_debuffTraits!= TraitTypes.None)
                            actorList[i].AddOrUpdateTraits(m_debuffTraits, m_debuffDuration, m_debuffChance, true);
                    }
                }
            }

            // Hit-stop effects run only when the target survived. "link" and "stop" are the only
            // values handled, and "stop" freezes for 0.375 against 0.25.
            if (!string.IsNullOrEmpty(m_isHitStop) && enemyToDamage.Health > 0)
            {
                if (m_isHitStop == "link")
                {
                    AudioController.Play("trigger01");
                    if (!IsEnemy)
                        BattleManager.Instance.AttackLink = true;
                    // The link freeze is skipped when the low-spec PC setting is on.
                    if (!GeneralDataManager.Instance.PcLowSpecOn) BattleManager.Instance.DisableOtherActors(null, true, 0.25f, 0f, false, 0.1f, false, true);
                }
                else if (m_isHitStop == "stop")
                {
                    BattleManager.Instance.DisableOtherActors(null, true, 0.375f, 0f, true, 0.1f, false, true);
                }
            }

            // A projectile that is neither explosive nor given an OnHit callback stays active
            // after a hit and keeps moving until OnBecameInvisible pools it.
            if (IsExplosive)
                DestroyToPool(0f);

            // An OnHit callback alone is enough to pool the object, even when IsExplosive is
            // false.
            if (OnHit != null)
            {
                DestroyToPool(0f);
                OnHit.Call();
            }
        }
    }

    public void ResetCamera()
    {
        // Stops the BattleManager coroutine started under the name "ResetCamera" before pointing
        // the camera back at the ally leader.
        BattleManager.Instance.StopCoroutine("ResetCamera");
        BattleManager.Instance.ResetCameraNow = false;
        CameraFocusOnActor.Instance.ResetDelta(1f);
        CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, false);
    }

    /// <summary>
    /// Unity calls this when the renderer is no longer seen by any camera; pooled, disabled
    /// instances ignore it.
    /// </summary>
    private void OnBecameInvisible()
    {
        if (!enabled)
        {
            return;
        }

        var far = false;
        if (!Actor.IsEnemy)
        {
            far = Position.x > Actor.Position.x;
        }
        else
        {
            far = Position.x < Actor.Position.x;
        }

        // Leaving the view behind the shooter pools it only when the owner has no frontmost
        // opponent left.
        if (far || Actor.GetFrontmostActor() == null)
        {
            DestroyToPool(1f);
        }
    }

    public void DestroyToPool(float delay = 0)
    {
        // Deactivation happens in a DOTween callback after the delay, then OnDestroyed fires; even
        // a delay of 0 goes through the tween.
        DOTween.Sequence().AppendInterval(delay).AppendCallback(() =>
        {
            gameObject.SetActive(false);
            enabled = false;
            if (OnDestroyed != null)
                OnDestroyed.Call();
        }).Play();
    }

    void OnDestroy()
    {
        // Kills every running DOTween tween, not just this object's, without completing them.
        DOTween.KillAll(false);
    }

    /// <summary>
    /// Adds the sprite's width on the leading side. Example: an ally projectile at x 100 with width
    /// 20 and a target at 115 gives 120 &gt;= 115, so it has reached.
    /// </summary>
    public bool HasReachTarget(Actor enemyToDamage)
    {
        if (IsEnemy)
            return (transform.position.x - (m_spriteRenderer.bounds.size.x)) <= enemyToDamage.Position.x;
        else
            return (transform.position.x + (m_spriteRenderer.bounds.size.x)) >= enemyToDamage.Position.x;
    }

    /// <summary>
    /// Hands the projectile to the blocker: new side, that side's frontmost opponent as target,
    /// facing flipped and speed tripled.
    /// </summary>
    public virtual void Reflect(Actor perfectBlockActor)
    {
        Actor = perfectBlockActor;
        IsEnemy = Actor.IsEnemy;
        m_enemyToDamage = Actor.GetFrontmostActor();
        transform.localEulerAngles = Actor.IsEnemy ? new Vector3(0f, 180f, 0f) : new Vector3(0f, 0f, 0f);
        m_speedDirection = new Vector3(m_speed * 3f * Actor.FrontMultiplier, 0, 0);
        // Added to the projectile's own trait copy with -1 passed as duration and 100 as chance.
        AddOrUpdateTraits(TraitTypes.Unblockable, -1, 100, false);
        AddOrUpdateTraits(TraitTypes.SuperBreaker, -1, 100, false);
    }

}
