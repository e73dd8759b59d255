/*
 * Makes the caster's allies attack one after another. ReleaseInitialize plays a warcry and the
 * Skill3 animation, which returns to Idle, then builds the attack sequence at once. For each ally
 * except the caster, AllOutAttack fills its ATB to 100 and calls BasicInput, one second apart. The
 * sequence stays in SkillSequenceList until its final callback removes it.
 */
using UnityEngine;
using DG.Tweening;

public class Chaaarge : SkillReleaseState
{
	public Chaaarge( Actor actor, OverdriveAlligntment type = OverdriveAlligntment.None ) : base(actor){
		StateInitializer = new StateInitializerDelegate (ReleaseInitialize);
		State = Release;

		SkillName = "d_charge";
		IsRechargingBP = false;
		Cost = 3 ;
		CastTime = 3f;
		IsCloseRange = false;
		IsOverdrive = false;
		OverdriveType = type ;

	}

	protected override void ReleaseInitialize( params object[] Parameters )
	{
		BasicInitialize (Parameters);
		AudioController.Play ("GoblinWarcry01");
		m_actor.SetUnloopedAnimation(m_actor.SpineAnimationList.Skill3, delegate {
			m_actor.SetState(StateTypes.Idle);
		});

		m_actor.GhostingEffect.ghostingEnabled = true;

		AllOutAttack ();
	}

	public void AllOutAttack()
	{
		var allies = m_actor.GetActors (true);
		Sequence seq = DOTween.Sequence ();
		BattleManager.Instance.SkillSequenceList.Add (seq);

		for(int i = 0 ; i < allies.Count ; i++)
		{
			if( allies[i] == m_actor )
			{
				continue;
			}
			// Copies i so each callback reads its own index, not the loop variable's final value.
			int index = i;
			seq.AppendCallback (delegate 
			{
				// Checked when the callback fires, not when queued, so an index past the list's
				// end, a null ally or one in its Die state is skipped.
				if ( index < allies.Count && allies[index] != null && allies[index].CurrentState != allies[index].States[StateTypes.Die] )
				{
					allies [index].CurrentATBPercentage = 100f;
					allies [index].BasicInput ();
				}
			});
			// E.g. with the caster plus three allies, the allies act at 0, 1 and 2 seconds and the
			// removal callback runs at 3.
			seq.AppendInterval (1f);
		}

		seq.AppendCallback (delegate {
			BattleManager.Instance.SkillSequenceList.Remove(seq);
		});
		seq.Play ();
	}
}
