/*
 * Runs the world-map pause menu: Show fades and scales the panel in, resets the confirmation
 * flags, blurs the map and starts the icon bob, and Hide reverses this in a tagged sequence that
 * Show kills if the menu is reopened mid-hide. While the component is enabled, Update reads input
 * each frame. Confirm opens the highlighted entry through ShowMenu, runs the timed save sequence
 * or loads the title scene, and cancel closes a prompt or the whole menu. Direction keys move a
 * wrapping cursor, with hold-to-repeat driven by the ButtonHold coroutine. ShowConfirmationPopup
 * sets m_isSaveConfirmation and m_isTitleScreenConfirmation and HideConfirmationPopup clears them,
 * and Update branches on both.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class SelectionMenuPopup : MonoBehaviour
{
     /// <summary>
     /// Assigned in Awake, so it refers to the most recently awakened menu.
     /// </summary>
     public static SelectionMenuPopup Instance;

     // Controllers
     public UIWidget PopupBody;
     public Transform PopupButtonInfo;
     public Transform PopupConfirmation;
     public UILabel PopupConfirmationLabel;
     public GameObject PopupConfirmationButton;
     public UISprite PopupConfirmationBG;
     
     public UISprite[] MenuButtonList;
     public Transform[] MenuIcon;
     public UISprite SavingIcon;

     /// <summary>
     /// Indexes both MenuButtonList and MenuIcon, but wraps on MenuButtonList.Length, so MenuIcon
     /// needs at least as many entries or ShakeIcon indexes past its end.
     /// </summary>
     private int m_cursorIndex = 0;
     private bool m_isSaveConfirmation = false;
     private bool m_isTitleScreenConfirmation = false;
     /// <summary>
     /// Set only by cancel on the main menu; Hide reads it to decide whether the morale bar comes
     /// back.
     /// </summary>
     private bool m_returnToMap = false;
     /// <summary>
     /// Once set by the title-screen confirm, Update returns at once on every later frame while the
     /// scene loads.
     /// </summary>
     private bool m_isQuitting = false;

     // Variable for Temporarily Setting
     public GameObject SettingsConsole;
     public GameObject SettingsPC;

     [HideInInspector]
     public bool IsVisible;
     [HideInInspector]
     public bool IsReadInput;

    //For Button Hold
    private Coroutine m_buttonHoldCoroutine;
    private bool m_isButtonHold;
    private string m_buttonHold;
    private Action m_buttonAction;

    /// <summary>
    /// The menu starts hidden and disabled so Update does not read input until Show enables it.
    /// </summary>
    void Awake()
    {
         Instance = this;
         IsVisible = false;
         this.enabled = false;
         gameObject.SetActive(false);
         PopupBody.alpha = 0;
         SettingsConsole.SetActive(false);
         SettingsPC.SetActive(true);
    }

     public void Show(int index = 0)
     {
          // Stops a pending hide sequence so its final callback cannot deactivate the object after
          // it has been reopened.
          DOTween.Kill("HideSelection");
          IsVisible = true;
          this.enabled = true;
          IsReadInput = true;
          m_isSaveConfirmation = false;
          m_isTitleScreenConfirmation = false;
          m_returnToMap = false;
          m_isQuitting = false;
          MoraleBar.Instance.Hide(true);
          PopupBody.alpha = 0;
          gameObject.SetActive(true);

          // Fades alpha from 0 to 1 over 0.2 s while the scale shrinks from 1.2 to 1, giving a
          // zoom-in.
          DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 1, 0.2f).SetEase(Ease.OutQuad);
          PopupBody.cachedTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
          PopupBody.cachedTransform.DOScale(1f, 0.2f).SetEase(Ease.OutQuad);

          // Button info starts off screen at x = 1920 and slides in over 0.1 s.
          PopupButtonInfo.localPosition = new Vector3(1920f, -35f, 0f);
          PopupButtonInfo.DOLocalMoveX(0, 0.1f).SetEase(Ease.OutQuad);

          // The index is not range-checked, and SetCursor uses it on MenuButtonList straight away.
          m_cursorIndex = index;
          SetCursor();

          WorldMapManager.Instance.SetBlur(true);
          // Started by name so that Hide can stop it with StopCoroutine("ShakeIcon").
          StartCoroutine("ShakeIcon");
     }

     public void Hide(bool setBlur = false)
     {
          // Show hid the morale bar, and it returns only when cancel closed the menu back to the
          // map. Entries that open other popups call Hide(true) with this flag false, so the bar
          // stays hidden.
          if(m_returnToMap)
          {
              MoraleBar.Instance.Show();
          }

          // The id is what Show passes to DOTween.Kill.
          Sequence SelectionPopupHide = DOTween.Sequence().SetId("HideSelection");

          // The first callback disables the component at once, so input stops during the fade.
          // setBlur decides whether the map stays blurred, which is true when another popup takes
          // over.
          SelectionPopupHide.AppendCallback(delegate
          {
               IsVisible = false;
               this.enabled = false;
               DOTween.To(() => PopupBody.alpha, x => PopupBody.alpha = x, 0, 0.2f).SetEase(Ease.OutQuad);
               PopupBody.cachedTransform.DOScale(1.2f, 0.2f).SetEase(Ease.OutQuad);
               PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
               WorldMapManager.Instance.SetBlur(setBlur);
               StopCoroutine("ShakeIcon");
          });
          // Waits out the 0.2 s fade before deactivating the object.
          SelectionPopupHide.AppendInterval(0.2f);
          SelectionPopupHide.AppendCallback(delegate
          {
               gameObject.SetActive(false);
          });
          SelectionPopupHide.Play();
     }

     /// <summary>
     /// Dims every button to grey 155, then paints only the cursor's button white.
     /// </summary>
     public void SetCursor()
     {
          for (int i = 0; i < MenuButtonList.Length; i++)
          {
               MenuButtonList[i].color = (new Color32(155, 155, 155, 255));
          }
          MenuButtonList[m_cursorIndex].color = new Color32(255, 255, 255, 255);
     }

     /// <summary>
     /// Dispatches on the lowercased GameObject name of the highlighted sprite; a name matching
     /// none of the five cases does nothing. Only "save" keeps this menu open, showing a prompt
     /// instead of handing over to another popup.
     /// </summary>
     public void ShowMenu()
     {
          if (MenuButtonList[m_cursorIndex].name.ToLower() == "gemstone")
          {
               Hide(true);
               EquipmentPopup.Instance.Show(false);
          }

          else if (MenuButtonList[m_cursorIndex].name.ToLower() == "exemplar")
          {
               Hide(true);
               ExemplarPopup.Instance.Show();
          }

          else if (MenuButtonList[m_cursorIndex].name.ToLower() == "collection")
          {
               Hide(true);
               CollectionPopup.Instance.Show();
          }

          else if (MenuButtonList[m_cursorIndex].name.ToLower() == "save")
          {
               // If the localisation term resolves to an empty string, the hard-coded English
               // prompt is used instead.
               LocalizedString saveGameConfirmationText = "m_SaveGameConfirmation";

               if ((string)saveGameConfirmationText != string.Empty)
               {
                    ShowConfirmationPopup(saveGameConfirmationText, true, false);
               }
               else
               {
                    ShowConfirmationPopup("<m>Save game?", true, false);
               }
          }

          else if (MenuButtonList[m_cursorIndex].name.ToLower() == "setting")
          {
               Hide(true);
               SettingPopup.Instance.Show();
          }
     }

     void Update()
     {
          // Update sets IsReadInput to false before calling ShowMenu, so this exception for an
          // open save prompt is what lets confirm and cancel answer it.
          if (m_isQuitting || !IsReadInput && !m_isSaveConfirmation)
          {
               return;
          }

          //Do Not Read Button When Is TutorialPopup Playing
          if (TutorialPopup.IsPlaying)
          {
              return;
          }

          // Press Confirm Button
          if (InputManager.GetKeyDown("CONFIRM"))
          {
               // Save timeline: at the start the prompt slides away without bringing back button
               // info, the saving icon fades in, data is written and input is blocked. After 1 s
               // the icon fades out and a buttonless notice slides in. After 2 s the notice leaves
               // and input returns.
               if (m_isSaveConfirmation)
               {
                    AudioController.Play("ui_decide");
                    LocalizedString dataSavedText = "m_DataSaved";

                    if ((string)dataSavedText != string.Empty)
                    {
                         ShowConfirmationPopup(dataSavedText, true, false);
                    }
                    else
                    {
                         ShowConfirmationPopup("<m>Data_Saved", true, false);
                    }

                    Sequence SavingDataSequence = DOTween.Sequence();
                    SavingDataSequence.AppendCallback(delegate {
                         HideConfirmationPopup(false);
                          DOTween.To(() => SavingIcon.alpha, x => SavingIcon.alpha = x, 1, 0.25f).SetEase(Ease.OutQuad);
                        GeneralDataManager.SaveData();
                        // HideConfirmationPopup has just set IsReadInput to true, so it is
                        // switched off again here for the duration of the save.
                        IsReadInput = false;
                     });
                    SavingDataSequence.AppendInterval(1f);
                    SavingDataSequence.AppendCallback(delegate {
                        WorldMapManager.Instance.SetBlur(true);
                        DOTween.To(() => SavingIcon.alpha, x => SavingIcon.alpha = x, 0, 0.25f).SetEase(Ease.OutQuad);
                        ShowConfirmationPopup(dataSavedText, false, false);
                     });
                    SavingDataSequence.AppendInterval(1f);
                    SavingDataSequence.AppendCallback(delegate {
                         HideConfirmationPopup();
                         IsReadInput = true;
                     });
                    SavingDataSequence.Play();
               }
               else if (m_isTitleScreenConfirmation)
               {
                    IsReadInput = false;
                    m_isQuitting = true;
                    WorldMapManager.Instance.LoadStage("TitleScene");
                    HideConfirmationPopup();

               }
               else
               {
                    // Blocks input before ShowMenu either hides this menu or opens the save
                    // prompt.
                    IsReadInput = false;
                    AudioController.Play("ui_decide");
                    ShowMenu();
               }
          }

          // Press Cancel Button
          else if (InputManager.GetKeyDown("CANCEL"))
          {
               AudioController.Play("ui_window_close");

                // With a prompt open, cancel closes only the prompt and keeps the menu.
                if(m_isSaveConfirmation || m_isTitleScreenConfirmation)
               {
                    HideConfirmationPopup();
               }
               else
               {
                    m_returnToMap = true;
                    Hide();
               }
          }

          // Press Action 4 Button
          if (InputManager.GetKeyDown("ACTION_4"))
          {
               AudioController.Play("ui_decide");

                if (!m_isTitleScreenConfirmation && !m_isSaveConfirmation)
                {
                    LocalizedString titleScreenConfirmationText = "m_TitleScreenConfirmation";

                    if ((string)titleScreenConfirmationText != string.Empty)
                    {
                         ShowConfirmationPopup(titleScreenConfirmationText, false, true);
                    }
                     else
                     {
                          ShowConfirmationPopup("<m>Return to title screen?", false, true);
                     }
                }
          }

          // Press Analog Up Button
          else if (InputManager.GetKeyDown("ANALOGUP"))
          {
               // Moves once at once, then records the action and key so the hold logic below can
               // repeat them. The hold is armed only if the key is still down this frame.
               if (!m_isTitleScreenConfirmation && !m_isSaveConfirmation)
               {
                    MoveCursorUp();
                    m_buttonAction = MoveCursorUp;
                    m_buttonHold = "ANALOGUP";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
               }
          }

          // Press Analog Down Button
          else if (InputManager.GetKeyDown("ANALOGDOWN"))
          {
               if (!m_isTitleScreenConfirmation && !m_isSaveConfirmation)
               {
                    MoveCursorDown();
                    m_buttonAction = MoveCursorDown;
                    m_buttonHold = "ANALOGDOWN";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
               }
          }

          // Press Up Button
          else if (InputManager.GetKeyDown("UP"))
          {
               if (!m_isTitleScreenConfirmation && !m_isSaveConfirmation)
               {
                    MoveCursorUp();
                    m_buttonAction = MoveCursorUp;
                    m_buttonHold = "UP";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
               }
          }

          // Press Down Button
          else if (InputManager.GetKeyDown("DOWN"))
          {
               if (!m_isTitleScreenConfirmation && !m_isSaveConfirmation)
               {
                    MoveCursorDown();
                    m_buttonAction = MoveCursorDown;
                    m_buttonHold = "DOWN";
                    m_isButtonHold = InputManager.GetKey(m_buttonHold);
               }
          }

          // Hold Input
          if (m_isButtonHold)
          {
               if (!InputManager.GetKey(m_buttonHold))
               {
                    m_isButtonHold = false;
                    if (m_buttonHoldCoroutine != null)
                    {
                         this.StopCoroutine(m_buttonHoldCoroutine);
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
          // Adding Length keeps the remainder non-negative, since C# % keeps the sign. With 5
          // buttons, index 0 gives (0 + 5 - 1) % 5 = 4.
          m_cursorIndex = (m_cursorIndex + MenuButtonList.Length - 1) % MenuButtonList.Length;
          SetCursor();
     }

     public void MoveCursorDown()
     {
          AudioController.Play("ui_cursor");
          // With 5 buttons, index 4 gives (4 + 1) % 5 = 0, wrapping to the top.
          m_cursorIndex = (m_cursorIndex + 1) % MenuButtonList.Length;
          SetCursor();
     }

     /// <summary>
     /// The first repeat comes 0.5 s after the press, and each later repeat comes 0.1 s sooner,
     /// down to roughly 0.2 s. The action keeps running as long as the key is held.
     /// </summary>
     public IEnumerator ButtonHold(System.Action action, string button)
     {
          float interval = 0.5f;
          while (InputManager.GetKey(button))
          {
               yield return new WaitForSeconds(interval);
               action.Invoke();
               if (interval > 0.2f)
                    interval -= 0.1f;
          }
          // Clearing the handle lets Update start a fresh coroutine on the next hold.
          m_buttonHoldCoroutine = null;
     }

     /// <summary>
     /// Every 0.5 s, icons that are not selected snap back to (-93, 0, 0) and the selected icon
     /// tweens alternately to y = 5 and y = 0, so it bobs. It runs until Hide stops it.
     /// </summary>
     public IEnumerator ShakeIcon()
     {
          while (true)
          {
               for(int i=0; i<MenuIcon.Length; i++)
               {
                    if(i != m_cursorIndex)
                    {
                         MenuIcon[i].localPosition = new Vector3(-93f, 0f, 0f);
                    }
               }

               if (MenuIcon[m_cursorIndex].localPosition.y < 5f)
               {
                    MenuIcon[m_cursorIndex].DOLocalMoveY(5f, 0.5f).SetEase(Ease.OutQuad);
               }
               else
               {
                    MenuIcon[m_cursorIndex].DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutQuad);
               }
               yield return new WaitForSeconds(0.5f);
          }
     }

     /// <summary>
     /// The flags set here steer Update's confirm and cancel branches. A real prompt, with either
     /// flag set, raises the label by 30, shows the button and uses a 220-high background. A plain
     /// notice centres the label, hides the button and uses a height of 100.
     /// </summary>
     public void ShowConfirmationPopup(string text, bool isSaveData, bool isTitleScreen)
     {
          WorldMapManager.Instance.SetBlur(false, true);
          m_isSaveConfirmation = isSaveData;
          m_isTitleScreenConfirmation = isTitleScreen;
          
          if (isSaveData || isTitleScreen)
          {
               PopupConfirmationLabel.cachedTransform.localPosition = new Vector3(0f, 30f, 0f);
               PopupConfirmationButton.SetActive(true);
               PopupConfirmationBG.height = 220;
          }
          else
          {
               PopupConfirmationLabel.cachedTransform.localPosition = new Vector3(0, 0, 0);
               PopupConfirmationButton.SetActive(false);
               PopupConfirmationBG.height = 100;
          }

          PopupConfirmationLabel.text = text;

          // Button info slides out as the confirmation slides in from x = 1920, so only one of
          // them is on screen.
          PopupButtonInfo.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);
          PopupConfirmation.localPosition = new Vector3(1920f, 0f, 0f);
          PopupConfirmation.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);
     }

     /// <summary>
     /// Clears both prompt flags and restores input. The save sequence passes false so the map
     /// stays unblurred and button info stays off screen while saving.
     /// </summary>
     public void HideConfirmationPopup(bool showButtonInfo = true)
     {
          m_isSaveConfirmation = false;
          m_isTitleScreenConfirmation = false;
          IsReadInput = true;

          PopupConfirmation.DOLocalMoveX(1920f, 0.1f).SetEase(Ease.OutQuad);

          if (showButtonInfo)
          {
               WorldMapManager.Instance.SetBlur(true);
               PopupButtonInfo.DOLocalMoveX(0f, 0.1f).SetEase(Ease.OutQuad);
          }   
     }
}
