/*
 * Runs the Grim boss, which needs 300 ATB to act. Its first action summons two reinforcements
 * drawn from a shuffled roster, then discards the rest of the roster. Once the roster is empty, it
 * drops its BreakEndurance trait and alternates at random between a barrage and Skill1Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrimBehaviour : AIBehaviour
{
	public List<CharacterTypes> ReinforcementList;

	public GrimBehaviour (Actor actor) : base (actor)
	{
		State = BehaviourUpdate;
		m_actor.States.Add (StateTypes.Break, new BreakState (m_actor));
		m_actor.States.Add (StateTypes.WakeUpAttack, new WakeUpAttackState (m_actor));
		m_actor.AIAPDecision = true;
		// This replaces any existing Skill2Release with SpellBarrage, using the indexer so it does
		// not fail if the key already exists.
		m_actor.States[StateTypes.Skill2Release] = new SpellBarrage (m_actor, OverdriveAlligntment.None);

		// The Grim2 type uses a different four-character roster. Shuffling makes the two summoned
		// characters vary between fights.
		if (m_actor.BaseStats.CharacterType == CharacterTypes.Grim2) {
			ReinforcementList = new List<CharacterTypes> () {
				CharacterTypes.Dardanelles,
				CharacterTypes.Longinus,
				CharacterTypes.Winchester,
				CharacterTypes.Zulfiqar,
			};
		} else {
			ReinforcementList = new List<CharacterTypes> () {
				CharacterTypes.Apollon,
				CharacterTypes.Dardanelles,
				CharacterTypes.Longinus,
				CharacterTypes.Mjolnir,
			};
		}
		ReinforcementList.Shuffle ();
		// BreakEndurance lasts until the roster has been used up.
		m_actor.AddOrUpdateTraits (TraitTypes.BreakEndurance, -1f, 100, false);

	}

	public void BehaviourUpdate (float deltaTime)
	{

		if (m_actor.CurrentState == m_actor.States [StateTypes.Idle]) {
			Decision = false;
		}

		if (Decision || m_actor.CurrentATBPercentage < 300) {
			return;
		}


		if (ReinforcementList.Count > 0) {
			AudioController.PlayVoice ("VOICE_grim", "grim_laugh");
			BattleManager.Instance.ShowSkillName ("d_Soulmancy", m_actor.IsEnemy);
			SummonChaosOrderVariant(2);
		} else {
			if (m_actor.Traits.ContainsKey (TraitTypes.BreakEndurance) && ReinforcementList.Count == 0) {
				m_actor.RemoveTraits (TraitTypes.BreakEndurance);
			}
			int rand = UnityEngine.Random.Range (0, 2);
			// The barrage is only chosen when the enemy side has more than one member. It drives
			// the gauge to -500, and the clamp below leaves that negative value in place, so this
			// action needs 800 ATB before the next one instead of 300.
			if (rand == 0 && BattleManager.Instance.Enemies.Count > 1) {
				m_actor.SetState (StateTypes.Skill2Release, new object[] { "d_Furious_Charge" });
				m_actor.CurrentATBPercentage = -500;
			} else {
				m_actor.SetState (StateTypes.Skill1Release);
			}
		}
		Decision = true;
		if (m_actor.CurrentATBPercentage > 0)
			m_actor.CurrentATBPercentage = 0;
	}
	/// <summary>
	/// Each pass upgrades the roster's head entry to a Grim variant named from that character's
	/// save record. A ChaosModifier of 3 or more gives the Order form, and an OrderModifier of 3 or
	/// more gives the Chaos form. When both or neither reach 3, a coin flip decides. Enum.Parse
	/// throws if the built name is not a CharacterTypes member. The summon is placed 250 units
	/// along BackMultiplier, gets a permanent Barrier, and is removed from the head. Clear then
	/// discards any leftovers, so with count 2 and four entries only two ever appear.
	/// </summary>
	public void SummonChaosOrderVariant(int count){

		for (int i = 0; i < count; i++) {
			CharacterSaveData csd = GeneralDataManager.CharacterRecordDictionary [ReinforcementList [0]];
			string chara = ReinforcementList [0].ToString ();
			if (csd.ChaosModifier >= 3 && csd.OrderModifier >= 3) {
				int statrand = UnityEngine.Random.Range (0, 2);
				if (statrand == 0) {
					chara = "Grim" + chara + "Order";
					ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);
				} else {
					chara = "Grim" + chara + "Chaos";
					ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);

				}
			} else if (csd.ChaosModifier >= 3) {
				chara = "Grim" + chara + "Order";
				ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);
			} else if (csd.OrderModifier >= 3) {
				chara = "Grim" + chara + "Chaos";
				ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);
			} else {
				int statrand = UnityEngine.Random.Range (0, 2);
				if (statrand == 0) {
					chara = "Grim" + chara + "Order";
					ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);
				} else {
					chara = "Grim" + chara + "Chaos";
					ReinforcementList [0] = (CharacterTypes)Enum.Parse (typeof(CharacterTypes), chara);
				}
			}
			BattleManager.Instance.SpellActivateEffect (m_actor);
			AudioController.Play ("resurrection01");
			BattleManager.Instance.ResurrectEffect (m_actor);
			Actor reincharacter = BattleManager.Instance.SummonEnemyCharacter (ReinforcementList [0], new Vector3 (m_actor.Position.x + (250 * m_actor.BackMultiplier), 0, UnityEngine.Random.Range (-30f, 0f)), false, 0, 1, "");
			reincharacter.AddOrUpdateTraits (TraitTypes.Barrier, -1, 100);
			ReinforcementList.RemoveAt (0);
		}
		ReinforcementList.Clear();
	}
}
