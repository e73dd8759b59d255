/*
 * Runs a link attack for an actor that may need to close distance first. Entry does the ally
 * bonus-trait, Sanctuary and Wash handling, spends 100 ATB, plays the link animation, applies
 * per-character extras (perfect block, Gndarak's traits, Dardanelles range) and waits for combo
 * input. On input, LinkAttack checks the frontmost target: in range, the actor goes straight to
 * Skill1Release, Finisher or Attack; otherwise the same choice is stored as Preparation's
 * AfterChargeState and Preparation runs first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LinkAttackState : BehaviourState
{
	public LinkAttackState(Actor actor) : base(actor)
	{
		this.StateInitializer = new BehaviourState.StateInitializerDelegate(this.LinkAttackInitialize);
		this.State = new Action<float>(this.LinkAttack);

		base.IsReadInput = true;
	}

	private void LinkAttackInitialize(params object[] parameters)
	{
		// Execute traits after ally has performed a successful combo
		if (!m_actor.IsEnemy)
		{
			// Indexed by the cached attack counter, so this is the slot of the combo step that
			// triggered the link.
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
					// Scholar doubles only positive durations: 5 becomes 10, while 0 or -1 stay as
					// they are.
					int duration = currentItem.BonusTraitsDuration;
					if (this.m_actor.Traits.ContainsKey(TraitTypes.Scholar)) 
					{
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
					// Heals 2% of each ally's max health, truncated to int: 1000 max health heals
					// 20.
					allies[i].sb.HealAmount = (int)(allies[i].MaxHealth * 0.02f);
					allies[i].Health += allies[i].sb.HealAmount;
					if (!GeneralDataManager.Instance.PcLowSpecOn)
					{
						BattleManager.Instance.HealEffect(allies[i]);
					}

				}
				// Sanctuary fires once per link and is then removed.
				this.m_actor.RemoveTraits(TraitTypes.Sanctuary);
			}
			if (this.m_actor.Traits.ContainsKey(TraitTypes.Wash))
			{
				// One random ally, possibly the actor itself, loses its traits, and Wash is
				// consumed.
				Actor ally = this.m_actor.GetRandomActor(true);
				AudioController.Play("dispel");
				if (!GeneralDataManager.Instance.PcLowSpecOn)
				{
					BattleManager.Instance.DispelEffect(ally);
				}
				ally.RemoveTraits(false);

				this.m_actor.RemoveTraits(TraitTypes.Wash);
			}
			// Every ally link adds 10 to the link grade counter and unlocks the achievement at
			// index 3.
			BattleManager.Instance.LinkAttackGradeCounter += 10;
			SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[3]);
		}

		// The link spends one full 100-point ATB bar regardless of side.
		this.m_actor.CurrentATBPercentage -= 100f;

		// Camera speed divider is 1 here, unlike the 0.1 set by the ranged link.
		CameraFocusOnActor.Instance.CameraSpeedDivider = 1f;

		this.m_actor.SetUnloopedAnimation(this.m_actor.SpineAnimationList.Link, delegate ()
		{
			this.m_actor.WaitForComboInput();
		});

		// LinkAttack ignores input until Cancellable becomes true again.
		this.m_actor.Cancellable = false;

		this.m_actor.GhostingEffect.color = new UnityEngine.Color32(100, 120, 255, 0);
		this.m_actor.GhostingEffect.ghostingEnabled = true;

		// Extra effect for certain abilities
		if (m_actor.BaseStats.CharacterType == CharacterTypes.Zulfiqar || 
			m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarChaos || 
			m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarOrder || 
			m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarBoss || 
			m_actor.BaseStats.CharacterType == CharacterTypes.ZulfiqarEnemy || 
			m_actor.BaseStats.CharacterType == CharacterTypes.MjolnirOrder || 
			m_actor.BaseStats.CharacterType == CharacterTypes.Squire ||
			m_actor.Traits.ContainsKey(TraitTypes.Deflect))
		{
			// These character types, and any actor with Deflect, block perfectly during the link.
			m_actor.BlockState = Actor.BlockStates.Perfect;
		}

		if (m_actor.BaseStats.CharacterType == CharacterTypes.Gndarak)
		{
			// Gndarak gains RankSwitcher and Tenderize, each with duration -2, on every link.
			m_actor.AddOrUpdateTraits(TraitTypes.RankSwitcher, -2f, 100, false);
			m_actor.AddOrUpdateTraits(TraitTypes.Tenderize, -2f, 100, false);
		}

		if (m_actor.BaseStats.CharacterType == CharacterTypes.Dardanelles || 
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesChaos ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesOrder ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesBossLegate ||
			m_actor.BaseStats.CharacterType == CharacterTypes.DardanellesBossPrincess ||
			m_actor.BaseStats.CharacterType == CharacterTypes.GrimDardanellesChaos ||
			m_actor.BaseStats.CharacterType == CharacterTypes.GrimDardanellesOrder)
		{
			// Range is only raised, so a base range already at or above 9999 is kept.
			if (m_actor.BaseStats.Range < 9999f)
			{
				m_actor.BaseStats.Range = 9999f;
			}
		}
	}
	private void LinkAttack(float deltaTime)
	{
		if (this.m_actor.Cancellable && this.m_actor.ComboInput)
		{
			this.m_actor.ResetCombo();

			// A missing target takes the Preparation branch, the same as an out-of-range one.
			Actor target = this.m_actor.GetFrontmostActor();
			
			if (target != null && this.m_actor.IsActorInRange(target))
			{
				// Cripple and the enemy side both block the deathblow.
				if (BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter].IsSuper && 
					!this.m_actor.IsEnemy && !this.m_actor.Traits.ContainsKey(TraitTypes.Cripple))
				{
					BattleManager.Instance.isDeathblow = true;
					// Release instant skill
					this.m_actor.SetState(StateTypes.Skill1Release);			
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
			else
			{
				// Mirrors the in-range choice, but stores it so Preparation enters it after the
				// approach.
				if (BattleManager.Instance.ComboSlotItem[m_actor.CachedAttackCounter].IsSuper && !this.m_actor.IsEnemy && 
					!this.m_actor.Traits.ContainsKey(TraitTypes.Cripple))
				{
					(this.m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Skill1Release;
				}
				else if (this.m_actor.ActionPoint == 1)
				{
					(this.m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Finisher;
				}
				else
				{
					(this.m_actor.States[StateTypes.Preparation] as ChargeState).AfterChargeState = StateTypes.Attack;
				}
				// Preparation always runs here, and the stored AfterChargeState decides what
				// follows it.
				this.m_actor.SetState(StateTypes.Preparation);
			}
		}
	}
}
