/*
 * Shows multi-page tutorials one after another over the current scene. A caller passes a tutorial
 * id to Initialize on the lazily created Instance. If a tutorial is already playing, the id is
 * queued; otherwise its data is loaded, the first page is filled in and the panel slides in half a
 * second later. Update shows the navigation hints for the current page, turns pages with left and
 * right and closes on ACTION_1 from the last page. Hide either chains into the next queued
 * tutorial or clears the static IsPlaying flag and restores the scene's actors or morale bar.
 */
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
    /// <summary>
    /// Static, so other popups can check for an open tutorial without touching Instance.
    /// InitializeData sets it, and only Hide with an empty queue clears it.
    /// </summary>
    public static bool IsPlaying;

    public Texture UIConsole;
    public Texture UIPCKeyboard;
    public Texture UIPCXbox;

    private static TutorialPopup m_instance;

    public Transform BG;
    public Transform ButtonInfo;
    public UIWidget InfoWidget;
    public Transform LeftRightIndicator;
    public GameObject ConfirmButton;
    public GameObject BackButton;
    public GameObject LeftArrow;
    public GameObject RightArrow;
    public GameObject TutorialOff;
    public UISprite Screenshot;
    public UILabel ScreenshotTitle;
    public UILabel ScreenshotDesc;
    public UILabel ScreenshotPage;
    public GameObject NonScreenshot;
    public UILabel NonScreenshotTitle;
    public UILabel NonScreenshotDesc;
    public UILabel NonScreenshotPage;

    private TutorialData m_data;
    private TutorialPage m_currentTutorialPage;
    private int m_currentPage;
    private int m_numberOfPage;
    private bool m_isHidden;

    /// <summary>
    /// Tutorial ids requested while one is playing, shown in order of arrival.
    /// </summary>
    private List<string> m_tutorialQueue;

    /// <summary>
    /// Finds a popup already in the scene or instantiates the prefab from Resources. Either way it
    /// starts inactive, so nothing shows until Show.
    /// </summary>
    public static TutorialPopup Instance
    {
        get
        {
            if (m_instance == null)
            {
                TutorialPopup instance = FindObjectOfType<TutorialPopup>();
                if (instance == null)
                {
                    instance = Instantiate(Resources.Load<TutorialPopup>("Prefabs/TutorialPopup"));
                }
                instance.gameObject.SetActive(false);
                m_instance = instance;
            }

            return m_instance;
        }
    }

    private void Awake()
    {
        // Picks the screenshot atlas by game version and the button texture by whether keyboard
        // control is active.
        if (GeneralDataManager.Instance.Version == GameVersion.Princess)
            Screenshot.atlas.replacement = LoadingManager.Instance.TutorialAtlas;
        else
            Screenshot.atlas.replacement = LoadingManager.Instance.TutorialAtlasVita;

        m_tutorialQueue = new List<string>();

        if (LoadingManager.Instance.IsKeyboardControl)
            Screenshot.material.mainTexture = UIPCKeyboard;
        else
            Screenshot.material.mainTexture = UIPCXbox;
    }

    public void Initialize(string tutorialID)
    {
        // A request made during playback waits in the queue, and Hide starts it after the current
        // tutorial closes.
        if (IsPlaying)
        {
            m_tutorialQueue.Add(tutorialID);
            return;
        }

        else
            InitializeData(tutorialID);
    }

    private void InitializeData(string tutorialID)
    {
        // The tutorial needs at least one page, because SetPage takes the page index modulo the
        // page count.
        m_data = TutorialDataManager.Data[tutorialID];
        m_numberOfPage = m_data.Pages.Length;
        m_currentPage = 0;
        m_isHidden = false;

        // With m_currentPage already 0, SetPage(0) computes (0 + n + 0) % n = 0 and fills in the
        // first page.
        SetPage(0);
        IsPlaying = true;

        // Show runs after a 0.5 s delay. IsPlaying is already true, so other popups ignore input
        // during the wait.
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        seq.AppendCallback(Show);
        seq.Play();
    }

    private void SetPage(int change)
    {
        // Adding the page count before the modulo keeps the index non-negative. With 3 pages, page
        // 0 and change -1 give (0 + 3 - 1) % 3 = 2.
        m_currentPage = (m_currentPage + m_numberOfPage + change) % m_numberOfPage;
        m_currentTutorialPage = m_data.Pages[m_currentPage];
        Debug.Log("title:" + m_currentTutorialPage.Title);
        LocalizedString title = m_currentTutorialPage.Title;
        Debug.Log("loc:" + (string)title);
        LocalizedString content = m_currentTutorialPage.Content;

        // Pages with a sprite use the screenshot layout and pages without one use the text-only
        // layout; the other layout is hidden.
        if (!string.IsNullOrEmpty(m_currentTutorialPage.SpriteName))
        {
            Screenshot.cachedGameObject.SetActive(true);
            NonScreenshot.SetActive(false);
            Screenshot.spriteName = m_currentTutorialPage.SpriteName;
            ScreenshotTitle.text = title;
            ScreenshotDesc.text = content;
            ScreenshotPage.text = (m_currentPage + 1) + " / " + m_numberOfPage;
        }
        else
        {
            Screenshot.cachedGameObject.SetActive(false);
            NonScreenshot.SetActive(true);
            NonScreenshotTitle.text = title;
            NonScreenshotDesc.text = content;
            NonScreenshotPage.text = (m_currentPage + 1) + " / " + m_numberOfPage;
        }

        // Killing the previous fade by id makes each page change fade in again from zero.
        DOTween.Kill("ChangeTutorialPage");
        InfoWidget.alpha = 0f;
        DOTween.To(() => InfoWidget.alpha, (x) => InfoWidget.alpha = x, 1f, 0.5f).SetEase(Ease.OutQuad).SetId("ChangeTutorialPage");
    }

    private void Show()
    {
        // Cancels a pending hide so its deactivation step cannot run after this show.
        DOTween.Kill("HideTutorial");
        gameObject.SetActive(true);
        // The background slides in from the right and the button bar from the left, both over 0.2
        // s.
        BG.localPosition = new Vector3(1960f, 0f, 0f);
        ButtonInfo.localPosition = new Vector3(-1960f, 0f, 0f);
        InfoWidget.alpha = 0f;

        ConfirmButton.SetActive(m_numberOfPage > 1);

        BG.DOLocalMoveX(0f, 0.2f).SetEase(Ease.OutQuad);
        ButtonInfo.DOLocalMoveX(0f, 0.2f).SetEase(Ease.OutQuad);
        DOTween.To(() => InfoWidget.alpha, (x) => InfoWidget.alpha = x, 1f, 0.5f).SetEase(Ease.OutQuad);

        // Started by name so Hide can stop it by name. Deactivating the object also stops it, and
        // each Show starts it again.
        StartCoroutine("LeftRightAnimation");

        // In the stage scene other actors are disabled while the tutorial is up, and in the world
        // map scenes the morale bar is hidden. Hide undoes both only once the queue is empty.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageScene")
            BattleManager.Instance.DisableOtherActors(null, StageManager.CurrentState == StageState.EngageBattle, 0f, 0f, false, 0.1f, true, false);

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapSceneLegate" ||
                   UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapScenePrincess")
            MoraleBar.Instance.Hide(true);
    }

    private void Hide()
    {
        // With more tutorials queued, IsPlaying stays true and the actors and morale bar are left
        // as they are. After the slide-out, the id at the head of the queue is shown next.
        if (m_tutorialQueue.Count > 0)
        {
            Sequence seq = DOTween.Sequence().SetId("HideTutorial");
            seq.AppendCallback(() =>
            {
                BG.DOLocalMoveX(-1960f, 0.2f).SetEase(Ease.OutQuad);
                ButtonInfo.DOLocalMoveX(1960f, 0.2f).SetEase(Ease.OutQuad);

                DOTween.To(() => InfoWidget.alpha, (x) => InfoWidget.alpha = x, 0f, 0.5f).SetEase(Ease.OutQuad);
            });
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
            gameObject.SetActive(false);
            if(m_tutorialQueue.Count > 0)
            {
                InitializeData(m_tutorialQueue[0]);
                m_tutorialQueue.RemoveAt(0);
            }
            });
            seq.Play();
        }

        else
        {
            // For the last tutorial, input goes back to other popups at once, before the slide-out
            // finishes.
            IsPlaying = false;
            Sequence seq = DOTween.Sequence().SetId("HideTutorial");
            seq.AppendCallback(() =>
            {
                BG.DOLocalMoveX(-1960f, 0.2f).SetEase(Ease.OutQuad);
                ButtonInfo.DOLocalMoveX(1960f, 0.2f).SetEase(Ease.OutQuad);

                DOTween.To(() => InfoWidget.alpha, (x) => InfoWidget.alpha = x, 0f, 0.5f).SetEase(Ease.OutQuad);
            });
            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                gameObject.SetActive(false);
            });
            seq.Play();

            StopCoroutine("LeftRightAnimation");
            // InitializeData resets m_isHidden, so the scene state is restored only once per
            // tutorial even if Hide runs again.
            if (!m_isHidden)
            {
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "StageScene")
                    BattleManager.Instance.EnableAllActors();

                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapSceneLegate" ||
                       UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MapScenePrincess")
                {
                    Debug.Log("Showing!!");
                    MoraleBar.Instance.Show();
                }

                m_isHidden = true;
            }
        }
    }

    private void Update()
    {
        // Hint visibility follows the page every frame. With 3 pages on index 2, confirm is
        // hidden, back is shown, the left arrow is shown, the right arrow is hidden and the
        // tutorial-off hint is shown. A single page shows neither arrow nor back.
        ConfirmButton.SetActive(!(m_currentPage == m_numberOfPage - 1));
        BackButton.SetActive(m_currentPage == m_numberOfPage - 1 && m_currentPage != 0);
        LeftArrow.SetActive((m_currentPage != 0) && (m_numberOfPage > 1));
        RightArrow.SetActive((m_currentPage != m_numberOfPage - 1) && (m_numberOfPage > 1));
        TutorialOff.SetActive(m_currentPage == m_numberOfPage - 1);

        // Only the last page can close the tutorial.
        if (InputManager.GetKeyDown("ACTION_1") && m_currentPage == m_numberOfPage - 1)
        {
            Hide();
        }

        else if(InputManager.GetKeyDown("LEFT"))
        {
            // Page turns stop at both ends here, so input never reaches the wraparound in SetPage.
            if (m_currentPage > 0)
                SetPage(-1);
        }

        else if(InputManager.GetKeyDown("RIGHT"))
        {
            if (m_currentPage < m_numberOfPage - 1)
                SetPage(1);
        }
    }

    /// <summary>
    /// Every second, switches the indicator's x scale between 0.98 and 1 with a bounce ease,
    /// looping until stopped.
    /// </summary>
    private IEnumerator LeftRightAnimation()
    {
        while (true)
        {
            if (LeftRightIndicator.localScale.x > 0.98f)
                LeftRightIndicator.DOScaleX(0.98f, 1f).SetEase(Ease.InBounce);
            else
                LeftRightIndicator.DOScaleX(1f, 1f).SetEase(Ease.OutBounce);
            yield return new WaitForSeconds(1f);
        }
    }
}
