/*
 * Registers a builder for each scene the game loads, including the stage and map scenes from their
 * own classes. Each builder creates its manager on an inactive root, sets the fields that need
 * specific values, and lets Fill.Blank create the rest. It then activates the root. Following
 * Unity's rules, the manager's Awake therefore sees its references already wired. The two
 * main-menu scene names share one builder, and the credits scene builds nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// The scenes the game loads, built as the Unity scenes hold them: the game's MonoBehaviours with the
// references they read; art is blank (Fill).
public static class Scenes
{
    public static void Register()
    {
        SceneManager.RegisterScene("StartingScene", StartingScene);
        SceneManager.RegisterScene("TitleScene", TitleScene);
        SceneManager.RegisterScene(ConstantVariables.SceneName_CharacterSelectionScene, CharacterSelectionScene);
        SceneManager.RegisterScene(ConstantVariables.SceneName_MainMenuScene, MainMenuScene);
        // Both main-menu names build the same scene.
        SceneManager.RegisterScene(ConstantVariables.SceneName_MainMenuScenePC, MainMenuScene);
        StageScene.Register();
        MapScene.Register();
        SceneManager.RegisterScene("CreditScene", () => { }); // the first commit holds no code for the credits
    }

    // An inactive root: its components get their fields before Awake, as in a scene file.
    static GameObject Root(string name)
    {
        var go = Fill.Object(name);
        // The root stays inactive until the builder has wired it.
        go.SetActive(false);
        return go;
    }

    static Transform UIRoot()
    {
        return Fill.Object("UI Root").transform;
    }

    static void StartingScene()
    {
        GameObject root = Root("LoadingManager");
        root.AddComponent<SteamManager>();
        root.AddComponent<SteamAchievements>();
        var lm = root.AddComponent<LoadingManager>();
        // After loading, the game moves to "TitleScene"; the splash time is 1.
        lm.levelToGo = "TitleScene";
        lm.splashScreenTime = 1;
        // The general VFX list starts empty, so no effects are listed for preloading.
        lm.GeneralVFX = new List<VFXType>();
        lm.LoadingScreen = Fill.Make<UIWidget>("LoadingScreen", root.transform);
        lm.ExemplarBackstoryTitle = Fill.Make<UILabel>("ExemplarBackstoryTitle", lm.LoadingScreen.transform);
        lm.ExemplarBackstoryContent = Fill.Make<UILabel>("ExemplarBackstoryContent", lm.LoadingScreen.transform);
        // CharacterSkeletonData gets one blank entry per SkeletonDataID value.
        Fill.Blank(lm, new Dictionary<string, int> { { "CharacterSkeletonData", Enum.GetValues(typeof(LoadingManager.SkeletonDataID)).Length } });
        root.SetActive(true);
    }

    static void TitleScene()
    {
        UIRoot();
        GameObject root = Root("TitleSceneManager");
        var title = Fill.Blank(root.AddComponent<TitleSceneManager>());
        // MainCamera exists only after Blank has filled it, and it is placed above the origin
        // before activation.
        title.MainCamera.transform.localPosition = new Vector3(0f, 1100f, 0f);
        root.SetActive(true);
    }

    static void CharacterSelectionScene()
    {
        UIRoot();
        GameObject root = Root("CharacterSelectionManager");
        // VersionLabel gets two blank labels.
        Fill.Blank(root.AddComponent<CharacterSelectionManager>(), new Dictionary<string, int> { { "VersionLabel", 2 } });
        root.SetActive(true);
    }

    static void MainMenuScene()
    {
        UIRoot();
        GameObject root = Root("MainMenuManager");
        var menu = root.AddComponent<MainMenuManager>();
        menu.MenuGrid = Fill.Make<UIGrid>("MenuGrid", root.transform);
        // The six labels are created under the grid before Blank, which keeps them because the
        // array already has elements.
        menu.MenuLabel = new UILabel[6];
        for (int i = 0; i < menu.MenuLabel.Length; i++)
            menu.MenuLabel[i] = Fill.Make<UILabel>("MenuLabel" + i, menu.MenuGrid.transform);
        // CharacterAnimation gets three blank entries.
        Fill.Blank(menu, new Dictionary<string, int> { { "CharacterAnimation", 3 } });
        root.SetActive(true);
    }
}
