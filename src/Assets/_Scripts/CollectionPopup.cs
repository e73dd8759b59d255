using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;

public class CollectionPopup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the last instance that woke, so other code can reach the popup through this
    /// static field.
    /// </summary>
    public static CollectionPopup Instance;

    public UIWidget PopupBody;
    public Transform PopupButtonInfo;
    /// <summary>
    /// The order of this array sets the menu order, and cursor moves wrap around it. Each button's
    /// GameObject name, lowercased, picks the list to show: "history", "decrees", "spells",
    /// "traits" or "guide".
    /// </summary>
    public UISprite[] MenuButtonList;
    public Transform[] MenuIcon;
    /// <summary>
    /// Element 0 of this array and of ItemLabelList is a header row; list rows use indices 1 to
    /// Length-1. The number of visible rows is therefore ItemBGList.Length - 1, and both arrays are
    /// expected to be at least that long.
    /// </summary>
    public UISprite[] ItemBGList;
    public UILabel[] ItemLabelList;
    public Transform ItemCursor;
    public UILabel DescriptionLabel;

    public Scrollbar Scrollbar;

    /// <summary>
    /// Index into MenuButtonList and MenuIcon for the highlighted menu button.
    /// </summary>
    private int m_menuCursorIndex;
    /// <summary>
    /// Zero-based row inside the visible window, not an index into the whole list; the row's label
    /// is ItemLabelList[m_itemCursorIndex + 1].
    /// </summary>
    private int m_itemCursorIndex;
    /// <summary>
    /// Scroll offset: the index of the list entry shown in the first visible row.
    /// </summary>
    private int m_itemCursorStartIndex;
    /// <summary>
    /// Total entries in the current list, set by UpdateMenuItem and used by the cursor moves to
    /// decide between scrolling and plain wrapping.
    /// </summary>
    private int m_currentItemCount;
    /// <summary>
    /// True while input moves between menu buttons; false while it moves through the item rows of
    /// the chosen menu.
    /// </summary>
    private bool m_isMenuSelection;

    [HideInInspector]
    public bool IsVisible;


    private List<ExemplarBackstoryData> m_exemplarBackstoryData;
    private List<UpgradeSet> m_decreeData;
    private List<SpellData> m_spellData;


    /// <summary>
    /// The running repeat coroutine; null when none is running, so Update starts at most one at a
    /// time.
    /// </summary>
    private Coroutine m_buttonHoldCoroutine;
    private bool m_isButtonHold;
    /// <summary>
    /// Input name of the direction key that started the current hold, polled to detect its release.
    /// </summary>
    private string m_buttonHold;
    private System.Action m_buttonAction;

    /// <summary>
    /// Registers the singleton and starts hidden, with Update disabled. It then builds three
    /// filtered lists from the data managers. The lists are filled only here, so unlock state read
    /// at this point decides what those three menus contain.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        IsVisible = false;
        enabled = false;
        gameObject.SetActive(false);

        m_exemplarBackstoryData = new List<ExemplarBackstoryData>();
        // Keeps only backstories whose key is in the unlocked set, in the data manager's
        // enumeration order.
        foreach (KeyValuePair<string, ExemplarBackstoryData> data in ExemplarBackstoryDataManager.Data)
        {
            if (GeneralDataManager.Instance.UnlockedBackstoryID.Contains(data.Key))
            {
                m_exemplarBackstoryData.Add(data.Value);
            }
        }

        m_decreeData = new List<UpgradeSet>();
        CharacterTypes[] charTypes = new CharacterTypes[]
        {
            CharacterTypes.Zulfiqar, CharacterTypes.Longinus, CharacterTypes.Mjolnir,
            CharacterTypes.Apollon, CharacterTypes.Winchester, CharacterTypes.Dardanelles,
            CharacterTypes.Princess, CharacterTypes.Aldric, CharacterTypes.Gndarak
        };
        // Casts alignment values 1, 2 and 3 to AlignmentType for each listed character. Every pair
        // must exist in the upgrade dictionaries, or the indexer throws.
        for (int i = 0; i < charTypes.Length; i++)
        {
            for (int j = 1; j < 4; j++)
            {
                List<UpgradeSet> list = CharacterUpgradeDataManager.Data[charTypes[i]].CharacterUpgradeDict[(AlignmentType)j];
                for (int u = 0; u < list.Count; u++)
                {
                    // Entries that are unlocked are kept, except any whose UpgradeID contains
                    // "Grim".
                    if (list[u].Unlocked && !list[u].UpgradeID.Contains("Grim"))
                    {
                        m_decreeData.Add(list[u]);
                    }
                }
            }
        }

        m_spellData = new List<SpellData>();
        foreach (KeyValuePair<SkillID, SpellData> data in SpellDataManager.Data)
        {
            if (GeneralDataManager.Instance.UnlockedSpell.Contains(data.Key))
            {
                m_spellData.Add(data.Value);
            }
        }

    }

    /// <summary>
    /// Opens the popup in menu mode on the first menu, with the list scrolled to the top.
    /// </summary>
    public void Show()
    {
        // Kills a Hide sequence that is still pending; without this, its delayed callback would
        // deactivate the popup that is being reopened.
        DOTween.Kill("HideCollection");
        IsVisible = true;
        enabled = true;
        // Alpha starts at 0 and scale at 1.2. Both tween to 1 over 0.2 s, giving a fade-in while
        // the body shrinks into place.
        PopupBody.alpha = 0;
        gameObject.SetActive(true);
        DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
        PopupBody.cachedTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        PopupBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
        // The button hint bar is placed 1920 units to the right and slides back to x = 0 in 0.1 s.
        PopupButtonInfo.localPosition = new Vector3(1920, -35, 0);
        PopupButtonInfo.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);
        m_menuCursorIndex = 0;
        m_itemCursorIndex = 0;
        m_itemCursorStartIndex = 0;
        // MenuSelection runs SetCursor before UpdateMenuItem refills the labels; this is fine here
        // because SetCursor in menu mode only sets label colours, not text.
        MenuSelection();
        UpdateMenuItem();

        WorldMapManager.Instance.SetBlur(true, false);
        StartCoroutine("ShakeIcon");
    }

    /// <summary>
    /// Hides the popup with an ID-tagged sequence, so Show can cancel it.
    /// </summary>
    public void Hide()
    {
        Sequence seq = DOTween.Sequence().SetId("HideCollection");
        seq.AppendCallback(() =>
            {
                IsVisible = false;
                enabled = false;
                DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 0, .2f).SetEase(Ease.OutQuad);
                PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
                PopupButtonInfo.DOLocalMoveX(1920, 0.1f).SetEase(Ease.OutQuad);
                SelectionMenuPopup.Instance.Show(2);
                StopCoroutine("ShakeIcon");
            });
        // Waits for the 0.2 s fade and scale tweens before deactivating the GameObject.
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
            {
                gameObject.SetActive(false);
            });
        seq.Play();
    }

    /// <summary>
    /// Repaints the highlight for the current mode. In item mode, it also fills DescriptionLabel by
    /// finding the data entry whose title matches the highlighted row's text.
    /// </summary>
    public void SetCursor()
    {
        if (m_isMenuSelection)
        {
            for (int i = 0; i < MenuButtonList.Length; i++)
            {
                // Menu mode: every button is dimmed to grey (155), then the selected one is set to
                // white.
                MenuButtonList[i].color = new Color32(155, 155, 155, 255);
            }
            MenuButtonList[m_menuCursorIndex].color = new Color32(255, 255, 255, 255);
            ItemLabelList[m_itemCursorIndex + 1].color = new Color32(61, 29, 0, 255);
            DescriptionLabel.text = " ";
        }
        else
        {
            // Starts at 1 to skip the header row. The selected row gets white text and a red
            // background, and the cursor moves to that row's y position; the other rows get dark
            // brown text on white.
            for (int i = 1; i < ItemLabelList.Length; i++)
            {
                if (i == m_itemCursorIndex + 1)
                {
                    ItemLabelList[i].color = new Color32(255, 255, 255, 255);
                    ItemCursor.localPosition = new Vector3(0f, ItemLabelList[i].cachedTransform.localPosition.y, 0f);
                    ItemBGList[i].color = new Color32(160, 50, 50, 255);
                }
                else
                {
                    ItemLabelList[i].color = new Color32(61, 29, 0, 255);
                    ItemBGList[i].color = new Color32(255, 255, 255, 255);
                }
            }

            // Descriptions are found by comparing displayed text, so if two entries share a title,
            // the first match in the list wins. If nothing matches, the previous description text
            // stays.
            if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "history")
            {
                for (int i = 0; i < m_exemplarBackstoryData.Count; i++)
                {
                    if (m_exemplarBackstoryData[i].Title.Equals(ItemLabelList[m_itemCursorIndex + 1].text))
                    {
                        DescriptionLabel.text = m_exemplarBackstoryData[i].Content;
                        break;
                    }
                }
            }
            else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "decrees")
            {
                for (int i = 0; i < m_decreeData.Count; i++)
                {
                    // For decrees, the row text is UpgradeDescription, which is matched here. The
                    // longer UpgradeDetailDescription is what gets displayed.
                    if (m_decreeData[i].UpgradeDescription.Equals(ItemLabelList[m_itemCursorIndex + 1].text))
                    {
                        DescriptionLabel.text = m_decreeData[i].UpgradeDetailDescription;
                        break;
                    }
                }
            }
            else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "spells")
            {
                for (int i = 0; i < m_spellData.Count; i++)
                {
                    if (m_spellData[i].Title.Equals(ItemLabelList[m_itemCursorIndex + 1].text))
                    {
                        DescriptionLabel.text = m_spellData[i].Content;
                        break;
                    }
                }
            }else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "traits")
            {
                foreach(KeyValuePair<TraitTypes, TraitsData> data in TraitsDataManager.Data)
                {
                    if (data.Value.Title.Equals(ItemLabelList[m_itemCursorIndex + 1].text))
                    {
                        DescriptionLabel.text = data.Value.Content;
                        break;
                    }
                }
            }
            else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "guide")
            {
                foreach(KeyValuePair<string, GuideData> data in GuideDataManager.Data)
                {
                    if (data.Value.Title.Equals(ItemLabelList[m_itemCursorIndex + 1].text))
                    {
                        DescriptionLabel.text = data.Value.Content;
                        break;
                    }
                }
            }
            else
            {
                // Fallback for a menu button whose name matches none of the known lists.
                DescriptionLabel.text = "Description of " + ItemLabelList[m_itemCursorIndex + 1].text;
            }
        }
    }

    /// <summary>
    /// Clears every label and refills rows 1 and up from the current menu's list. Entries before
    /// m_itemCursorStartIndex are skipped, and entries after the last row are counted but not
    /// shown.
    /// </summary>
    public void UpdateMenuItem()
    {
        for (int i = 0; i < ItemLabelList.Length; i++)
        {
            ItemLabelList[i].text = string.Empty;
        }
        // Resets the scrollbar first, so a menu with no matching name ends with zero steps.
        Scrollbar.SetNumberOfStep(0);
        if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "decrees")
        {
            int labelIndex = 1;
            m_currentItemCount = 0;
            int startingIndex = 0;
            for (int i = 0; i < m_decreeData.Count; i++)
            {
                m_currentItemCount++;
                // Every entry still adds to m_currentItemCount, so the count is the full list
                // length, not the number shown.
                if (startingIndex < m_itemCursorStartIndex)
                {
                    startingIndex++;
                    continue;
                }
                if (labelIndex < ItemLabelList.Length)
                {
                    ItemLabelList[labelIndex].text = m_decreeData[i].UpgradeDescription;
                    labelIndex++;
                }
            }
            // Steps = total minus visible rows. For example, 12 decrees with ItemBGList.Length 6
            // give 5 rows and 7 steps; with start index 3, rows show entries 3 to 7. If the list
            // fits in the window, the result is zero or negative.
            Scrollbar.SetNumberOfStep(m_currentItemCount - (ItemBGList.Length - 1));
        }
        else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "traits")
        {
            int labelIndex = 1;
            m_currentItemCount = 0;
            int startingIndex = 0;
            // The traits and guide lists are read straight from their data managers on each
            // refresh, with no unlock filter. Their order follows the dictionary enumeration.
            foreach(KeyValuePair<TraitTypes, TraitsData> data in TraitsDataManager.Data)
            {
                m_currentItemCount++;
                if (startingIndex < m_itemCursorStartIndex)
                {
                    startingIndex++;
                    continue;
                }
                if (labelIndex < ItemLabelList.Length)
                {
                    ItemLabelList[labelIndex].text = data.Value.Title;
                    labelIndex++;
                }
            }
            Scrollbar.SetNumberOfStep(m_currentItemCount - (ItemBGList.Length - 1));
        }
        else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "history")
        {
            int labelIndex = 1;
            m_currentItemCount = 0;
            int startingIndex = 0;
            for (int i = 0; i < m_exemplarBackstoryData.Count; i++)
            {
                m_currentItemCount++;
                if (startingIndex < m_itemCursorStartIndex)
                {
                    startingIndex++;
                    continue;
                }
                if (labelIndex < ItemLabelList.Length)
                {
                    ItemLabelList[labelIndex].text = m_exemplarBackstoryData[i].Title;
                    labelIndex++;
                }
            }
            Scrollbar.SetNumberOfStep(m_currentItemCount - (ItemBGList.Length - 1));
        }
        else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "spells")
        {
            int labelIndex = 1;
            m_currentItemCount = 0;
            int startingIndex = 0;
            for (int i = 0; i < m_spellData.Count; i++)
            {
                m_currentItemCount++;
                if (startingIndex < m_itemCursorStartIndex)
                {
                    startingIndex++;
                    continue;
                }
                if (labelIndex < ItemLabelList.Length)
                {
                    ItemLabelList[labelIndex].text = m_spellData[i].Title;
                    labelIndex++;
                }
            }
            Scrollbar.SetNumberOfStep(m_currentItemCount - (ItemBGList.Length - 1));
        }
        else if (MenuButtonList[m_menuCursorIndex].name.ToLower() == "guide")
        {
            int labelIndex = 1;
            m_currentItemCount = 0;
            int startingIndex = 0;
            foreach(KeyValuePair<string, GuideData> data in GuideDataManager.Data)
            {
                m_currentItemCount++;
                if (startingIndex < m_itemCursorStartIndex)
                {
                    startingIndex++;
                    continue;
                }
                if (labelIndex < ItemLabelList.Length)
                {
                    ItemLabelList[labelIndex].text = data.Value.Title;
                    labelIndex++;
                }
            }
            Scrollbar.SetNumberOfStep(m_currentItemCount - (ItemBGList.Length - 1));
        }
    }

    /// <summary>
    /// Switches to item mode: the rows are recoloured, the cursor row is highlighted and described,
    /// and its background starts pulsing.
    /// </summary>
    public void ItemSelection()
    {
        m_isMenuSelection = false;
        UpdateMenuColor();
        SetCursor();
        StartCoroutine("TweenHighlightColor");
    }

    /// <summary>
    /// Switches back to menu mode. The pulse coroutine is stopped and its running tween is killed
    /// by ID, so no tween keeps writing to a row background.
    /// </summary>
    public void MenuSelection()
    {
        StopCoroutine("TweenHighlightColor");
        DOTween.Kill("TweenHighlight");
        m_isMenuSelection = true;
        UpdateMenuColor();
        SetCursor();
    }

    /// <summary>
    /// Sets the base colours for the mode. Menu mode greys all row backgrounds and the header
    /// label; item mode restores white backgrounds, dark brown text and a white header.
    /// </summary>
    public void UpdateMenuColor()
    {
        if (m_isMenuSelection)
        {
            for (int i = 0; i < ItemBGList.Length; i++)
            {
                ItemBGList[i].color = new Color32(100, 100, 100, 255);
            }
            ItemLabelList[0].color = new Color32(100, 100, 100, 255);
            ItemCursor.gameObject.SetActive(false);
        }
        else
        {

            // Indexes ItemLabelList with ItemBGList's indices, so the label array must be at least
            // as long.
            for (int i = 0; i < ItemBGList.Length; i++)
            {
                ItemBGList[i].color = new Color32(255, 255, 255, 255);
                ItemLabelList[i].color = new Color32(61, 29, 0, 255);
            }
            ItemLabelList[0].color = new Color32(255, 255, 255, 255);
            ItemCursor.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // All input is ignored while a tutorial popup plays.
        if (TutorialPopup.IsPlaying)
        {
            return;
        }
        // CONFIRM only acts in menu mode, where it opens the chosen list; in item mode it does
        // nothing.
        if (InputManager.GetKeyDown("CONFIRM"))
        {
            if (m_isMenuSelection)
            {
                AudioController.Play("ui_decide");
                ItemSelection();
            }
        }
        else if (InputManager.GetKeyDown("CANCEL"))
        {
            // CANCEL in menu mode closes the popup; in item mode it returns to the menu.
            if (m_isMenuSelection)
            {
                AudioController.Play("ui_window_close");
                Hide();
            }
            else
            {
                AudioController.Play("ui_cancel");
                MenuSelection();
            }
        }
        else if (InputManager.GetKeyDown("ANALOGUP"))
        {
            // Each direction press moves the cursor once right away. It then records the action
            // and key, so holding the key can repeat the move.
            MoveCursorUp();
            m_buttonAction = () => MoveCursorUp();
            m_buttonHold = "ANALOGUP";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }
        else if (InputManager.GetKeyDown("ANALOGDOWN"))
        {
            MoveCursorDown();
            m_buttonAction = () => MoveCursorDown();
            m_buttonHold = "ANALOGDOWN";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }
        else if (InputManager.GetKeyDown("UP"))
        {
            MoveCursorUp();
            m_buttonAction = () => MoveCursorUp();
            m_buttonHold = "UP";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }
        else if (InputManager.GetKeyDown("DOWN"))
        {
            MoveCursorDown();
            m_buttonAction = () => MoveCursorDown();
            m_buttonHold = "DOWN";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }

        // While the key is held, one ButtonHold coroutine is started. When the key is released, it
        // is stopped and the handle is cleared, so the next press can start a new one.
        if (m_isButtonHold)
        {
            Debug.Log("Button is hold");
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

    /// <summary>
    /// Pulses the selected row's background once per second. Because 160/255 is about 0.63, the red
    /// channel below 0.8 selects a 1 s tween to 230; once it has reached about 0.9, it tweens back
    /// to 160.
    /// </summary>
    IEnumerator TweenHighlightColor()
    {
        while (true)
        {
            if (ItemBGList[m_itemCursorIndex + 1].color.r < 0.8f)
            {
                // The getter and setter read m_itemCursorIndex each frame, so the tween writes to
                // whichever row is selected while it runs.
                DOTween.To(() => ItemBGList[m_itemCursorIndex + 1].color, x => ItemBGList[m_itemCursorIndex + 1].color = x, new Color32(230, 50, 50, 255), 1).SetEase(Ease.OutQuad).SetId("TweenHighlight");
            }
            else
            {
                DOTween.To(() => ItemBGList[m_itemCursorIndex + 1].color, x => ItemBGList[m_itemCursorIndex + 1].color = x, new Color32(160, 50, 50, 255), 1).SetEase(Ease.OutQuad).SetId("TweenHighlight");
            }
            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// In menu mode, moves to the previous button with wrap-around: index 0 with 5 buttons becomes
    /// (0 + 5 - 1) % 5 = 4. The list is then rebuilt from the top.
    /// </summary>
    public void MoveCursorUp()
    {
        if (m_isMenuSelection)
        {
            AudioController.Play("ui_cursor");
            m_itemCursorIndex = 0;
            m_itemCursorStartIndex = 0;
            m_menuCursorIndex = (m_menuCursorIndex + MenuButtonList.Length - 1) % MenuButtonList.Length;
            UpdateMenuItem();
            SetCursor();
        }
        else
        {
            AudioController.Play("ui_cursor");
            // The list is longer than the window, so moving past the top row scrolls the list
            // instead of wrapping inside the window.
            if (m_currentItemCount > ItemBGList.Length - 1)
            {
                if (m_itemCursorIndex == 0)
                {
                    if (m_itemCursorStartIndex > 0)
                    {
                        m_itemCursorStartIndex--;
                    }
                    else
                    {
                        // Already at the top of the whole list, so it wraps to the end. With 12
                        // entries and 5 rows, the start index becomes 7 and the cursor goes to row
                        // 4, which shows entry 11.
                        m_itemCursorStartIndex = m_currentItemCount - (ItemBGList.Length - 1);
                        m_itemCursorIndex = ItemBGList.Length - 2;
                    }
                    UpdateMenuItem();
                    Scrollbar.SetCurrentStep(m_itemCursorStartIndex);
                }
                else
                {
                    // The cursor is above row 0 here, so this is just a step up by one; the modulo
                    // never wraps.
                    m_itemCursorIndex = (m_itemCursorIndex + (ItemBGList.Length - 1) - 1) % (ItemBGList.Length - 1);
                }
            }
            else if (m_currentItemCount > 0)
            {
                // The whole list fits in the window, so the cursor wraps over the entry count. For
                // example, row 0 of 3 entries becomes 2. An empty list leaves the cursor where it
                // is.
                m_itemCursorIndex = (m_itemCursorIndex + m_currentItemCount - 1) % m_currentItemCount;
            }
            SetCursor();
        }
    }

    /// <summary>
    /// Mirror of MoveCursorUp. In menu mode it moves to the next button with wrap-around and resets
    /// the list to the top.
    /// </summary>
    public void MoveCursorDown()
    {
        if (m_isMenuSelection)
        {
            AudioController.Play("ui_cursor");
            m_itemCursorIndex = 0;
            m_itemCursorStartIndex = 0;
            m_menuCursorIndex = (m_menuCursorIndex + 1) % MenuButtonList.Length;
            UpdateMenuItem();
            SetCursor();
        }
        else
        {
            AudioController.Play("ui_cursor");
            if (m_currentItemCount > ItemBGList.Length - 1)
            {
                // At the last visible row (ItemBGList.Length - 2), the list scrolls down while the
                // start index is below total minus rows. Past that point it wraps to the first
                // entry: with 12 entries and 5 rows, scrolling stops at start 7 and the next press
                // goes back to 0.
                if (m_itemCursorIndex == ItemBGList.Length - 2)
                {
                    if (m_itemCursorStartIndex < m_currentItemCount - (ItemBGList.Length - 1))
                    {
                        m_itemCursorStartIndex++;
                    }
                    else
                    {
                        m_itemCursorStartIndex = 0;
                        m_itemCursorIndex = 0;
                    }
                    UpdateMenuItem();
                    Scrollbar.SetCurrentStep(m_itemCursorStartIndex);
                }
                else
                {
                    m_itemCursorIndex = (m_itemCursorIndex + 1) % (ItemBGList.Length - 1);
                }
            }
            else if (m_currentItemCount > 0)
            {
                // The list fits in the window: moving down from the last entry wraps to row 0.
                m_itemCursorIndex = (m_itemCursorIndex + 1) % (m_currentItemCount);
            }
            SetCursor();
        }
    }

    /// <summary>
    /// Repeats the action while the key stays down. Each repeat comes after a wait, so the first
    /// one is 0.2 s after the hold is detected. The interval then drops by 0.04 per repeat while it
    /// is above 0.08, and if it lands exactly on 0.08 it is set to 0.06.
    /// </summary>
    public IEnumerator ButtonHold(System.Action action, string button)
    {
        float interval = 0.2f;
        while (InputManager.GetKey(button))
        {
            yield return new WaitForSeconds(interval);
            action();
            if (interval > 0.08f)
            {
                interval -= 0.04f;
            }
            else if (interval == 0.08f)
            {
                Debug.Log("forcing interval");
                interval = 0.06f;
            }
        }
        // Clearing the handle lets Update start a new repeat on the next hold.
        m_buttonHoldCoroutine = null;
    }

    /// <summary>
    /// Every 0.5 s, the icons that are not selected are snapped back to (-85, 5). The selected icon
    /// tweens between y 5 and y 10, so it bobs while the menu cursor stays on it.
    /// </summary>
    public IEnumerator ShakeIcon()
    {
        while (true)
        {
            for (int i = 0; i < MenuIcon.Length; i++)
            {
                if (i != m_menuCursorIndex)
                {
                    MenuIcon[i].localPosition = new Vector3(-85, 5, 0);
                }
            }
            if (MenuIcon[m_menuCursorIndex].localPosition.y < 10)
            {
                MenuIcon[m_menuCursorIndex].DOLocalMoveY(10, 0.5f).SetEase(Ease.OutQuad);
            }
            else
            {
                MenuIcon[m_menuCursorIndex].DOLocalMoveY(5, 0.5f).SetEase(Ease.OutQuad);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
