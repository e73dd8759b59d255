/*
 * Ranged skill that plays the Skill2 clip and, once the actor's SkillRelease flag is raised,
 * strikes the enemies one after another with small lightning hits. Release builds one DOTween
 * sequence of per-enemy callbacks spaced 0.15 seconds apart. It adds that sequence to
 * BattleManager.SkillSequenceList, and the sequence's last step removes it again.
 */
using DG.Tweening;

public class Thunderbolt : SkillReleaseState
{
    private int enemyNumber;
    int i;
    public Thunderbolt(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        SkillName = "d_Thunderbolt";
        State = Release;
        IsRechargingBP = false;
        Cost = 3;
        CastTime = 4f;
        IsCloseRange = false;
        IsOverdrive = false;
        OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill2, () =>
        {
            m_actor.SetState(StateTypes.Idle);
        });
    }

    protected override void Release(float deltaTime)
    {
        // SkillRelease acts as a one-shot trigger: it is cleared at the end of this block, so the
        // body runs once per raise even though Release is called every frame.
        if (m_actor.SkillRelease)
        {
            BattleManager.Instance.SpellActivateEffect(m_actor);
            AudioController.Play("spell_charge01");
            m_actor.MotionModifier = 2f;

            var enemies = m_actor.GetActors(false);
            enemyNumber = enemies.Count;

            Sequence thunderSeq = DOTween.Sequence();
            BattleManager.Instance.SkillSequenceList.Add(thunderSeq);

            // Walks from the last enemy to the first. With three enemies, hits land at 0, 0.15 and
            // 0.30 seconds, and the list removal runs at 0.45.
            for (i = enemyNumber - 1; i >= 0; i--)
            {
                // The index is copied because the field i ends at -1 after the loop, and a closure
                // reading i later would see that value.
                int idx = i;

                thunderSeq.AppendCallback(() =>
               {
                   // Skips the hit if the list has shrunk by the time this callback runs.
                   if (idx >= enemies.Count) { return; }

                   var enemy = enemies[idx];
                   if (enemy != null)
                   {
                       enemy.GetDamage(m_actor, 1f, false, true, AttackType.None, true);
                       BattleManager.Instance.ThunderSmallEffect(enemy);
                       CameraShake.instance.ForceShake(0, 3);
                   }
               });
                thunderSeq.AppendInterval(0.15f);
            }

            thunderSeq.AppendCallback(() => BattleManager.Instance.SkillSequenceList.Remove(thunderSeq));
            thunderSeq.Play();
            m_actor.SkillRelease = false;
        }
    }
}
