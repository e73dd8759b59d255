/*
 * Runs the main menu. Start reads the stored voice and language settings, fades the screen in and
 * builds AvailableMenu from MenuLabel according to whether the current version has been cleared
 * and whether a Normal save exists. It also shows unlocked characters from that save and slides
 * the scene camera in. Update blocks input while Load is set, then handles confirm, cancel, the
 * new-game confirmation popup, voice and language toggles, and cursor movement with
 * hold-to-repeat. Menu entries are identified by comparing label text with the cached localized
 * strings, so LocalizeMenuLabels must run after any language change. LoadStage sets Load, plays a
 * slide-to-black and hands the chosen scene to LoadingManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using DG.Tweening;

public class MainMenuManager : MonoBehaviour
{
    //const
    private const int CONTINUE = 0;
    private const int NEWGAME = 1;
    private const int NEWGAMEPLUS = 2;
    private const int ONELIFEMODE = 3;
    private const int TITLESCREEN = 4;
    private const int QUIT = 5;
    private const int ACTIVELANGUAGE = 5;
    private const float CAMANCHOR = -400.0f;

    private bool isVoiceEnabled = false;

    public GameObject LanguageWidget;
    public GameObject VoiceWidget;

    public Texture ConsoleMapUI;
    public Texture PCKeyboardMapUI;
    public Texture PCXboxMapUI;

    public bool Load;
    public Transform NewGameConfirmation;
    public UISprite FadeOutSprite;
    public UISprite FadeToBlackSprite;
    public SkeletonAnimation SpineAnimation;
    public List<SkeletonAnimation> CharacterAnimation;

    public UIGrid MenuGrid;
    public UILabel[] MenuLabel;
    private UILabel[] AvailableMenu;

    /// <summary>
    /// Horizontal offset for each AvailableMenu slot, added once in Start. Slot 0 is always Quit.
    /// Start replaces these values for Japanese.
    /// </summary>
    private int[] MENU_POSITION = { -530,-410, -300, -190, -100, -30 };
    /// <summary>
    /// Vertical positions for VoiceWidget: index 0 is used when the language widget is hidden,
    /// index 1 when it is shown.
    /// </summary>
    private int[] LANGUAGEMENU_POSITION = { 489, 400};
    /// <summary>
    /// Index into AvailableMenu, not MenuLabel. Higher indices are nearer Continue and New Game.
    /// </summary>
    private int m_menuIdx;
    private int m_availableMenuCount;

    /// <summary>
    /// True while the overwrite-save popup is shown. While set, cursor movement is ignored and
    /// CANCEL closes the popup instead of leaving the menu.
    /// </summary>
    private bool m_isNewGameConfirmation;
    private bool startNewGame;

    private Coroutine m_buttonHoldCoroutine;
    private bool m_isButtonHold;
    private string m_buttonHold;
    /// <summary>
    /// Cursor action repeated by ButtonHold while m_buttonHold stays pressed.
    /// </summary>
    private System.Action m_buttonAction;

    private bool isLanguageEnabled = true;

    // Localization
    private Languages m_currentLanguage;
    public Transform SceneCamContainer;
    private string stringQuitGame;
    private string stringTitleScreen;
    private string stringNewGame;
    private string stringNewGamePlus;
    private string stringOneLifeMode;
    private string stringContinue;

    //Vo
    public UILabel voiceLanguageLabel;

    //Language
    public UILabel languageLabel;

    public UISprite DummySprite;

    void Start()
    {
        //Setup control style
        if (LoadingManager.Instance.IsKeyboardControl)
        {
            // The keyboard flag is set by the title screen from whichever confirm key was used.
            DummySprite.material.mainTexture = PCKeyboardMapUI;
        }
        else
        {
            DummySprite.material.mainTexture = PCXboxMapUI;

        }

        //Vo
        if(isVoiceEnabled)
        {
            VoiceWidget.SetActive(true);
        }
        else
        {
            VoiceWidget.SetActive(false);
            
            // With voice selection off, the stored preference is overwritten with English, so the
            // read below sets IsJapaneseVoice false.
            string voiceLanguage = "English";
            PlayerPrefs.SetString("VoiceLanguage", voiceLanguage);
        }

        Debug.Log("language : " + isLanguageEnabled);
        //Load VO data
        if (PlayerPrefs.HasKey("VoiceLanguage"))
        {
            string lang = PlayerPrefs.GetString("VoiceLanguage", string.Empty);
            // Any stored value other than "English" counts as Japanese voice.
            if (lang == "English")
            {
                GeneralDataManager.IsJapaneseVoice = false;
            }
            else
            {
                GeneralDataManager.IsJapaneseVoice = true;
            }
        }

        if (!isLanguageEnabled)
        {
            LanguageWidget.gameObject.SetActive(false);
            VoiceWidget.transform.localPosition = new Vector3(-670.0f, LANGUAGEMENU_POSITION[0]);
        }
        else
        {
            LanguageWidget.gameObject.SetActive(true);
            VoiceWidget.transform.localPosition = new Vector3(-633.0f, LANGUAGEMENU_POSITION[1]);
        }

		// Japanese only gets its own offsets when the localization source actually has that
		// language.
		if(I2.Loc.LocalizationManager.CurrentLanguage == "Japanese" && LocalizationManager.HasLanguage("Japanese", true, true, true) == true)
		{
			MENU_POSITION[0] = -600;
			MENU_POSITION[1] = -450;
			MENU_POSITION[2] = -310;
			MENU_POSITION[3] = -200;
			MENU_POSITION[4] = -120;
			MENU_POSITION[5] = 0;
		}

        //Setup language

        if (I2.Loc.LocalizationManager.CurrentLanguage == "English")
            m_currentLanguage = Languages.English;
		if (I2.Loc.LocalizationManager.CurrentLanguage == "Japanese") 
			m_currentLanguage = Languages.Japanese;
		if (I2.Loc.LocalizationManager.CurrentLanguage == "Indonesian") 
			m_currentLanguage = Languages.Indonesian;
		if (I2.Loc.LocalizationManager.CurrentLanguage == "Russian") 
			m_currentLanguage = Languages.Russian;
		if (I2.Loc.LocalizationManager.CurrentLanguage == "Chinese")
			m_currentLanguage = Languages.Chinese;
		if (I2.Loc.LocalizationManager.CurrentLanguage == "TraditionalChinese")
			m_currentLanguage = Languages.TraditionalChinese;

        // Menulabels
        LocalizeMenuLabels();

        // Shows the Spine asset that LoadingManager carries over from the previous scene.
        SpineAnimation.skeletonDataAsset = LoadingManager.Instance.SpineAnimation.skeletonDataAsset;
        SpineAnimation.gameObject.SetActive(true);

        FadeOutSprite.alpha = 1.0f;
        // Load stays true during the 2-second fade, so Update ignores input until the sequence
        // callback clears it.
        Load = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => FadeOutSprite.alpha,
            (x) => FadeOutSprite.alpha = x, 0.0f, 2.0f).SetEase(Ease.InQuad));
        seq.AppendCallback(() => Load = false);
        seq.Play();

        ClearData.LoadData();
        bool cleared = false;
        if (ClearData.Instance != null)
        {
            // Cleared means the current data version appears in the stored cleared list. Only a
            // cleared version offers New Game+.
            if (ClearData.Instance.ClearedVersion.Contains(GeneralDataManager.Instance.Version))
                cleared = true;
        }

        bool hasContinueData = false;

        if (cleared)
        {
            // The save key is "SaveData" + difficulty name + version. A Normal save is what
            // enables Continue and the overwrite popup.
            if (PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
            {
                // AvailableMenu lists labels in reverse MenuLabel order: Quit, Title Screen, One
                // Life, New Game+, New Game, Continue. The cursor starts on the last entry,
                // Continue.
                AvailableMenu = new UILabel[6];
                AvailableMenu[0] = MenuLabel[5]; AvailableMenu[1] = MenuLabel[4];
                AvailableMenu[2] = MenuLabel[3]; AvailableMenu[3] = MenuLabel[2];
                AvailableMenu[4] = MenuLabel[1]; AvailableMenu[5] = MenuLabel[0];

                m_availableMenuCount = 6;
                m_menuIdx = 5;
                hasContinueData = true;
            }
            else
            {
                // Continue is dropped and hidden, and the grid repositions so the gap closes. The
                // cursor starts on New Game at index 4.
                AvailableMenu = new UILabel[5];
                AvailableMenu[0] = MenuLabel[5]; AvailableMenu[1] = MenuLabel[4];
                AvailableMenu[2] = MenuLabel[3]; AvailableMenu[3] = MenuLabel[2];
                AvailableMenu[4] = MenuLabel[1];

                MenuLabel[0].cachedGameObject.SetActive(false);
                MenuGrid.Reposition();

                m_availableMenuCount = 5;
                m_menuIdx = 4;
                hasContinueData = false;
            }
        }
        else
        {
            if (PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
            {
                // Not cleared, so New Game+ (MenuLabel[2]) is hidden. Index 3 holds New Game and
                // index 4 holds Continue, where the cursor starts.
                AvailableMenu = new UILabel[5];
                AvailableMenu[0] = MenuLabel[5]; AvailableMenu[1] = MenuLabel[4]; 
                AvailableMenu[2] = MenuLabel[3]; AvailableMenu[3] = MenuLabel[1]; 
                AvailableMenu[4] = MenuLabel[0];

                MenuLabel[2].cachedGameObject.SetActive(false);
                MenuGrid.Reposition();

                m_availableMenuCount = 5;
                m_menuIdx = 4;
				hasContinueData = true;
            }
            else
            {
                // Neither Continue nor New Game+ is offered: four entries, and the cursor starts
                // on New Game at index 3.
                AvailableMenu = new UILabel[4];
                AvailableMenu[0] = MenuLabel[5]; AvailableMenu[1] = MenuLabel[4]; 
                AvailableMenu[2] = MenuLabel[3]; AvailableMenu[3] = MenuLabel[1];

                MenuLabel[0].cachedGameObject.SetActive(false);
                MenuLabel[2].cachedGameObject.SetActive(false);
                MenuGrid.Reposition();

                m_availableMenuCount = 4;
                m_menuIdx = 3;
				hasContinueData = false;
            }
        }

		if (hasContinueData)
		{
			// Loads the Normal save so its unlocked characters can be shown behind the menu.
			GeneralDataManager.LoadData(GameDifficulty.Normal);

			List<CharacterTypes> list = new List<CharacterTypes>(GeneralDataManager.Instance.UnlockedCharacter);
			// Only one of Aldric and Gndarak is removed, Aldric being checked first.
			if (list.Contains(CharacterTypes.Aldric))
			{
				list.Remove (CharacterTypes.Aldric);
			}
			else if (list.Contains(CharacterTypes.Gndarak))
			{
				list.Remove(CharacterTypes.Gndarak);
			}

			// Maps each Chaos or Order variant to the value named without that word, for example
			// "XChaos" becomes "X", adding it only once. The loop walks backwards, and added items
			// go to the end of the list, past i, so they are not revisited. RemoveAt(i) still hits
			// the variant because Add only appends.
			for(int i = list.Count - 1; i >= 0; --i)
			{
				if (list[i].ToString().Contains("Chaos"))
				{
					CharacterTypes type = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), list[i].ToString().Replace("Chaos", string.Empty));
					if (!list.Contains(type))
						list.Add(type);
					list.RemoveAt(i);
				}
				else if (list[i].ToString().Contains("Order"))
				{
					CharacterTypes type = (CharacterTypes)Enum.Parse(typeof(CharacterTypes), list[i].ToString().Replace("Order", string.Empty));
					if (!list.Contains(type))
						list.Add(type);
					list.RemoveAt(i);
				}
			}

			CharacterAnimation.Shuffle ();

			// Extra list entries beyond the number of animation slots are not shown, and extra
			// slots stay as they are. Each name must exist in SkeletonDataID or Enum.Parse throws.
			for(int i = 0; i < CharacterAnimation.Count; ++i)
			{
				if (i < list.Count)
				{
					CharacterAnimation[i].skeletonDataAsset = LoadingManager.Instance.CharacterSkeletonData
                        [(int)Enum.Parse(typeof(LoadingManager.SkeletonDataID), list[i].ToString())];
					CharacterAnimation[i].gameObject.SetActive(true);
				}
			}
		}

        // The grid has already repositioned for hidden labels. The per-slot offsets are added on
        // top after the grid is disabled. With 4 entries only MENU_POSITION[0..3] are used.
        MenuGrid.enabled = false;
        for (int i = 0; i < AvailableMenu.Length; ++i)
        {
            AvailableMenu[i].cachedTransform.localPosition += new Vector3(MENU_POSITION[i], 0, 0);
        }

        UpdateMenuLabel();
        // The camera slide runs for 3 s and does not block input.
        SceneCamContainer.DOMoveZ(CAMANCHOR, 3.0f).SetEase(Ease.InOutCubic);
    }

    void Update()
    {
        // Load is set during the fade-in and again by LoadStage, which stops repeated input once a
        // scene change begins.
        if (Load)
            return;

        if (InputManager.GetKeyDown("CONFIRM"))
        {
            // The selection is identified by its displayed text, so this only works if the cached
            // strings match the current language.
            if (AvailableMenu[m_menuIdx].text.Equals(stringQuitGame))
            {
                Debug.Log("Quitting Game!");
                Application.Quit();
            }

            else if (AvailableMenu[m_menuIdx].text.Equals(stringTitleScreen))
            {
                StartCoroutine(LoadStage("TitleScene"));
            }

            else
            {
                if (AvailableMenu[m_menuIdx].text.Equals(stringNewGame))
                {
                    // With a Normal save, the first confirm only opens the popup. Confirming again
                    // while it is open matches neither branch and does nothing, so ACTION_1 must
                    // accept.
                    if (!m_isNewGameConfirmation && PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
                    {
                        ShowConfirmationPopup();
                    }
                    else if (!PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
                    {
                        GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.Normal);
                        HideConfirmationPopup();
                        startNewGame = true;
                    }
                }

                else if (AvailableMenu[m_menuIdx].text.Equals(stringNewGamePlus))
                {
                    if (!m_isNewGameConfirmation && PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
                    {
                        ShowConfirmationPopup();
                    }
                    else if (!PlayerPrefs.HasKey("SaveData" + GameDifficulty.Normal + GeneralDataManager.Instance.Version))
                    {
                        GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.NewGamePlus);
                        HideConfirmationPopup();
                        startNewGame = true;
                    }
                }

                else if (AvailableMenu[m_menuIdx].text.Equals(stringOneLifeMode))
                {
                    // One Life Mode has its own save key. An existing save is loaded and goes to
                    // the map scene below. Otherwise fresh data starts the stage scene.
                    if (PlayerPrefs.HasKey("SaveData" + GameDifficulty.OneLifeMode + GeneralDataManager.Instance.Version))
                    {
                        GeneralDataManager.LoadData(GameDifficulty.OneLifeMode);
                    }
                    else
                    {
                        GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.OneLifeMode);
                        startNewGame = true;
                    }
                }

                // Reaching here with startNewGame false means Continue, or One Life with a save,
                // which both open "MapScene" + version. An open popup suppresses this.
                if (startNewGame)
                {
                    AudioController.StopMusic(2.0f);
                    StartCoroutine(LoadStage("StageScene"));
                }
                else if (!m_isNewGameConfirmation)
                {
                    StartCoroutine(LoadStage("MapScene" + GeneralDataManager.Instance.Version));
                }
            }
        }

        else if (InputManager.GetKeyDown("CANCEL"))
        {
            if (!m_isNewGameConfirmation)
            {
                AudioController.Play("ui_cancel");
                StartCoroutine(LoadStage("TitleScene"));
            }
            else
            {
                AudioController.Play("ui_window_close");
                HideConfirmationPopup();
            }
                
        }

        else if (InputManager.GetKeyDown("ACTION_1"))
        {
            // ACTION_1 accepts the overwrite popup, resetting the chosen mode's data before the
            // new game starts.
            if (m_isNewGameConfirmation && AvailableMenu[m_menuIdx].text.Equals(stringNewGame))
            {
                GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.Normal);
                HideConfirmationPopup();
                startNewGame = true;
            }
            else if (m_isNewGameConfirmation && AvailableMenu[m_menuIdx].text.Equals(stringNewGamePlus))
            {
                GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.NewGamePlus);
                HideConfirmationPopup();
                startNewGame = true;
            }

            if (startNewGame)
            {
                AudioController.StopMusic(2.0f);
                StartCoroutine(LoadStage("StageScene"));
            }
        }

        else if(InputManager.GetKeyDown("ACTION_4"))
        {
            // Toggles voice between English and Japanese, saves the choice and shows the matching
            // localized label.
            if (isVoiceEnabled)
            {
                LocalizedString lang;

                if (GeneralDataManager.IsJapaneseVoice)
                {
                    GeneralDataManager.IsJapaneseVoice = false;
                    lang = "m_SettingsVoiceEnglish";

                    Debug.Log("VO changed to English");

                    PlayerPrefs.SetString("VoiceLanguage", "English");
                }
                else
                {
                    GeneralDataManager.IsJapaneseVoice = true;
                    lang = "m_SettingsVoiceJapanese";

                    Debug.Log("VO changed to Japanese");

                    PlayerPrefs.SetString("VoiceLanguage", "Japanese");
                }

                voiceLanguageLabel.text = lang;
            }
        }
        //Language
        else if(InputManager.GetKeyDown("LEFT"))
        {
            if (isLanguageEnabled)
            {
                // Steps back one language. Below zero it wraps to Languages.Indonesian.
                m_currentLanguage = m_currentLanguage - 1;
                if (m_currentLanguage < 0)
                    m_currentLanguage = Languages.Indonesian;

                I2.Loc.LocalizationManager.CurrentLanguage = m_currentLanguage.ToString();

                // These loaders and the reset run after CurrentLanguage is switched, so they work
                // under the new language.
                DeathblowDataManager.LoadData();
                CharacterDataManager.LoadData();
                ExemplarBackstoryDataManager.LoadData();
                SpellDataManager.LoadData();
                TraitsDataManager.LoadData();
                GuideDataManager.LoadData();
                CharacterUpgradeDataManager.Instance.ResetDictionary();

                // Refreshes the cached strings that Update compares against label text.
                LocalizeMenuLabels();
                LoadingManager.ResetRandomExemplarBackstory();

                Debug.Log(m_currentLanguage);
            }
            
        }
        else if (InputManager.GetKeyDown("RIGHT"))
        {
            if (isLanguageEnabled)
            {
                m_currentLanguage = m_currentLanguage + 1;
                // Steps forward one language. At enum value 5 or above it wraps to
                // Languages.English.
                if ((int)m_currentLanguage >= 5)
                    m_currentLanguage = Languages.English;

                I2.Loc.LocalizationManager.CurrentLanguage = m_currentLanguage.ToString();

                DeathblowDataManager.LoadData();
                CharacterDataManager.LoadData();
                ExemplarBackstoryDataManager.LoadData();
                SpellDataManager.LoadData();
                TraitsDataManager.LoadData();
                GuideDataManager.LoadData();
                CharacterUpgradeDataManager.Instance.ResetDictionary();

                LocalizeMenuLabels();
                LoadingManager.ResetRandomExemplarBackstory();

                Debug.Log(m_currentLanguage);
            }
        }
        //Cursor
        else if (InputManager.GetKeyDown("UP"))
        {
            MoveCursorUp();
            m_buttonAction = MoveCursorUp;
            m_buttonHold = "UP";
            // The step runs once immediately. Hold-to-repeat is armed only if the key is still
            // held this frame.
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }
        else if (InputManager.GetKeyDown("DOWN"))
        {
            MoveCursorDown();
            m_buttonAction = MoveCursorDown;
            m_buttonHold = "DOWN";            
            m_isButtonHold = InputManager.GetKey(m_buttonHold);
        }

        if (m_isButtonHold)
        {
            // On release the repeat coroutine is stopped and the field cleared, so the next hold
            // starts a fresh one.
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
                m_buttonHoldCoroutine = StartCoroutine(ButtonHold(m_buttonAction, m_buttonHold));
            }
        }
    }

    public void MoveCursorDown()
    {
        if (!m_isNewGameConfirmation)
        {
            AudioController.Play("ui_cursor");
            // Moving down lowers the index with wrap-around. Adding the count first keeps it
            // non-negative, for example with count 5 and index 0, (0 + 5 - 1) % 5 = 4.
            m_menuIdx = (m_menuIdx + m_availableMenuCount - 1) % m_availableMenuCount;
            UpdateMenuLabel();
        }
    }

    public void MoveCursorUp()
    {
        if (!m_isNewGameConfirmation)
        {
            AudioController.Play("ui_cursor");
            // Moving up raises the index and wraps to 0 past the last entry.
            m_menuIdx = (m_menuIdx + 1) % m_availableMenuCount;
            UpdateMenuLabel();
        }
    }

    public void UpdateMenuLabel()
    {
        for (int i = 0; i < AvailableMenu.Length; ++i)
        {
            // The selected entry is drawn at size 50 in white, and the others at 44 in grey.
            if (i == m_menuIdx)
            {
                AvailableMenu[i].fontSize = 50;
                AvailableMenu[i].color = Color.white;
            }
            else
            {
                AvailableMenu[i].fontSize = 44;
                AvailableMenu[i].color = new Color32(105, 105, 105, 255);
            }
        }
    }

    public System.Collections.IEnumerator ButtonHold(System.Action action, string button)
    {
        // The first repeat comes after 0.5 s. Each repeat cuts the wait by 0.1 s until it is no
        // longer above 0.2 s, so holding speeds up.
        float interval = 0.5f;

        while (InputManager.GetKey(button))
        {
            yield return new WaitForSeconds(interval);
            action();

            if (interval > 0.2f)
                interval -= 0.1f;
        }

        // Clearing the handle lets Update start a new repeat on the next hold.
        m_buttonHoldCoroutine = null;
    }

    private IEnumerator LoadStage(string stageID)
    {
        Load = true;
        if (stageID.Equals("TitleScene"))
        {
            // Returning to the title resets the data version and clears the Spine asset shared
            // through LoadingManager.
            GeneralDataManager.SetVersion();
            LoadingManager.Instance.SpineAnimation.skeletonDataAsset = null;
            AudioController.Play("ui_window_close");
        }
        else
        {
            AudioController.Play("menu_decide01");
        }

        FadeToBlackSprite.transform.DOLocalMoveX(0f, 0.5f).SetEase(Ease.InQuad);

        // Waits until the black sprite reaches x = 0. If it already sits at x ≤ 0, loading starts
        // at once.
        while (FadeToBlackSprite.transform.localPosition.x > 0.0f)
            yield return null;

        LoadingManager.Instance.PreLoadLevel(stageID);
    }

    public void ShowConfirmationPopup()
    {
        AudioController.Play("ui_decide");
        m_isNewGameConfirmation = true;
        // The popup is placed 1920 units to the right, then slides to the center in 0.1 s.
        NewGameConfirmation.localPosition = new Vector3(1920.0f, 0.0f, 0.0f);
        NewGameConfirmation.DOLocalMoveX(0.0f, 0.1f).SetEase(Ease.OutQuad);
    }

    public void HideConfirmationPopup()
    {
        m_isNewGameConfirmation = false;
        NewGameConfirmation.DOLocalMoveX(1920.0f, 0.1f).SetEase(Ease.OutQuad);
    }

    private void LocalizeMenuLabels()
	{
        // Each key is converted to text in the current language and cached for the label
        // comparisons in Update.
        stringQuitGame = (LocalizedString)"m_QuitGame";
        stringTitleScreen = (LocalizedString)"m_TitleScreen";
        stringNewGame = (LocalizedString)"m_NewGame";
        stringNewGamePlus = (LocalizedString)"m_NewGame+";
        stringOneLifeMode = (LocalizedString)"m_OneLifeMode";
        stringContinue = (LocalizedString)"m_Continue";
        
        // Index mapping used throughout: 0 Continue, 1 New Game, 2 New Game+, 3 One Life, 4 Title
        // Screen, 5 Quit.
        MenuLabel[5].text = stringQuitGame;
        MenuLabel[4].text = stringTitleScreen;
        MenuLabel[3].text = stringOneLifeMode;
        MenuLabel[2].text = stringNewGamePlus;
        MenuLabel[1].text = stringNewGame;
        MenuLabel[0].text = stringContinue;

        if (isVoiceEnabled)
        {
            LocalizedString voxLange;

            if (GeneralDataManager.IsJapaneseVoice)
                voxLange = "m_SettingsVoiceJapanese";
            else
                voxLange = "m_SettingsVoiceEnglish";

            voiceLanguageLabel.text = voxLange;
        }

        if (isLanguageEnabled)
        {
            LocalizedString lang = "m_Language" + m_currentLanguage.ToString();

            // If the language name has no translation, the raw key is shown with a "<m>" prefix.
            if (lang != string.Empty)
            {
                languageLabel.text = lang;
            }
            else
            {
                languageLabel.text = "<m>m_Language" + m_currentLanguage.ToString();

            }
        }
    }

    
}
