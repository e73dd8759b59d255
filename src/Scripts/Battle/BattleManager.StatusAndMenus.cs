/*
 * Drives the battle HUD and the battle's overlay menus with DOTween sequences and Unity
 * coroutines: a timed break-mode cut-in, the three party status panels (HP bars, a low-health
 * pulse, upgrade icons), the auto-skill combo slots, and the game-over, pause and
 * forfeit-confirmation menus. The status panels are indexed by formation slot, and HP, max-HP and
 * warning state are kept per slot. The game-over and pause menus share one pattern: a Set...Cursor
 * method colours the selected row from its index field, and a looping coroutine pulses that row's
 * sprite.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

public partial class BattleManager : MonoBehaviour
{
	/// <summary>
	/// Timeline: a 1s wait, a death check, 0.5s, then the cut-in appears; 0.2s later it opens over
	/// 0.15s, holds about 1s, closes over 0.15s and is hidden, about 3s in all.
	/// </summary>
	public void ShowBreakModeCutIn()
	{
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(1f);
		seq.AppendCallback(() =>
		{
			// Killing the sequence here cancels every later callback, so no cut-in plays if the
			// enemy leader is already dead 1s in.
			if (EnemyLeader != null && EnemyLeader.Health == 0)
				seq.Kill();
		});
		seq.AppendInterval(0.5f);
		// Start cut-in
		seq.AppendCallback(() =>
		{
			DisableOtherActors(null);
			AudioController.Play("cast01");
			if (GeneralDataManager.Instance.Version == GameVersion.Princess)
			{
				if (GeneralDataManager.IsJapaneseVoice)
					AudioController.Play("princess_teamattack_JP");
				else
					AudioController.Play("princess_teamattack");
			}
			else if (GeneralDataManager.Instance.Version == GameVersion.Legate)
			{
				if (GeneralDataManager.IsJapaneseVoice)
					AudioController.Play("legate_teamattack_JP");
				else
					AudioController.Play("legate_teamattack");
			}
			OverdriveCutInBG.cachedGameObject.SetActive(true);
			OverdriveEffect.SetActive(true);
			OverdriveCharacterCutIn.cachedGameObject.SetActive(true);
			// The effect starts with Y scale 0 and the portrait off-screen at x=-2000, so the next
			// step can grow the effect to 1.42 and slide the portrait in.
			OverdriveEffect.transform.localScale = new Vector3(1.42f, 0, 1);
			OverdriveCharacterCutIn.cachedTransform.localPosition = new Vector3(-2000, 185, -3);
		});
		seq.AppendInterval(0.2f);
		seq.AppendCallback(() =>
		{
			OverdriveEffect.transform.DOScaleY(1.42f, 0.15f);
			OverdriveCharacterCutIn.cachedTransform.DOLocalMoveX(-470, 0.15f);
		});
		seq.AppendInterval(0.15f);
		seq.AppendCallback(() =>
		{
			OverdriveCharacterCutIn.cachedTransform.DOLocalMoveX(CAMERA_Z_BOSS, 2f);
		});
		seq.AppendInterval(1f);
		seq.AppendCallback(() =>
		{
			OverdriveEffect.transform.DOScaleY(0, 0.15f);
			OverdriveCharacterCutIn.cachedTransform.DOLocalMoveX(2000, 0.15f);
		});
		seq.AppendInterval(0.15f);
		seq.AppendCallback(() =>
		{
			OverdriveEffect.SetActive(false);
			OverdriveCutInBG.cachedGameObject.SetActive(false);
			OverdriveCharacterCutIn.gameObject.SetActive(false);
		});
		seq.Play();
	}

	public void InitializeCharacterStatus()
	{
		// Always three panels; a slot with no ally is hidden, so a two-member party shows panels 0
		// and 1 only.
		for (int i = 0; i < 3; ++i)
		{
			if (i < Allies.Count)
			{
				string charType = Allies[i].BaseStats.CharacterType.ToString();
				CharacterStatus[i].CharacterPortrait.spriteName = "Portrait_" + charType;
				CurrentFormation[i] = Allies[i].BaseStats.CharacterType;
				// HP must run before UpdateCharacterMaxHP, because the max-HP step reads the frame
				// width that the HP update sets.
				UpdateCharacterStatusHP(i, Allies[i]);
				UpdateCharacterMaxHP(i);
			}
			else
			{
				CharacterStatus[i].gameObject.SetActive(false);
			}
		}
	}

	public void UpdateCharacterStatusHP(int index, Actor actor, bool updateMaxHP = false)
	{
		CharacterStatus[index].gameObject.SetActive(true);
		// One pixel stands for 4 HP (integer division, so 1003 HP gives 250) until the frame would
		// pass 1500 pixels. Past that the frame is pinned at 1500 and the fill is scaled to 1500
		// minus the offset: at 4000 of 8000 HP, the fill is half of that width.
		if ((actor.MaxHealth / 4 + m_HPFrameOffset) > 1500)
		{
			CharacterStatus[index].CharacterHPSprite.width = Mathf.RoundToInt(((float)actor.Health * (1500 - m_HPFrameOffset)) / actor.MaxHealth);
			CharacterStatus[index].CharacterHPFrameSprite.width = 1500;
		}
		else
		{
			CharacterStatus[index].CharacterHPSprite.width = actor.Health / 4;
			CharacterStatus[index].CharacterHPFrameSprite.width = actor.MaxHealth / 4 + m_HPFrameOffset;
		}
		CharacterStatus[index].CharacterHPBackground.UpdateHPBackground();
		if (updateMaxHP)
			UpdateCharacterMaxHP(index);
		CharacterStatus[index].CharacterDeadIcon.cachedGameObject.SetActive(actor.Health <= 0);

		// Alive with HealthPercentage below the threshold restarts the pulse. Any running pulse
		// for the slot is stopped first, so only one coroutine tints a panel. Otherwise a running
		// pulse is stopped and the portrait set back to white.
		if (actor.Health > 0 && actor.HealthPercentage < DEFAULT_PERFECT_BLOCK_TIME)
		{
			if (healthWarning[index] != null)
				StopCoroutine(healthWarning[index]);
			healthWarning[index] = StartCoroutine(HealthBarWarning(index));
		}
		else if (healthWarning[index] != null)
		{
			StopCoroutine(healthWarning[index]);
			CharacterStatus[index].CharacterPortrait.color = new Color32(255, 255, 255, 255);
		}
	}

	public void UpdateCharacterMaxHP(int index)
	{
		// Both the background and the frame backdrop take the frame width minus the offset, which
		// is the widest the fill can get.
		CharacterStatus[index].CharacterHPBackground.Reset(CharacterStatus[index].CharacterHPFrameSprite.width - m_HPFrameOffset);
		CharacterStatus[index].CharacterHPFrameBGSprite.width = CharacterStatus[index].CharacterHPFrameSprite.width - m_HPFrameOffset;
	}

	/// <summary>
	/// Runs until stopped and holds still while IsPaused is true. Each pass tints the portrait red
	/// and the HP fill green over 0.75s, then back to white over 0.75s. The 1.5s wait matches one
	/// full pass, so passes do not overlap.
	/// </summary>
	IEnumerator HealthBarWarning(int idx)
	{
		while (true)
		{
			while (IsPaused)
				yield return null;

			Sequence seq = DOTween.Sequence();
			seq.AppendCallback(() =>
			{
				DOTween.To(() => CharacterStatus[idx].CharacterPortrait.color, x => CharacterStatus[idx].CharacterPortrait.color = x, new Color32(255, 0, 0, 255), 0.75f).SetEase(Ease.OutQuad);
				DOTween.To(() => CharacterStatus[idx].CharacterHPSprite.color, x => CharacterStatus[idx].CharacterHPSprite.color = x, new Color32(0, 180, 30, 255), 0.75f).SetEase(Ease.OutQuad);
			});
			seq.AppendInterval(0.75f);
			seq.AppendCallback(() =>
			{
				DOTween.To(() => CharacterStatus[idx].CharacterPortrait.color, x => CharacterStatus[idx].CharacterPortrait.color = x, new Color32(255, 255, 255, 255), 0.75f).SetEase(Ease.OutQuad);
				DOTween.To(() => CharacterStatus[idx].CharacterHPSprite.color, x => CharacterStatus[idx].CharacterHPSprite.color = x, new Color32(255, 255, 255, 255), 0.75f).SetEase(Ease.OutQuad);
			});
			seq.Play();
			yield return new WaitForSeconds(1.5f);
		}
	}

	public void UpdateAutoSkillUI(string name)
	{
		// The counter is taken modulo the requirement to find the slot. With a requirement of 3,
		// counter 5 fills slot 2, the last one, which triggers the combo end and a slot reset. The
		// counter itself is not changed here.
		AutoSkillPortrait[ComboSlotCounter % SuperAttackHitRequirement].alpha = 1f;
		AutoSkillPortrait[ComboSlotCounter % SuperAttackHitRequirement].spriteName = "Icon_" + name;
		AutoSkillPortraitBG[ComboSlotCounter % SuperAttackHitRequirement].spriteName = "Icon_" + name;
		if ((ComboSlotCounter % SuperAttackHitRequirement) == SuperAttackHitRequirement - 1)
		{
			ShowComboEnd(SuperAttackHitRequirement);
			// Slots below the requirement become empty circles with their backgrounds shown. Slots
			// past it get the seal sprite and hidden backgrounds.
			for (int i = 0; i < AutoSkillPortrait.Length; ++i)
			{
				if (i < SuperAttackHitRequirement)
				{
					AutoSkillPortrait[i].spriteName = "UI_circleevents";
					AutoSkillPortrait[i].alpha = 0f;
					AutoSkillPortraitBG[i].cachedGameObject.SetActive(true);
				}
				else
				{
					AutoSkillPortrait[i].spriteName = "UI_buttonhitseal01";
					AutoSkillPortrait[i].alpha = 1f;
					AutoSkillPortraitBG[i].cachedGameObject.SetActive(false);
				}
			}
		}
	}

	public void ResetAutoSkillUI(bool showAnimation = true)
	{
		// Runs before the counter is zeroed so the fade covers the slots filled so far.
		ShowComboEnd(ComboSlotCounter, showAnimation);
		ComboSlotCounter = 0;
		for (int i = 0; i < AutoSkillPortrait.Length; ++i)
		{
			if (i < SuperAttackHitRequirement)
			{
				AutoSkillPortrait[i].spriteName = "UI_circleevents";
				AutoSkillPortrait[i].alpha = 0f;
				AutoSkillPortraitBG[i].cachedGameObject.SetActive(true);
			}
			else
			{
				AutoSkillPortrait[i].spriteName = "UI_buttonhitseal01";
				AutoSkillPortrait[i].alpha = 1f;
				AutoSkillPortraitBG[i].cachedGameObject.SetActive(false);
			}
		}
	}

	public void ShowComboEnd(int counter, bool animate = true)
	{
		for (int i = 0; i < AutoSkillPortraitBG.Length; ++i)
		{
			// The lambda below captures j, a fresh copy on each pass. Capturing i would make every
			// tween see the loop's final value.
			int j = i;
			if (j < counter)
			{
				// Animated slots jump to y=0 at full alpha, then rise to y=30 and fade out over
				// 1s. Without animation they are hidden at once. Slots at or past counter are left
				// alone.
				if (animate)
				{
					Vector3 tmp = AutoSkillPortraitBG[j].cachedTransform.localPosition;
					AutoSkillPortraitBG[j].cachedTransform.localPosition = new Vector3(tmp.x, 0, tmp.z);
					AutoSkillPortraitBG[j].alpha = 1f;
					AutoSkillPortraitBG[j].cachedTransform.DOLocalMoveY(30f, 1f).SetEase(Ease.OutQuad);
					DOTween.To(() => AutoSkillPortraitBG[j].alpha, x => AutoSkillPortraitBG[j].alpha = x, 0f, 1f).SetEase(Ease.OutQuad);
				}else{
					AutoSkillPortraitBG[j].alpha = 0f;
				}
			}
		}
	}

	public void AddUpgradeEffectIcon(Actor target, UpgradeEffectIcon icon, int stackNumber)
	{
		// GetActorFormation maps the actor's character type to its panel slot.
		CharacterStatus[GetActorFormation(target.BaseStats.CharacterType)].AddUpgradeIcon(icon, stackNumber);
	}

	public void ResetUpgradeEffect(Actor target)
	{
		CharacterStatus[GetActorFormation(target.BaseStats.CharacterType)].Reset();
	}

	public void ShowGameOverScreen()
	{
		// Started by name, so Unity can also stop it by name.
		StartCoroutine("TweenHighlightColor");
		AudioController.PlayMusic("Screen Game Over");
		// Two rows at height 120 by default, three at 156 once a checkpoint is reached, and one at
		// 84 on NPI0010 or NLI0010 before that stage is cleared. The stage rule is checked last,
		// so it overrides the checkpoint.
		int labelCount = 2;
		GameOverMenuBG.height = 120;

		if (CheckpointManager.CheckpointReached)
		{
			labelCount = 3;
			GameOverMenuBG.height = labelCount == 3 ? 156 : 120;
		}

		if ((GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)) ||
			(GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)))
		{
			labelCount = 1;
			GameOverMenuBG.height = labelCount == 1 ? 84 : 120;
		}

		for (int i = 0; i < GameOverMenuLabel.Length; ++i)
		{
			GameOverMenuLabel[i].gameObject.SetActive(i < labelCount);
		}
		GameOverMenuGrid.Reposition();

		// With a checkpoint the cursor starts on the third row. The uncleared-first-stage rule
		// puts it back on row 0, the only row shown then.
		m_gameOverMenuIdx = CheckpointManager.CheckpointReached ? 2 : 0;
		if ((GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)) ||
			(GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)))
		{
			m_gameOverMenuIdx = 0;
		}
		SetGameOverCursor();

		ShowGameOverWeaponSprite();
		LocalizedString gameOverString = "m_GameOverText";
		GameOverMenuWidget.alpha = 0;
		GameOverLabel.FullText = gameOverString;
		GameOverLabel.ResetToBeginning();

		Sequence seq = DOTween.Sequence();
		// The title fades in over 1.5s. After 1s more, input is enabled and the menu fades in. In
		// OneLifeMode the menu stays at alpha 0 but input is still enabled.
		seq.Append(DOTween.To(() => GameOverWidget.alpha, x => GameOverWidget.alpha = x, 1f, 1.5f).SetEase(Ease.OutQuad));
		seq.AppendInterval(1f);
		seq.AppendCallback(() =>
		{
			if (GeneralDataManager.Instance.Difficulty != GameDifficulty.OneLifeMode)
				DOTween.To(()=> GameOverMenuWidget.alpha, x=> GameOverMenuWidget.alpha = x, 1f, 1.5f).SetEase(Ease.OutQuad);
			IsReadInput = true;
		});
		seq.Play();
	}

	public void SetGameOverCursor()
	{
		for (int i = 0; i < GameOverMenuLabel.Length; ++i)
		{
			// The selected row gets a white label on a dark-red sprite. Other rows get brown
			// labels on white sprites. The dark red of 160 is what TweenHighlightColor pulses
			// from.
			GameOverMenuLabel[i].color = i == m_gameOverMenuIdx ? new Color32(255, 255, 255, 255) : new Color32(61, 29, 0, 255);
            GameOverMenuSprite[i].color = i == m_gameOverMenuIdx ? new Color32(160, 50, 50, 255) : new Color32(255, 255, 255, 255);
		}
		GameOverCursor.cachedGameObject.SetActive(false);
		// The cursor is hidden, but it is still moved to the selected row, offset by the grid's
		// own y.
		GameOverCursor.cachedTransform.localPosition = new Vector3(0, GameOverMenuLabel[m_gameOverMenuIdx].cachedTransform.localPosition.y + GameOverMenuGrid.transform.localPosition.y, 0);
	}

	IEnumerator TweenHighlightColor()
	{
		while (true)
		{
			// 160/255 is about 0.63, below 0.8, so the sprite tweens up to 230 (about 0.90). The
			// next tick sees at least 0.8 and tweens back to 160. Tweens and the wait both last
			// 1s, so it alternates. The setter reads m_gameOverMenuIdx on each update, so a
			// running tween writes to whichever row is selected now. The id lets the tweens be
			// killed by name.
			if (GameOverMenuSprite[m_gameOverMenuIdx].color.r < 0.8f)
				DOTween.To(() => GameOverMenuSprite[m_gameOverMenuIdx].color, x => GameOverMenuSprite[m_gameOverMenuIdx].color = x, new Color32(230, 50, 50, 255), 1f).SetEase(Ease.OutQuad).SetId("TweenHighlight");
			else
				DOTween.To(() => GameOverMenuSprite[m_gameOverMenuIdx].color, x => GameOverMenuSprite[m_gameOverMenuIdx].color = x, new Color32(160, 50, 50, 255), 1f).SetEase(Ease.OutQuad).SetId("TweenHighlight");

			yield return new WaitForSeconds(1f);
		}
	}

	public void ShowGameOverWeaponSprite()
	{
		List<CharacterTypes> unlockedCharacter = GeneralDataManager.Instance.UnlockedCharacter;

		// Each of the six weapon objects shows if any of the three variants of its character is
		// unlocked.
		ExemplarWeaponObject[0].SetActive(unlockedCharacter.Contains(CharacterTypes.Mjolnir) ||
										unlockedCharacter.Contains(CharacterTypes.MjolnirChaos) ||
										unlockedCharacter.Contains(CharacterTypes.MjolnirOrder));
		ExemplarWeaponObject[1].SetActive(unlockedCharacter.Contains(CharacterTypes.Longinus) ||
										unlockedCharacter.Contains(CharacterTypes.LonginusChaos) ||
										unlockedCharacter.Contains(CharacterTypes.LonginusOrder));
		ExemplarWeaponObject[2].SetActive(unlockedCharacter.Contains(CharacterTypes.Zulfiqar) ||
										unlockedCharacter.Contains(CharacterTypes.ZulfiqarChaos) ||
										unlockedCharacter.Contains(CharacterTypes.ZulfiqarOrder));
		ExemplarWeaponObject[3].SetActive(unlockedCharacter.Contains(CharacterTypes.Winchester) ||
										unlockedCharacter.Contains(CharacterTypes.WinchesterChaos) ||
										unlockedCharacter.Contains(CharacterTypes.WinchesterOrder));
		ExemplarWeaponObject[4].SetActive(unlockedCharacter.Contains(CharacterTypes.Dardanelles) ||
										unlockedCharacter.Contains(CharacterTypes.DardanellesChaos) ||
										unlockedCharacter.Contains(CharacterTypes.DardanellesOrder));
		ExemplarWeaponObject[5].SetActive(unlockedCharacter.Contains(CharacterTypes.Apollon) ||
										unlockedCharacter.Contains(CharacterTypes.ApollonChaos) ||
										unlockedCharacter.Contains(CharacterTypes.ApollonOrder));
	}

	public void ShowPauseMenu()
	{
		StartCoroutine("TweenPauseHighlightColor");

		// In OneLifeMode or on an uncleared NPI0010/NLI0010 stage, the last row is hidden and the
		// panel shrinks from 120 to 85.
		if (GeneralDataManager.Instance.Difficulty == GameDifficulty.OneLifeMode)
		{
			PauseMenuLabel[PauseMenuLabel.Length - 1].cachedGameObject.SetActive(false);
			PauseMenuBG.height = 85;
		}else if((GeneralDataManager.Instance.CurrentStageID == StageID.NPI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NPI0010)) ||
					(GeneralDataManager.Instance.CurrentStageID == StageID.NLI0010 && !GeneralDataManager.Instance.ClearedStageID.Contains(StageID.NLI0010)))
		{
			PauseMenuLabel[PauseMenuLabel.Length - 1].cachedGameObject.SetActive(false);
			PauseMenuBG.height = 85;
		}else
		{
			PauseMenuLabel[PauseMenuLabel.Length - 1].cachedGameObject.SetActive(true);
			PauseMenuBG.height = 120;
		}
		// Each opening resets the selection to the first row.
		m_pauseMenuIdx = 0;
		SetPauseCursor();

		PauseMenuWidget.cachedGameObject.SetActive(true);
		PauseMenuWidget.alpha = 0;
		DOTween.To(() => PauseMenuWidget.alpha, x => PauseMenuWidget.alpha = x, 1f, 1f).SetEase(Ease.OutQuad);
	}

	public void SetPauseCursor()
	{
		for (int i = 0; i < PauseMenuLabel.Length; ++i)
		{
			PauseMenuLabel[i].color = i == m_pauseMenuIdx ? new Color32(255, 255, 255, 255) : new Color32(61, 29, 0, 255);
			PauseMenuSprite[i].color = i == m_pauseMenuIdx ? new Color32(160, 50, 50, 255) : new Color32(255, 255, 255, 255);
		}
	}

	IEnumerator TweenPauseHighlightColor()
	{
		while (true)
		{
			// Same 160/230 alternation as the game-over highlight, with its own tween id.
			if (PauseMenuSprite[m_pauseMenuIdx].color.r < 0.8f)
				DOTween.To(() => PauseMenuSprite[m_pauseMenuIdx].color, x => PauseMenuSprite[m_pauseMenuIdx].color = x, new Color32(230, 50, 50, 255), 1f).SetEase(Ease.OutQuad).SetId("TweenPauseHighlight");
			else
				DOTween.To(() => PauseMenuSprite[m_pauseMenuIdx].color, x => PauseMenuSprite[m_pauseMenuIdx].color = x, new Color32(160, 50, 50, 255), 1f).SetEase(Ease.OutQuad).SetId("TweenPauseHighlight");

			yield return new WaitForSeconds(1f);
		}
	}

	public void ShowConfirmationPopup()
	{
		AudioController.Play("ui_decide");
		m_isForfeitConfirmation = true;
		// The popup is placed off-screen at x=1920 and slides to 0 in 0.1s. Hiding slides it back.
		// The flag changes at once, not when the slide ends.
		ForfeitConfirmation.localPosition = new Vector3(1920, 0, 0);
        ForfeitConfirmation.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);
	}

	public void HideConfirmationPopup()
	{
		m_isForfeitConfirmation = false;
        ForfeitConfirmation.DOLocalMoveX(1920, 0.1f).SetEase(Ease.OutQuad);
	}
}
