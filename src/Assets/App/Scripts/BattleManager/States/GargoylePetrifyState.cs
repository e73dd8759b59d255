/*
 * Petrifies a gargoyle for a fixed span. Entry sets a 30-second countdown and plays an animation
 * whose end summons a gargoyle soul at the actor's position and loops the block pose. While
 * petrified, each frame fires a projectile whenever a random 2.5 to 5 second cooldown runs out,
 * and refreshes Armored with the remaining time. When the countdown reaches zero, each other actor
 * from GetActors(true) gives its health to the gargoyle and drops to zero; petrify and armor are
 * removed and a recover animation leads to Idle. SkillRelease is cleared every frame with no other
 * effect.
 */
using UnityEngine;
using System;

public class GargoylePetrifyState : BehaviourState
{
    private bool m_isTimerStart;
    private float m_petrifyTime = 0;
    /// <summary>
    /// Starts at zero, so the first projectile fires on the first petrified frame; the initializer
    /// does not reset it on re-entry.
    /// </summary>
    private float m_projectileTime = 0;
    private bool m_isPetrify = false;

    public GargoylePetrifyState(Actor actor) : base(actor)
    {
        IsRechargingBP = false;

        StateInitializer = GargoylePetrifyInitialize;
        State = GargoylePetrify;
    }

    protected void GargoylePetrifyInitialize(params object[] parameters)
    {
        m_isPetrify = false;
        m_petrifyTime = 30;

        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.PerfectBlock,
            ( ) => { GargoylePetrified( ); } );
    }

    protected void GargoylePetrified()
    {
        m_isPetrify = true;
        BattleManager.Instance.SummonEnemyCharacter( CharacterTypes.GargoyleSoul, m_actor.Position);
        m_actor.SetAnimation(m_actor.SpineAnimationList.Block, true);
    }

    protected void GargoylePetrify(float deltaTime)
    {
        if (m_isPetrify)
        {
            m_projectileTime -= Time.deltaTime;
            if (m_projectileTime <= 0)
            {
                Debug.Log("projectile release : " + m_actor.name);
                AudioController.Play("mindshoot");
                BattleManager.Instance.SpellActivateEffect(m_actor);
                BattleManager.NewProjectile(ProjectileType.gargoyle01, m_actor);
                m_projectileTime = UnityEngine.Random.Range(2.5f, 5f);
            }

            m_petrifyTime -= Time.deltaTime;
            m_actor.AddOrUpdateTraits(TraitTypes.Armored, m_petrifyTime, 100, false);
            if (m_petrifyTime <= 0)
            {
                m_isPetrify = false;
                BattleManager.Instance.DispelEffect(m_actor);
                AudioController.Play("dispel");
                var allActors = m_actor.GetActors(true);
                for (int i = allActors.Count-1; i >= 0; i--)
                {
                    if (allActors[i] != m_actor)
                    {
                        BattleManager.Instance.HealEffect2(allActors[i], new Vector3(0,30,0));
                        allActors[i].RemoveTraits( TraitTypes.BossWeakness );
                        // Example: a gargoyle at 500 with two others at 200 and 150 ends at 850,
                        // and both others end at 0.
                        m_actor.Health += allActors[i].Health;
                        allActors[i].Health = 0;

                    }
                }

                m_actor.SpineColor = new Color32(255, 255, 255, 255);
                m_actor.RemoveTraits( TraitTypes.Petrified );
                m_actor.RemoveTraits(TraitTypes.Armored);
                m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.BlockRecover, StateTypes.Idle);
            }
        }

        if (m_actor.SkillRelease)
        {
            m_actor.SkillRelease = false;
        }
    }

}
