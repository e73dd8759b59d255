using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts the game in-process as the host does, with a save folder of its own.
public sealed class Play : IDisposable
{
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(int seed = 1)
    {
        GameHost.Boot(DataFolder, seed);
    }

    public string Scene => SceneManager.GetActiveScene().name;

    // Steps until `scene` is loaded and its loading screen is gone.
    public void WaitForScene(string scene, int maxFrames = 3000)
    {
        if (!GameHost.StepUntil(() => Scene == scene && !LoadingManager.Instance.IsLoadingLevel, maxFrames))
            throw new Exception("scene " + scene + " not reached; at " + Scene);
    }

    // Starts a new game of `version` as the main menu's New Game does (no save), with the `cleared` stages
    // as a save would have them, and waits for its first stage.
    public void NewGame(GameVersion version, params StageID[] cleared)
    {
        WaitForScene("TitleScene");
        GeneralDataManager.Instance.Version = version;
        GeneralDataManager.Instance.SetDefaultGeneralData(GameDifficulty.Normal);
        foreach (StageID stage in cleared)
        {
            GeneralDataManager.Instance.ClearedStageID.Add(stage);
            GeneralDataManager.Instance.ClearedStageGrade.Add(StageGrade.NONE);
        }
        LoadingManager.Instance.PreLoadLevel("StageScene");
        WaitForScene("StageScene");
    }

    // Title, then CONFIRM once the title takes keys: the story choice.
    public void OpenStoryChoice()
    {
        WaitForScene("TitleScene");
        Wait(2.5f);
        Press(KeyCode.Return);
        WaitForScene(ConstantVariables.SceneName_CharacterSelectionScene);
        Wait(1.5f);
    }

    // The story choice's Princess (or RIGHT: Legate), then the main menu once its fade lets it take keys.
    public MainMenuManager OpenMenu(bool legate = true)
    {
        OpenStoryChoice();
        if (legate)
            Press(KeyCode.RightArrow);
        Press(KeyCode.Return);
        WaitForScene(ConstantVariables.SceneName_MainMenuScene);
        var menu = UnityEngine.Object.FindObjectOfType<MainMenuManager>();
        GameHost.StepUntil(() => !menu.Load);
        return menu;
    }

    public void WaitForBattle()
    {
        if (!GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle))
            throw new Exception("no battle started");
    }

    // The troops attack in turn (ACTION_2, ACTION_3) until `done`.
    public void Fight(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Press(KeyCode.L);
            GameHost.Step(10);
            Press(KeyCode.K);
            GameHost.Step(10);
        }
        if (!done())
            throw new Exception("the fight did not reach its end");
    }

    public void Press(KeyCode key, int frames = 1) => GameHost.Press(key, frames);

    public void Wait(float seconds) => GameHost.Step((int)(seconds * 60f));

    public void Dispose()
    {
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
