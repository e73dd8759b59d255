/*
 * Runs the end of a battle for the partial BattleManager: the animated result screen after a stage
 * clear, the boss kill and soul-devour cutscenes, a boss retreat coroutine, the game-over fade,
 * pause toggling with per-frame input, and an actor pool. Most steps are DOTween sequences whose
 * callbacks fire later, so flags set when a sequence is built (IsStageClear, IsGameOver,
 * IsReadInput, IsPaused) decide what Update lets the player do while the animations play. Actors
 * come from LoadingManager's pool; DestroyActorToPool deactivates an actor so GetActorFromPool can
 * hand it out again.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using I2.Loc;
using System.Collections.Generic;
using DG.Tweening;
public partial class BattleManager : MonoBehaviour {
	public void EndStageResult(){
		// Set before any animation so that Update and PauseGame refuse to pause while the result
		// screen plays.
		IsStageClear = true;

		AudioController.PlayMusic("Jingle Fanfare");

		FadeTexture.cachedTransform.localScale = Vector3.one;
		FadeTexture.alpha = 0.95f;
		ResultScreenWidget.alpha = 0f;
		RankWidget.alpha = 1f;
		// Each result row starts off-screen to the right (x=1000, the grade label at 1600, the
		// spoil item at 2500) and keeps its y; the sequence below slides it to its final x.
		VitalitySprite.cachedTransform.localPosition = new Vector3(1000f, 325f,0f);
		OffenseSprite.cachedTransform.localPosition = new Vector3(1000f, 225f,0f);
		TechniqueSprite.cachedTransform.localPosition = new Vector3(1000f, 125f,0f);
		OverallGradeLabelImage.cachedTransform.localPosition = new Vector3(1600f, -40f,0f);

		SpoilSprite.cachedTransform.localPosition = new Vector3 (1000f, -200f, 0f);
		SpoilItem.transform.localPosition = new Vector3 (2500f, -300f, 0f);

		ReportSprite.cachedTransform.localPosition = new Vector3(1000f, -10f,0f);

		Sequence seq = DOTween.Sequence();
		// The tweens started in this callback are not part of the sequence timeline, so the
		// AppendInterval(0.5f) that follows is what makes the rows wait for the fade-in.
		seq.AppendCallback(()=>{
			DOTween.To(()=> ResultScreenWidget.alpha,
				x=> ResultScreenWidget.alpha = x, 
				1f, 
				0.5f)
				.SetEase(Ease.OutQuad);

			FadeTexture.cachedTransform.DOScaleX(1.5f, 0.5f)
				.SetEase(Ease.OutQuad);
		})
			.AppendInterval(0.5f)

			.Append(VitalitySprite.cachedTransform.DOLocalMoveX(75f, 0.25f, false))
			.SetEase(Ease.OutQuad)
			.Append(OffenseSprite.cachedTransform.DOLocalMoveX(150f, 0.25f, false))
			.SetEase(Ease.OutQuad)
			.Append(TechniqueSprite.cachedTransform.DOLocalMoveX(225f, 0.25f, false))
			.SetEase(Ease.OutQuad)
			.Append(OverallGradeLabelImage.cachedTransform.DOLocalMoveX(820f,0.25f, false))
			.SetEase(Ease.OutQuad)
			.AppendInterval(1f)
			.Append(SpoilSprite.cachedTransform.DOLocalMoveX (75f, 0.25f, false))
				.SetEase (Ease.OutQuad)
			.Append(SpoilItem.transform.DOLocalMoveX(615f, 0.25f, false))
				.SetEase(Ease.OutQuad)
			.AppendCallback(()=>{
				// GradeBonusCounter is read when this callback fires, about 3.5 seconds into the
				// sequence, not when the sequence is built.
				SpoilItem.ShowBonusEffect(GradeBonusCounter);
			})
			.AppendInterval(2f);
		// The report step moves the spoil row up to y=325, fades the rank widget out, slides the
		// report in and then fades in three labels at 0.25s each.
		if(ShowReportScreen){
			// Runs now, while the sequence is being built, so the grid layout is settled before
			// the labels fade in.
			ReportGrid.Reposition ();
			seq.AppendCallback(()=>{
				SpoilSprite.cachedTransform.DOLocalMoveY (325f, 0.5f, false)
					.SetEase (Ease.OutQuad);
				DOTween.To(()=> RankWidget.alpha,
					x=> RankWidget.alpha = x, 
					0f, 
					0.5f)
					.SetEase(Ease.OutQuad);
			})
				.AppendInterval(0.5f)
				.Append(ReportSprite.cachedTransform.DOLocalMoveX(75f, 0.25f, false))
					.SetEase(Ease.OutQuad)
				.Append(DOTween.To(()=> ExemplarReportLabel.alpha,
					x=> ExemplarReportLabel.alpha = x, 
					1f, 
					0.25f)
					.SetEase(Ease.OutQuad))
				.Append(DOTween.To(()=> DeathblowReportLabel.alpha,
					x=> DeathblowReportLabel.alpha = x, 
					1f, 
					0.25f)
					.SetEase(Ease.OutQuad))
				.Append(DOTween.To(()=> DecreeReportLabel.alpha,
					x=> DecreeReportLabel.alpha = x, 
					1f, 
					0.25f)
					.SetEase(Ease.OutQuad))
				.AppendInterval(0.5f);
			// This check and the unlock run at build time, before the report animation is shown.
			if(GeneralDataManager.Instance.UnlockedDeathblow.Count == 18){
				Debug.Log("All deathblows unlocked");
				SteamAchievements.Instance.UnlockCharacterAchievements(CharacterEvolution);
			}
		}

		// When the character evolves, the screen fades to white over 1.5s, the skeleton is swapped
		// while the screen is covered, and it fades back over 1.5s.
		if(CharacterEvolution != CharacterTypes.None){
			OpEndFadeSprite.color = new Color32 (0, 0, 0, 0);
			LocalizedString message = "r_exemplarUpgrade";
			// The localization key is built from StageManager's AffectedCharacter at build time,
			// not when the popup shows.
			LocalizedString exemplarChanging = "e_"+StageManager.Instance.AffectedCharacter.ToString ();
			seq.AppendCallback (()=>{
				ChaosOrderNotificationPopup.Instance.Show(message+" "+ exemplarChanging+"...");
				});
			seq.Append(DOTween.To(()=>OpEndFadeSprite.color,
					x=> OpEndFadeSprite.color = x,
					new Color32(255,255,255,255),
					1.5f)
					.SetEase(Ease.OutQuad));

			// Takes the first ally whose CharacterType equals AffectedCharacter; if there is none,
			// no skeleton is swapped but both fades still play.
			seq.AppendCallback(()=>{
				Actor soul = null;
				for(int i=0; i <Allies.Count; i++){
					if(Allies[i].BaseStats.CharacterType == StageManager.Instance.AffectedCharacter){
						soul = Allies[i];
						break;
					}
				}

				if(soul != null){
					soul.SetState(StateTypes.Idle);
					// Loads the asset from the path "SkeletonData/" followed by the evolution's
					// enum name. The atlases and the data asset are reset so the new asset is
					// rebuilt before SpineAnimation.Reset recreates the skeleton. If loading gives
					// null, those resets are skipped, but the animation reset and the state change
					// still run.
					soul.SpineAnimation.skeletonDataAsset = Resources.Load<SkeletonDataAsset>(
						"SkeletonData/"+CharacterEvolution);
					if(soul.SpineAnimation.skeletonDataAsset != null){
						foreach (var atlasAsset in soul.SpineAnimation.skeletonDataAsset.atlasAssets) {
							if(atlasAsset != null){
								atlasAsset.Reset();
							}
						}
						soul.SpineAnimation.skeletonDataAsset.Reset();
					}

					soul.SpineAnimation.Reset();
					soul.SpineAnimation.timeScale = soul.DefaultAnimationTimeScale;
					soul.SetState(StateTypes.Victory);
				}
			});

			seq.Append(DOTween.To(()=>OpEndFadeSprite.color,
					x=> OpEndFadeSprite.color = x,
					new Color32(0,0,0,0),
					1.5f)
					.SetEase(Ease.OutQuad));
			seq.AppendInterval (0.5f);

			// Unlocked as soon as the sequence is built, not when the evolution animation
			// finishes.
			SteamAchievements.Instance.UnlockCharacterAchievements(CharacterEvolution);
		}

		// Input comes back only as the last step of the sequence, after every branch above has
		// played.
		seq.AppendCallback(()=>{
			IsReadInput = true;
		});
		seq.Play();
	}

	public void KillTheBoss(){
		// Does nothing when there is no enemy leader.
		if (EnemyLeader != null) {
			CameraFocusOnActor.Instance.SetActor (EnemyLeader, 0f, true);

			ParticleSystem ps = BossDefeatedEffect(EnemyLeader).GetComponent<ParticleSystem> ();
			float psDuration = ps.duration;
			// The actor is removed after the particle time plus the die-animation time plus 1s.
			// For example, a 2s effect and a 1.5s die animation give 4.5s, which covers the 1s
			// lead-in and the fade.
			float deathAnimDuration = EnemyLeader.SpineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(EnemyLeader.SpineAnimationList.Die).Duration;
			RemoveCharacter (EnemyLeader, psDuration + deathAnimDuration + 1f, true);

			// After 1s the camera follow and shake are switched off, the effect plays and the boss
			// tint fades to transparent over the particle duration. The main sequence then waits
			// the same time and hands the camera back to the ally leader.
			Sequence seq = DOTween.Sequence ();
			seq.AppendInterval (1f)
				.AppendCallback (() => {
					CameraFocusOnActor.Instance.enabled = false;
					CameraShake.instance.enabled = false;
					AudioController.Play("bossdeath");
					ps.Play ();
				DOTween.To (() => EnemyLeader.SpineColor,
					x => EnemyLeader.SpineColor = x,
					new Color32 (0, 0, 0, 0),
					psDuration);
				Sequence seq2 = DOTween.Sequence ();
					seq2.AppendInterval(psDuration)
						.AppendCallback(()=>{
						// Skips hiding the particle object if it has already been destroyed when
						// the delay ends.
						if(ps != null){
							ps.gameObject.SetActive(false);
						}
					});

			seq2.Play ();
		}).AppendInterval (psDuration).AppendCallback (() => {
				// If the camera focus singleton is gone, the camera restore, the shadow hide and
				// the refocus are all skipped.
				if(CameraFocusOnActor.Instance != null){
					CameraFocusOnActor.Instance.enabled = true;
					CameraShake.instance.enabled = true;
					EnemyLeader.Shadow.gameObject.SetActive(false);
					CameraFocusOnActor.Instance.ResetDelta(1f);
					CameraFocusOnActor.Instance.SetActor(AllyLeader, true);
				}
			});
			seq.Play ();
		}
		
	}

	public void SoulDevour(){
		// Follows the same timeline as KillTheBoss with the soul-eating effect and sound, but uses
		// EnemyLeader without a null check, so EnemyLeader must be set before this is called.
		CameraFocusOnActor.Instance.SetActor (EnemyLeader, 0f, true);
		
		ParticleSystem ps = SoulEatingEffect(EnemyLeader).GetComponent<ParticleSystem> ();
		float psDuration = ps.duration;
		float deathAnimDuration = EnemyLeader.SpineAnimation.skeletonDataAsset.GetSkeletonData(true).FindAnimation(EnemyLeader.SpineAnimationList.Die).Duration;
		RemoveCharacter (EnemyLeader, psDuration + deathAnimDuration + 1f, true);

		Sequence seq = DOTween.Sequence ();
		seq.AppendInterval (1f)
			.AppendCallback (() => {
				CameraFocusOnActor.Instance.enabled = false;
				CameraShake.instance.enabled = false;
				AudioController.Play("cin_soul_eat");
				ps.Play (); 
				DOTween.To (() => EnemyLeader.SpineColor,
					x => EnemyLeader.SpineColor = x,
					new Color32 (0, 0, 0, 0),
					psDuration);
			Sequence seq2 = DOTween.Sequence ();
				seq2.AppendInterval (psDuration)
					.AppendCallback (() => {
					if (ps != null) {
						ps.gameObject.SetActive (false);
					}
				});
				seq2.Play ();
		}).AppendInterval (psDuration).AppendCallback (() => {
			if (CameraFocusOnActor.Instance != null) {
				CameraFocusOnActor.Instance.enabled = true;
				CameraShake.instance.enabled = true;
				EnemyLeader.Shadow.gameObject.SetActive (false);
				CameraFocusOnActor.Instance.ResetDelta (1f);
				CameraFocusOnActor.Instance.SetActor (AllyLeader, true);
			}
		});
		seq.Play ();
	}

	public IEnumerator BossRetreat(){
		// The leader backs off toward a fixed point at x=500.
		Vector3 destination = new Vector3(500,0,0);

		EnemyLeader.SetUnloopedAnimation (EnemyLeader.SpineAnimationList.IdleToSideStepBack, EnemyLeader.SpineAnimationList.SideStepBack);
		// Waits the leader's own delay so the step-back animation can start before the actor
		// moves.
		yield return new WaitForSeconds (EnemyLeader.idleMoveBackDelay);

		while(true){
			float delta = Time.deltaTime;
			
			// Once within 20 units of the destination, it makes one last step to the right at
			// BackLandingSpeed, plays the landing animation whose end removes the actor, and stops
			// the coroutine.
			if(Vector2.Distance(destination, EnemyLeader.Position) < 20f){
				EnemyLeader.Position += new Vector3 (1 , 0, 0) * EnemyLeader.BaseStats.BackLandingSpeed * delta;
				EnemyLeader.SetUnloopedAnimation(EnemyLeader.SpineAnimationList.SideStepBackToIdle,()=>{
					RemoveCharacter (EnemyLeader, 0f, true);	
				});
				break;
			}
			// The Zeno step toward the destination is clamped to a magnitude of at least
			// DashMinimumSpeed so the movement does not stall near the target, then scaled by the
			// frame time.
			EnemyLeader.Position += RGMath.ClampMinimumMagnitude(
				RGMath.Zeno(EnemyLeader.Position, destination, EnemyLeader.BaseStats.DashDivider), 
				EnemyLeader.BaseStats.DashMinimumSpeed)*delta;
			yield return new WaitForSeconds (delta);
		}
	}

	public void GameOver(){
		// Repeated calls after the first are ignored, so the fade and cleanup run only once.
		if(IsGameOver){return;}

		IsGameOver = true;
		IsReadInput = false;

		// The battle-end callback is called once and then cleared.
		if(OnBattleEnd != null){
			OnBattleEnd.Call();
			OnBattleEnd = null;
		}
		// Starts white at zero alpha; the tween below turns it to opaque black over 3s.
		OpEndFadeSprite.color = new Color32(255,255,255,0);
		if (GeneralDataManager.Instance.Version == GameVersion.Princess) {
			if(GeneralDataManager.IsJapaneseVoice){
				AudioController.Play("princess_death_JP");
			}else{
				AudioController.Play("princess_death");
			}
			AudioController.Stop("hydra_summon");
			AudioController.Stop("hydra_suck");
		} else if (GeneralDataManager.Instance.Version == GameVersion.Legate) {
			if(GeneralDataManager.IsJapaneseVoice){
				AudioController.Play("legate_death_JP");
			}else{
				AudioController.Play("legate_death");
			}
		}
		AudioController.Stop("heartbeat");
		AudioController.SetCategoryVolume("BGM", 
			GeneralDataManager.Instance.BGMVolume, 1f);

		gameOverSeq = DOTween.Sequence();
			gameOverSeq.Append(DOTween.To(
				()=> OpEndFadeSprite.color,
				x=> OpEndFadeSprite.color = x, 
				new Color32(0,0,0,255),
				3f)
				.SetEase(Ease.OutQuad))
				.AppendCallback(()=>{
				// After the fade, the ally leader is returned to the pool and dropped from
				// AllActors, and then every remaining enemy and ally is removed.
				AllyLeader.States = null;
				DestroyActorToPool(AllyLeader);

				AllActors.Remove(AllyLeader);
				
				RemoveExemplarAndEnemiyCharacters();

				// A failed non-replayable event stage counts as finished: its grade is set to
				// NONE, it is marked cleared, its fail consequences are applied, the current stage
				// goes back to LastStageID, and the map scene for the current version is loaded.
				// Other stages show the game-over screen.
				if(StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStage){
					if(StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStageReplayable){
						ShowGameOverScreen ();
					}else{
						GeneralDataManager.Instance.UpdateStageGrade(StageGrade.NONE);
						GeneralDataManager.Instance.ClearedStageID.Add(GeneralDataManager.Instance.CurrentStageID);
						GeneralDataManager.Instance.CheckEventStageFailConsequences();
						GeneralDataManager.Instance.CurrentStageID = GeneralDataManager.LastStageID;
						LoadingManager.Instance.PreLoadLevel("MapScene"+GeneralDataManager.Instance.Version);
					}
				}else{
					ShowGameOverScreen();
				}
			});

		gameOverSeq.Play();
	}

	public void RemoveExemplarAndEnemiyCharacters(){
		Debug.Log("Enemies count : "+Enemies.Count);
		// The loop runs from the last index so it stays correct if RemoveCharacter takes the actor
		// out of the list.
		for(int i=Enemies.Count-1; i>=0; i--){
			Debug.Log("removing " +Enemies[i]);
			RemoveCharacter(Enemies[i], 0f, false);
		}

		Debug.Log("Allies count : "+Allies.Count);
		for(int i=Allies.Count-1; i>=0; i--){
			Debug.Log("removing "+ Allies[i]);
			RemoveCharacter(Allies[i], 0f, false);
		}
	}
	public void PauseGame(){
		// Pausing is refused during event dialogue, after a stage clear, or before the stage intro
		// is complete; otherwise each call toggles the pause.
		bool canPauseBattle = true;
		if (StageManager.CurrentState == StageState.EventDialogue) {
			canPauseBattle = false;
		} else if (IsStageClear) {
			canPauseBattle = false;
		}else if (!StageIntroComplete) {
			canPauseBattle = false;
		}

		if (!canPauseBattle) { return ;}

		IsPaused = !IsPaused;

		if (IsPaused) {
			AudioController.Play ("ui_window_open");
			Blur.enabled = true;
			// Stops the stage-start fade-in without completing it, so it does not fight the tween
			// that takes the overlay to 0.5 alpha.
			DOTween.Kill ("StartStageFadeIn", false);
			DOTween.To (()=> OpEndFadeSprite.alpha,
				x=> OpEndFadeSprite.alpha = x, 0.5f, 0.5f)
				.SetEase(Ease.OutQuad);

			ShowPauseMenu();
			DisableOtherActors (null, StageManager.CurrentState == StageState.EngageBattle, 0f, 0f, false, 0.1f);
			MainGlow.cachedGameObject.SetActive (false);
			UpGlow.cachedGameObject.SetActive (false);
			DownGlow.cachedGameObject.SetActive (false);
		} else {
			AudioController.Play ("ui_window_close");
			Blur.enabled = false;
			DOTween.To (()=> OpEndFadeSprite.alpha,
				x=> OpEndFadeSprite.alpha = x, 0f, 0.5f)
				.SetEase(Ease.OutQuad);
			// Stopping a coroutine by name only affects coroutines that were started with the same
			// string name.
			StopCoroutine("TweenPauseHighlightColor");
			DOTween.Kill("TweenPauseHighlight", false);

			PauseMenuWidget.cachedGameObject.SetActive (false);
			// Actors stay disabled while a tutorial popup is playing.
			if(!TutorialPopup.IsPlaying){
				EnableAllActors();
			}
			HideConfirmationPopup();
		}
		// Combo slot effects are turned off while paused and back on when the game resumes.
		for(int i=0; i<ComboSlotItem.Length; i++){
			ComboSlotItem[i].SetVFX(!IsPaused);
		}
	}

	void Update(){
		// The pause key works only while input is being read and the game is not over, cleared or
		// showing a tutorial.
		if(InputManager.GetKeyDown("PAUSE") && IsReadInput && !IsGameOver && !IsStageClear && !TutorialPopup.IsPlaying){
			Debug.Log("Pausing!");
			PauseGame();
		}
		if(IsPaused){
			if(InputManager.GetKeyDown("CONFIRM")){
				// Menu index 0 resumes the game. Any other index opens the forfeit popup on the
				// first confirm and forfeits on the second.
				if(m_pauseMenuIdx==0){
					PauseGame();
					InputAction.CONFIRM_JUSTPRESSED = true;
				}else{
					if(m_isForfeitConfirmation){
						AudioController.Play("ui_decide");
						// Forfeiting an event stage records the same failure as the non-replayable
						// path in GameOver; any forfeit returns to the map scene.
						if(StageDataManager.Data[GeneralDataManager.Instance.CurrentStageID].IsEventStage){
							GeneralDataManager.Instance.UpdateStageGrade(StageGrade.NONE);
							GeneralDataManager.Instance.ClearedStageID.Add(GeneralDataManager.Instance.CurrentStageID);
							GeneralDataManager.Instance.CheckEventStageFailConsequences();
							GeneralDataManager.Instance.CurrentStageID = GeneralDataManager.LastStageID;
						}
						LoadingManager.Instance.PreLoadLevel("MapScene"+GeneralDataManager.Instance.Version);
					}else{
						PauseMenuWidget.cachedGameObject.SetActive (false);
						ShowConfirmationPopup ();
					}
				}
			}else{
				// Cancel and cursor input are ignored in one-life mode, and on stages NPI0010 and
				// NLI0010 until they are cleared; the hold-repeat handling below still runs.
				if (GeneralDataManager.Instance.Difficulty == GameDifficulty.OneLifeMode) {
						
				}else if(GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)
					|| GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)){		
				} else if(InputManager.GetKeyDown("CANCEL")){
					if(m_isForfeitConfirmation){
						AudioController.Play("ui_cancel");
						HideConfirmationPopup();
						ShowPauseMenu();
					}else{
						PauseGame();
						InputAction.CANCEL_JUSTPRESSED = true;
					}
				}else if(InputManager.GetKeyDown("ANALOGUP")){
					MovePauseCursorUp();

					m_buttonAction = MovePauseCursorUp;
					m_buttonHold = "ANALOGUP";
					m_isButtonHold = InputManager.GetKey(m_buttonHold);
				}else if(InputManager.GetKeyDown("ANALOGDOWN")){
					MovePauseCursorDown();

					m_buttonAction = MovePauseCursorDown;
					m_buttonHold = "ANALOGDOWN";
					m_isButtonHold = InputManager.GetKey(m_buttonHold);
				}else if(InputManager.GetKeyDown("UP")){
					MovePauseCursorUp();

					m_buttonAction = MovePauseCursorUp;
					m_buttonHold = "UP";
					m_isButtonHold = InputManager.GetKey(m_buttonHold);
				}else if(InputManager.GetKeyDown("DOWN")){
					MovePauseCursorDown();

					m_buttonAction = MovePauseCursorDown;
					m_buttonHold = "DOWN";
					m_isButtonHold = InputManager.GetKey(m_buttonHold);
				}
				// While the key is held, a single ButtonHold coroutine runs. On release it is
				// stopped, and the return skips the rest of this frame.
				if(m_isButtonHold){
					if(!InputManager.GetKey(m_buttonHold)){
						m_isButtonHold = false;
						if(m_buttonHoldCoroutine != null){
							StopCoroutine(m_buttonHoldCoroutine);
							m_buttonHoldCoroutine = null;
						}
						return;
					}
					
					if(m_buttonHoldCoroutine == null){
						m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
					}
				}
				// While paused, the UI update, block input and camera reset below are skipped.
				return;
			}
		}else if((StageManager.CurrentState == StageState.EngageBattle || StageManager.CurrentState == StageState.EngageBattle  && IsStageClear)){

			ReadInput();
		}
		UpdateUI();
		// Each ally's skill-defense flag follows whether BLOCK is held: it is cleared on release
		// and set while the key is held.
		for(int i=0; i<Allies.Count; i++){
			if(Allies[i].IsSkillDefenseInputOn){
				if(!InputManager.GetKey("BLOCK")){
					Allies[i].IsSkillDefenseInputOn = false;
				}
			}else{
				Allies[i].IsSkillDefenseInputOn = InputManager.GetKey("BLOCK");
			}
		}

		// The camera reset coroutine is started by name whenever no reset is running, camera
		// movement is on, and no event dialogue is active.
		if (!ResetCameraNow && CameraMovementEnabled && StageManager.CurrentState != StageState.EventDialogue) {
			StartCoroutine ("ResetCamera");
		}
		// Counts down in seconds and stops changing once it reaches zero or less.
		if(rankSwitchDelay>0){rankSwitchDelay -=Time.deltaTime;}
	}

	public void CreateActorPool(int size){
		// The pool comes from LoadingManager; the size argument is not read here.
		m_actorPool = LoadingManager.Instance.ActorPool;
	}
	public Actor GetActorFromPool(){
		// Returns the first inactive actor after activating it, or null when every pooled actor is
		// in use.
		for(int i=0; i<m_actorPool.Count; i++){
			if(!m_actorPool[i].gameObject.activeInHierarchy){
				m_actorPool[i].gameObject.SetActive(true);
				return m_actorPool[i];
			}
		}
		return null;
	}

	public void DestroyActorToPool(Actor destroyedActor){
		// A null actor is ignored. Otherwise the actor is deactivated, its tint is set back to
		// white (the death tweens fade it to transparent), and its status bar and skeleton go back
		// to their own pools.
		if(destroyedActor == null){return ;}

		destroyedActor.gameObject.SetActive(false);
		destroyedActor.SpineColor = Color.white;
		DestroyStatusBarToPool(destroyedActor.sb);
		DestroySkeletonToPool(destroyedActor.SpineAnimation);
	}
}
