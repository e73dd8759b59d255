/*
 * Builds a save the way the game does: defaults, optional progress, a visit to the map scene, then
 * SaveData. It then boots the host again on the same data folder and continues from the main menu.
 * The tests check the world map's nodes and links, the map pause menu with its save, equipment,
 * exemplar, collection, settings and title entries, and party selection. They also check the Steam
 * achievements that battles and a stage clear set. Keys steps 18 frames after each press.
 * PressUntil repeats a key at most 1000 times and then asserts.
 */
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
        // The save is written only after the map scene has loaded.
        GeneralDataManager.SaveData();

        // The host starts over on the folder the save was written to, so what follows comes from
        // the saved file.
        GameHost.Boot(play.DataFolder);
        play.OpenMenu(version == GameVersion.Legate);
        play.Press(KeyCode.Return);
        play.WaitForScene("MapScene" + version);
        return play;
    }

    // The first stage cleared with an A, the second open; two gems.
    static void Progress(GeneralDataManager data)
    {
        data.ClearedStageID.Add(StageID.NPI0010);
        data.ClearedStageGrade.Add(StageGrade.A);
        data.UnlockedStageID.Add(StageID.NPI0020);
        // Two generated gems are added, so GemData holds two entries.
        data.UpdateGemData(GeneralDataManager.GenerateGem());
        data.UpdateGemData(GeneralDataManager.GenerateGem());
    }

    /// <summary>
    /// First throws when no node has that stage ID.
    /// </summary>
    static MapNode Node(StageID id) => WorldMapManager.Instance.Nodes.First(n => n.StageID == id);

    static void Keys(params KeyCode[] keys)
    {
        foreach (KeyCode key in keys)
        {
            GameHost.Press(key);
            GameHost.Step(18);
        }
    }

    [Fact]
    public void MapShowsTheSavedStagesAndTheArrowsMoveAlongTheirLinks()
    {
        using var play = Continue(GameVersion.Princess, Progress);
        MapNode first = Node(StageID.NPI0010), second = Node(StageID.NPI0020);
        Assert.Contains("LocationName: Whisperwood Road", GameHost.Screen());
        Assert.True(first.GradeSprite.gameObject.activeSelf);
        // The grade sprite is the RankSprite entry indexed by the StageGrade value.
        Assert.Same(WorldMapManager.Instance.RankSprite[(int)StageGrade.A], first.GradeSprite.sprite);
        Assert.True(second.gameObject.activeSelf && second.NewIndicator.gameObject.activeSelf);

        // Up and then Right move from the first node to the second along their link.
        Keys(KeyCode.UpArrow, KeyCode.RightArrow);
        Assert.Same(second, WorldMapManager.Instance.CurrentNode);
        Assert.Contains("LocationName: Iria Meadows", GameHost.Screen());
        Assert.DoesNotContain("Whisperwood Road", GameHost.Screen());
        play.Wait(1f);
        // After one second the map camera's x is expected to lie between 500 and 600.
        Assert.InRange(WorldMapCamera.Instance.transform.localPosition.x, 500f, 600f);

        Keys(KeyCode.LeftArrow);
        Assert.Same(first, WorldMapManager.Instance.CurrentNode);
    }

    [Fact]
    public void ALockedNodeIsHiddenAndCannotBeEntered()
    {
        using var play = Continue(GameVersion.Legate);
        Assert.False(Node(StageID.NLI0020).gameObject.activeSelf);
        // Right toward the hidden NLI0020 leaves the cursor on NLI0010.
        Keys(KeyCode.RightArrow);
        Assert.Same(Node(StageID.NLI0010), WorldMapManager.Instance.CurrentNode);
        Assert.Contains("LocationName: Legion Keep", GameHost.Screen());
    }

    [Fact]
    public void PartySelectionSetsThePartyAndDeathblowsAndLoadsTheStage()
    {
        // a third exemplar, as a stage clear unlocks one
        using var play = Continue(GameVersion.Princess, data =>
        {
            data.UnlockedCharacter.Add(CharacterTypes.Winchester);
            data.UnlockedDeathblow.Add(SkillID.MindSniper);
        });
        Keys(KeyCode.Return);
        Assert.True(PartySelectionPopup.Instance.IsVisible);
        // After the first Return opens selection, six more presses still leave the map scene
        // loaded. The seventh Return then sets the party and starts loading the stage.
        Keys(KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.Return, KeyCode.Return);
        Assert.Equal("MapScenePrincess", play.Scene);
        Keys(KeyCode.Return);

        GeneralDataManager data = GeneralDataManager.Instance;
        Assert.Equal(new[] { CharacterTypes.Longinus, CharacterTypes.Apollon, CharacterTypes.Winchester }, data.BattleParty);
        Assert.Equal(new[] { SkillID.WyvernFang, SkillID.FalconFeign, SkillID.MindSniper }, data.EquipedDeathblowList);
        Assert.Equal(SkillID.MindSniper, GeneralDataManager.EquipedDeathblowDictionary[CharacterTypes.Winchester]);
        Assert.Equal(StageID.NPI0010, data.CurrentStageID);
        play.WaitForScene("StageScene");
        Assert.Equal(StageID.NPI0010, StageManager.Instance.StageID);
        // The three selected characters all differ, so the two-of-a-kind achievement stays unset.
        Steamworks.SteamUserStats.GetAchievement("ChooseTwoOfTheSameCharacterInBattle", out bool twoOfAKind);
        Assert.False(twoOfAKind);
    }

    [Fact]
    public void PauseMenuSavesTheGameWhereTheCursorStands()
    {
        using var play = Continue(GameVersion.Princess, Progress);
        // The cursor moves to the second node before P opens the menu, and three DownArrows reach
        // Save.
        Keys(KeyCode.RightArrow, KeyCode.P);
        Assert.True(SelectionMenuPopup.Instance.IsVisible);
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        Assert.Contains("Save game?", GameHost.Screen());
        Keys(KeyCode.Return);
        Assert.Contains("Data saved.", GameHost.Screen());
        play.Wait(2f);
        Keys(KeyCode.Escape);
        Assert.False(SelectionMenuPopup.Instance.IsVisible);

        // LoadData reads the file back. The saved stage is NPI0020, the node the cursor stood on.
        GeneralDataManager.LoadData();
        Assert.Equal(StageID.NPI0020, GeneralDataManager.Instance.CurrentStageID);
    }

    [Fact]
    public void GemsAreEquippedUnequippedAndDiscarded()
    {
        using var play = Continue(GameVersion.Princess, Progress);
        GeneralDataManager data = GeneralDataManager.Instance;
        string first = data.GemData[0].GemID;
        Keys(KeyCode.P, KeyCode.Return);
        Assert.True(EquipmentPopup.Instance.IsVisible);
        // Two Returns put the first gem into slot 0, and J then takes it out.
        Keys(KeyCode.Return, KeyCode.Return);
        Assert.Equal(first, data.EquipedGem[0]);
        Keys(KeyCode.J);
        Assert.Equal("", data.EquipedGem[0]);
        Keys(KeyCode.Return, KeyCode.I);
        Assert.Contains("Do you want to discard this item?", GameHost.Screen());
        Keys(KeyCode.Return);
        // Discarding one of the two gems leaves one.
        Assert.Single(data.GemData);
        Keys(KeyCode.Escape, KeyCode.Escape);
        Assert.False(EquipmentPopup.Instance.IsVisible);
        Assert.True(SelectionMenuPopup.Instance.IsVisible);
    }

    [Fact]
    public void ExemplarsAndTheCollectionAreBrowsed()
    {
        using var play = Continue(GameVersion.Princess);
        // P, DownArrow and Return open the exemplars, and RightArrow moves to Apollon.
        Keys(KeyCode.P, KeyCode.DownArrow, KeyCode.Return, KeyCode.RightArrow);
        Assert.Contains("CurrentExemplarName: Apollon", GameHost.Screen());
        Keys(KeyCode.Return);
        Assert.Contains("Description: Apollon looses a falcon arrow", GameHost.Screen());
        Keys(KeyCode.Escape, KeyCode.Escape);
        Assert.False(ExemplarPopup.Instance.IsVisible);

        Keys(KeyCode.DownArrow, KeyCode.Return);
        Assert.True(CollectionPopup.Instance.IsVisible);
        Assert.Contains("ItemLabelList1: Chronicle 1", GameHost.Screen());
        Keys(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Return);
        Assert.Contains("DescriptionLabel: Calls the Grim to fight beside the party.", GameHost.Screen());
        Keys(KeyCode.Escape, KeyCode.Escape);
        Assert.False(CollectionPopup.Instance.IsVisible);
        Assert.True(SelectionMenuPopup.Instance.IsVisible);
    }

    [Fact]
    public void SettingsStoreTheVolumesAndCancelReverts()
    {
        using var play = Continue(GameVersion.Princess);
        Keys(KeyCode.P, KeyCode.UpArrow, KeyCode.Return, KeyCode.LeftArrow, KeyCode.LeftArrow);
        // Two LeftArrows lower BGM from 19 to 17. The category volume is the setting out of 19
        // times 0.8, so 17 * 0.8 / 19 is about 0.7158, compared to 4 places.
        Assert.Equal(17 * 0.8f / 19f, AudioController.GetCategoryVolume("BGM"), 4);
        Keys(KeyCode.Escape);
        // Escape reverts to 19, which gives 0.8.
        Assert.Equal(0.8f, AudioController.GetCategoryVolume("BGM"), 4);
        Keys(KeyCode.Return, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.Return);
        Assert.Equal(18, GeneralDataManager.Instance.SFXVolumeSettingValue);
        // SFX goes to 18, so 18 * 0.6 / 19 is about 0.5684. BGM stays at 19 because its change was
        // cancelled.
        Assert.Equal(18 * 0.6f / 19f, AudioController.GetCategoryVolume("SFX"), 4);
        Assert.Equal(19, GeneralDataManager.Instance.BGMVolumeSettingValue);
    }

    [Fact]
    public void TitleAsksFirstThenGoesToTheTitle()
    {
        using var play = Continue(GameVersion.Princess);
        Keys(KeyCode.P, KeyCode.J);
        Assert.Contains("Return to title screen?", GameHost.Screen());
        // Escape cancels the question, and Return then opens Equipment, the entry under the
        // cursor.
        Keys(KeyCode.Escape, KeyCode.Return);
        Assert.True(EquipmentPopup.Instance.IsVisible);
        Keys(KeyCode.Escape, KeyCode.J, KeyCode.Return);
        play.WaitForScene("TitleScene");
    }

    static bool Achieved(string name)
    {
        Steamworks.SteamUserStats.GetAchievement(name, out bool done);
        return done;
    }

    [Fact]
    public void APerfectBlockAndTheLinkAttackItOpensSetTheirAchievementsOnlyThen()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Legate);
        BattleManager battle = BattleManager.Instance;
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        // Waits for a melee enemy to be attacking.
        Assert.True(GameHost.StepUntil(() => battle.Enemies.Any(e => !e.IsRanged && e.CurrentState == e.States[StateTypes.Attack])));
        // The troop attacks before any block set neither achievement.
        Keys(KeyCode.L, KeyCode.K);
        Assert.False(Achieved("PullOffAPerfectBlock") || Achieved("PullOffLinkAttack"));

        Input.SetKey(KeyCode.Space, true);
        // Holding Space must produce an attack link within 60 frames. It sets the perfect-block
        // achievement, but not the link one.
        Assert.True(GameHost.StepUntil(() => battle.AttackLink, 60));
        Assert.True(Achieved("PullOffAPerfectBlock"));
        Assert.False(Achieved("PullOffLinkAttack"));
        // The linker is the first ally outside PerfectBlockActor. Circle troops are pressed with
        // L, and the others with K.
        Actor linker = battle.Allies.First(a => !battle.PerfectBlockActor.Contains(a));
        play.Press(linker.PlayerTroopInput == Actor.PlayerTroopInputs.Circle ? KeyCode.L : KeyCode.K);
        Input.SetKey(KeyCode.Space, false);
        Assert.True(Achieved("PullOffLinkAttack"));
    }

    [Fact]
    public void ABattleWonByThePrincessAloneSetsItsAchievementNotTheSRank()
    {
        using var play = new Play();
        play.NewGame(GameVersion.Princess);
        BattleManager battle = BattleManager.Instance;
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        // Loops over a copy, so the loop does not depend on the lists changing as actors fall.
        foreach (Actor ally in battle.Allies.ToArray())
            ally.Health = 0;
        GameHost.Step(120);
        foreach (Actor enemy in battle.Enemies.ToArray())
            enemy.Health = 0;
        // The stage must return to Running within 1200 frames after all enemies fall.
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.Running, 1200));
        Assert.True(Achieved("SurviveABattleWithPrincessAlone"));
        Assert.False(Achieved("GetSRankGrade"));
    }

    // Presses `key` every `frames` frames until `done`.
    static void PressUntil(KeyCode key, int frames, Func<bool> done)
    {
        for (int i = 0; i < 1000 && !done(); i++)
        {
            GameHost.Press(key);
            GameHost.Step(frames);
        }
        // This fails the test when 1000 presses were not enough.
        Assert.True(done());
    }

    [Fact]
    public void ACharacterEvolvingAtTheStageClearSetsItsAchievementOnlyThen()
    {
        using var play = new Play();
        play.WaitForScene("TitleScene");
        GeneralDataManager.Instance.Version = GameVersion.Princess;
        GeneralDataManager.Instance.SetDefaultGeneralData();
        GeneralDataManager.Instance.UpdateCharacterAlignment(CharacterTypes.Longinus, 2); // two chaos cards picked before
        LoadingManager.Instance.PreLoadLevel("StageScene");
        play.WaitForScene("StageScene");
        BattleManager battle = BattleManager.Instance;

        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EngageBattle));
        // Attacks with L every 10 frames until the first battle ends.
        PressUntil(KeyCode.L, 10, () => StageManager.CurrentState != StageState.EngageBattle);
        Assert.True(GameHost.StepUntil(() => QuestionPopup.InputReady, 3000));
        play.Press(KeyCode.J); // the offensive card: Longinus's chaos +1
        Assert.True(GameHost.StepUntil(() => StageManager.CurrentState == StageState.EventDialogue, 3000));
        // Return every 20 frames, through the dialogue, until the next battle starts.
        PressUntil(KeyCode.Return, 20, () => StageManager.CurrentState == StageState.EngageBattle);
        Assert.True(GameHost.StepUntil(() => TutorialPopup.IsPlaying, 120));
        for (int i = 0; i < 5 && TutorialPopup.IsPlaying; i++)
            Keys(KeyCode.RightArrow, KeyCode.I); // the tutorial's last page closes on ACTION_1
        // The enemy leader is defeated, but the achievement is expected to be unset until the
        // stage clear.
        PressUntil(KeyCode.L, 10, () => battle.EnemyLeader.Health <= 0);
        Assert.False(Achieved("UnlockChaosLonginus"));

        PressUntil(KeyCode.Return, 20, () => battle.IsStageClear);
        Assert.True(GameHost.StepUntil(() => Achieved("UnlockChaosLonginus"), 600));
        // The alignment was 2 before the offensive card and 3 after it. The chaos form is expected
        // as the first unlocked character only once the stage is cleared.
        Assert.Equal(CharacterTypes.LonginusChaos, GeneralDataManager.Instance.UnlockedCharacter[0]);
    }
}
