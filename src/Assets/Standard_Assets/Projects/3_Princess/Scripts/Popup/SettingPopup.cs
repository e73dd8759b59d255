/*
 * Runs the settings popup. Show fades and scales the panel in, puts the cursor on the first item
 * and loads the stored volumes into the items. Update then reads input each frame while the
 * component is enabled. Up and down move the highlight with wraparound. Left and right change the
 * highlighted value and pass the three volumes to GeneralDataManager with the save flag off.
 * Confirm saves and hides, and cancel only hides; either way Hide reloads the stored volumes.
 * Holding a direction starts a coroutine that repeats the last action faster and faster, and all
 * input is ignored while a tutorial is playing.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingPopup : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last popup to wake becomes the shared instance.
    /// </summary>
    public static SettingPopup Instance;

    public UIWidget PopupBody;
    public Transform PopupButtonInfo;
    /// <summary>
    /// LoadValue indexes this up to 6, so at least seven items are needed. Only the first three,
    /// BGM, SFX and voice volume, are read from and written back to GeneralDataManager.
    /// </summary>
    public SettingItem[] SettingItem;
    public Transform SettingCursor;
    [HideInInspector]
    public bool IsVisible;

    /// <summary>
    /// Index into SettingItem of the highlighted item; the modulo in the cursor moves keeps it in
    /// range.
    /// </summary>
    private int m_settingIndex;
    /// <summary>
    /// Hold state shared by Update and ButtonHold: the running repeat coroutine (null when none),
    /// whether a key is held, which key it is and which action to repeat.
    /// </summary>
    private Coroutine m_buttonHoldCoroutine;
    private bool m_isButtonHold;
    private string m_buttonHold;
    private Action m_buttonAction;

    private void Awake()
    {
        Instance = this;

        IsVisible = false;
        // Disabling the component stops Update from reading input until Show turns it back on.
        enabled = false;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Cancels a pending hide sequence so its last step cannot deactivate a popup that is being
        // reopened.
        DOTween.Kill("HideSetting");

        IsVisible = true;
        enabled = true;
        PopupBody.alpha = 0f;
        gameObject.SetActive(true);
        DOTween.To(() => PopupBody.alpha, (x) => PopupBody.alpha = x, 1f, 0.2f).SetEase(Ease.OutQuad);
        // The panel starts at 1.2 scale and shrinks to 1 over the same 0.2 s as the fade, while
        // the button bar slides in from x = 1920.
        PopupBody.cachedTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        PopupBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);
        PopupButtonInfo.localPosition = new Vector3(1920f, -20, 0f);
        PopupButtonInfo.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);

        m_settingIndex = 0;
        SetCursor();
        LoadValue();
        WorldMapManager.Instance.SetBlur(true, false);
    }

    public void Hide()
    {
        //revert back to the saved settings
        GeneralDataManager.Instance.LoadVolume();

        // The id lets Show kill this sequence if the popup is reopened before it finishes.
        Sequence seq = DOTween.Sequence().SetId("HideSetting");
        seq.AppendCallback(() =>
        {
            IsVisible = false;
            // Input stops at once, but the object stays active while the fade and slide-out play.
            enabled = false;
            DOTween.To(() => PopupBody.alpha, (x) => PopupBody.alpha = x, 0f, 0.2f).SetEase(Ease.OutQuad);
            PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
            PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
            SelectionMenuPopup.Instance.Show(4);
        });
        // Waits out the 0.2 s fade before the object is deactivated.
        seq.AppendInterval(0.2f);
        seq.AppendCallback(() =>
        {
            gameObject.SetActive(false);
        });
        seq.Play();
    }

    public void LoadValue()
    {
        SettingItem[0].SetValue(GeneralDataManager.Instance.BGMVolumeSettingValue);
        SettingItem[1].SetValue(GeneralDataManager.Instance.SFXVolumeSettingValue);
        SettingItem[2].SetValue(GeneralDataManager.Instance.VOICEVolumeSettingValue);
        // Items 3 to 6 always open at zero.
        SettingItem[3].SetValue(0);
        SettingItem[4].SetValue(0);
        SettingItem[5].SetValue(0);
        SettingItem[6].SetValue(0);
    }

    public void SaveValue(bool save = true)
    {
        // The save flag is true on confirm and false for live changes from IncreaseValue and
        // DecreaseValue.
        GeneralDataManager.Instance.SetVolume(SettingItem[0].Value, SettingItem[1].Value, SettingItem[2].Value, save);
    }

    public void SetCursor()
    {
        for (int i = 0; i < SettingItem.Length; i++)
        {
            if (i == m_settingIndex)
                SettingItem[i].SetColor(Color.white);
            else
                SettingItem[i].SetColor(new Color32(105, 105, 105, 255));
        }

        // Items are laid out in columns by index: 0 to 2 at x = -450, 3 to 5 at x = 450, and 6 and
        // above at x = 0. The cursor takes the item's own y, so index 4 puts it at (450, y of item
        // 4).
        if (m_settingIndex >= 6)
            SettingCursor.localPosition = new Vector3(0f, SettingItem[m_settingIndex].transform.localPosition.y, 0f);
        else if (m_settingIndex >= 3)
            SettingCursor.localPosition = new Vector3(450f, SettingItem[m_settingIndex].transform.localPosition.y, 0f);
        else
            SettingCursor.localPosition = new Vector3(-450f, SettingItem[m_settingIndex].transform.localPosition.y, 0f);
    }

    private void Update()
    {
        // Reads the static flag so a tutorial shown over the popup receives the input instead.
        if (TutorialPopup.IsPlaying)
            return;

        if (InputManager.GetKeyDown("CONFIRM"))
        {
            // Saving must come before Hide, because Hide reloads the stored volumes and would
            // otherwise undo the change.
            SaveValue();
            Hide();
        }

        else if (InputManager.GetKeyDown("CANCEL"))
        {
            Hide();
        }

        else if (InputManager.GetKeyDown("ANALOGUP"))
        {
            MoveCursorUp();
            m_buttonAction = MoveCursorUp;
            m_buttonHold = "ANALOGUP";
            // Each direction branch runs its action once, then records the action and its key. The
            // hold flag is set only if the key is still down this frame.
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
            DecreaseValue();
            m_buttonAction = DecreaseValue;
            m_buttonHold = "ANALOGLEFT";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }

        else if (InputManager.GetKeyDown("ANALOGRIGHT"))
        {
            IncreaseValue();
            m_buttonAction = IncreaseValue;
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
            DecreaseValue();
            m_buttonAction = DecreaseValue;
            m_buttonHold = "LEFT";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }

        else if (InputManager.GetKeyDown("RIGHT"))
        {
            IncreaseValue();
            m_buttonAction = IncreaseValue;
            m_buttonHold = "RIGHT";
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }

        // While the recorded key stays down, only one repeat coroutine is started. On release it
        // is stopped and cleared so the next press starts fresh.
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

    public void MoveCursorUp()
    {
        AudioController.Play("ui_cursor");
        // Adding Length - 1 before the modulo avoids a negative index. With seven items, index 0
        // moves to (0 + 7 - 1) % 7 = 6.
        m_settingIndex = (m_settingIndex + SettingItem.Length - 1) % SettingItem.Length;
        SetCursor();
    }

    public void MoveCursorDown()
    {
        AudioController.Play("ui_cursor");
        m_settingIndex = (m_settingIndex + 1) % SettingItem.Length;
        SetCursor();
    }

    public void IncreaseValue()
    {
        AudioController.Play("ui_cursor");
        SettingItem[m_settingIndex].AddValue(1);
        // Pushes all three volumes at once with the save flag off, so the change is heard while
        // browsing. Hide reloads the stored values unless confirm saved them first.
        SaveValue(false);
    }

    public void DecreaseValue()
    {
        AudioController.Play("ui_cursor");
        SettingItem[m_settingIndex].AddValue(-1);
        SaveValue(false);
    }

    public IEnumerator ButtonHold(Action action, string button)
    {
        // The first repeat comes 0.5 s after the hold starts. Each later wait is 0.1 s shorter
        // while the interval is above 0.2, so repeats speed up.
        float interval = 0.5f;
        while (InputManager.GetKey(button))
        {
            yield return new WaitForSeconds(interval);
            action.Invoke();
            if (interval > 0.2f)
                interval -= 0.1f;
        }

        // Clearing the handle on normal exit lets Update start a new coroutine for the next hold.
        m_buttonHoldCoroutine = null;
    }
}
