using DG.Tweening;
using UnityEngine;

/// <summary>
/// A magic class that damages the enemy and makes sealed or weakened targets defenseless.
/// </summary>
public class CullTheWeak : SkillReleaseState {

    public CullTheWeak(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor) {
        StateInitializer = ReleaseInitialize;
        State = Release;

        IsRechargingBP = false;
        Cost = 3;
        IsOverdrive = false;

        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters) {
        //Calls the base method to set up for certain stuff.
        BasicInitialize(Parameters);

        //Sets the animation.
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () => {
            // Returns to Idle only when the animation finishes.
            m_actor.SetState(StateTypes.Idle);
        });

        m_actor.GhostingEffect.ghostingEnabled = true;
    }

    protected override void Release(float deltaTime) {
        // Runs once per release because the flag is cleared after the hit, so later frames do
        // nothing until it is set again.
        if (m_actor.SkillRelease) {

            var enemy = m_actor.GetFrontmostActor(false);

            // Only the frontmost enemy is checked, and either Seal or Weak is enough.
            if (enemy != null && (enemy.Traits.ContainsKey(TraitTypes.Seal) || enemy.Traits.ContainsKey(TraitTypes.Weak))) {
                // Added before the damage call, so that call already sees Defenseless on the
                // target.
                enemy.AddOrUpdateTraits(TraitTypes.Defenseless, 10f, 100, true);
                m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, true, false, AttackType.None, string.Empty, false);

            } else {
                m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.None, string.Empty, false);
            }

            //Marks it as done.
            m_actor.SkillRelease = false;
        }
    }
}
