/*
 * Buffs the caster's allies and then makes them attack one after another. Release gives each other
 * ally Cleave and Lifesteal, then calls AllOutAttack. AllOutAttack queues a DOTween sequence that
 * fills each ally's ATB to 100 and calls BasicInput, half a second apart. The sequence sits in
 * BattleManager's SkillSequenceList while it runs and removes itself at the end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FeralHowl : SkillReleaseState
{
	public FeralHowl (Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None) : base (actor)
	{
		StateInitializer = ReleaseInitialize;
		
		State = Release;

		SkillName = "d_Feral_Howl";
		
		IsRechargingBP = false;
		
		Cost = 3;

		CastTime = 3f;

		IsCloseRange = false;
		
		IsOverdrive = false;
		
		OverdriveType = type;
	}
	
	protected override void ReleaseInitialize (params object[] Parameters)
	{
		BasicInitialize(Parameters);
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill1,() => m_actor.SetState(StateTypes.Idle));
		m_actor.GhostingEffect.ghostingEnabled = true;
	}
	
	protected override void Release (float deltaTime)
	{
		if (m_actor.SkillRelease)
		{
			AudioController.Play("spiritwolf");
			BattleManager.Instance.SpellActivateEffect(m_actor);
			List<Actor> allies = m_actor.GetActors(true);
			for (int i = 0; i < allies.Count; i++)
			{
				if (allies[i] == m_actor) continue;
				if (allies[i] != null)
				{
					allies[i].AddOrUpdateTraits(TraitTypes.Cleave,-2, 100);
					allies[i].AddOrUpdateTraits(TraitTypes.Lifesteal,10, 100, false);
				}
			}
			AllOutAttack();
			m_actor.SkillRelease = false;
		}
	}


	/// <summary>
	/// Only allies other than the caster get a callback and a 0.5 s gap. Three such allies give 1.5
	/// s of intervals before the removal step.
	/// </summary>
	public void AllOutAttack()
	{
        var allies = m_actor.GetActors(true);
        var seq = DOTween.Sequence();
        BattleManager.Instance.SkillSequenceList.Add(seq);
        for (int i = 0; i < allies.Count; i++)
	    {
	        if (allies[i] == m_actor)
	        {
                continue;
            }

	        // Gives each callback its own copy of the index instead of the shared loop variable.
	        var i1 = i;
	        seq.AppendCallback(() =>
	        {
                // The callback runs later, so the index and the null state are checked again
                // against the list at that moment.
                if (i1 < allies.Count && allies[i1] != null)
                {
                    allies[i1].CurrentATBPercentage = 100;
                    allies[i1].BasicInput();
                }
            });
	        seq.AppendInterval(0.5f);
	    }
        seq.AppendCallback(() => BattleManager.Instance.SkillSequenceList.Remove(seq));
        seq.Play();
	}
}
