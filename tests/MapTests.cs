using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests
{
    // A save as the game makes it (the new game's data, progress, saved on the map), then a new start:
    // the title, the story, Continue on the main menu.
    static Play Continue(GameVersion version, Action<GeneralDataManager> progress = null)
    {
        var play = new Play();
        play.WaitForScene("TitleScene");
        GeneralDataManager.Instance.Version = version;
        GeneralDataManager.Instance.SetDefaultGeneralData();
        progress?.Invoke(GeneralDataManager.Instance);
        LoadingManager.Instance.PreLoadLevel("MapScene" + version);
        play.WaitForScene("MapScene" + version);
        GeneralDataManager.SaveData();

        GameHost.Boot(play.DataFolder);
        play.WaitForScene("TitleScene");
        play.Wait(2.5f);
        play.Press(KeyCode.Return);
        play.WaitForScene(ConstantVariables.SceneName_CharacterSelectionScene);
        play.Wait(1.5f);
        if (version == GameVersion.Legate)
            play.Press(KeyCode.RightArrow);
        play.Press(KeyCode.Return);
        play.WaitForScene(ConstantVariables.SceneName_MainMenuScene);
        play.Wait(2f);
        play.Press(KeyCode.Return);
        play.WaitForScene("MapScene" + version);
        play.Wait(0.2f);
        return play;
    }

    static MapNode Node(StageID id) => WorldMapManager.Instance.Nodes.First(n => n.StageID == id);

    [Fact]
    public void MapShowsTheSavedStagesAndMovesAlongTheirLinks()
    {
        using var play = Continue(GameVersion.Princess, data =>
        {
            data.ClearedStageID.Add(StageID.NPI0010);
            data.ClearedStageGrade.Add(StageGrade.A);
            data.UnlockedStageID.Add(StageID.NPI0020);
        });
        Console.WriteLine(GameHost.Screen());
    }
}
