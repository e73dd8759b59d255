/*
 * Start fades the cover sprite from opaque to clear over one second, and Update ignores keys while
 * Load is set, so input counts only after the fade. Confirming or cancelling sets Load again,
 * fades the cover back in over half a second and only then asks LoadingManager to preload the
 * scene; Load is never cleared after that, so further presses start no second load.
 */
using UnityEngine;
using DG.Tweening;

// The story choice: LEFT/RIGHT picks Princess or Legate, CONFIRM sets the game's version and goes on to
// the main menu, CANCEL goes back to the title.
public class CharacterSelectionManager : MonoBehaviour
{
    public bool Load;
    public UISprite FadeOutSprite;
    public UILabel[] VersionLabel; // [0] Princess, [1] Legate

    /// <summary>
    /// 0 picks Princess, 1 Legate; with only two choices, LEFT and RIGHT both just flip it.
    /// </summary>
    private int m_versionIdx;

    void Start()
    {
        VersionLabel[0].text = GameVersion.Princess.ToString();
        VersionLabel[1].text = GameVersion.Legate.ToString();
        UpdateVersionLabel();

        FadeOutSprite.alpha = 1.0f;
        Load = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => FadeOutSprite.alpha,
            (x) => FadeOutSprite.alpha = x, 0.0f, 1.0f).SetEase(Ease.InQuad));
        seq.AppendCallback(() => Load = false);
        seq.Play();
    }

    void Update()
    {
        if (Load)
            return;

        if (InputManager.GetKeyDown("CONFIRM"))
        {
            AudioController.Play("menu_decide01");
            GeneralDataManager.Instance.Version = m_versionIdx == 0 ? GameVersion.Princess : GameVersion.Legate;
            // Keyboard control leads to MainMenuScene, otherwise to MainMenuScenePC.
            LoadStage(LoadingManager.Instance.IsKeyboardControl ?
                ConstantVariables.SceneName_MainMenuScene : ConstantVariables.SceneName_MainMenuScenePC);
        }
        else if (InputManager.GetKeyDown("CANCEL"))
        {
            AudioController.Play("ui_cancel");
            LoadStage("TitleScene");
        }
        else if (InputManager.GetKeyDown("LEFT") || InputManager.GetKeyDown("RIGHT"))
        {
            AudioController.Play("ui_cursor");
            // 1 - index toggles: 0 becomes 1, 1 becomes 0.
            m_versionIdx = 1 - m_versionIdx;
            UpdateVersionLabel();
        }
    }

    private void UpdateVersionLabel()
    {
        for (int i = 0; i < VersionLabel.Length; ++i)
        {
            if (i == m_versionIdx)
            {
                // The chosen label is drawn larger (50) and white; the other smaller (44) and
                // grey.
                VersionLabel[i].fontSize = 50;
                VersionLabel[i].color = Color.white;
            }
            else
            {
                VersionLabel[i].fontSize = 44;
                VersionLabel[i].color = new Color32(105, 105, 105, 255);
            }
        }
    }

    private void LoadStage(string sceneName)
    {
        Load = true;
        Sequence seq = DOTween.Sequence();
        seq.Append(DOTween.To(() => FadeOutSprite.alpha,
            (x) => FadeOutSprite.alpha = x, 1.0f, 0.5f).SetEase(Ease.InQuad));
        seq.AppendCallback(() => LoadingManager.Instance.PreLoadLevel(sceneName));
        seq.Play();
    }
}
