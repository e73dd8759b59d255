/*
 * Runs the title screen. It fades in while Load blocks input, then pulses the press-button prompt
 * and the title glow every 3 seconds, and ensures an AudioController exists to play the title
 * music. A confirm press records keyboard or controller input for later scenes, picks the next
 * scene from the data version and input type, then plays an exit animation and camera move before
 * handing the scene to LoadingManager.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class TitleSceneManager : MonoBehaviour
{
    public bool Load;
    public Camera MainCamera;
    public Camera UICamera;
    public UISprite TitleSprite;
    public UISprite TitleGlowSprite;
    public UISprite PressButtonSprite;
    public UISprite FadeOutSprite;
    public UILabel Copyright;

    /// <summary>
    /// Holds the latest pulse or exit sequence so LoadStage can kill it. Start's fade uses a
    /// separate local sequence.
    /// </summary>
    Sequence seq;

    void Awake()
    {
        
    }

    void Start()
    {
        DOTween.Init();
        FadeOutSprite.alpha = 1.0f;
        PressButtonSprite.cachedGameObject.SetActive(false);
        Copyright.cachedGameObject.SetActive(true);
        Load = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => FadeOutSprite.alpha,
            (x) => FadeOutSprite.alpha = x, 0.0f, 2.0f).SetEase(Ease.InQuad));
        seq.AppendCallback(() => { Load = false; PressButtonSprite.cachedGameObject.SetActive(true); });
        seq.Play();

        StartCoroutine("PressButtonEffect");

        // Creates an AudioController from the "AudioController" resource if the scene lacks one.
        // The music is started only if it is not already playing.
        var audioController = FindObjectOfType(typeof(AudioController)) as AudioController;
        if (audioController == null)
        {
            audioController = (
                Instantiate(Resources.Load("AudioController") as GameObject) as GameObject).GetComponent<AudioController>() as AudioController;
        }
        
        if (!AudioController.IsPlaying("Screen Title"))
            AudioController.PlayMusic("Screen Title", 1.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// Each 3-second cycle fades the prompt to 0 and the glow to 0.25 over 1.5 s, then back to full
    /// over the next 1.5 s.
    /// </summary>
    IEnumerator PressButtonEffect()
    {
        while (true)
        {
            seq = DOTween.Sequence();

            seq.AppendCallback(() =>
            {
                DOTween.To(() => PressButtonSprite.alpha,
                (x) => PressButtonSprite.alpha = x, 0.0f, 1.5f).SetEase(Ease.InQuad);
                DOTween.To(() => TitleGlowSprite.alpha,
                (x) => TitleGlowSprite.alpha = x, 0.25f, 1.5f).SetEase(Ease.InQuad);
            });
            seq.AppendInterval(1.5f);
            seq.AppendCallback(() =>
            {
                DOTween.To(() => PressButtonSprite.alpha,
                (x) => PressButtonSprite.alpha = x, 1.0f, 1.5f).SetEase(Ease.InQuad);
                DOTween.To(() => TitleGlowSprite.alpha,
                (x) => TitleGlowSprite.alpha = x, 1.0f, 1.5f).SetEase(Ease.InQuad);
            });
            seq.Play();
            yield return new WaitForSeconds(3.0f);
        }
    }

    void Update()
    {
        if (InputManager.GetKeyDown(ConstantVariables.ConfirmButtonKeyboard) && !Load)
        {
            Debug.Log("Keyboard " + InputManager.GetKeyDown(ConstantVariables.ConfirmButtonKeyboard));
            // Keyboard confirm leads to MainMenuScene, controller confirm to MainMenuScenePC. The
            // STORY data version goes to character selection instead.
            LoadingManager.Instance.IsKeyboardControl = true;
            StartCoroutine(LoadStage((int)GeneralDataManager.Instance.Version == (int)DataVersion.STORY ? 
                ConstantVariables.SceneName_CharacterSelectionScene : ConstantVariables.SceneName_MainMenuScene));
        }
        else if (InputManager.GetKeyDown(ConstantVariables.ConfirmButtonXbox) || InputManager.GetKeyDown(ConstantVariables.ConfirmButtonJoypad))
        {
            if (!Load)
            {
                Debug.Log("Xbox " + InputManager.GetKeyDown(ConstantVariables.ConfirmButtonXbox));
                LoadingManager.Instance.IsKeyboardControl = false;
                StartCoroutine(LoadStage((int)GeneralDataManager.Instance.Version == (int)DataVersion.STORY ? 
                    ConstantVariables.SceneName_CharacterSelectionScene : ConstantVariables.SceneName_MainMenuScenePC));
            }
        }
    }

    private IEnumerator LoadStage(string stageID)
    {
        Load = true;
        AudioController.Play("menu_decide01");
        // Stops the pulse and restores the prompt so the exit animation starts from full alpha.
        StopCoroutine("PressButtonEffect");
        seq.Kill();
        PressButtonSprite.alpha = 1.0f;
        seq = DOTween.Sequence();
        seq.AppendCallback(() =>
        {
            PressButtonSprite.cachedTransform.DOScale(new Vector3(2.0f, 2.0f, 1.0f), 0.8f).SetEase(Ease.OutQuad);
            DOTween.To(() => PressButtonSprite.alpha,
            (x) => PressButtonSprite.alpha = x, 0.0f, 0.8f).SetEase(Ease.InQuad);
        });
        seq.AppendInterval(1.0f);
        seq.AppendCallback(() =>
        {
            PressButtonSprite.cachedGameObject.SetActive(false);
            Copyright.cachedGameObject.SetActive(false);

            // The scene changes once the main camera's local Y has dropped to 0, about 3 s after
            // the press: a 1 s delay plus a 2 s move.
            MainCamera.transform.DOLocalMoveY(0.0f, 2.0f).SetEase(Ease.InQuad);
            UICamera.transform.DOLocalMoveY(-1100.0f, 2.0f).SetEase(Ease.InQuad);
        });
        seq.Play();

        while (MainCamera.transform.localPosition.y > 0.0f)
            yield return null;
        
        
        LoadingManager.Instance.PreLoadLevel(stageID);
    }
}
