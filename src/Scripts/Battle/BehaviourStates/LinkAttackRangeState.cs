/*
 * Runs a link attack for an actor that acts from where it stands. Entry applies an ally's combo
 * bonus trait, consumes Sanctuary and Wash, spends 100 ATB, plays the link animation with focus
 * effects, and waits for combo input after the animation. Once the actor is cancellable and input
 * has arrived, Attack picks the next state: a super slot starts the skill release (through
 * Preparation for a close-range cast), one remaining action point leads to Finisher, and anything
 * else to Attack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;

public class LinkAttackRangeState : BehaviourState
{
	public LinkAttackRangeState(Actor actor) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.LinkAttackRangeInitialize);
		this.State = new Action<float>(this.Attack);

		base.IsReadInput = true;
	}

	void LinkAttackRangeInitialize(params object[] parameters)
	{
		// Execute traits after ally has performed a successful combo
		if (!this.m_actor.IsEnemy)
		{
			// The slot is looked up by the actor's cached attack counter, so it is the combo step
			// that led into this link.
			SlotItem currentItem = BattleManager.Instance.ComboSlotItem[this.m_actor.CachedAttackCounter];
			if (currentItem.BonusTraits != TraitTypes.None)
			{
				if (currentItem.BonusTraits.Equals(TraitTypes.Dispel))
				{
					m_actor.RemoveTraits(false);

					AudioController.Play("dispel");
					if (!GeneralDataManager.Instance.PcLowSpecOn)
					{
						BattleManager.Instance.DispelEffect(m_actor);
					}
				}
				else
				{
					int duration = currentItem.BonusTraitsDuration;
					if (this.m_actor.Traits.ContainsKey(TraitTypes.Scholar))
					{	
						// Scholar doubles only positive durations: 5 becomes 10, while 0 or -1
						// pass through unchanged.
						if (duration > 0)
						{
							duration *= 2;
						}

					}

					this.m_actor.AddOrUpdateTraits(currentItem.BonusTraits, duration);
				}
			}

			if (this.m_actor.Traits.ContainsKey(TraitTypes.Sanctuary))
			{
				List<Actor> allies = this.m_actor.GetActors(true);
				AudioController.Play("heal01");
				for (int i = 0; i < allies.Count; i++)
				{
					// Each ally heals 2% of max health, truncated: 349 max health gives (int)6.98
					// = 6.
					allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.02f);
					allies[i].Health += allies[i].sb.HealAmount;
					if (!GeneralDataManager.Instance.PcLowSpecOn)
					{
						BattleManager.Instance.HealEffect(allies[i]);
					}

				}
				// Sanctuary is consumed after a single trigger.
				this.m_actor.RemoveTraits(TraitTypes.Sanctuary);
			}
			if (this.m_actor.Traits.ContainsKey(TraitTypes.Wash))
			{
				// Wash strips traits from one random ally, which may be the actor itself, and is
				// then consumed.
				Actor ally = this.m_actor.GetRandomActor(true);
				AudioController.Play("dispel");
				if (!GeneralDataManager.Instance.PcLowSpecOn)
				{
					BattleManager.Instance.DispelEffect(ally);
				}
				ally.RemoveTraits(false);

				this.m_actor.RemoveTraits(TraitTypes.Wash);
			}

			// Each ally link adds 10 to the battle's link grade counter and unlocks the
			// achievement at index 3.
			BattleManager.Instance.LinkAttackGradeCounter += 10;
			SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[3]);
		}

		// A link always costs one full 100-point ATB bar, for enemies too.
		this.m_actor.CurrentATBPercentage -= 100f;
		AudioController.Play("link01");
		if (!this.m_actor.IsEnemy)
		{
			BattleManager.Instance.AttackLink = false;
		}

		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(100, 120, 255, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;
		BattleManager.Instance.SpellActivateEffect(this.m_actor); 

		// VFX
		BattleManager.Instance.DisableOtherActors(null, true, 0.25f);

		CameraFocusOnActor.Instance.CameraSpeedDivider = 0.1f;

		if (m_actor.BaseStats.CharacterType == CharacterTypes.Dardanelles ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesChaos ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesOrder ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesBossPrincess ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesBossLegate)
		{
			// Dardanelles variants get a range large enough to reach any target.
			m_actor.Range = 99999f;
		}

		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Link, delegate ()
		{
			this.m_actor.WaitForComboInput();
		});
		
		// Attack reacts only while Cancellable is true, so input is ignored until it is set again.
		this.m_actor.Cancellable = false;
	}


	void Attack(float deltaTime)
	{
		if (this.m_actor.Cancellable && this.m_actor.ComboInput)
		{
			// The combo is reset first so the chosen next state starts from a clean combo.
			this.m_actor.ResetCombo();

			
			// Cripple blocks the deathblow, and enemies never take this branch.
			if (BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter].IsSuper && 
				!this.m_actor.IsEnemy && !this.m_actor.Traits.ContainsKey(TraitTypes.Cripple))
			{
				BattleManager.Instance.isDeathblow = true;
				
				// A close-range skill goes through Preparation, which then enters Skill1Release
				// via AfterChargeState.
				if ((this.m_actor.States[StateTypes.Skill1Cast] as SkillCastState).IsCloseRange)
				{
					(this.m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Skill1Release;
					this.m_actor.SetState(StateTypes.Preparation);
				}
				else
				{
					this.m_actor.SetState(StateTypes.Skill1Release);
				}
				
			}
			else if (this.m_actor.ActionPoint == 1)
			{
				this.m_actor.SetState(StateTypes.Finisher);
			}
			else
			{
				this.m_actor.SetState(StateTypes.Attack);
			}
		}
	}
}
