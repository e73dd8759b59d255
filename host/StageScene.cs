/*
 * Registers a builder that puts the stage scene together in code. The builder creates the camera
 * rig, the stage managers and the moving background under one inactive root, and the battle
 * manager and question popup under an inactive UI root. Build fills the battle manager's fields,
 * Layout nests their objects by reflection through Put, and then the HP bars and menu texts are
 * wired. Both roots are switched on only at the end, so the components wake against a finished
 * hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

// "StageScene": the stage run and its battles.
public static class StageScene
{
    public static void Register()
    {
        SceneManager.RegisterScene("StageScene", Build);
    }

    // The lengths of the battle UI's arrays: one per troop button, combo slot, spell, menu entry and exemplar weapon.
    static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        { "TroopButton", 3 }, { "TroopButtonForeground", 3 }, { "TroopButtonBackground", 3 }, { "TroopAPForeground", 3 },
        { "TroopAPFullIndicator", 3 }, { "TroopAPUsableIndicator", 3 }, { "TroopCastBar", 3 }, { "CharacterStatus", 3 },
        { "SpellIcon", 3 }, { "AutoSkillPortrait", 7 }, { "AutoSkillPortraitBG", 7 }, { "ComboSlotItem", 7 },
        { "GameOverMenuLabel", 3 }, { "GameOverMenuSprite", 3 }, { "PauseMenuLabel", 2 }, { "PauseMenuSprite", 2 },
        { "ExemplarWeaponObject", 6 }, { "ItemEffect", 3 }, { "UpgradeIcons", 4 }, { "UpgradeStackLabels", 4 },
    };

    static void Build()
    {
        Transform ui = Fill.Object("UI Root").transform;
        ui.gameObject.SetActive(false);
        GameObject root = Fill.Object("Stage");
        root.SetActive(false);

        var shake = Fill.Make<CameraShake>("CameraShake", root.transform);
        Fill.Make<CameraFocusOnActor>("CameraFocusOnActor", shake.transform);

        GameObject stage = Fill.Object("StageManager", root.transform);
        stage.AddComponent<StageManager>().RunningSpeed = 200f; // the ground's speed, as the enemies' LayerItem scroll at it
        stage.AddComponent<BackgroundMovementManager>();
        var ground = stage.AddComponent<GroundManager>();
        // The plain ground mesh is the only renderer GroundManager may fade; the scrolling
        // GroundTexture that StageBackground adds is not in the list.
        ground.HideableObject = new Renderer[] { Fill.Make<MeshRenderer>("Ground", stage.transform) };
        StageBackground.Build(root.transform);

        var battle = Fill.Object("BattleManager", ui).AddComponent<BattleManager>();
        battle.Blur = Fill.Make<BlurOptimized>("Blur", battle.transform);
        battle.SideStepArea = 300f;
        battle.AllySideStepMax = 150f;
        battle.EnemySideStepMax = 600f;
        battle.AllActors = new List<Actor>();
        battle.Allies = new List<Actor>();
        battle.Enemies = new List<Actor>();
        battle.FallenAllies = new List<Actor>();
        // Lengths is handed to Fill.Blank here, and later steps index those arrays in pairs.
        // Layout indexes the five troop-part arrays by TroopButton's 3 and PauseMenuSprite by
        // PauseMenuLabel's 2, and the menu texts below fill exactly 3 and 2 labels. A shorter
        // array in any of these pairs throws IndexOutOfRangeException.
        Fill.Blank(battle, Lengths, typeof(CharacterStatusUI), typeof(HPSlider), typeof(SlotItem), typeof(EquipmentItem));
        battle.GameOverLabel.gameObject.AddComponent<UILabel>();
        Layout(battle);
        // The boss slider lives on the BossHealthBar object itself, takes that bar as its HPBar,
        // and gets a new background sprite as a child.
        var boss = battle.BossHealthBar.gameObject.AddComponent<HPSlider>();
        boss.HPBar = battle.BossHealthBar;
        boss.Background = Fill.Make<UISprite>("BossHealthBackground", battle.BossHealthBar.transform);
        // Each of the 3 troop panels has its HP background slider pointed at that same panel's HP
        // sprite.
        foreach (CharacterStatusUI status in battle.CharacterStatus)
            status.CharacterHPBackground.HPBar = status.CharacterHPSprite;
        string[] gameOver = { "Retry", "Map", "Checkpoint" };
        for (int i = 0; i < gameOver.Length; i++)
            battle.GameOverMenuLabel[i].text = gameOver[i];
        string[] pause = { "Resume", "Forfeit" }; // the cursor's two places (MovePauseCursorUp/Down)
        for (int i = 0; i < pause.Length; i++)
            battle.PauseMenuLabel[i].text = pause[i];

        var question = Fill.Blank(Fill.Object("QuestionPopup", ui).AddComponent<QuestionPopup>(), null, typeof(DecideTimer));
        question.Flash.alpha = 0f; // the card event's flash, decision banner and timer show only in the event
        question.DecidePopup.gameObject.SetActive(false);
        question.TimerObject.gameObject.SetActive(false);
        // The stage root is activated before the UI root, so GroundManager.Awake has already set
        // GroundManager.Instance when the battle UI's components wake.
        root.SetActive(true);
        ui.gameObject.SetActive(true);
    }

    // The battle UI as the scene nests it: the troop HUD under UIGameObject, the menus and the result screen
    // under their widgets; what shows only on demand starts hidden.
    static void Layout(BattleManager b)
    {
        // Put uses SetParent with false, so each moved object keeps its local position, rotation
        // and scale relative to the new parent instead of its world placement.
        Put(b, "UIGameObject", "UpperUITransform", "RightUITransform", "LowerUITransform", "TotalDamageValue", "TotalHitsValue",
            "ChainTimeSlider", "ChainLabel", "BG", "SlashIcon", "TroopButtonGrid", "CharacterStatusBar", "BossHealthBar",
            "BossHealthBarFrameBG", "BossBreakBar", "LeaderPortrait", "PrincessSpell", "MainODBar", "UpODBar", "DownODBar",
            "MainGlow", "UpGlow", "DownGlow", "SpellIcon", "SpellChargedVFX", "SpellDesperationVFX", "AutoSkill",
            "AutoSkillPortrait", "AutoSkillPortraitBG", "TriggerCardGameObject", "ComboSlotItem");
        Put(b, "TroopButtonGrid", "TroopButton", "TroopCastBar");
        // Index i of each troop part array belongs to button i: its foreground, background, AP bar
        // and two AP indicators all become children of TroopButton[i].
        for (int i = 0; i < b.TroopButton.Length; i++)
            foreach (Component c in new Component[] { b.TroopButtonForeground[i], b.TroopButtonBackground[i], b.TroopAPForeground[i], b.TroopAPFullIndicator[i], b.TroopAPUsableIndicator[i] })
                c.transform.SetParent(b.TroopButton[i].transform, false);
        Put(b, "CharacterStatusBar", "CharacterStatus");
        Put(b, "TriggerCardGameObject", "TriggerCardName", "TriggerCardButton");
        Put(b, "OverdriveEffect", "OverdriveCutInBG", "OverdriveCharacterCutIn");
        Put(b, "GameOverWidget", "GameOverCursor", "GameOverMenuWidget", "GameOverLabel", "ExemplarWeaponObject", "LeaderDefeatedSprite");
        Put(b, "GameOverMenuWidget", "GameOverMenuGrid", "GameOverMenuBG", "GameOverMenuSprite");
        Put(b, "GameOverMenuGrid", "GameOverMenuLabel");
        Put(b, "PauseMenuWidget", "PauseMenuLabel", "PauseMenuBG");
        for (int i = 0; i < b.PauseMenuLabel.Length; i++)
            b.PauseMenuSprite[i].transform.SetParent(b.PauseMenuLabel[i].transform, false);
        Put(b, "ResultScreenWidget", "VitalitySprite", "OffenseSprite", "TechniqueSprite", "SpoilSprite", "RankWidget", "ReportSprite",
            "ReportGrid", "MaxChainLabelForAX", "SpoilItem");
        Put(b, "RankWidget", "VitalityLabelImage", "OffenseLabelImage", "TechniqueLabelImage", "OverallGradeLabelImage", "OverallGradeShieldBG");
        Put(b, "ReportGrid", "ExemplarReportLabel", "DeathblowReportLabel", "DecreeReportLabel");
        // The result screen is hidden by alpha and stays active, while the overdrive effect, pause
        // menu, skill name and event-stage notification start deactivated.
        b.ResultScreenWidget.alpha = 0f;
        foreach (GameObject hidden in new[] { b.OverdriveEffect, b.PauseMenuWidget.gameObject, b.SkillNameLabel.gameObject, b.SkillNameBG.gameObject,
            b.EventStageNotificationBG.gameObject, b.EventStageNotificationText.gameObject, b.EventStageCardDecoration.gameObject })
            hidden.SetActive(false);
    }

    // Moves the objects in the named fields of `b` (single or arrays) under the object in field `parent`.
    static void Put(BattleManager b, string parent, params string[] fields)
    {
        // GetField with no binding flags finds only public fields; a misspelt or non-public name
        // yields null and throws NullReferenceException on this line.
        Transform to = Transform(typeof(BattleManager).GetField(parent).GetValue(b));
        foreach (string field in fields)
        {
            object value = typeof(BattleManager).GetField(field).GetValue(b);
            // An array field reparents each of its elements; any other value is wrapped in a
            // one-element array so that both cases run through the same loop.
            foreach (object o in value is System.Array array ? array : new[] { value })
                Transform(o).SetParent(to, false);
        }
    }

    static Transform Transform(object o)
    {
        // A field may hold a GameObject or any Component. Any other type throws
        // InvalidCastException, and a null value throws NullReferenceException.
        return o is GameObject go ? go.transform : ((Component)o).transform;
    }
}
