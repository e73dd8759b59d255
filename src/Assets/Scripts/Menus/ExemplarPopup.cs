/*
 * Runs a popup for choosing among unlocked characters and, for the chosen one, browsing its
 * unlocked deathblows, driven by keyboard or analog input each frame. Show fades the panel in and
 * resets to the first character. UpdateExemplarList then refreshes the icon carousel and chains
 * into UpdateExemplarInfo, UpdateDeathblowInfo and UpdateDescription, so each later step relies on
 * the state the earlier one set. In one mode, flagged by m_isDeathblowSelection, up and down cycle
 * deathblows; otherwise left and right cycle characters. A held direction auto-repeats through the
 * ButtonHold coroutine, and Hide fades out, reopens the selection menu and deactivates the object
 * after 0.2 s.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ExemplarPopup : MonoBehaviour
{
	/// <summary>
	/// Carousel slots. Slot 2 always shows the current character and the other slots show its
	/// neighbours in list order.
	/// </summary>
	public UISprite[] ExemplarIcons;
	/// <summary>
	/// Set in Awake to the unlocked-character list object itself, so later additions to that list
	/// appear here. Every lookup in this class indexes it modulo its Count.
	/// </summary>
	private List<CharacterTypes> m_exemplarList;
	private int m_exemplarIdx = 0;

	public UIWidget[] DeathblowObjects;

	public UIWidget PopupBody;
	public Transform PopupButtonInfo;

	public UISprite CurrentExemplarSprite;
	public UISprite CurrentExemplarPortrait;
	public UISprite CurrentExemplarStatus;

	public UILabel CurrentExemplarName;
	public UILabel CurrentExemplarTitle;

	public UILabel[] DeathblowName;
	public UISprite[] DeathblowBG;
	/// <summary>
	/// Highlighted row. Rows 0 to m_availableDeathblowCount-1 hold unlocked deathblows, and any
	/// later rows show "-".
	/// </summary>
	private int m_deathblowIdx;
	private int m_availableDeathblowCount;

	public UILabel Description;

	public Transform DeathblowCursor;
	public UIWidget CharacterCursor;

	public Transform LeftRightIndicator;

	public static ExemplarPopup Instance;

	private CharacterData m_characterData;
	private DeathblowItem m_deathblowData;

	[HideInInspector]
	public bool IsVisible;
	/// <summary>
	/// Gates all input in Update. It is cleared while a carousel slide plays and as soon as Hide's
	/// fade-out starts.
	/// </summary>
	[HideInInspector]
	public bool IsReadInput;

	/// <summary>
	/// False while choosing a character (left/right), true while choosing a deathblow (up/down).
	/// </summary>
	private bool m_isDeathblowSelection;

	void Awake()
	{
		Instance = this;
		IsVisible = false;
		// The popup starts disabled and inactive; Show turns it on.
		enabled = false;
		gameObject.SetActive(false);

		m_exemplarList = GeneralDataManager.Instance.UnlockedCharacter;
	}

	public void UpdateExemplarList(int movementModifier = 0)
	{
		//Update first list
		for (int i = ExemplarIcons.Length - 3; i < ExemplarIcons.Length; i++)
		{
			// Slots from Length-3 upward take offset i-2 from the current index; with five slots,
			// slots 2 to 4 show idx, idx+1 and idx+2.
			ExemplarIcons[i].spriteName = "Icon_" + m_exemplarList[(m_exemplarIdx + i - 2) % m_exemplarList.Count];
		}
		for (int i = 0; i < ExemplarIcons.Length - 3; i++)
		{
			// Adding Count keeps the negative offsets of the first slots positive before the
			// modulo: with Count 4 and idx 0, slot 0 gives (0+4+0-2)%4 = 2.
			ExemplarIcons[i].spriteName = "Icon_" + m_exemplarList[(m_exemplarIdx + m_exemplarList.Count + i - 2) % m_exemplarList.Count];
		}
		// Auto-repeat passes 0 or has m_isButtonHold set, so held moves update the icons without
		// the slide animation.
		if (movementModifier != 0 && !m_isButtonHold)
		{
			if (exemplarSeq != null)
			{
				// Completing the old sequence runs its remaining callbacks, so IsReadInput is
				// restored before the new slide starts.
				exemplarSeq.Kill(true);
			}
			exemplarSeq = DOTween.Sequence();
			exemplarSeq.AppendCallback(() =>
			{
				IsReadInput = false;
				for (int i = 0; i < ExemplarIcons.Length; i++)
				{
					// Per-iteration copy so each closure reads its own slot; all closures would
					// otherwise share the single for variable i.
					int j = i;
					ExemplarIcons[j].alpha = 0;
					// Each icon jumps 50 units in the move direction and slides back to its
					// original x over 0.2 s while fading from 0 to 1.
					ExemplarIcons[j].cachedTransform.localPosition += new Vector3(50 * movementModifier, 0, 0);
					DOTween.To(() =>
					{
						return ExemplarIcons[j].alpha;
					}
					, x =>
					{
						ExemplarIcons[j].alpha = x;
					}
					, 1, 0.2f).SetEase(Ease.OutQuad);
					ExemplarIcons[j].cachedTransform.DOLocalMoveX(ExemplarIcons[j].cachedTransform.localPosition.x - 50 * movementModifier, 0.2f).SetEase(Ease.OutQuad);
				}
			}
			);
			// Input stays off for the 0.2 s the slide lasts.
			exemplarSeq.AppendInterval(0.2f);
			exemplarSeq.AppendCallback(() =>
			{
				IsReadInput = true;
			}
			);
			exemplarSeq.Play();
		}
		UpdateExemplarInfo();
	}

	public void UpdateExemplarInfo()
	{
		m_deathblowIdx = 0;
		// Kept for UpdateDescription while character mode is active.
		m_characterData = CharacterDataManager.Data[m_exemplarList[m_exemplarIdx]];

		CurrentExemplarPortrait.spriteName = "Portrait_" + m_exemplarList[m_exemplarIdx];
		CurrentExemplarStatus.spriteName = "Graph_" + m_exemplarList[m_exemplarIdx];
		CurrentExemplarName.text = m_characterData.CharacterName;
		CurrentExemplarTitle.text = m_characterData.CharacterTitle;

		CurrentExemplarSprite.spriteName = "Sprite_" + m_exemplarList[m_exemplarIdx];
		// The body sprite fades in again on every character change.
		CurrentExemplarSprite.alpha = 0;
		if (DOTween.IsTweening(CurrentExemplarSprite))
		{
			DOTween.Kill(CurrentExemplarSprite.alpha, true);
		}
		DOTween.To(() =>
		{
			return CurrentExemplarSprite.alpha;
		}
		, x =>
		{
			CurrentExemplarSprite.alpha = x;
		}
		, 1, 0.2f).SetEase(Ease.OutQuad);

		// Rows are packed: unlocked deathblows fill rows from 0 in DeathblowList order, and locked
		// ones are skipped. With three deathblows and only the second unlocked, its name lands in
		// row 0 and the count ends at 1.
		m_availableDeathblowCount = 0;
		for (int i = 0; i < DeathblowName.Length; i++)
		{
			DeathblowName[i].text = "-";
		}
		for (int i = 0; i < m_characterData.DeathblowList.Length; i++)
		{
			if (GeneralDataManager.Instance.UnlockedDeathblow.Contains(m_characterData.DeathblowList[i]))
			{
				DeathblowItem deathblowData = DeathblowDataManager.Data[m_characterData.DeathblowList[i]];
				DeathblowName[m_availableDeathblowCount].text = deathblowData.DeathblowName;
				m_availableDeathblowCount++;
			}
		}

		UpdateDeathblowInfo();
	}

	public void UpdateDeathblowInfo()
	{

		// The cursor takes the y of the selected row.
		DeathblowCursor.localPosition = new Vector3(0, DeathblowName[m_deathblowIdx].cachedTransform.localPosition.y, 0);
		for (int i = 0; i < DeathblowName.Length; i++)
		{
			if (i == m_deathblowIdx && m_isDeathblowSelection)
			{
				DeathblowName[i].color = new Color32(255, 255, 255, 255);
				DeathblowBG[i].color = new Color32(160, 50, 50, 255);
			}
			else
			{
				DeathblowName[i].color = new Color32(61, 29, 0, 255);
				// Unselected backgrounds are grey in character mode and white in deathblow mode.
				DeathblowBG[i].color = m_isDeathblowSelection == false ? new Color32(100, 100, 100, 255) : new Color32(255, 255, 255, 255);
			}
		}

		// Rows past the unlocked count hold "-", so m_deathblowData keeps its previous value
		// there. Otherwise the item is found again by its displayed name.
		if (m_deathblowIdx < m_availableDeathblowCount)
		{
			m_deathblowData = DeathblowDataManager.InverseLookup[DeathblowName[m_deathblowIdx].text];
		}

		UpdateDescription();
	}

	public void Show()
	{
		// Cancels a pending Hide sequence so its last callback cannot deactivate the popup that is
		// being reopened.
		DOTween.Kill("HideExemplar");

		IsVisible = true;
		enabled = true;
		IsReadInput = true;
		m_isDeathblowSelection = false;

		PopupBody.alpha = 0;
		gameObject.SetActive(true);
		DOTween.To(() =>
		{
			return PopupBody.alpha;
		}
		, x =>
		{
			PopupBody.alpha = x;
		}
		, 1, 0.2f).SetEase(Ease.OutQuad);
		// The body pops in by shrinking from 1.2 to 1 while fading in.
		PopupBody.cachedTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		PopupBody.cachedTransform.DOScale(1, 0.2f).SetEase(Ease.OutQuad);

		PopupButtonInfo.localPosition = new Vector3(1920f, -35f, 0);
		PopupButtonInfo.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);

		// Each opening starts at the first unlocked character, with no slide animation.
		m_exemplarIdx = 0;
		UpdateExemplarList();
		CharacterSelection();

		WorldMapManager.Instance.SetBlur(true);
		// Started by name so Hide can stop it with StopCoroutine("LeftRightAnimation").
		StartCoroutine("LeftRightAnimation");
	}

	public void Hide()
	{
		// Tagged so Show can cancel it. The first callback fades out and reopens
		// SelectionMenuPopup, and the last deactivates the object after the 0.2 s fade.
		Sequence waitSeq = DOTween.Sequence().SetId("HideExemplar");
		waitSeq.AppendCallback(() =>
		{
			IsVisible = false;
			enabled = false;
			IsReadInput = false;

			DOTween.To(() =>
			{
				return PopupBody.alpha;
			}
			, x =>
			{
				PopupBody.alpha = x;
			}
			, 0, 0.2f).SetEase(Ease.OutQuad);
			PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);

			PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);

			StopCoroutine("LeftRightAnimation");

			SelectionMenuPopup.Instance.Show(1);
		}
		);
		waitSeq.AppendInterval(0.2f);
		waitSeq.AppendCallback(() =>
		{
			gameObject.SetActive(false);
		}
		);

		waitSeq.Play();
	}

	public void CharacterSelection()
	{

		// Stops the pulse started by DeathblowSelection and kills its running color tweens by
		// their id.
		StopCoroutine("TweenHighlightColor");
		DOTween.Kill("TweenHighlight");

		// Set before UpdateDeathblowInfo so the rows render in character-mode colors and the
		// description shows the character text.
		m_isDeathblowSelection = false;
		DOTween.To(() =>
		{
			return CharacterCursor.alpha;
		}
		, x =>
		{
			CharacterCursor.alpha = x;
		}
		, 1, 0.2f).SetEase(Ease.OutQuad);
		CharacterCursor.cachedTransform.DOScale(1, 0.2f).SetEase(Ease.OutQuad);
		LeftRightIndicator.gameObject.SetActive(true);
		DeathblowCursor.gameObject.SetActive(false);
		for (int i = 0; i < ExemplarIcons.Length; i++)
		{
			ExemplarIcons[i].color = new Color32(255, 255, 255, 255);
		}
		for (int i = 0; i < DeathblowObjects.Length; i++)
		{
			DeathblowObjects[i].color = new Color32(100, 100, 100, 255);
		}
		m_deathblowIdx = 0;
		UpdateDeathblowInfo();
	}

	public void DeathblowSelection()
	{
		// Set before UpdateDeathblowInfo so row 0 gets the highlight and the description switches
		// to deathblow text.
		m_isDeathblowSelection = true;
		DOTween.To(() =>
		{
			return CharacterCursor.alpha;
		}
		, x =>
		{
			CharacterCursor.alpha = x;
		}
		, 0, 0.2f).SetEase(Ease.OutQuad);
		CharacterCursor.cachedTransform.DOScale(1.5f, 0.2f).SetEase(Ease.OutQuad);
		LeftRightIndicator.gameObject.SetActive(false);
		DeathblowCursor.gameObject.SetActive(false);
		for (int i = 0; i < ExemplarIcons.Length; i++)
		{
			ExemplarIcons[i].color = new Color32(100, 100, 100, 255);

		}
		for (int i = 0; i < DeathblowObjects.Length; i++)
		{
			DeathblowObjects[i].color = new Color32(255, 255, 255, 255);
		}
		m_deathblowIdx = 0;
		UpdateDeathblowInfo();

		// Started by name so CharacterSelection can stop it.
		StartCoroutine("TweenHighlightColor");
	}

	public void UpdateDescription()
	{
		if (m_isDeathblowSelection)
		{
			Description.text = m_deathblowData.DeathblowDescription;
		}
		else
		{

			int tempInt = Description.fontSize;

			Description.text = m_characterData.CharacterDescription;

		}
	}

	void Update()
	{
		// Spins the cursor one degree per frame, so its speed follows the frame rate.
		CharacterCursor.cachedTransform.Rotate(new Vector3(0, 0, -1));

		if (IsReadInput)
		{
			if (TutorialPopup.IsPlaying)
				return;
			if (InputManager.GetKeyDown("CONFIRM"))
			{
				// Confirm only enters deathblow mode; it does nothing while already there.
				if (!m_isDeathblowSelection)
				{
					AudioController.Play("ui_decide");
					DeathblowSelection();
				}
			}
			else if (InputManager.GetKeyDown("CANCEL"))
			{
				// Cancel steps back from deathblow mode, or closes the popup from character mode.
				if (m_isDeathblowSelection)
				{
					AudioController.Play("ui_decide");
					CharacterSelection();
				}
				else
				{
					AudioController.Play("ui_window_close");
					Hide();
				}
			}
			else if (InputManager.GetKeyDown("ANALOGUP"))
			{
				// Each direction acts once on press and records its action and key for the hold
				// logic below. Analog and digital keys share the same actions.
				MoveCursorUp();
				m_buttonAction = MoveCursorUp;
				m_buttonHold = "ANALOGUP";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("ANALOGDOWN"))
			{
				MoveCursorDown();
				m_buttonAction = MoveCursorDown;
				m_buttonHold = "ANALOGDOWN";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("ANALOGLEFT"))
			{
				MoveCursorLeft();
				m_buttonAction = MoveCursorLeft;
				m_buttonHold = "ANALOGLEFT";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("ANALOGRIGHT"))
			{
				MoveCursorRight();
				m_buttonAction = MoveCursorRight;
				m_buttonHold = "ANALOGRIGHT";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("UP"))
			{
				MoveCursorUp();
				m_buttonAction = MoveCursorUp;
				m_buttonHold = "UP";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("DOWN"))
			{
				MoveCursorDown();
				m_buttonAction = MoveCursorDown;
				m_buttonHold = "DOWN";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("LEFT"))
			{
				MoveCursorLeft();
				m_buttonAction = MoveCursorLeft;
				m_buttonHold = "LEFT";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}
			else if (InputManager.GetKeyDown("RIGHT"))
			{
				MoveCursorRight();
				m_buttonAction = MoveCursorRight;
				m_buttonHold = "RIGHT";
				m_isButtonHold = InputManager.GetKey(m_buttonHold);
			}

			// Release stops the repeat coroutine. A still-held key starts the coroutine only when
			// none is running; ButtonHold clears the handle when it ends.
			if (m_isButtonHold)
			{
				if (!InputManager.GetKey(m_buttonHold))
				{
					m_isButtonHold = false;
					if (m_buttonHoldCoroutine != null)
					{
						StopCoroutine(m_buttonHoldCoroutine);
						m_buttonHoldCoroutine = null;
					}
				}
				else
				{
					if (m_buttonHoldCoroutine == null)
					{
						m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
					}
				}
			}
		}
	}

	public void MoveCursorUp()
	{
		// Requires at least one unlocked deathblow, which also keeps the modulo from dividing by
		// zero.
		if (m_isDeathblowSelection && m_availableDeathblowCount > 0)
		{
			AudioController.Play("ui_cursor");
			// Adding the count before subtracting wraps the cursor: with 3 deathblows, index 0
			// goes to (0+3-1)%3 = 2.
			m_deathblowIdx = (m_deathblowIdx + m_availableDeathblowCount - 1) % m_availableDeathblowCount;
			UpdateDeathblowInfo();
		}
	}

	public void MoveCursorDown()
	{
		if (m_isDeathblowSelection && m_availableDeathblowCount > 0)
		{
			AudioController.Play("ui_cursor");
			m_deathblowIdx = (m_deathblowIdx + 1) % m_availableDeathblowCount;
			UpdateDeathblowInfo();
		}
	}

	public void MoveCursorLeft()
	{
		if (!m_isDeathblowSelection)
		{
			AudioController.Play("ui_cursor");
			// Wraps left the same way: with 4 characters, index 0 goes to 3.
			m_exemplarIdx = (m_exemplarIdx + m_exemplarList.Count - 1) % m_exemplarList.Count;
			UpdateExemplarList(m_isButtonHold ? 0 : -1);
		}
	}

	public void MoveCursorRight()
	{
		if (!m_isDeathblowSelection)
		{
			AudioController.Play("ui_cursor");
			m_exemplarIdx = (m_exemplarIdx + 1) % m_exemplarList.Count;
			UpdateExemplarList(m_isButtonHold ? 0 : 1);
		}
	}

	public IEnumerator LeftRightAnimation()
	{
		while (true)
		{
			// Alternates the indicator's x scale between 0.95 and 1 with a one-second tween each
			// second.
			if (LeftRightIndicator.localScale.x > 0.95f)
			{
				LeftRightIndicator.DOScaleX(0.95f, 1).SetEase(Ease.InBounce);
			}
			else
			{
				LeftRightIndicator.DOScaleX(1, 1).SetEase(Ease.OutBounce);
			}
			yield return new WaitForSeconds(1);
		}
	}

	private IEnumerator TweenHighlightColor()
	{
		while (true)
		{
			// Pulses the highlighted background's red channel between 160 and 230 (about 0.63 and
			// 0.90 as floats). The 0.8 test picks the direction.
			if (DeathblowBG[m_deathblowIdx].color.r < 0.8f)
			{
				DOTween.To(() =>
				{
					// The getter and setter read m_deathblowIdx on every step, so moving the
					// cursor mid-tween moves the tween to the new row.
					return DeathblowBG[m_deathblowIdx].color;
				}
				, x =>
				{
					DeathblowBG[m_deathblowIdx].color = x;
				}
				, new Color32(230, 50, 50, 255), 1).SetEase(Ease.OutQuad).SetId("TweenHighlight");
			}
			else
			{
				DOTween.To(() =>
				{
					return DeathblowBG[m_deathblowIdx].color;
				}
				, x =>
				{
					DeathblowBG[m_deathblowIdx].color = x;
				}
				, new Color32(160, 50, 50, 255), 1).SetEase(Ease.OutQuad).SetId("TweenHighlight");
			}
			yield return new WaitForSeconds(1);
		}
	}

	public IEnumerator ButtonHold(Action action, string button)
	{
		// Repeats the action while the key stays down. The first wait is 0.5 s, and each repeat
		// shortens the wait by 0.1 s (0.5, 0.4, 0.3 s) until it reaches about 0.2 s.
		float interval = 0.5f;
		while (InputManager.GetKey(button))
		{
			yield return new WaitForSeconds(interval);
			action();
			if (interval > 0.2f)
			{
				interval -= 0.1f;
			}
		}
		// Cleared on exit so Update can start a new repeat on the next hold.
		m_buttonHoldCoroutine = null;
	}

	/// <summary>
	/// Auto-repeat state shared by Update, the MoveCursor methods and ButtonHold.
	/// </summary>
	private Coroutine m_buttonHoldCoroutine;
	private bool m_isButtonHold = false;
	private string m_buttonHold;
	private Action m_buttonAction;

	/// <summary>
	/// Current carousel slide, kept so the next move can complete it first.
	/// </summary>
	DG.Tweening.Sequence exemplarSeq;

}
