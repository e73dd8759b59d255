/*
 * Runs a modal popup where the player moves gems between three equipment slots and a scrolling
 * inventory list, discards gems, and changes the spell tied to each slot. Awake builds the local
 * inventory from the shared gem data, leaving out equipped gems. After Show opens the popup,
 * Update routes input using two flags: m_selectInventory (cursor in the inventory or in the
 * equipment slots) and m_discardConfirmation. Equip, unequip and discard write to
 * GeneralDataManager's EquipedGem array and EquipedSpellList, then redraw the rows. DOTween
 * sequences animate each transition and clear ReadInput until they finish, so Update ignores
 * presses mid-animation.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

public class EquipmentPopup : MonoBehaviour 
{
	/// <summary>
	/// AddItemToInventory refuses a new gem once the list holds 99 (unless checkCount is false).
	/// InitializeInventory skips that check, so the list can still grow past 99, which
	/// isInventoryTooFull reports.
	/// </summary>
	public const int MAX_INVENTORY_COUNT = 99;
	/// <summary>
	/// Number of equipment slots. It is also the number of inventory rows that show gems before the
	/// cursor, and the modulus that wraps the equipment cursor.
	/// </summary>
	public const int MAX_EQUIPMENT_SLOT = 3;

	/// <summary>
	/// Set in Awake; the most recent instance to wake is the one other code reaches.
	/// </summary>
	public static EquipmentPopup Instance;

	public UIWidget PopupBody;
	public Transform PopupButtonInfo;
	public Transform PopupConfirmation;
	public UISprite[] EquipedSpellIcon;
	public ParticleSystem[] SpellActivateVFX;
	public UISprite SpellTweenObject;
	public UISprite LeaderPortrait;
	public UILabel EmptyInventoryLabel;
	public UILabel InventoryAmountLabel;
	public GameObject InventoryItem;
	/// <summary>
	/// Awake reads a UIPanel from the first three entries, and the selection animations move
	/// entries 0 and 2 directly, so at least three slots are expected.
	/// </summary>
	public EquipmentItem[] Equipment;
	/// <summary>
	/// Display rows. Row 0 always holds the selected gem, m_inventoryList[m_inventoryCursorIndex],
	/// and equip and discard act on it.
	/// </summary>
	public EquipmentItem[] Inventory;
	public Transform EquipmentCursor;
	public UISprite EquipmentCursorSprite;
	public Transform ChangeEquipmentArrow;
	public UILabel DiscardItemQuestion;
	public Scrollbar Scrollbar;
	public Transform EquipmentTitle;
	public Transform InventoryTitle;
	public UISprite NotificationBG;
	public UILabel Notification;

	/// <summary>
	/// Gems that are not equipped, in display order; m_inventoryCursorIndex indexes into it.
	/// </summary>
	private List<Gem> m_inventoryList;

	/// <summary>
	/// Cached in Awake so the selection animations can change slot depth and alpha without repeated
	/// lookups.
	/// </summary>
	private UIPanel[] m_equipmentPanel;
	private UIPanel m_cursorPanel;

	[HideInInspector]
	public bool IsVisible;
	[HideInInspector]
	public bool ReadInput;
	/// <summary>
	/// Strictly greater than the cap, so exactly 99 items still counts as not too full; Update uses
	/// the same test to block closing the popup.
	/// </summary>
	public bool isInventoryTooFull { get { return m_inventoryList.Count > MAX_INVENTORY_COUNT; } }

	private int m_equipmentCursorIndex;
	private int m_inventoryCursorIndex;
	private bool m_selectInventory;
	private bool m_discardConfirmation;
	/// <summary>
	/// Entry i is the spell restored to slot i when a spell-carrying gem leaves that slot.
	/// </summary>
	private List<SkillID> m_defaultSpellList;

	// Incrementing cursor
	private Coroutine m_buttonHoldCoroutine;
	/// <summary>
	/// Whether the last direction key pressed is still held; Update uses it to start or stop
	/// ButtonHold.
	/// </summary>
	private bool m_isButtonHold;
	/// <summary>
	/// Input name of the held direction, polled by Update and ButtonHold.
	/// </summary>
	private string m_buttonHold;
	/// <summary>
	/// Move method that ButtonHold repeats while the key stays down.
	/// </summary>
	private System.Action m_buttonAction;

	#region Initialiation

	void Awake()
	{
		Instance = this;

		IsVisible = false;
		// Disabled so Update reads no input until Show enables the component.
		enabled = false;
		ReadInput = true;

		gameObject.SetActive(false);

		m_inventoryList = new List<Gem>();
		// The inventory is built once here; afterwards only the equip, unequip and discard paths
		// change the list.
		InitializeInventory();

		m_equipmentPanel = new UIPanel[MAX_EQUIPMENT_SLOT];
		for (int i = 0; i < m_equipmentPanel.Length; i++)
		{
			// Assumes each of the first three Equipment entries carries a UIPanel.
			m_equipmentPanel[i] = Equipment[i].GetComponent<UIPanel>();
		}
		m_cursorPanel = EquipmentCursor.GetComponent<UIPanel>();

		// Chooses the default spells by game version; slot i falls back to entry i.
		if (GeneralDataManager.Instance.Version == GameVersion.Princess) 
		{
			m_defaultSpellList = new List<SkillID>{ SkillID.GrimsCalling, SkillID.CassandrasCoil, SkillID.ElysiasBlessing };
			Debug.Log("Princess Equipment");
		}
		else
		{
			m_defaultSpellList = new List<SkillID>{ SkillID.GrimsCalling, SkillID.DafyddsSpear, SkillID.BywwdisBlessing };
			Debug.Log("Legate Equipment");
		}

		List<SkillID> equipedSpell = GeneralDataManager.Instance.EquipedSpellList;
		for (int i = 0; i < equipedSpell.Count; i++)
		{
			// Icon sprite names are the SkillID enum names, and icon i follows spell slot i.
			EquipedSpellIcon[i].spriteName = equipedSpell[i].ToString();
		}

		if (GeneralDataManager.Instance.Version == GameVersion.Princess) 
		{
			LeaderPortrait.spriteName = "UI_princessportrait";
		}
		else
		{
			LeaderPortrait.spriteName = "UI_legateportrait";
		}
	}

	#endregion

	public void Show(bool inventoryFull = false)
	{
		// Cancels a pending Hide sequence so its final callback cannot deactivate the object that
		// is being reopened.
		DOTween.Kill("HideEquipment");

		IsVisible = true;
		enabled = true;
		m_selectInventory = false;
		m_discardConfirmation = false;

		// Alpha is reset to zero before activation so the popup fades in from transparent, while
		// scaling from 1.2 down to 1 over the same 0.2 seconds.
		PopupBody.alpha = 0f;
		gameObject.SetActive(true);
		DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);

		PopupBody.cachedTransform.localScale = new UnityEngine.Vector3(1.2f, 1.2f, 1.2f);
		PopupBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);

		// Popup Infor
		PopupButtonInfo.localPosition = new Vector3(1920f, -35f, 0f);
		// Slides the button hints in from off screen at x 1920.
		PopupButtonInfo.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);

		// Both cursors return to the first entry. SetCursor runs before the redraw so the slot
		// highlight and row 0 match the reset indices.
		m_equipmentCursorIndex = 0;
		m_inventoryCursorIndex = 0;
		SetCursor();
		UpdateEquipmentItems();
		UpdateInventoryItems();

		WorldMapManager.Instance.SetBlur(true);

		// Started by name so Hide can stop it by the same name; the coroutine loops forever.
		StartCoroutine("ChangeEquipmentAnimation");

		// Notify player that their inventory is full
		if (inventoryFull) 
		{
			ShowInventoryFullPopup();
		}
	}
	
	/// <summary>
	/// Adds every saved gem whose ID is not in EquipedGem, in GemData order, with the cap check
	/// turned off so oversized saved data is kept and then flagged by isInventoryTooFull.
	/// </summary>
	public void InitializeInventory()
	{
		List<string> equipedGems = new List<string>(GeneralDataManager.Instance.EquipedGem);
		List<Gem> gemsInInventory = GeneralDataManager.Instance.GemData;
		for (int i = 0; i < gemsInInventory.Count; i++)
		{
			if (equipedGems.Contains(gemsInInventory[i].GemID))
			{
				continue;
			}
			
			AddItemToInventory(gemsInInventory[i], false);
		}
		UpdateInventoryItems();
	}
	
	/// <summary>
	/// Loops over Equipment and reads equipedGems at the same index. A null or empty ID shows an
	/// empty slot; any other ID is looked up in GemDictionary.
	/// </summary>
	public void UpdateEquipmentItems()
	{
		string[] equipedGems = GeneralDataManager.Instance.EquipedGem;
		for (int i = 0; i < Equipment.Length; i++)
		{
			if (!string.IsNullOrEmpty(equipedGems[i]))
			{ 
				Equipment[i].SetValue(GeneralDataManager.GemDictionary[equipedGems[i]]);
			}
			else
			{
				Equipment[i].SetEmpty(false);
			}
		}
	}

	/// <summary>
	/// Update sprite and text based on current data
	/// </summary>
	public void UpdateInventoryItems(bool animate = false)
	{
		// NGUI colour tags colour the count red only past the cap, for example 100 items gives a
		// red 100 followed by a white /99.
		InventoryAmountLabel.text = (isInventoryTooFull ? "[FF0000]" : "[FFFFFF]") + m_inventoryList.Count + "[-][FFFFFF]/" + MAX_INVENTORY_COUNT + "[-]";
		// One scrollbar step per item after the first, so an empty list passes -1.
		Scrollbar.SetNumberOfStep(m_inventoryList.Count - 1);

		if (m_inventoryList.Count > 0)
		{
			InventoryItem.SetActive(true);
			EmptyInventoryLabel.cachedGameObject.SetActive(false);
			
			// All rows are blanked first, so rows past the list's end, or before its start, stay
			// empty.
			for (int i = 0; i < Inventory.Length; i++)
			{
				Inventory[i].SetEmpty();
			}
			
			// Upper list
			for (int i = 0; i < Inventory.Length - MAX_EQUIPMENT_SLOT; i++)
			{
				// Rows from 0 upward show the selected gem and those after it. For example, with
				// eight rows and the cursor at 4 in a 10-item list, rows 0 to 4 show items 4 to 8.
				int index = i + m_inventoryCursorIndex;
				if (index < m_inventoryList.Count)
				{
					Inventory[i].SetValue(m_inventoryList[index]);
				}
			}
			
			// Lower list
			int gap = 1;
			// The last three rows show the items before the cursor in reverse: the last row shows
			// cursor-1, the one above it cursor-2. With the cursor at 1, only the last row is
			// filled (item 0), and the loop stops at index -1 with no wraparound.
			for (int i = Inventory.Length - 1; i >= Inventory.Length - MAX_EQUIPMENT_SLOT; i--)
			{
				int index = m_inventoryCursorIndex - gap;
				gap++;
				
				if (index >= 0)
				{
					Inventory[i].SetValue(m_inventoryList[index]);
				}
				else
				{
					break;
				}
			}
			
			// Animate selected item
			if (animate)
			{
				// The newly selected row slides in from x 100 while fading in.
				UIWidget selected = Inventory[0].GetComponent<UIWidget>();
				selected.alpha = 0f;
				selected.cachedTransform.localPosition = new UnityEngine.Vector3(100f, -210f, 0f);
				DOTween.To(() => selected.alpha, x => selected.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
				selected.cachedTransform.DOLocalMoveX(0f, 0.2f).SetEase(Ease.OutQuad);
			}

			// The selected gem loses its new flag as soon as it appears in row 0.
			if (Inventory[0].Data.IsNew)
			{
				Inventory[0].Data.IsNew = false;
			}
		}
		else
		{
			InventoryItem.SetActive(false);
			EmptyInventoryLabel.cachedGameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Add gem data to list
	/// </summary>
	/// <param name="data">gem data</param>
	public bool AddItemToInventory(Gem data, bool checkCount = true)
	{
		// Returns false without adding when the list already holds 99 and checkCount is true, for
		// example when unequipping into a full bag.
		if (m_inventoryList.Count >= MAX_INVENTORY_COUNT && checkCount)
		{
			return false;
		}
		
		m_inventoryList.Add(data);

		return true;
	}

	/// <summary>
	/// Blanks the display rows only; the list is untouched.
	/// </summary>
	public void HideInventoryItem()
	{
		for (int i = 0; i < Inventory.Length; i++)
		{
			Inventory[i].SetEmpty();
		}
	}

	/// <summary>
	/// Move cursor forward to inventory
	/// </summary>
	public void SelectInventoryAnimation()
	{
		// Moves the cursor into the inventory. The selected slot is raised to the cursor panel's
		// depth, and the others are dimmed to 0.6 and placed behind it.
		m_selectInventory = true;
		// Input stays off for the 0.1-second slide; the sequence's last callback turns it back on.
		ReadInput = false;
		
		EquipmentCursor.gameObject.SetActive(false);
		ChangeEquipmentArrow.gameObject.SetActive(true);

		// Depth and color
		for (int i = 0; i < m_equipmentPanel.Length; i++)
		{
			if (i == m_equipmentCursorIndex)
			{
				m_equipmentPanel[i].depth = m_cursorPanel.depth;
			}
			else
			{
				m_equipmentPanel[i].alpha = 0.6f;
				m_equipmentPanel[i].depth = m_cursorPanel.depth - 1;
			}
		}
		
		// Animation
		Sequence sequence = DOTween.Sequence();
		sequence.AppendCallback(() => 
		{
			// Position
			m_equipmentPanel[0].cachedTransform.DOLocalMoveY(-210f, 0.1f).SetEase(Ease.OutQuad);
			// Slots 0 and 2 move to y -210; SelectEquipmentAnimation returns them to 0 and -420.
			m_equipmentPanel[2].cachedTransform.DOLocalMoveY(-210f, 0.1f).SetEase(Ease.OutQuad);
		});
		sequence.AppendInterval(0.1f);
		sequence.AppendCallback(() => 
		{
			ReadInput = true;
		});
		sequence.Play();
	}

	/// <summary>
	/// Move cursor backward to equipment slot
	/// </summary>
	/// <param name="equip">Play equip spell VFX</param>
	public void SelectEquipmentAnimation(bool equip = true)
	{
		// Returns the cursor to the equipment slots. The equip flag is false for cancel and for an
		// empty-after-discard exit, so no spell animation plays in those cases.
		m_selectInventory = false;
		ReadInput = false;
			
		ChangeEquipmentArrow.gameObject.SetActive(false);

		// Depth and color
		for (int i = 0; i < m_equipmentPanel.Length; i++)
		{
			m_equipmentPanel[i].alpha = 1f;
			m_equipmentPanel[i].depth = m_cursorPanel.depth - 1;
		}
		
		// Animation
		Sequence sequence = DOTween.Sequence();
		sequence.AppendCallback(() => 
		{
			// Position
			m_equipmentPanel[0].cachedTransform.DOLocalMoveY(0f, 0.1f).SetEase(Ease.OutQuad);
			// Slot 1 is not moved in either direction.
			m_equipmentPanel[2].cachedTransform.DOLocalMoveY(-420f, 0.1f).SetEase(Ease.OutQuad);
		});
		
		sequence.AppendInterval(0.1f);
		
		// Unequip inventory item does not have item data update
		// Equip equipment item have data update on current cached reference
		if (Equipment[m_equipmentCursorIndex].Data.ContainedSpell != SkillID.None && equip)
		{
			sequence.AppendCallback(() => 
			{
				// These callbacks read m_equipmentCursorIndex when they run, not when they are
				// queued; ReadInput stays false meanwhile, so the cursor cannot move in between.
				SpellTweenObject.spriteName = Equipment[m_equipmentCursorIndex].SpellIcon.spriteName;
				SpellTweenObject.cachedTransform.position = Equipment[m_equipmentCursorIndex].SpellIcon.cachedTransform.position;
				SpellTweenObject.cachedTransform.localScale = Vector3.one;
				SpellTweenObject.cachedGameObject.SetActive(true);
				
				EquipmentCursor.gameObject.SetActive(true);

				// The spell icon flies from the gem to the slot's spell icon over 0.2 seconds,
				// matching the interval that follows.
				SpellTweenObject.cachedTransform.DOMove(EquipedSpellIcon[m_equipmentCursorIndex].cachedTransform.position, 0.2f).SetEase(Ease.OutQuad);
				SpellTweenObject.cachedTransform.DOScale(1.3f, 0.2f).SetEase(Ease.OutQuad);
			});
			
			sequence.AppendInterval(0.2f);
			
			sequence.AppendCallback(() => 
			{
				SpellActivateVFX[m_equipmentCursorIndex].Stop();
				SpellActivateVFX[m_equipmentCursorIndex].Play();
				AudioController.Play("ui_magicequip");

				SpellTweenObject.cachedGameObject.SetActive(false);

				EquipedSpellIcon[m_equipmentCursorIndex].spriteName = SpellTweenObject.spriteName;
				// The slot's spell is saved only after the fly-in finishes.
				GeneralDataManager.Instance.EquipedSpellList[m_equipmentCursorIndex] = Equipment[m_equipmentCursorIndex].Data.ContainedSpell;
			});
		}
		
		// Appended last, so input resumes after 0.1 seconds, or 0.3 seconds when the spell
		// animation plays.
		sequence.AppendCallback(() => 
		{
			ReadInput = true;

			EquipmentCursor.gameObject.SetActive(true);
		});
		
		sequence.Play();
	}

	/// <summary>
	/// Put item to equipment
	/// </summary>
	public void EquipInventoryItem()
	{
		// Swaps the gem in row 0 with the gem in the current equipment slot, updating both the
		// saved IDs and the local list.
		EquipmentItem target = Inventory[0];

		// Update equipment
		string[] equipedGems = GeneralDataManager.Instance.EquipedGem;
		string swap = equipedGems[m_equipmentCursorIndex];
		equipedGems[m_equipmentCursorIndex] = target.Data.GemID;
		Equipment[m_equipmentCursorIndex].SetValue(target.Data);

		// Update inventory
		int index = m_inventoryList.IndexOf(target.Data);
		m_inventoryList.Remove(target.Data);
		if (!string.IsNullOrEmpty(swap))
		{
			target.SetValue(GeneralDataManager.GemDictionary[swap]);
			// The entry inserted is read back from row 0 after SetValue has reloaded it with the
			// gem that was equipped before.
			m_inventoryList.Insert(index, target.Data);

			// The slot reverts to its default spell right away only when the outgoing gem had a
			// spell and the incoming one has none; an incoming spell is installed later by
			// SelectEquipmentAnimation.
			if (target.Data.ContainedSpell != SkillID.None && Equipment[m_equipmentCursorIndex].Data.ContainedSpell == SkillID.None)
			{
				EquipedSpellIcon[m_equipmentCursorIndex].spriteName = m_defaultSpellList[m_equipmentCursorIndex].ToString();
				GeneralDataManager.Instance.EquipedSpellList[m_equipmentCursorIndex] = m_defaultSpellList[m_equipmentCursorIndex];

				SpellActivateVFX[m_equipmentCursorIndex].Stop();
				SpellActivateVFX[m_equipmentCursorIndex].Play();
				AudioController.Play("ui_magicremove");
			}
		}
		else
		{
			// The slot was empty, so the list shrinks by one. The cursor steps back to stay in
			// range: 5 items with the cursor at 4 become 4 items with the cursor at 3. At 0 it
			// stays at 0.
			target.SetEmpty();
			if (m_inventoryCursorIndex - 1 >= 0)
			{
				m_inventoryCursorIndex -= 1;
			}
		}

		UpdateInventoryItems();
		// Called with equip true, so an incoming gem's spell animates into place.
		SelectEquipmentAnimation();
	}

	/// <summary>
	/// Pop item from equipment
	/// </summary>
	public void UnequipInventoryItem()
	{
		// Does nothing on an empty slot. The capped AddItemToInventory appends the gem at the end,
		// so with 99 items the gem stays equipped and the full notice appears instead.
		if (!Equipment[m_equipmentCursorIndex].IsEmpty)
		{
			// Move data from equipment -> Inventory list
			if (AddItemToInventory(Equipment[m_equipmentCursorIndex].Data))
			{
				// Set default spell
				if (Equipment[m_equipmentCursorIndex].Data.ContainedSpell != SkillID.None)
				{
					EquipedSpellIcon[m_equipmentCursorIndex].spriteName = m_defaultSpellList[m_equipmentCursorIndex].ToString();
					GeneralDataManager.Instance.EquipedSpellList[m_equipmentCursorIndex] = m_defaultSpellList[m_equipmentCursorIndex];

					SpellActivateVFX[m_equipmentCursorIndex].Stop();
					SpellActivateVFX[m_equipmentCursorIndex].Play();
					AudioController.Play("ui_magicremove");
				}

				string[] equipedGems = GeneralDataManager.Instance.EquipedGem;
				// An empty string marks the slot as free; UpdateEquipmentItems and Update treat it
				// as empty.
				equipedGems[m_equipmentCursorIndex] = string.Empty;

				Equipment[m_equipmentCursorIndex].SetEmpty(false);

				UpdateInventoryItems();
			}
			else
			{
				ShowInventoryFullPopup();
			}
		}
	}

	/// <summary>
	/// Ask player to confirm discard item
	/// </summary>
	public void ShowDiscardConfirmationPopup(string itemName)
	{
		// Sets the flag that turns CONFIRM into a discard and blocks cursor moves. If the
		// localization lookup returns an empty string, the built-in English text is shown.
		m_discardConfirmation = true;
		string s = string.Empty;
		I2.Loc.LocalizedString localized = (I2.Loc.LocalizedString) "m_GemstoneDiscardConfirmation";
		if((string)localized!="")
			s = (string)localized;
		else
			s = "<m>Do you want to discard this item?";
		DiscardItemQuestion.text = s;
		// Popup Infor
		PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
		
		// Popup Confirmation
		PopupConfirmation.localPosition = new Vector3(1920f, -460f, 0f);
		// The confirmation slides in from x 1920 while the button hints slide out;
		// HideConfirmationPopup reverses both.
		PopupConfirmation.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// Specific to empty inventory and bag full notification
	/// </summary>
	public void ShowNotification(string notification)
	{
		// Kills the earlier sequence and both fade tweens by ID, so a repeated notice restarts
		// from full alpha instead of being faded by the old tweens.
		DOTween.Kill("EquipmentFullNotification");
		DOTween.Kill("FullNotificationBG");
		DOTween.Kill("FullNotification");

		Sequence sequence = DOTween.Sequence().SetId("EquipmentFullNotification");
		sequence.AppendCallback(() => 
		{
			Notification.text = notification;
			NotificationBG.cachedTransform.localPosition = new Vector3(-2000f, 0f, 0f);
			Notification.cachedTransform.localPosition = new Vector3(2000f, 0f, 0f);
			NotificationBG.alpha = 1f;
			Notification.alpha = 1f;
			
			AudioController.Play("menu_warning");
			NotificationBG.cachedTransform.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutQuad);
			Notification.cachedTransform.DOLocalMoveX(0f, 0.3f).SetEase(Ease.OutQuad);
		});
		// The text holds for three seconds after the 0.3-second slide begins, then fades out over
		// one second.
		sequence.AppendInterval(3f);
		sequence.AppendCallback(() => 
		{
			DOTween.To(() => NotificationBG.alpha, x => NotificationBG.alpha = x, 0f, 1f).SetEase(Ease.OutQuad).SetId("FullNotificationBG");
			DOTween.To(() => Notification.alpha, x => Notification.alpha = x, 0f, 1f).SetEase(Ease.OutQuad).SetId("FullNotification");
		});
		sequence.Play();
	}
	
	/// <summary>
	/// Notify player that their inventory bag is full
	/// </summary>
	public void ShowInventoryFullPopup()
	{
		// Uses the same fallback as the discard question: an empty localized string falls back to
		// English text.
		I2.Loc.LocalizedString s = (I2.Loc.LocalizedString) "m_GemstoneFullNotification";
		if((string)s!="")
			ShowNotification((string)s);
		else
			ShowNotification("<m>Your inventory is full. You need to discard some gems to proceed.");
	}
	
	/// <summary>
	/// Cancels discard item
	/// </summary>
	public void HideConfirmationPopup()
	{
		// Clears the flag first, so the next CONFIRM goes back to its normal equip or select
		// meaning.
		m_discardConfirmation = false;

		// Popup Infor
		PopupButtonInfo.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);
		
		// Popup Confirmation
		PopupConfirmation.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
	}

	/// <summary>
	/// Confirm discard item
	/// </summary>
	public void DiscardEquippedItem()
	{
		// Remove data from list
		GeneralDataManager.Instance.GemData.Remove(Equipment[m_equipmentCursorIndex].Data);

		// Set default spell
		if (Equipment[m_equipmentCursorIndex].Data.ContainedSpell != SkillID.None)
		{
			// An equipped gem is never in m_inventoryList, so only the saved gem data, the spell
			// and the slot are cleared; unlike unequipping, no effect or sound plays.
			EquipedSpellIcon[m_equipmentCursorIndex].spriteName = m_defaultSpellList[m_equipmentCursorIndex].ToString();
			GeneralDataManager.Instance.EquipedSpellList[m_equipmentCursorIndex] = m_defaultSpellList[m_equipmentCursorIndex];
		}
		
		string[] equipedGems = GeneralDataManager.Instance.EquipedGem;
		equipedGems[m_equipmentCursorIndex] = string.Empty;
		
		Equipment[m_equipmentCursorIndex].SetEmpty(false);
		
		HideConfirmationPopup();
	}

	/// <summary>
	/// Confirm discard item
	/// </summary>
	public void DiscardItem()
	{
		// Remove data from list
		GeneralDataManager.Instance.GemData.Remove(Inventory[0].Data);
		// The gem is removed from both the saved data and the local list before row 0 is blanked.
		m_inventoryList.Remove(Inventory[0].Data);
		
		Inventory[0].SetEmpty();
		// Same cursor step-back as an equip into an empty slot, keeping the index below the new
		// count.
		if (m_inventoryCursorIndex - 1 >= 0)
		{
			m_inventoryCursorIndex -= 1;
		}

		UpdateInventoryItems();

		// With nothing left to select, control returns to the slots without a spell animation.
		if (m_inventoryList.Count == 0)
		{
			SelectEquipmentAnimation(false);
		}

		HideConfirmationPopup();
	}

	public void Hide()
	{
		// The ID lets Show cancel this sequence if the popup is reopened within the 0.2-second
		// fade.
		Sequence sequence = DOTween.Sequence().SetId("HideEquipment");
		sequence.AppendCallback(() => 
		{
			IsVisible = false;
			// Input stops at once, while the object stays active until the fade ends.
			enabled = false;
			
			DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
			
			PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
			
			// Popup Infor
			PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
			
			HideInventoryItem();
			// Reopens the selection menu as the equipment popup closes.
			SelectionMenuPopup.Instance.Show(0);
			
			StopCoroutine("ChangeEquipmentAnimation");
		});
		sequence.AppendInterval(0.2f);
		sequence.AppendCallback(() => 
		{
			gameObject.SetActive(false);
		});
		sequence.Play();
	}

	/// <summary>
	/// Move equipment cursor to new index
	/// </summary>
	public void SetCursor()
	{
		// The selected slot is drawn white and the others grey.
		for (int i = 0; i < Equipment.Length; i++)
		{
			if (i == m_equipmentCursorIndex)
			{
				Equipment[i].SetColor(Color.white);
			}
			else
			{
				Equipment[i].SetColor(new Color32(105, 105, 105, 255));
			}
		}
	
		// The cursor keeps x at -40 and takes the selected slot's y.
		EquipmentCursor.localPosition = new Vector3(-40f, Equipment[m_equipmentCursorIndex].transform.localPosition.y, 0f);
	}

	/// <summary>
	/// Handles at most one key per frame, checked in this order: CONFIRM, CANCEL, ACTION_1,
	/// ACTION_4, then directions. The hold-repeat logic runs afterwards.
	/// </summary>
	void Update()
	{
		// Used for delaying popup input after select cursor animation in EquipmentPopup
		if (!ReadInput)
		{
			return;
		}

		if (TutorialPopup.IsPlaying)
		{
			return;
		}

		if (InputManager.GetKeyDown("CONFIRM"))
		{
			// Show equipment/inventory item discard confirmation
			if (m_discardConfirmation)
			{
				if (!m_selectInventory)
				{
					// An empty slot ignores the confirm, and the popup stays open.
					if (!Equipment[m_equipmentCursorIndex].IsEmpty)
					{
						AudioController.Play("ui_decide");
						DiscardEquippedItem();
					}
				}
				else
				{
					AudioController.Play("ui_decide");
					DiscardItem();
				}
			}
			// Move cursor from equipment to inventory
			else if (!m_selectInventory && m_inventoryList.Count > 0)
			{
				AudioController.Play("ui_decide");
				SelectInventoryAnimation();
			}
			// Equip item
			else if (m_inventoryList.Count > 0)
			{
				AudioController.Play("ui_equip");
				EquipInventoryItem();
			}
			else
			{
				AudioController.Play("ui_error");
			}
		}
		else if (InputManager.GetKeyDown("CANCEL"))
		{
			if (m_discardConfirmation)
			{
				AudioController.Play("ui_cancel");
				HideConfirmationPopup();
			}
			// Exit equipment panel
			else if (!m_selectInventory)
			{
				// The popup cannot close while more than 99 gems are held, so the player must
				// discard down to the cap first.
				if (m_inventoryList.Count > MAX_INVENTORY_COUNT)
				{
					ShowInventoryFullPopup();
				}
				else
				{
					AudioController.Play("ui_window_close");
					Hide();
				}
			}
			// Move cursor from inventory to equipment
			else
			{
				AudioController.Play("ui_cancel");
				SelectEquipmentAnimation(false);
			}
		}
		// Discard inventory/equipment item
		else if (InputManager.GetKeyDown("ACTION_1"))
		{
			if (!m_discardConfirmation)
			{
				if (m_selectInventory)
				{
					AudioController.Play("ui_notice");
					ShowDiscardConfirmationPopup(Inventory[0].Data.Name);
				}
				else if (!Equipment[m_equipmentCursorIndex].IsEmpty)
				{
					AudioController.Play("ui_decide");
					ShowDiscardConfirmationPopup(Equipment[m_equipmentCursorIndex].Data.Name);
				}
			}
		}
		// Unequip equipment
		else if (InputManager.GetKeyDown("ACTION_4"))
		{
			if (!m_selectInventory && !m_discardConfirmation)
			{
				AudioController.Play("ui_equip");
				UnequipInventoryItem();
			}
		}
		// Input movement request
		else if (InputManager.GetKeyDown("ANALOGUP"))
		{
			MoveCursorUp();
			m_buttonAction = MoveCursorUp;
			m_buttonHold = "ANALOGUP";
			// The first step happens on the press itself; this records whether the key is still
			// down so repeating can begin.
			m_isButtonHold = InputManager.GetKey(m_buttonHold);
		}
		else if (InputManager.GetKeyDown("ANALOGDOWN"))
		{
			MoveCursorDown();
			m_buttonAction = MoveCursorDown;
			m_buttonHold = "ANALOGDOWN";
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
		
		// Button hold to increment speed
		if (m_isButtonHold)
		{
			// On release the repeat coroutine is stopped and cleared, which also drops any step it
			// was waiting to run.
			if (!InputManager.GetKey(m_buttonHold))
			{
				m_isButtonHold = false;
				if (m_buttonHoldCoroutine != null)
				{
					StopCoroutine(m_buttonHoldCoroutine);
					m_buttonHoldCoroutine = null;
				}
				return;
			}
			
			if (m_buttonHoldCoroutine == null)
			{
				// Only one repeat coroutine runs at a time; ButtonHold clears the handle itself
				// when its loop ends.
				m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
			}
		}
	}

	/// <summary>
	/// Put the cursor one row up and update sprite
	/// </summary>
	public void MoveCursorUp()
	{
		if (!m_discardConfirmation)
		{
			if (!m_selectInventory)
			{
				AudioController.Play("ui_cursor");
				
				// Adding 3 before the modulus keeps the value non-negative, so slot 0 wraps to 2.
				m_equipmentCursorIndex = (m_equipmentCursorIndex + MAX_EQUIPMENT_SLOT - 1) % MAX_EQUIPMENT_SLOT;
				SetCursor();
			}
			else if (m_inventoryList.Count > 0)
			{
				AudioController.Play("ui_cursor");
				
				int index = m_inventoryCursorIndex;
				// Wraps the same way over the list, so with 5 items the cursor moves from 0 to 4.
				// With one item the index does not change, and no slide animation plays.
				m_inventoryCursorIndex = (m_inventoryCursorIndex + m_inventoryList.Count - 1) % m_inventoryList.Count;
				
				UpdateInventoryItems(index != m_inventoryCursorIndex);
				Scrollbar.SetCurrentStep(m_inventoryCursorIndex);
			}
		}
	}

	/// <summary>
	/// Put the cursor one row down and update sprite
	/// </summary>
	public void MoveCursorDown()
	{
		if (!m_discardConfirmation)
		{
			if (!m_selectInventory)
			{
				AudioController.Play("ui_cursor");
				
				// Slot 2 wraps to 0.
				m_equipmentCursorIndex = (m_equipmentCursorIndex + 1) % MAX_EQUIPMENT_SLOT;
				SetCursor();
			}
			else if (m_inventoryList.Count > 0)
			{
				AudioController.Play("ui_cursor");
				
				int index = m_inventoryCursorIndex;
				// The last item wraps to the first.
				m_inventoryCursorIndex = (m_inventoryCursorIndex + 1) % m_inventoryList.Count;
				
				UpdateInventoryItems(index != m_inventoryCursorIndex);
				Scrollbar.SetCurrentStep(m_inventoryCursorIndex);
			}
		}
	}

	/// <summary>
	/// Once a second, each element switches to the other of its two targets: the arrow between x
	/// 625 and 650, the cursor between white and a translucent tint, and both titles between y 150
	/// and 160. Each tween lasts one second, matching the wait.
	/// </summary>
	public IEnumerator ChangeEquipmentAnimation()
	{
		while (true) 
		{
			// Arrow Indicator
			if(ChangeEquipmentArrow.localPosition.x > 625f) 
			{
				ChangeEquipmentArrow.DOLocalMoveX(625f, 1f).SetEase(Ease.OutQuad);
			} 
			else 
			{
				ChangeEquipmentArrow.DOLocalMoveX(650f, 1f).SetEase(Ease.OutQuad);
			}

			// Cursor Animation
			if(EquipmentCursorSprite.color ==Color.white) 
			{
				DOTween.To(()=> EquipmentCursorSprite.color, x=> EquipmentCursorSprite.color = x, new Color32(255,210,120,150), 1f).SetEase(Ease.OutQuad);
			} 
			else 
			{
				DOTween.To(()=> EquipmentCursorSprite.color, x=> EquipmentCursorSprite.color = x, new Color32(255,255,255,255), 1f).SetEase(Ease.OutQuad);
			}

			// Title Animation
			if(InventoryTitle.localPosition.y < 160) 
			{
				InventoryTitle.DOLocalMoveY(160f, 1f).SetEase(Ease.OutQuad);
			} 
			else 
			{
				InventoryTitle.DOLocalMoveY(150f, 1f).SetEase(Ease.OutQuad);
			}
			if(EquipmentTitle.localPosition.y < 160) 
			{
				EquipmentTitle.DOLocalMoveY(160f, 1f).SetEase(Ease.OutQuad);
			} 
			else 
			{
				EquipmentTitle.DOLocalMoveY(150f, 1f).SetEase(Ease.OutQuad);
			}

			yield return new WaitForSeconds(1f);
		}
	}
	
	/// <summary>
	/// Repeats the move while the key is held. The first repeat comes after 0.5 seconds, and each
	/// later wait is 0.1 seconds shorter until it is no longer above 0.2, so scrolling speeds up
	/// the longer the key is held.
	/// </summary>
	public IEnumerator ButtonHold(System.Action action, string button)
	{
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
		m_buttonHoldCoroutine = null;
	}
}
