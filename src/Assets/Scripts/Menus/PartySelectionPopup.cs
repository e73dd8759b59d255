/*
 * Runs the world-map popup where the player builds a party of up to three characters, choosing one
 * deathblow for each right after choosing the character. Update reads input each frame and acts
 * according to three mode flags: character selection (browse the unlocked list left and right),
 * deathblow selection (browse that character's unlocked deathblows up and down) and confirmation.
 * Confirm steps forward through AddCharacter, AddDeathblow and the confirmation panel, and cancel
 * undoes these steps in reverse through RemoveDeathblow and RemoveCharacter. A final confirm hands
 * both selection lists to GeneralDataManager and loads the stage scene. DOTween drives every fade
 * and slide, and held direction keys repeat through a coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class PartySelectionPopup : MonoBehaviour
{
	public static PartySelectionPopup Instance;
	
	public UIWidget PopupBody;
	public Transform PopupButtonInfo;
	public Transform PopupConfirmation;
	public UILabel StartStageLabel;
	
	public UISprite LeaderSprite;
	
	public UISprite[] CharacterSprite;
	public UISprite[] SlotSprite;
	
	/// <summary>
	/// Party slot being filled or edited, kept within 0..2 by the slot-move methods; it indexes
	/// both CharacterSprite and SlotSprite.
	/// </summary>
	private int m_slotCursorIndex;
	
	public UIWidget ExemplarWidget;
	
	public UISprite[] ExemplarIcons;
	
	public UIWidget[] DeathblowObjects;
	
	public UISprite CurrentExemplarPortrait;
	public UISprite CurrentExemplarStatus;
	public UILabel CurrentExemplarName;
	public UILabel CurrentExemplarTitle;
	public UILabel[] DeathblowName;
	public Transform DeathblowCursor;
	
	public UIWidget CharacterCursor;
	public Transform LeftRightIndicator;
	
	public Transform DeathblowInfo;
	public UILabel DeathblowInfoTitle;
	public UILabel DeathblowInfoDesc;
	
	private List<CharacterTypes> m_exemplarList;
	/// <summary>
	/// Index into m_exemplarList of the character in the center icon and the info panel; moves wrap
	/// around the list.
	/// </summary>
	private int m_exemplarIdx;
	
	/// <summary>
	/// Row of the deathblow cursor; only rows below m_availableDeathblowCount hold real entries.
	/// </summary>
	private int m_deathblowIdx;
	private int m_availableDeathblowCount;
	
	DeathblowItem m_deathblowData;
	
	/// <summary>
	/// Parallel lists: deathblow i belongs to character i. In character selection both have the
	/// same count; in deathblow selection the character list is one longer.
	/// </summary>
	private List<CharacterTypes> m_selectedCharacters;
	private List<SkillID> m_selectedDeathblows;
	
	private Dictionary<CharacterTypes, CharacterData> m_characterDictionary;
	
	[HideInInspector]	
	public bool IsVisible;
	/// <summary>
	/// When false, Update only spins the cursor and ignores keys; it is off during icon slides,
	/// while hidden and once the stage load starts.
	/// </summary>
	[HideInInspector]	
	public bool IsReadInput;
	
	private bool m_isCharacterSelection;
	private bool m_isDeathblowSelection;
	private bool m_isConfirmation;
	
	/// <summary>
	/// State for repeating a held direction key: the running coroutine, whether the key is still
	/// down, its name and the action to repeat.
	/// </summary>
	private Coroutine m_buttonHoldCoroutine;
	private bool m_isButtonHold;
	private string m_buttonHold;
	private Action m_buttonAction;
	
	/// <summary>
	/// Disabling the component keeps Update from running until Show.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		
		IsVisible = false;
		enabled = false;
		
		gameObject.SetActive(false);
		
		m_exemplarList = GeneralDataManager.Instance.UnlockedCharacter;
		
		m_selectedCharacters = new List<CharacterTypes>();
		m_selectedDeathblows = new List<SkillID>();
		
		m_characterDictionary = CharacterDataManager.Data;
		
		if(GeneralDataManager.Instance.Version == GameVersion.Princess)
		{
			LeaderSprite.spriteName = "Sprite_Princess";
		}
		else
		{
			LeaderSprite.spriteName = "Sprite_Legate";
		}
	}
	
	public void Show()
	{
		MoraleBar.Instance.Hide(false);
		
		// Kills a Hide sequence still in flight, so its last callback cannot deactivate the popup
		// just reopened.
		DOTween.Kill("HidePartySelection");
		
		IsVisible = true;
		enabled = true;
		
		IsReadInput = true;
		
		CharacterSelection();
		
		m_isConfirmation = false;
		
		for (var i = 0; i < CharacterSprite.Length; i++)
		{
			CharacterSprite[i].alpha = 0f;
		}
		
		PopupBody.alpha = 0f;
		gameObject.SetActive(true);
		
		DOTween.To(()=> PopupBody.alpha, x=> PopupBody.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
		
		PopupBody.cachedTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		PopupBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
		
		PopupButtonInfo.localPosition = new Vector3(1920f, -35f, 0f);
		PopupButtonInfo.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);
		
		m_slotCursorIndex = 0;
		
		m_exemplarIdx = 0;
		UpdateExemplarList();
		
		UpdateSlotCursor();
		
		StartStageLabel.color = Color.gray;
		
		// Started by name so Hide can stop it by the same name.
		StartCoroutine("LeftRightAnimation");
		
		WorldMapManager.Instance.SetBlur(true);
	}
	
	public void Hide()
	{
		var seq = DOTween.Sequence().SetId("HidePartySelection");
		
		seq.AppendCallback(()=>
			{
				IsVisible = false;
				enabled = false;
				
				IsReadInput = false;
				
				DOTween.To(()=> PopupBody.alpha, x=> PopupBody.alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
				PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
				PopupButtonInfo.DOLocalMoveX(1920, 0.1f).SetEase(Ease.OutQuad);
				
				StopCoroutine("LeftRightAnimation");
				
				WorldMapManager.Instance.SetBlur(false);
			});
			
		// The 0.2 s wait matches the fade and scale tweens, so the object is deactivated only
		// after they end.
		seq.AppendInterval(0.2f);
		
		seq.AppendCallback(()=>
			{
				gameObject.SetActive(false);
			});
		
		seq.Play();
		
		MoraleBar.Instance.Show();
	}
	
	/// <summary>
	/// Fills the icon strip so icon 2 shows m_exemplarIdx and icon i shows the character at offset
	/// i - 2, wrapping with modulo; with five icons and six characters at index 0, icons 0 to 4
	/// show 4, 5, 0, 1, 2. Party members are dimmed. A movementModifier of +1 or -1 plays a slide
	/// from that side unless a key is being held.
	/// </summary>
	public void UpdateExemplarList(int movementModifier = 0)
	{
		for (var i = ExemplarIcons.Length-3; i < ExemplarIcons.Length; i++)
		{
			var idx = (m_exemplarIdx + i - 2) % m_exemplarList.Count;
			
			ExemplarIcons[i].spriteName = "Icon_" + m_exemplarList[idx];
			
			if (m_selectedCharacters.Contains(m_exemplarList[idx]))
			{
				ExemplarIcons[i].color = new Color32(100, 100, 100, 255);
			}
			else
			{
				ExemplarIcons[i].color = new Color32(255, 255, 255, 255);
			}
		}
		
		for (var i = 0; i < ExemplarIcons.Length-3; i++)
		{
			// Adding the list count keeps the index non-negative for icons left of center, where i
			// - 2 is below zero.
			var idx = (m_exemplarIdx + m_exemplarList.Count + i -2) % m_exemplarList.Count;
			
			ExemplarIcons[i].spriteName = "Icon_" + m_exemplarList[idx];
			
			if (m_selectedCharacters.Contains(m_exemplarList[idx]))
			{
				ExemplarIcons[i].color = new Color32(100, 100, 100, 255);
			}
			else
			{
				ExemplarIcons[i].color = new Color32(255, 255, 255, 255);
			}
		}
		
		if (movementModifier != 0 && m_isButtonHold == false)
		{
			if (exemplarSeq != null)
			{
				exemplarSeq.Kill(true);
			}
			
			exemplarSeq = DOTween.Sequence();
			
			exemplarSeq.AppendCallback(()=>
				{
					IsReadInput = false;
					
					for (var i = 0; i < ExemplarIcons.Length; i++)
					{
						var idx = i;
						
						ExemplarIcons[idx].alpha = 0f;
						// Each icon is pushed 50 units toward the move direction, then tweened
						// back while fading in; input stays off for the 0.2 s slide.
						ExemplarIcons[idx].cachedTransform.localPosition += new Vector3(50 * movementModifier, 0f, 0f);
						
						DOTween.To(()=> ExemplarIcons[idx].alpha, x=> ExemplarIcons[idx].alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
						ExemplarIcons[idx].cachedTransform.DOLocalMoveX(ExemplarIcons[idx].cachedTransform.localPosition.x - 50 * movementModifier, 0.2f).SetEase(Ease.OutQuad);
					}
				});
			
			exemplarSeq.AppendInterval(0.2f);
			
			exemplarSeq.AppendCallback(()=>
				{
					IsReadInput = true;
				});
			
			exemplarSeq.Play();
		}
		
		UpdateExemplarInfo();
	}
	
	/// <summary>
	/// Shows the current character's portrait, graph, name and title, and lists only its unlocked
	/// deathblows, packed from the top in list order; rows past them show "-" and
	/// m_availableDeathblowCount records how many are real.
	/// </summary>
	public void UpdateExemplarInfo()
	{
		m_deathblowIdx = 0;
		
		var data = m_characterDictionary[m_exemplarList[m_exemplarIdx]];
		
		CurrentExemplarPortrait.spriteName = "Portrait_" + m_exemplarList[m_exemplarIdx];
		CurrentExemplarStatus.spriteName = "Graph_" + m_exemplarList[m_exemplarIdx];
		CurrentExemplarName.text = data.CharacterName;
		CurrentExemplarTitle.text = data.CharacterTitle;
		
		m_availableDeathblowCount = 0;
		
		for (var i = 0; i < DeathblowName.Length; i++)
		{
			DeathblowName[i].text = "-";
		}
		
		for (var i = 0; i < data.DeathblowList.Length; i++)
		{
			if (GeneralDataManager.Instance.UnlockedDeathblow.Contains(data.DeathblowList[i]) == true)
			{
				var item = DeathblowDataManager.Data[data.DeathblowList[i]];
				Debug.Log("deathblow name:" + item.DeathblowName);
				
				DeathblowName[m_availableDeathblowCount].text = item.DeathblowName;
				
				m_availableDeathblowCount++;
			}
		}
		
		UpdateDeathblowInfo();
	}
	
	/// <summary>
	/// The current row is highlighted only in deathblow mode; other rows get gray backgrounds in
	/// character mode and white ones otherwise. DeathblowObjects is offset by 2, so row i uses
	/// entry i + 2.
	/// </summary>
	public void UpdateDeathblowInfo()
	{
		DeathblowCursor.localPosition = new Vector3(0f, DeathblowName[m_deathblowIdx].cachedTransform.localPosition.y, 0f);
		
		for (var i = 0; i < DeathblowName.Length; i++)
		{
			if (i == m_deathblowIdx && m_isDeathblowSelection == true)
			{
				DeathblowName[i].color = new Color32(255, 255, 255, 255);
				
				DeathblowObjects[i + 2].color = new Color32(160, 50, 50, 255);
			}
			else
			{
				DeathblowName[i].color = new Color32(61, 29, 0, 255);
				
				if (m_isCharacterSelection == true)
				{
					DeathblowObjects[i + 2].color = new Color32(100, 100, 100, 255);
				}
				else
				{
					DeathblowObjects[i + 2].color = new Color32(255, 255, 255, 255);
				}
			}
		}
		
		// A "-" row has no data, so title and description keep their previous text; real rows are
		// looked up by displayed name.
		if (m_deathblowIdx < m_availableDeathblowCount)
		{
			m_deathblowData = DeathblowDataManager.InverseLookup[DeathblowName[m_deathblowIdx].text];
			
			DeathblowInfoTitle.text = DeathblowName[m_deathblowIdx].text;
			DeathblowInfoDesc.text = m_deathblowData.DeathblowDescription;
		}
	}
	
	/// <summary>
	/// Left raises the slot index and right lowers it, each clamped to 0..2.
	/// </summary>
	public void MoveSlotCursorLeft()
	{
		m_slotCursorIndex = Math.Min(m_slotCursorIndex + 1, 2);
		UpdateSlotCursor();
	}
	
	public void MoveSlotCursorRight()
	{
		m_slotCursorIndex = Math.Max(m_slotCursorIndex - 1, 0);
		UpdateSlotCursor();
	}
	
	public void UpdateSlotCursor()
	{
		for (var i = 0; i < SlotSprite.Length; i++)
		{
			if (i == m_slotCursorIndex)
			{
				SlotSprite[i].color = new Color32(255, 255, 255, 255);
			}
			else
			{
				SlotSprite[i].color = new Color32(100, 100, 100, 255);
			}
		}
	}
	
	/// <summary>
	/// The enum name is stored as the sprite's GameObject name so RemoveCharacter can parse it
	/// back; removal writes "None". The slot index is copied because the tween closure runs after
	/// the cursor may move.
	/// </summary>
	public void UpdateSkeleton(bool active)
	{
		if (active == true)
		{
			var name = m_exemplarList[m_exemplarIdx].ToString();
			
			CharacterSprite[m_slotCursorIndex].name = name.ToString();
			
			CharacterSprite[m_slotCursorIndex].spriteName = "Sprite_" + name;
			CharacterSprite[m_slotCursorIndex].alpha = 0f;
			
			var idx = m_slotCursorIndex;
			
			DOTween.To(()=> CharacterSprite[idx].alpha, x=> CharacterSprite[idx].alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
		}
		else
		{
			CharacterSprite[m_slotCursorIndex].name = "None";

			var idx = m_slotCursorIndex;

			DOTween.To(()=> CharacterSprite[idx].alpha, x=> CharacterSprite[idx].alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
		}
	}
	
	/// <summary>
	/// The character must join the list before deathblow mode starts, since AddDeathblow counts it
	/// to decide whether the party is full.
	/// </summary>
	public void AddCharacter()
	{
		var character = m_exemplarList[m_exemplarIdx];
		
		m_selectedCharacters.Add(character);
		
		UpdateSkeleton(true);
		
		DeathblowSelection();
		
		StartStageLabel.color = Color.gray;
	}
	
	/// <summary>
	/// Update calls this in deathblow mode, so the slot cursor still points at the newest
	/// character, read back from the sprite name.
	/// </summary>
	public void RemoveCharacter()
	{
		var index = m_slotCursorIndex;
		
		var character = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), CharacterSprite[index].name);
		
		m_selectedCharacters.Remove(character);
		
		UpdateSkeleton(false);
		
		UpdateExemplarInfo();
		
		CharacterSelection();
		
		// The label turns white only in character mode with at least one character left.
		if(m_selectedCharacters.Count > 0 && m_isCharacterSelection)
		{
			StartStageLabel.color = Color.white;
		}
		else
		{
			StartStageLabel.color = Color.gray;
		}
	}
	
	public void ShowConfirmationPopup()
	{
		AudioController.Play("ui_decide");
		
		m_isConfirmation = true;
		
		// CharacterSelection runs after m_isConfirmation is set, so it hides the character cursor
		// and dims the icons.
		PopupButtonInfo.DOLocalMoveX(1920, 0.1f).SetEase(Ease.OutQuad);
		
		PopupConfirmation.localPosition = new Vector3(1920f, -460f, 0f);
		PopupConfirmation.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);
		
		CharacterSelection();
	}
	
	public void HideConfirmationPopup()
	{
		m_isConfirmation = false;
		
		PopupButtonInfo.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);
		
		PopupConfirmation.DOLocalMoveX(1920, 0.1f).SetEase(Ease.OutQuad);
	}
	
	/// <summary>
	/// With three characters the party is full and confirmation opens; otherwise the slot cursor
	/// and exemplar both step forward one and character selection resumes with a +1 slide.
	/// </summary>
	public void AddDeathblow()
	{
		m_selectedDeathblows.Add(DeathblowDataManager.InverseLookup[DeathblowName[m_deathblowIdx].text].DeathblowID);
		
		if (m_selectedCharacters.Count == 3)
		{
			ShowConfirmationPopup();
		}
		else
		{
			MoveSlotCursorLeft();
			
			m_exemplarIdx = (m_exemplarIdx + 1) % m_exemplarList.Count;
			CharacterSelection();
			
			if(m_selectedCharacters.Count > 0 && m_isCharacterSelection)
			{
				StartStageLabel.color = Color.white;
			}
			
			UpdateExemplarList(+1);
		}
	}
	
	/// <summary>
	/// Returns to choosing the newest character's deathblow. The slot cursor steps back only below
	/// three characters: with a full party it stayed on slot 2, which holds the third one. The
	/// exemplar is reset to that character so its deathblows are listed again.
	/// </summary>
	public void RemoveDeathblow()
	{
		m_selectedDeathblows.RemoveAt(m_selectedDeathblows.Count - 1);
		
		if (m_selectedCharacters.Count < 3)
		{
			MoveSlotCursorRight();
		}
		
		m_exemplarIdx = m_exemplarList.IndexOf(m_selectedCharacters[m_selectedCharacters.Count - 1]);
		UpdateExemplarList(-1);
		
		DeathblowSelection();
		
		StartStageLabel.color = Color.gray;
	}
	
	/// <summary>
	/// Stops the highlight pulse and its tweens, grays the deathblow rows, slides the info panel
	/// off to x = -2500 and fades the icon strip in.
	/// </summary>
	public void CharacterSelection()
	{
		StopCoroutine("TweenHighlightColor");
		
		DOTween.Kill("TweenHighlight");
		
		m_isCharacterSelection = true;
		m_isDeathblowSelection = false;
		
		if (m_isConfirmation == true)
		{
			DOTween.To(()=> CharacterCursor.alpha, x=> CharacterCursor.alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
			CharacterCursor.cachedTransform.DOScale(1.5f, 0.2f).SetEase(Ease.OutQuad);
			
			LeftRightIndicator.gameObject.SetActive(false);
			
			for (var i = 0; i < ExemplarIcons.Length; i++)
			{
				ExemplarIcons[i].color = new Color32(100, 100, 100, 255);
			}
		}
		else
		{
			DOTween.To(()=> CharacterCursor.alpha, x=> CharacterCursor.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
			CharacterCursor.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
			
			LeftRightIndicator.gameObject.SetActive(true);
			
			for (var i = 0; i < ExemplarIcons.Length; i++)
			{
				ExemplarIcons[i].color = new Color32(255, 255, 255, 255);
			}
		}
		
		DeathblowCursor.gameObject.SetActive(false);
		
		for (var i = 0; i < DeathblowObjects.Length; i++)
		{
			DeathblowObjects[i].color = new Color32(100, 100, 100, 255);
		}
		
		m_deathblowIdx = 0;
		UpdateDeathblowInfo();
		
		DOTween.To(()=> ExemplarWidget.alpha, x=> ExemplarWidget.alpha = x, 1f, 1f).SetEase(Ease.OutQuad);
		DeathblowInfo.DOLocalMoveX(-2500, 0.1f).SetEase(Ease.OutQuad);
	}
	
	/// <summary>
	/// Hides the character cursor and arrows, dims the icons, starts the highlight pulse and slides
	/// the info panel in to x = -990.
	/// </summary>
	public void DeathblowSelection()
	{
		m_isCharacterSelection = false;
		m_isDeathblowSelection = true;
		
		DOTween.To(()=> CharacterCursor.alpha, x=> CharacterCursor.alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
		CharacterCursor.cachedTransform.DOScale(1.5f, 0.2f).SetEase(Ease.OutQuad);
		
		LeftRightIndicator.gameObject.SetActive(false);
		DeathblowCursor.gameObject.SetActive(false);
		
		for (var i = 0; i < ExemplarIcons.Length; i++)
		{
			ExemplarIcons[i].color = new Color32(100, 100, 100, 255);
		}
		
		for (var i = 0; i < DeathblowObjects.Length; i++)
		{
			DeathblowObjects[i].color = new Color32(255, 255, 255, 255);
		}
		
		m_deathblowIdx = 0;
		
		UpdateDeathblowInfo();
		
		StartCoroutine("TweenHighlightColor");
		
		DOTween.To(()=> ExemplarWidget.alpha, x=> ExemplarWidget.alpha = x, 0f, 1f).SetEase(Ease.OutQuad);
		DeathblowInfo.DOLocalMoveX(-990, 0.1f).SetEase(Ease.OutQuad);
	}
	
	void Update()
	{
		CharacterCursor.cachedTransform.Rotate(new Vector3(0f, 0f, -1f));
		
		if(IsReadInput == false)
		{
			return;
		}
		
		if(TutorialPopup.IsPlaying == true)
		{	
			return;
		}
		
		// At most one key is handled per frame, in this order. ACTION_4 opens confirmation early,
		// only from character mode, where every character already has a deathblow.
		if (InputManager.GetKeyDown("ACTION_4") == true)
		{
			if (m_selectedCharacters.Count > 0 && m_isCharacterSelection == true)
			{
				ShowConfirmationPopup();
			}
		}
		else if (InputManager.GetKeyDown("CONFIRM") == true)
		{
			if(m_isConfirmation == true)
			{
				AudioController.Play("ui_decide_major");
					
				GeneralDataManager.Instance.SetBattleParty(m_selectedCharacters);
				GeneralDataManager.Instance.SetEquipedDeathblow(m_selectedDeathblows);
				
				IsReadInput = false;
				
				WorldMapManager.Instance.LoadStage("StageScene");
			}
			else if (m_isCharacterSelection == true)
			{
				AudioController.Play("ui_decide");
				
				if (m_selectedCharacters.Contains(m_exemplarList[m_exemplarIdx]) == false)
				{
					AddCharacter();
				}
			}
			else if (m_isDeathblowSelection == true)
			{
				AudioController.Play("ui_decide");
				
				AddDeathblow();
			}
		}
		else if (InputManager.GetKeyDown("CANCEL") == true)
		{
			// Cancel steps back one stage: out of confirmation, or out of character mode, to the
			// last deathblow choice; out of an empty party by closing; out of deathblow mode by
			// dropping the character.
			if(m_isConfirmation == true)
			{
				AudioController.Play("ui_cancel");
				
				HideConfirmationPopup();
				RemoveDeathblow();
			}
			else if (m_selectedCharacters.Count == 0)
			{
				AudioController.Play("ui_window_close");
				
				Hide();
			}
			else if (m_isDeathblowSelection == true)
			{
				AudioController.Play("ui_cancel");
				
				RemoveCharacter();
			}
			else
			{
				AudioController.Play("ui_cancel");
				
				RemoveDeathblow();
			}
		}
		else if (InputManager.GetKeyDown("ANALOGLEFT") == true)
		{
			// Each direction acts once on press and records itself for repeating; while
			// m_isButtonHold is set, UpdateExemplarList skips the slide, so repeats never block
			// input.
			MoveCursorLeft();
			
			m_buttonAction = MoveCursorLeft;
			m_buttonHold = "ANALOGLEFT";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("ANALOGRIGHT") == true)
		{
			MoveCursorRight();

			m_buttonAction = MoveCursorRight;
			m_buttonHold = "ANALOGRIGHT";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("ANALOGUP") == true)
		{
			MoveCursorUp();

			m_buttonAction = MoveCursorUp;
			m_buttonHold = "ANALOGUP";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("ANALOGDOWN") == true)
		{
			MoveCursorDown();
			
			m_buttonAction = MoveCursorDown;
			m_buttonHold = "ANALOGDOWN";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("LEFT") == true)
		{
			MoveCursorLeft();
			
			m_buttonAction = MoveCursorLeft;
			m_buttonHold = "LEFT";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("RIGHT") == true)
		{
			MoveCursorRight();

			m_buttonAction = MoveCursorRight;
			m_buttonHold = "RIGHT";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("UP") == true)
		{
			MoveCursorUp();

			m_buttonAction = MoveCursorUp;
			m_buttonHold = "UP";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("DOWN") == true)
		{
			MoveCursorDown();
			
			m_buttonAction = MoveCursorDown;
			m_buttonHold = "DOWN";
			
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		
		// Stops the repeat coroutine once the key is up and starts one only if none is running.
		if(m_isButtonHold == true)
		{
			if(InputManager.GetKey(m_buttonHold) == false)
			{
				m_isButtonHold = false;
				
				if(m_buttonHoldCoroutine != null)
				{
					StopCoroutine(m_buttonHoldCoroutine);
					m_buttonHoldCoroutine = null;
				}
			}
			else
			{
				if(m_buttonHoldCoroutine == null)
				{
					m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
				}
			}
		}
	}
	
	public void MoveCursorUp()
	{
		if (m_isDeathblowSelection == true && m_isConfirmation == false && m_availableDeathblowCount > 0)
		{
			AudioController.Play("ui_cursor");
			
			// Adding the count before subtracting keeps the index non-negative: with three
			// deathblows, row 0 goes to (0 + 3 - 1) % 3 = 2. The count check avoids modulo by
			// zero.
			m_deathblowIdx = (m_deathblowIdx + m_availableDeathblowCount - 1) % m_availableDeathblowCount;
			
			UpdateDeathblowInfo();
		}
	}
	
	public void MoveCursorDown()
	{
		if (m_isDeathblowSelection == true && m_isConfirmation == false && m_availableDeathblowCount > 0)
		{
			AudioController.Play("ui_cursor");
			
			m_deathblowIdx = (m_deathblowIdx + 1) % m_availableDeathblowCount;
		
			UpdateDeathblowInfo();
		}
	}
	
	public void MoveCursorLeft()
	{
		if (m_isCharacterSelection == true && m_isConfirmation == false)
		{
			AudioController.Play("ui_cursor");
			
			m_exemplarIdx = (m_exemplarIdx + m_exemplarList.Count - 1) % m_exemplarList.Count;

			UpdateExemplarList(-1);
		}
	}
	
	public void MoveCursorRight()
	{
		if (m_isCharacterSelection == true && m_isConfirmation == false)
		{
			AudioController.Play("ui_cursor");
			
			m_exemplarIdx = (m_exemplarIdx + 1) % m_exemplarList.Count;
		
			UpdateExemplarList(+1);
		}
	}
	
	/// <summary>
	/// Each second the arrow indicator's x scale bounces toward whichever of 0.95 and 1 it is not
	/// at, until Hide stops it.
	/// </summary>
	public IEnumerator LeftRightAnimation()
	{
		while (true)
		{
			if(LeftRightIndicator.localScale.x > 0.95f)
			{
				LeftRightIndicator.DOScaleX(0.95f, 1f).SetEase(Ease.InBounce);
			}
			else
			{
				LeftRightIndicator.DOScaleX(1f, 1f).SetEase(Ease.OutBounce);
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
		
	/// <summary>
	/// Pulses the current row's red between 160 and 230: 160/255 is about 0.63, below 0.8, so it
	/// tweens up; 230/255 is about 0.9, so it tweens back. The TweenHighlight id lets
	/// CharacterSelection kill it.
	/// </summary>
	private IEnumerator TweenHighlightColor()
	{
		while (true)
		{
			if (DeathblowObjects[m_deathblowIdx + 2].color.r < 0.8f)
			{
				DOTween.To(()=> DeathblowObjects[m_deathblowIdx + 2].color, x=> DeathblowObjects[m_deathblowIdx + 2].color = x, (new Color32(230, 50, 50, 255)), 1f).SetEase(Ease.OutQuad).SetId("TweenHighlight");
			}
			else
			{
				DOTween.To(()=> DeathblowObjects[m_deathblowIdx + 2].color, x=> DeathblowObjects[m_deathblowIdx + 2].color = x, (new Color32(160, 50, 50, 255)), 1f).SetEase(Ease.OutQuad).SetId("TweenHighlight");
			}
			
			yield return new WaitForSeconds(1f);
		}
	}
	
	void OnDestroy()
	{
		// Kills every DOTween tween, not only this popup's.
		DOTween.KillAll();
	}
	
	private Sequence exemplarSeq;
	
	/// <summary>
	/// Repeats the action while the key is down, first after 0.5 s, with the wait cut by 0.1 s per
	/// repeat until it is no longer above 0.2 s. Clearing the field on exit lets Update start a new
	/// one.
	/// </summary>
	public IEnumerator ButtonHold(Action action, string button)
	{
		var interval = 0.5f;
		
		while(InputManager.GetKey(button) == true)
		{
			yield return new WaitForSeconds(interval);
			
			action();
			
			if(interval > 0.2f)
			{
				interval -= 0.1f;
			}
		}
		
		m_buttonHoldCoroutine = null;
	}
}
