/*
 * Handles an actor's death. On entry it kills character-specific combo tweens, cancels any cast,
 * removes traits and resets AI points, combo and readiness. It then branches on boss, ally and
 * enemy. Bosses run a scripted DOTween sequence with audio, a defeat particle effect and screen
 * flashes, ending in either a boss-defeated event or a fade-out; an allied boss also calls
 * GameOver. Other allies and enemies are faded and removed, except Revivable enemies, which stay
 * on the board. The per-frame Die update only counts down the revive timer for Revivable actors
 * and calls Revive once.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DieState : BehaviourState
{
    /// <summary>
    /// Particle system of the boss-defeated effect. It is assigned only in the boss branch, whose
    /// later callbacks play it and hide it.
    /// </summary>
    private ParticleSystem ps;
    /// <summary>
    /// Seconds used for fading and removal: the longer of 2 s and the die animation, replaced by
    /// the particle duration for bosses.
    /// </summary>
    private float duration;

    public DieState(Actor actor) : base(actor)
    {
        // A dead actor recharges neither BP nor ATB and reads no input.
        IsRechargingBP = false;
        IsRechargingATB = false;
        IsReadInput = false;
        StateInitializer = DieInitialize;
        State = Die;
    }

    /// <summary>
    /// Parameters are only tested for being empty. Enemies killed by a dying enemy boss receive
    /// that boss's DieState as a parameter (see the loop below), which changes the last
    /// RemoveCharacter argument.
    /// </summary>
    protected void DieInitialize(params object[] parameters)
    {
        m_actor.GhostingEffect.ghostingEnabled = false;

        // Pendekar's named combo tween is completed and then killed, because the second argument
        // is true. The Ogre, IceDragon and ThronePartB tweens are killed as they stand.
        if (m_actor.BaseStats.CharacterType == CharacterTypes.Pendekar)
        {
            DOTween.Kill("PendekarSuperCombo", true);
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.Ogre)
        {
            Debug.Log("Killing sequence!");

            int temp = 0;
            temp = DOTween.Kill("OgreSuperCombo");
            temp = DOTween.Kill("OgreCounterCombo");
        }

        else if (m_actor.BaseStats.CharacterType == CharacterTypes.IceDragon)
        {
            DOTween.Kill("IceDragonDamageDelay");
        }
        else if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartB)
        {
            DOTween.Kill("ThroneDoubleAttack");
            DOTween.Kill("ThroneTripleAttack");
        }

        //Cancel cast
        m_actor.OnCastReleased.Call();
        if (m_actor.CastVFX != null)
        {
            m_actor.CastVFX.SetActive(false);
            m_actor.CastVFX = null;
        }

        // The ATB reset applies only to enemies; allies keep their gauge value.
        m_actor.RemoveAllTraits(false);
        m_actor.AIActionPoint = 0;
        if (m_actor.IsEnemy)
        {
            m_actor.CurrentATBPercentage = 0;
        }

        // Reads the Die animation's length from the Spine skeleton data. duration takes the longer
        // of it and 2 s, so 1.4 s gives 2 s and 3.1 s gives 3.1 s.
        float dieAnimDuration = m_actor.SpineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(m_actor.SpineAnimationList.Die).Duration;
        duration = Mathf.Max(2.0f, dieAnimDuration);

        float hitStopDuration = 0.5f;
        // Enemies get an extra 3 s here, which is used only in the boss RemoveCharacter delay
        // below.
        float boardOffDelay = m_actor.IsEnemy ? 3 : 0;

        // Arms the countdown that Die decrements each frame. Setting IsReviving to false lets
        // Revive fire once when the timer reaches zero.
        m_actor.ReviveTimer = m_actor.BaseStats.RevivableDuration;
        m_actor.IsReviving = false;
        m_actor.ResetCombo();
        m_actor.isReady = false;
        m_actor.isInitialized = false;
        m_actor.SpineColor = Color.white;

        if (m_actor.BaseStats.isBoss)
        {
            // A boss death turns off battle-wide input. The boss-defeated event, if one is
            // registered, is fetched now and decides which branch runs below.
            BattleManager.Instance.IsReadInput = false;
            BattleEvent bossDefeated = BattleManager.Instance.GetEvent(BattleEventTrigger.BossDefeated);
            if (m_actor.IsEnemy)
            {
                // An enemy boss stops the BGM only when the stage's event count minus
                // IgnoredEvents is zero or less; an allied boss always stops it.
                if (StageManager.Instance.EventTypeList.Count - StageManager.IgnoredEvents <= 0)
                {
                    StageManager.StopBGM();
                }
            }
            else
            {
                StageManager.StopBGM();
            }

            AudioController.Play("lasthit01");
            // Grim3 and SquireFinalBoss play their own echo and set the STEP audio category to
            // zero volume; Hydra stops its summon and suck sounds.
            if (m_actor.BaseStats.CharacterType == CharacterTypes.Grim3)
            {
                AudioController.Play("grim_death_echo");
                AudioController.SetCategoryVolume("STEP", 0);
            }
            else if (m_actor.BaseStats.CharacterType == CharacterTypes.SquireFinalBoss)
            {
                AudioController.Play("throne_death_echo");
                AudioController.SetCategoryVolume("STEP", 0);
            }


            else if (m_actor.BaseStats.CharacterType == CharacterTypes.Hydra)
            {
                AudioController.Stop("hydra_summon");
                AudioController.Stop("hydra_suck");
            }

            // For bosses the defeat particle's duration replaces the animation-based value, so the
            // fade and removal follow the effect's length.
            ps = BattleManager.Instance.BossDefeatedEffect(m_actor).GetComponent<ParticleSystem>();
            duration = ps.duration;

            CameraFocusOnActor.Instance.SetActor(m_actor, 0.0f, false);

            if (m_actor.IsEnemy)
            {
                if (bossDefeated == null)
                {
                    // Without a boss-defeated event, Grim3 and SquireFinalBoss leave
                    // initialization here, before any die animation, fade or removal is scheduled.
                    if (m_actor.BaseStats.CharacterType == CharacterTypes.SquireFinalBoss || m_actor.BaseStats.CharacterType == CharacterTypes.Grim3)
                    {
                        hitStopDuration = 2f;
                        return;
                    }
                    else
                    {
                        // Removal waits for the effect, the die animation, the board-off delay and
                        // one more second, e.g. 3 + 1.5 + 3 + 1 = 8.5 s.
                        BattleManager.Instance.RemoveCharacter(m_actor, duration + dieAnimDuration + boardOffDelay + 1, true);
                    }
                }

                // If the magic orb VFX is active, the jammer is switched off, the ally leader
                // returns to Idle and WerewolfBerserk is removed from this boss.
                if (BattleManager.Instance.MagicOrbVFX != null && BattleManager.Instance.MagicOrbVFX.gameObject.activeInHierarchy)
                {
                    BattleManager.Instance.SetMagicJammer(false, true);
                    BattleManager.Instance.AllyLeader.SetState(StateTypes.Idle);
                    m_actor.RemoveTraits(TraitTypes.WerewolfBerserk);
                }

                BattleManager.Instance.CancelAllRevivableSequence();
                List<Actor> enemies = BattleManager.Instance.Enemies;
                // Every other enemy is put into Die with this state as its parameter, so its own
                // DieInitialize sees a non-empty parameter list. Iterating from the end keeps the
                // unvisited indices valid if entries leave Enemies during the loop.
                for (int i = enemies.Count - 1; i >= 0; i--)
                {
                    if (enemies[i] != m_actor)
                    {
                        enemies[i].SetState(StateTypes.Die, this);
                    }
                }

                // For any throne part the multi-attack tweens are completed and then killed, in
                // addition to the plain kill done above for ThronePartB.
                if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartA || m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartB || m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartC)
                {
                    DOTween.Kill("ThroneDoubleAttack", true);
                    DOTween.Kill("ThroneTripleAttack", true);
                }
            }

            // This path runs for an enemy boss with a registered boss-defeated event:
            // DisableOtherActors with hitStopDuration, then the die animation, then the event.
            if (bossDefeated != null && m_actor.IsEnemy)
            {
                BattleManager.Instance.DisableOtherActors(null, true, hitStopDuration, 0, true, 0.2f, false, true);
                if (m_actor.IsEnemy)
                {
                    if (m_actor.BaseStats.CharacterType == CharacterTypes.SquireFinalBoss || m_actor.BaseStats.CharacterType == CharacterTypes.Grim3)
                    {
                        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                        {
                        });

                        // Final bosses turn OpEndFadeSprite opaque white over the die animation
                        // plus hitStopDuration, then wait the same span again before the event.
                        // With a 2 s animation and 0.5 s, the event fires after 5 s.
                        var seq = DOTween.Sequence();
                        seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 255), dieAnimDuration + hitStopDuration).SetEase(Ease.OutQuad));
                        seq.AppendInterval(dieAnimDuration + hitStopDuration);
                        seq.AppendCallback(bossDefeated.ExecuteEvent);
                        seq.Play();
                    }
                    else
                    {
                        // Other bosses run the event from the die animation's completion callback,
                        // after moving the camera back to the ally leader.
                        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () =>
                        {
                            CameraFocusOnActor.Instance.ResetDelta(1);
                            CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, true);
                            bossDefeated.ExecuteEvent();
                        });
                    }
                }

            }
            else
            {
                // Fallback path for enemy bosses without an event and for allied bosses. One
                // sequence orders the opening callback, the flashes, the particle burst and the
                // camera restore.
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () => { });
                var seq = DOTween.Sequence();
                seq.AppendCallback(() =>
                {
                    // An allied boss focuses the camera on itself, slides 30 units left over 3 s,
                    // calls GameOver and frees a combo slot. An enemy boss only calls
                    // DisableOtherActors.
                    if (!m_actor.IsEnemy)
                    {
                        BattleManager.Instance.DisableOtherActors(m_actor, true, hitStopDuration, 0, true, 0.2f, false, true);
                        CameraFocusOnActor.Instance.SetActor(m_actor, 0.0f, true);
                        m_actor.transform.DOLocalMoveX(m_actor.transform.localPosition.x - 30, 3).SetEase(Ease.OutQuad);
                        //Run GameOver part
                        BattleManager.Instance.GameOver();
                        BattleManager.Instance.UpdateComboSlotCount(-1);

                    }
                    else
                    {
                        BattleManager.Instance.DisableOtherActors(null, true, hitStopDuration, 0, true, 0.2f, false, true);
                    }
                });
                if (m_actor.IsEnemy)
                {
                    if (m_actor.BaseStats.CharacterType == CharacterTypes.SquireFinalBoss || m_actor.BaseStats.CharacterType == CharacterTypes.Grim3)
                    {
                        seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 255), dieAnimDuration + hitStopDuration).SetEase(Ease.OutQuad));
                    }
                }
                // Waits out the die animation plus hitStopDuration (e.g. 1.5 + 0.5 = 2 s), then
                // disables camera follow and shake until the final callback turns them back on.
                seq.AppendInterval(dieAnimDuration + hitStopDuration);
                seq.AppendCallback(() =>
                {
                    CameraFocusOnActor.Instance.enabled = false;
                    CameraShake.instance.enabled = false;

                });
                // Enemy bosses other than the final two get two white flashes: in over 0.125 s,
                // out over 0.25 s, a 1 s pause, in over 0.125 s, out over 1 s, then 0.5 s, for 3 s
                // in all.
                if (m_actor.IsEnemy && m_actor.BaseStats.CharacterType != CharacterTypes.SquireFinalBoss && m_actor.BaseStats.CharacterType != CharacterTypes.Grim3)
                {
                    seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 255), 0.125f).SetEase(Ease.OutQuad));
                    seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 0), 0.25f).SetEase(Ease.InQuad));
                    seq.AppendInterval(1f);
                    seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 255), 0.125f).SetEase(Ease.OutQuad));
                    seq.Append(DOTween.To(() => BattleManager.Instance.OpEndFadeSprite.color, x => BattleManager.Instance.OpEndFadeSprite.color = x, new Color32(255, 255, 255, 0), 1).SetEase(Ease.InQuad));
                    seq.AppendInterval(0.5f);
                }

                // Enemy bosses fade to transparent black and shake for duration; only the
                // non-final ones also play bossdeath and the particle. The nested sequence
                // deactivates the particle object after its own duration, apart from the main
                // sequence's timing.
                seq.AppendCallback(() =>
                {
                    if (m_actor.IsEnemy)
                    {
                        if (m_actor.BaseStats.CharacterType != CharacterTypes.SquireFinalBoss && m_actor.BaseStats.CharacterType != CharacterTypes.Grim3)
                        {
                            AudioController.Play("bossdeath");
                            ps.Play();
                        }

                        DOTween.To(() => m_actor.SpineColor, x => m_actor.SpineColor = x, new Color32(0, 0, 0, 0), duration);
                        m_actor.Shake(12, duration);
                    }

                    var seq2 = DOTween.Sequence();
                    seq2.AppendInterval(ps.duration);
                    seq2.AppendCallback(() =>
                    {
                        if (ps != null)
                            ps.gameObject.SetActive(false);
                    });
                    seq2.Play();
                });

                // After duration the camera is re-enabled, and for enemies it refocuses on the
                // ally leader with the shadow hidden. The null check covers
                // CameraFocusOnActor.Instance being gone by then.
                seq.AppendInterval(duration);
                seq.AppendCallback(() =>
                {
                    if (CameraFocusOnActor.Instance != null)
                    {
                        CameraFocusOnActor.Instance.enabled = true;
                        CameraShake.instance.enabled = true;

                        if (m_actor.IsEnemy)
                        {
                            m_actor.Shadow.gameObject.SetActive(false);
                            CameraFocusOnActor.Instance.ResetDelta(1);
                            CameraFocusOnActor.Instance.SetActor(BattleManager.Instance.AllyLeader, true);
                        }
                    }
                });
                seq.Play();
            }
        }
        else
        {
            if (!m_actor.IsEnemy)
            {
                // For a non-boss ally: hides sb and frees one combo slot. The actor is recorded in
                // FallenAllies, with its upgrade effect reset, only when its troop input comes
                // after Triangle in the enum.
                m_actor.sb.gameObject.SetActive(false);
                BattleManager.Instance.UpdateComboSlotCount(-1);

                if (m_actor.PlayerTroopInput > Actor.PlayerTroopInputs.Triangle)
                {
                    BattleManager.Instance.FallenAllies.Add(m_actor);
                    BattleManager.Instance.ResetUpgradeEffect(m_actor);
                }

                // The die animation starts at once. Camera focus and DisableOtherActors follow 0.1
                // s later, and fading plus removal over duration come after another 1 s.
                var seq = DOTween.Sequence();
                seq.AppendCallback(() =>
                {
                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () => { });
                });
                seq.AppendInterval(0.1f);
                seq.AppendCallback(() =>
                {
                    CameraFocusOnActor.Instance.SetActor(m_actor, 0, true);
                    BattleManager.Instance.DisableOtherActors(null, true, hitStopDuration, 0, true, 0.1f, false, true);
                });
                seq.AppendInterval(1);
                seq.AppendCallback(() =>
                {
                    DOTween.To(() => m_actor.SpineColor, x => m_actor.SpineColor = x, new Color32(0, 0, 0, 0), duration);
                    BattleManager.Instance.RemoveCharacter(m_actor, duration, true);
                    m_actor.Shadow.gameObject.SetActive(false);
                });
                seq.Play();
            }
            else
            {
                // A dying ThronePartC sets to zero the health of each WraithClone returned by
                // GetActors(true).
                if (m_actor.BaseStats.CharacterType == CharacterTypes.ThronePartC)
                {
                    List<Actor> actorsThrone = m_actor.GetActors(true);
                    if (actorsThrone.Count > 0)
                    {
                        for (int i = actorsThrone.Count - 1; i >= 0; i--)
                        {
                            if (actorsThrone[i].BaseStats.CharacterType == CharacterTypes.WraithClone)
                            {
                                actorsThrone[i].Health = 0;
                            }
                        }
                    }
                }

                if (!m_actor.Traits.ContainsKey(TraitTypes.Revivable))
                {
                    // For BossWeakness, when GetActors(true) returns exactly two actors, the enemy
                    // leader's BreakPoint is set to zero and it takes 1 damage from this actor.
                    if (m_actor.Traits.ContainsKey(TraitTypes.BossWeakness))
                    {
                        List<Actor> m_actortList = m_actor.GetActors(true);

                        if (m_actortList.Count == 2)
                        {
                            CameraFocusOnActor.Instance.SetActor(m_actor, true);
                            BattleManager.Instance.DisableOtherActors(null, true, hitStopDuration, 0, true, 0.1f, false, true);
                            BattleManager.Instance.EnemyLeader.BreakPoint = 0;
                            BattleManager.Instance.EnemyLeader.GetDamage(m_actor, 1, false, true, AttackType.None, false);

                        }
                    }


                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () => { });
                    DOTween.To(() => m_actor.SpineColor, x => m_actor.SpineColor = x, new Color32(0, 0, 0, 0), duration);
                    // The last argument is true only when DieInitialize got no parameters. Enemies
                    // sent here by a dying boss's loop pass that boss's state, so it is false for
                    // them.
                    BattleManager.Instance.RemoveCharacter(m_actor, duration, parameters.Length == 0);
                    m_actor.Shadow.gameObject.SetActive(false);
                }
                else
                {
                    // Revivable enemies stay on the board: only the die animation plays, Marked is
                    // removed and the battle end is checked. Die then counts toward revival.
                    m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Die, () => { });
                    m_actor.RemoveTraits(TraitTypes.Marked);
                    BattleManager.Instance.CheckBattleEnd();
                }
            }
        }
    }

    protected void Die(float deltaTime)
    {
        // ReviveTimer falls by scaled time, so with RevivableDuration 5 and TimeScale 0.5 revival
        // takes 10 s. IsReviving stops Revive from being called again on later frames.
        if (m_actor.Traits.ContainsKey(TraitTypes.Revivable))
        {
            m_actor.ReviveTimer -= deltaTime * BattleManager.TimeScale;
            if (!m_actor.IsReviving && m_actor.ReviveTimer <= 0)
            {
                m_actor.Revive(false);
                m_actor.IsReviving = true;
            }
        }
    }
}
