/*
 * GrimHand, a close-range dark strike that costs 3. It deals damage through DamageEnemy and splits
 * the dealt amount evenly as healing across the caster's whole team, the caster included.
 */
using UnityEngine;

public class GrimHand : SkillReleaseState
{
    public GrimHand(Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base(actor)
    {
        StateInitializer = ReleaseInitialize;
        State = Release;

        SkillName = "d_Death_Touch";

        IsRechargingBP = false;
        Cost = 3;

        CastTime = 0f;

        IsCloseRange = true;
		IsOverdrive = false;
		OverdriveType = type;
    }

    protected override void ReleaseInitialize(params object[] Parameters)
    {
        BasicInitialize(Parameters);
        
        m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1, () => { m_actor.SetState(StateTypes.Idle); });
    }

    protected override void Release(float deltaTime)
    {

		if (!m_actor.SkillRelease) return;
		m_actor.MotionModifier = 1.5f;
		// The random enemy is only used for the visual marks. The damage below goes through
		// DamageEnemy and does not use this target.
		var target = m_actor.GetRandomActor(false);
		if (target != null)
		{
			BattleManager.Instance.MarkSplashEffect(target);
			BattleManager.Instance.GrimHandEffect(target);
		}

		var input = m_actor.DamageEnemy(TraitTypes.None, 0f, 1f, false, false, AttackType.Dark, string.Empty);
		var team = m_actor.GetActors(true);

		// The share is floored, so dealing 90 with a team of 4 heals each member 22. The share is
		// computed before the positive check, but it is only applied when damage was dealt.
		var healAmount = Mathf.FloorToInt(input / team.Count);
		if (input > 0f)
		{
			AudioController.Play("heal01");
			for (int i = 0; i < team.Count; i++)
			{
				team[i].Health += healAmount;
				BattleManager.Instance.HealEffect(team[i]);
			}
		}

		m_actor.SkillRelease = false;
    }
}
