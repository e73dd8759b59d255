/*
 * Runs the battle lifecycle for BattleManager. StartBattle prepares actors, resets per-battle
 * flags and either fires a BattleStart event or moves the stage into battle state. CheckBattleEnd
 * decides whether one side has lost. On a win it runs a BattleEnd event or starts the EndBattle
 * coroutine, which waits for VFX and skill sequences to drain (force-clearing them after 4
 * seconds) and then tears down enemies, UI and camera framing. Between those points the code
 * rotates formations, pauses and resumes actors and effects for hit-stops, drives the combo slot
 * UI and keeps three overdrive gauges bounded by the three skill costs. VFXItem pairs a particle
 * system with an optional tween so both can be paused and resumed together.
 */
using BattleCanvas;
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public partial class BattleManager : MonoBehaviour {

	/// <summary>
	/// Blinks the leader's button background every 0.25 seconds until at least one ally exists or
	/// the game is over. The check runs after each wait, so the button always blinks at least once
	/// before the object is hidden again.
	/// </summary>
	public IEnumerator MashTriangleNotification() {
		AllyLeader.sb.gameObject.SetActive(true);
		AllyLeader.sb.ButtonBackground.enabled = true;
		while (true) {
			// Each tween runs for 0.125 seconds, half the wait, so alpha reaches exactly 0 or 1
			// before the next exact comparison picks the opposite target.
			DG.Tweening.DOTween.To(() => AllyLeader.sb.ButtonBackground.alpha, x => AllyLeader.sb.ButtonBackground.alpha = x, AllyLeader.sb.ButtonBackground.alpha == 1 ? 0 : 1, 0.125f).SetEase(Ease.OutQuad);
			yield return new WaitForSeconds(0.25f);
			if (Allies.Count > 0 || IsGameOver) {
				break;
			}
		}
		AllyLeader.sb.ButtonBackground.enabled = false;
		AllyLeader.sb.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns at once, after blocking input; the fade and the scene choice run inside the DOTween
	/// sequence. The sequence waits `delay` seconds, fades to black and hides the result screen
	/// over 1 second, then picks the next scene after one more second.
	/// </summary>
	public void NextStage(float delay = 0) {
		IsReadInput = false;

		Sequence s = DOTween.Sequence();
		s.AppendInterval(delay);
		s.AppendCallback(() => {
									 DOTween.To(() => OpEndFadeSprite.color, x => OpEndFadeSprite.color = x, new Color32(0, 0, 0, 255), 1f).SetEase(Ease.OutQuad);
									 DOTween.To(() => ResultScreenWidget.alpha, x => ResultScreenWidget.alpha = x, 0f, 1f).SetEase(Ease.OutQuad);
								 });
		s.AppendInterval(1);
		s.AppendCallback(() => {
							if (GeneralDataManager.Instance.CurrentStageID != StageManager.Instance.StageID) {
								Debug.Log("Flag1");
								if (!StageDataManager.Data[StageManager.Instance.StageID].IsEventStage) {
									GeneralDataManager.LastStageID = StageManager.Instance.StageID;
									Debug.Log("Flag2");
								}
								LoadingManager.Instance.PreLoadLevel("StageScene");
							}
							else {
								// Scene choice from the current stage's data: credits take
								// priority. Otherwise, an event stage restores LastStageID, and a
								// stage whose RemovedStageAfterClear equals its own ID is replaced
								// by its EvolvedStageAfterClear. The map scene name then gets the
								// game version appended.
								if (StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].LoadCredits) {
									Debug.Log("Flag3");
									LoadingManager.Instance.PreLoadLevel("CreditScene");
								}
								else {
									Debug.Log("Flag4");
									if (StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStage) {
										Debug.Log("Flag5");
										GeneralDataManager.Instance.CurrentStageID = GeneralDataManager.LastStageID;
									}
									else if (StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].RemovedStageAfterClear == GeneralDataManager.Instance.CurrentStageID) {
										Debug.Log("Flag6");
										GeneralDataManager.Instance.CurrentStageID = StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].EvolvedStageAfterClear;
									}
									LoadingManager.Instance.PreLoadLevel("MapScene" + GeneralDataManager.Instance.Version);
								}
							}
						});
		s.Play();
	}

	public void ToggleUI() {
		UIGameObject.SetActive(!UIGameObject.activeInHierarchy);
	}

	/// <summary>
	/// ResetCameraNow stays true for 4 seconds. The camera refocuses on the leader only if
	/// CameraMovementEnabled is true when the wait ends.
	/// </summary>
	public IEnumerator ResetCamera() {
		ResetCameraNow = true;
		yield return new WaitForSeconds(4);
		if (CameraMovementEnabled) {
			CameraFocusOnActor.Instance.ResetDelta();
			CameraFocusOnActor.Instance.SetActor(AllyLeader, true);
		}
		ResetCameraNow = false;
	}

	/// <summary>
	/// A pending TempTroopInput is returned once and then reset to None. Otherwise it returns the
	/// first of Circle, Cross and Square that no ally holds, or None when all three are taken.
	/// Example: allies hold Cross and Circle, so the result is Square.
	/// </summary>
	public static Actor.PlayerTroopInputs GetUnassignedActionInputButton() {
		if (TempTroopInput != Actor.PlayerTroopInputs.None) {
			Actor.PlayerTroopInputs inputEnum = TempTroopInput;
			TempTroopInput = Actor.PlayerTroopInputs.None;
			return inputEnum;
		}
		List<Actor.PlayerTroopInputs> inputs = new List<Actor.PlayerTroopInputs> {
			Actor.PlayerTroopInputs.Circle,
			Actor.PlayerTroopInputs.Cross,
			Actor.PlayerTroopInputs.Square
		};
		foreach (Actor ally in Instance.Allies) {
			Actor.PlayerTroopInputs type = ally.PlayerTroopInput;
			if (inputs.Contains(type)) {
				inputs.Remove(type);
			}
		}
		if (inputs.Count > 0) {
			return inputs[0];
		}
		return Actor.PlayerTroopInputs.None;
	}

	/// <summary>
	/// Moves the last ally to the front (SwitchFormation with isReverse false). The flag is set
	/// even when there is only one ally and nothing moves.
	/// </summary>
	public void SwitchClockwise() {
		if (Allies.Count > 1) {
			SwitchFormation(false, Allies[Allies.Count - 1]);
		}
		isSwitchCW = true;
	}

	/// <summary>
	/// Moves the first ally to the back. As with clockwise, the flag is set whether or not a move
	/// happened.
	/// </summary>
	public void SwitchCounterClockwise() {
		if (Allies.Count > 1) {
			SwitchFormation(true, Allies[0]);
		}
		isSwitchCCW = true;
	}

	/// <summary>
	/// Rotates the target to the front (isReverse false) or back (true) of its own side's list,
	/// while the others keep their order. Example: [A,B,C] with target C, not reversed, becomes
	/// [C,A,B]; with target A, reversed, it becomes [B,C,A]. Nothing happens for null, Stationary
	/// or Health below 1 targets, or targets not in the list.
	/// </summary>
	public void SwitchFormation(bool isReverse, Actor targetActor) {
		if (targetActor == null || targetActor.Traits.ContainsKey(TraitTypes.Stationary) || targetActor.Health < 1) {
			return;
		}
		List<Actor> troopContainer = targetActor.IsEnemy ? Enemies : Allies;

		if (isReverse == false) {
			if (troopContainer.Count > 1) {
				int index = troopContainer.IndexOf(targetActor);
				Debug.Log("ti:" + index);
				if (index >= 0) {
					Actor temp = troopContainer[index];
					// The loop copies from the target's index downward, so each slot takes its
					// predecessor before that predecessor is overwritten; the saved target then
					// fills slot 0.
					for (int i = index; i > 0; i--) {
						troopContainer[i] = troopContainer[i - 1];
					}
					troopContainer[0] = temp;
				}
			}
		} else {
			if (troopContainer.Count > 1) {
				int index = troopContainer.IndexOf(targetActor);
				Debug.Log("ti:" + index);
				if (index >= 0) {
					Actor temp = troopContainer[index];
					for (int i = index; i < troopContainer.Count - 1; i++) {
						troopContainer[i] = troopContainer[i + 1];
					}
					troopContainer[troopContainer.Count - 1] = temp;
				}
			}
		}
	}

	/// <summary>
	/// Fades every revivable enemy to transparent black, hides its shadow and ghosting, and kills
	/// tweens keyed by its instance ID. Walking from the end keeps the remaining indices valid if
	/// RemoveCharacter shrinks Enemies.
	/// </summary>
	public void CancelAllRevivableSequence() {
		for (int i = Enemies.Count - 1; i >= 0; i--) {
			if (Enemies[i].Traits.ContainsKey(TraitTypes.Revivable)) {
				Actor dead = Enemies[i];
				DOTween.Kill(dead.GetInstanceID());
				DOTween.To(() => dead.SpineColor, x => dead.SpineColor = x, new Color32(0, 0, 0, 0), 1f);
				dead.Shadow.gameObject.SetActive(false);
				dead.GhostingEffect.ghostingEnabled = false;
				RemoveCharacter(dead, 3);
			}
		}
	}

	/// <summary>
	/// Collects revivable enemies whose current state is their Die state. If there are no allies
	/// and no leader, every actor goes idle and is disabled. If no enemies remain, or every
	/// remaining enemy is a dead revivable, the battle ends. Example: two enemies, both revivable
	/// and dying, makes the counts equal, so the win path runs.
	/// </summary>
	public void CheckBattleEnd() {
		List<Actor> revivableAndDead = new List<Actor>();
		for (int i = 0; i < Enemies.Count; i++) {
			if (Enemies[i].Traits.ContainsKey(TraitTypes.Revivable)) {
				if (Enemies[i].CurrentState == Enemies[i].States[StateTypes.Die]) {
					revivableAndDead.Add(Enemies[i]);
				}
			}
		}

		if (Allies.Count == 0 && AllyLeader == null) {
			for (int i = 0; i < AllActors.Count; i++) {
				if (AllActors[i] != null) {
					AllActors[i].SetAnimation(AllActors[i].SpineAnimationList.Idle, true);
					AllActors[i].enabled = false;
				}
			}
		}
		else if (Enemies.Count == 0 || Enemies.Count == revivableAndDead.Count) {
			// With zero enemies both counts are 0, so this also holds; CancelAllRevivableSequence
			// then finds nothing to cancel.
			if (Enemies.Count == revivableAndDead.Count) {
				CancelAllRevivableSequence();
			}
			// The first BattleEnd event in the pool takes over ending the battle; EndBattle starts
			// directly only when none matches.
			if (BattleEventPool.Count > 0) {
				bool found = false;
				for (int i = 0; i < BattleEventPool.Count; i++) {
					if (BattleEventPool[i].EventTrigger == BattleEventTrigger.BattleEnd) {
						BattleEventPool[i].ExecuteEvent();
						found = true;
						break;
					}
				}
				if (found == false) {
					StartCoroutine(EndBattle());
				}
			}
			else {
				StartCoroutine(EndBattle());
			}
		}
	}
	/// <summary>
	/// The same event-or-EndBattle dispatch as CheckBattleEnd's win path, with no check of who is
	/// left standing.
	/// </summary>
	public void ProceedToEndBattle() {
		if (BattleEventPool.Count > 0) {
			for (int i = 0; i < BattleEventPool.Count; i++) {
				if (BattleEventPool[i].EventTrigger == BattleEventTrigger.BattleEnd) {
					BattleEventPool[i].ExecuteEvent();
					return;
				}
			}
			StartCoroutine(EndBattle());
		}
		else {
			StartCoroutine(EndBattle());
		}
	}

	/// <summary>
	/// Returns the first pooled event with this trigger, or null.
	/// </summary>
	public BattleEvent GetEvent(BattleEventTrigger trigger) {
		for (int i = 0; i < BattleEventPool.Count; i++) {
			if (BattleEventPool[i].EventTrigger == trigger) {
				return BattleEventPool[i];
			}
		}
		return null;
	}

	public void SetCurtain(bool active) {
		if (active) {
			OpEndFadeSprite.alpha = 1;
		} else {
			OpEndFadeSprite.alpha = 0;
		}
	}

	/// <summary>
	/// The guarded block runs once per battle, because StartBattle re-arms IsEndingBattle: it
	/// queues the encounter, invokes OnBattleEnd once and clears it, and zeroes the force counter.
	/// The loop then waits frame by frame while VFX or skill sequences remain. Once 4 seconds have
	/// built up, it strips traits whose Duration is -2, stops every VFX and kills every sequence,
	/// forcing them to complete.
	/// </summary>
	public IEnumerator EndBattle(bool continueStage = true) {
		AudioController.SetCategoryVolume("BGM", GeneralDataManager.Instance.BGMVolume);
		if (IsEndingBattle == false && IsGameOver == false) {
			IsEndingBattle = true;
			StageManager.Instance.AddEncounterToQueue();
			if (OnBattleEnd != null) {
				OnBattleEnd.Call();
				OnBattleEnd = null;
			}
			m_forceEndBattleCounter = 0;

		}
		while (VFXList.Count > 0 || SkillSequenceList.Count > 0) {
			m_forceEndBattleCounter += Time.deltaTime;
			if (m_forceEndBattleCounter >= 4) {
				// This local list, built from the leader's GetActors(true), shadows the AllActors
				// member used elsewhere in the class.
				List<Actor> AllActors = AllyLeader.GetActors(true);
				for (int i = 0; i < AllActors.Count; i++) {
					// Keys are collected during the foreach and removed in a second loop, so
					// Traits is not changed while it is being enumerated.
					List<TraitTypes> RemoveThisIndex = new List<TraitTypes>();
					foreach (KeyValuePair<TraitTypes, BehaviourTrait> trait in AllActors[i].Traits) {
						if (trait.Value.Duration == -2) {
							RemoveThisIndex.Add(trait.Key);
						}
					}
					for (int j = 0; j < RemoveThisIndex.Count; j++) {
						AllActors[i].RemoveTraits(RemoveThisIndex[j]);
					}
				}
				for (int i = VFXList.Count - 1; i >= 0; i--) {
					VFXList[i].VFXPS.Stop();
					VFXList.Remove(VFXList[i]);
				}
				for (int i = SkillSequenceList.Count - 1; i >= 0; i--) {
					SkillSequenceList[i].Kill(true);
					SkillSequenceList.Remove(SkillSequenceList[i]);
				}
			}
			yield return null;
		}
		// EnemySpineList was filled in StartBattle, so this deactivates exactly the spines from
		// this battle's starting enemies.
		for (int i = 0; i < EnemySpineList.Count; i++) {
			EnemySpineList[i].IsActive = false;
		}
		m_forceEndBattleCounter = 0;
		// Undoes the battle framing: ground objects fade back in, input returns and the event pool
		// empties. The camera returns to height 195 at CAMERA_Z, and the boss zoom values from
		// CheckIsBossBattle (X offset, orthographic size 135, VFX scale 600 by 320) are restored.
		if (continueStage) {
			SetGroundObjectAlpha(255);
			StageManager.ExitingBattle();
			IsReadInput = true;
			BattleEventPool.Clear();

			CurrentCameraPosition = new Vector3(CameraFocusOnActor.Instance.transform.localPosition.x, 195f, CAMERA_Z);
			// The camera is moved only when its z is below the target z.
			if (CameraFocusOnActor.Instance.transform.localPosition.z < CurrentCameraPosition.z) {
				CameraFocusOnActor.Instance.transform.DOLocalMove(CurrentCameraPosition, 1).SetEase(Ease.OutQuad);
			}
			CameraFocusOnActor.Instance.CameraXOffset = 0;
			UICamera.orthographicSize = 135;
			LineSurpriseVFX.transform.localScale = new Vector3(600, 320, 0);
		}
		SetChainLabelVisibility(false);
		SkillNameLabel.cachedGameObject.SetActive(false);
		SkillNameBG.cachedGameObject.SetActive(false);

		for (int i = 0; i < Allies.Count; i++) {
			Allies[i].RemoveAllTraits();
			Allies[i].sb.gameObject.SetActive(false);
		}
		if (Enemies.Count > 0) {
			// Enemies are removed from the back, and continueStage is passed on to
			// RemoveCharacter.
			for (int i = Enemies.Count - 1; i >= 0; i--) {
				RemoveCharacter(Enemies[i], 3, continueStage);
			}
		}
		SetBreakMode(false);
		SetBattleUIVisibility(false, false);

		// The achievement needs no allies left, the Princess version and a stage that is not a
		// town.
		if (Allies.Count == 0) {
			if (GeneralDataManager.Instance.Version == GameVersion.Princess && !StageDataManager.Data[StageManager.Instance.StageID].IsTown) {
				SteamAchievements.Instance.UnlockAchievement(SteamAchievements.Instance.m_Achievements[14]);
			}
		}
		CameraFocusOnActor.Instance.ResetDelta();
		CameraFocusOnActor.Instance.SetActor(AllyLeader, true);

	}

	/// <summary>
	/// Resets the fade texture's scale to 1 and stretches its X scale to 10 over 0.75 seconds.
	/// </summary>
	public void FadeScreen() {
		FadeTexture.cachedTransform.localScale = Vector3.one;
		FadeTexture.cachedTransform.DOScaleX(10, 0.75f);
	}

	/// <summary>
	/// Fades only at game start on non-town stages, and hides ground objects (EndBattle brings them
	/// back). Allies start at ATB 300. EnemySpineList is rebuilt from the current enemies, and the
	/// attack, magic and ending flags are cleared so EndBattle's one-time block can run again.
	/// SetToBattleState runs directly only when no BattleStart event exists.
	/// </summary>
	public void StartBattle() {
		if (isGameStart && !StageDataManager.Data[StageManager.Instance.StageID].IsTown) {
			FadeScreen();
		}
		SetGroundObjectAlpha(0);
		for (int i = 0; i < Allies.Count; i++) {
			Allies[i].CurrentATBPercentage = 300;
			Allies[i].BattlePreparation();
		}
		EnemySpineList.Clear();
		for (int i = 0; i < Enemies.Count; i++) {
			Enemies[i].BattlePreparation();
			EnemySpineList.Add(Enemies[i].SpineAnimation);
		}
		ResetAutoSkillUI(false);
		TriggerCardGameObject.SetActive(ActionTrigger.SkillID != TriggerSkillID.None);
		CurrentAttacker = null;
		CurrentAllyAttacker = null;
		isPlayerMagic = false;
		MagicJammer = false;
		ComebackState = false;
		IsEndingBattle = false;
		bool noStartEvent = true;
		for (int i = 0; i < BattleEventPool.Count; i++) {
			if (BattleEventPool[i].EventTrigger == BattleEventTrigger.BattleStart) {
				BattleEventPool[i].ExecuteEvent();
				noStartEvent = false;
				break;
			}
		}
		if (noStartEvent) {
			StageManager.SetToBattleState();
		}
	}

	/// <summary>
	/// Returns true when the chosen side has at most one member, including when it has none.
	/// </summary>
	public bool CheckLastStand(bool isEnemy) {
		if (!isEnemy) {
			if (Allies.Count > 1) {
				return false;
			}
		}
		else if (Enemies.Count > 1) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// A non-null EnemyLeader counts as a boss fight. The leader's camera offset shifts the camera,
	/// and the absolute value of its z widens the view. Example: an offset z of -50 gives
	/// orthographic size 135 + 50/5 = 145 and a VFX scale of 650 by 370. The checkpoint is saved
	/// only in that case.
	/// </summary>
	public void CheckIsBossBattle() {
		if (EnemyLeader != null) {
			ShowBossHealthBar();
			CurrentCameraPosition = new Vector3(CameraFocusOnActor.Instance.transform.localPosition.x, 195f, CAMERA_Z_BOSS) + EnemyLeader.BaseStats.CameraOffset;
			CameraFocusOnActor.Instance.transform.DOLocalMove(CurrentCameraPosition, 1).SetEase(Ease.OutQuad);
			CameraFocusOnActor.Instance.CameraXOffset = EnemyLeader.BaseStats.CameraOffset.x;
			float zoomOffset = Mathf.Abs(EnemyLeader.BaseStats.CameraOffset.z);
			UICamera.orthographicSize = 135 + zoomOffset / 5;
			LineSurpriseVFX.transform.localScale = new Vector3(600 + zoomOffset, 320 + zoomOffset, 0);
			CheckpointManager.SaveCheckpoint();
		}
		else {
			BossHealthBar.gameObject.SetActive(false);
		}
		CameraFocusOnActor.Instance.ResetDelta(1f);
		CameraFocusOnActor.Instance.SetActor(AllyLeader, false);
	}

	/// <summary>
	/// Hit-stop: pauses every actor except `actor`, which is resumed, and sets TimeScale. With
	/// resume, EnableAllActors is scheduled after `duration`. Without resume, any pending sequence
	/// is killed with completion requested and no new timer is set, so the pause lasts until
	/// EnableAllActors runs.
	/// </summary>
	public void DisableOtherActors(Actor actor = null, bool enabled = true, float duration = 0, float timeScale = 0, bool impactVFX = false, float zoomPercentage = 0.1f, bool pauseVFX = false, bool resume = true) {
		if (resume == true) {
			disableSeq = DOTween.Sequence();
			disableSeq.AppendInterval(duration);
			disableSeq.AppendCallback(EnableAllActors);
			disableSeq.Play();
		}
		else if (disableSeq != null) {
			disableSeq.Kill(true);
		}

		TimeScale = timeScale;
		for (int i = 0; i < AllActors.Count; i++) {
			if (actor != null && AllActors[i] == actor) {
				AllActors[i].Resume(false);
			}
			else {
				AllActors[i].Pause(enabled, duration, timeScale, impactVFX, zoomPercentage);
			}
		}
		// Optionally freezes effects too: particles, their tweens, skill sequences, the skill-name
		// tween, the charge and orb effects, and the SFX audio category.
		if (pauseVFX) {
			for (int i = 0; i < VFXList.Count; i++) {
				VFXList[i].VFXPS.Pause();
				if (VFXList[i].VFXSeq != null) {
					VFXList[i].VFXSeq.Pause();
				}
			}
			for (int i = 0; i < SkillSequenceList.Count; i++) {
				SkillSequenceList[i].Pause();
			}
			if (skillNameSeq != null) {
				skillNameSeq.Pause();
			}
			SpellChargedVFX.Pause();
			if (MagicOrbVFX != null) {
				MagicOrbVFX.Pause();
			}
			AudioController.PauseCategory("SFX");
		}
	}

	/// <summary>
	/// Resumes every actor and replays each PauseSeq that is not playing. It also resumes all
	/// effects and SFX, whether or not DisableOtherActors paused them.
	/// </summary>
	public void EnableAllActors() {
		for (int i = 0; i < AllActors.Count; i++) {
			if (AllActors[i].PauseSeq != null && !AllActors[i].PauseSeq.IsPlaying()) {
				AllActors[i].PauseSeq.Play();
			}
			AllActors[i].Resume();
		}
		for (int i = 0; i < VFXList.Count; i++) {
			if (VFXList[i].VFXPS.isPaused) {
				VFXList[i].VFXPS.Play();
			}
			if (VFXList[i].VFXSeq != null) {
				VFXList[i].VFXSeq.Play();
			}
		}
		for (int i = 0; i < SkillSequenceList.Count; i++) {
			SkillSequenceList[i].Play();
		}
		if (skillNameSeq != null) {
			skillNameSeq.Play();
		}
		SpellChargedVFX.Play();
		if (MagicOrbVFX != null) {
			MagicOrbVFX.Play();
		}
		AudioController.UnpauseCategory("SFX");
	}

	/// <summary>
	/// Only an enemy that is the current attacker is cleared; ally attackers are left as they are.
	/// </summary>
	public void ResetAttackFlag(Actor actor) {
		if (actor.IsEnemy) {
			if (CurrentAttacker == actor) {
				CurrentAttacker = null;
			}
		}
	}

	/// <summary>
	/// The cut-in shows only when entering break with the leader alive. In break, allies get ATB
	/// 300 and a blue indicator; outside it the indicator turns white. BreakMode is set after the
	/// UI changes.
	/// </summary>
	public void SetBreakMode(bool isBreak) {
		if (isBreak && AllyLeader.Health > 0) {
			ShowBreakModeCutIn();
		}
		for (int i = 0; i < Allies.Count; i++) {
			if (isBreak) {
				Allies[i].CurrentATBPercentage = 300;
				Allies[i].sb.APUsableIndicator.color = new Color32(125, 170, 255, 255);
			}
			else {
				Allies[i].sb.APUsableIndicator.color = new Color32(255, 255, 255, 255);
			}
		}
		BreakMode = isBreak;
	}

	/// <summary>
	/// Returns the slot index of the character in CurrentFormation, or -1 when it is absent.
	/// </summary>
	public int GetActorFormation(CharacterTypes character) {
		for (int i = 0; i < CurrentFormation.Length; i++) {
			if (CurrentFormation[i] == character) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// True whenever the counter is a multiple of the requirement. Example: with requirement 3,
	/// counters 0, 3 and 6 count, so a counter of 0 counts too.
	/// </summary>
	public bool IsSuperAttack() {
		return ComboSlotCounter % SuperAttackHitRequirement == 0;
	}

	/// <summary>
	/// The requirement is clamped to the range 1 to 7, and only slot requirement - 1 is marked
	/// super. Example: 3 + 5 = 8 clamps to 7, so slot 6 becomes super.
	/// </summary>
	public void UpdateComboSlotCount(int amount) {
		SuperAttackHitRequirement += amount;
		SuperAttackHitRequirement = Mathf.Clamp(SuperAttackHitRequirement, 1, 7);
		for (int i = 0; i < ComboSlotItem.Length; i++) {
			if (i == SuperAttackHitRequirement - 1) {
				ComboSlotItem[i].SetSuper(true, true);
			}
			else {
				ComboSlotItem[i].SetSuper(false, true);
			}
		}
		ResetAutoSkillUI(true);
	}

	public void UpdateComboSlot(int index, float bonusDamageModifier, TraitTypes bonusTraits, int duration, bool isSuper) {
		ComboSlotItem[index].SetValue(bonusDamageModifier, bonusTraits, duration, isSuper);
	}

	public void UpdateComboSlotModifier(int index, float bonusDamageModifier) {
		ComboSlotItem[index].SetModifier(bonusDamageModifier);
	}

	public void UpdateComboSlotTraits(int index, TraitTypes bonusTraits, int duration) {
		ComboSlotItem[index].SetTraits(bonusTraits, duration);
	}

	public void UpdateComboSlotSuper(int index, bool isSuper) {
		ComboSlotItem[index].SetSuper(isSuper);
	}

	/// <summary>
	/// Tweens each hideable ground renderer's tint alpha over 0.5 seconds: 0 hides them and 255
	/// shows them.
	/// </summary>
	public void SetGroundObjectAlpha(byte alpha) {
		Renderer[] renderers = GroundManager.Instance.HideableObject;
		for (int i = 0; i < renderers.Length; i++) {
			renderers[i].material.DOColor(new Color32(255, 255, 255, alpha), 0.5f);
		}
	}

	/// <summary>
	/// Jamming empties all three gauges. Unjamming with recover refills each gauge to its skill's
	/// cost and plays the orb-destroyed effect. The orb is hidden on any unjam.
	/// </summary>
	public void SetMagicJammer(bool jammer, bool recover = false) {
		MagicJammer = jammer;
		if (MagicJammer) {
			MainODGauge = 0;
			UpODGauge = 0;
			DownODGauge = 0;
		}
		else {
			if (recover) {
				MainODGauge = skill.Cost;
				UpODGauge = Lskill.Cost;
				DownODGauge = Rskill.Cost;

				if (MagicOrbVFX != null) {
					HydraOrbDestroyedEffect(MagicOrbVFX.transform);
				}
			}
			if (MagicOrbVFX != null) {
				MagicOrbVFX.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The sum of the three skill costs, the same values FullMagicRestore writes into the gauges.
	/// </summary>
	public int GetMaxMagicPower() {
		int total = skill.Cost + Lskill.Cost + Rskill.Cost;
		return total;
	}

	/// <summary>
	/// Adds the product rounded up to each gauge, with no upper clamp here. Example: a product of
	/// 2.1 adds 3 to each gauge.
	/// </summary>
	public void RestoreExtraPrincessMagic(float amount) {
		PrincessMagicRestoreVFX();
		AudioController.Play("desperatecharge");
		MainODGauge += Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
		UpODGauge += Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
		DownODGauge += Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
	}

	/// <summary>
	/// Subtracts the same rounded-up amount from each gauge, then floors each at 0.
	/// </summary>
	public void DrainPrincessMagic(float amount) {
		BattleManager.Instance.LostMindEffect(BattleManager.Instance.AllyLeader);
		AudioController.Play("lostmind");
		MainODGauge -= Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
		UpODGauge -= Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
		DownODGauge -= Mathf.CeilToInt(OVERDRIVE_INCREMENT_HIT * amount);
		if (MainODGauge < 0) {
			MainODGauge = 0;
		}
		if (UpODGauge < 0) {
			UpODGauge = 0;
		}
		if (DownODGauge < 0) {
			DownODGauge = 0;
		}
	}

	public void FullMagicRestore() {
		PrincessMagicRestoreVFX();
		AudioController.Play("desperatecharge");
		MainODGauge = skill.Cost;
		UpODGauge = Lskill.Cost;
		DownODGauge = Rskill.Cost;
	}

	/// <summary>
	/// True if any ally has at least 100 ATB; StartBattle and break mode set it to 300.
	/// </summary>
	public bool IsLinkAttackAvailable() {
		for (int i = 0; i < Allies.Count; i++) {
			if (Allies[i].CurrentATBPercentage >= 100) {
				return true;
			}
		}
		return false;
	}

}

/// <summary>
/// Pairs a particle system with an optional tween, so DisableOtherActors and EnableAllActors can
/// pause and resume both, and EndBattle can stop them.
/// </summary>
public class VFXItem {
	public ParticleSystem VFXPS;
	public Sequence VFXSeq;

	public VFXItem(ParticleSystem VFXPS, Sequence VFXSeq = null) {
		this.VFXPS = VFXPS;
		this.VFXSeq = VFXSeq;
	}
}
