/*
 * Registers builders for the dialogue, tutorial, card and event-prompt prefab paths, plus one
 * portrait path per character name. Most builders create the root component with Fill.Make, attach
 * named children to the fields the game code reads, and then call Fill.Blank, which fills only the
 * fields still left null. Button gives a sprite whose sprite name equals its object name, so the
 * arrows and icons appear in GameHost.Screen by name. Portraits and skeletons share the
 * placeholder data from Prefabs.SkeletonData.
 */
using System;
using UnityEngine;

// The events' prefabs: dialogue popup, portraits, tutorial popup, cards, event prompts, notifications.
public static class EventPrefabs
{
    public static void Register()
    {
        Resources.RegisterFactory("Prefabs/DialoguePopup", DialoguePopup);
        Resources.RegisterFactory("Prefabs/DialoguePortraitManager", PortraitManager);
        Resources.RegisterFactory("Prefabs/TutorialPopup", TutorialPopup);
        Resources.RegisterFactory("Prefabs/Events/Card", Card);
        // Both card paths share one builder, so the two variants are built identically.
        Resources.RegisterFactory("Prefabs/Events/Card_JP", Card);
        Resources.RegisterFactory("Prefabs/Events/EventDialogBox", EventDialogBox);
        Resources.RegisterFactory("ChaosOrderNotificationPopup", ChaosOrderNotification);
        // The portraits the dialogue scenes add, one per character; all use the placeholder skeleton.
        foreach (string name in Enum.GetNames(typeof(CharacterTypes)))
        {
            // Each lambda captures its own path, and Portrait later strips the "Cinematics/"
            // prefix to name the object.
            string path = "Cinematics/" + name;
            Resources.RegisterFactory(path, () => Portrait(path));
        }
    }

    static GameObject DialoguePopup()
    {
        var popup = Fill.Make<DialoguePopup>("DialoguePopup");
        popup.BGSprite = Fill.Make<UISprite>("BGSprite", popup.transform);
        popup.BGSprite.spriteName = "DialogueBG";
        popup.SpeakerNameLabel = Fill.Make<UILabel>("SpeakerNameLabel", popup.BGSprite.transform);
        // The writer object sits under the background sprite, so it is named "DialogueLabel"
        // rather than after its field.
        popup.DialogueLabelWriter = Fill.Make<DialogueWriter>("DialogueLabel", popup.BGSprite.transform);
        // The writer's Label is a UILabel on the writer's own object, not on a separate child.
        popup.DialogueLabelWriter.Label = popup.DialogueLabelWriter.gameObject.AddComponent<UILabel>();
        // Button returns a GameObject; ConfirmIcon takes its transform, while SkipIcon keeps the
        // object.
        popup.ConfirmIcon = Button("ConfirmIcon", popup.BGSprite.transform).transform;
        popup.SkipIcon = Button("SkipIcon", popup.BGSprite.transform);
        popup.SkipLabel = Fill.Make<UILabel>("SkipLabel", popup.SkipIcon.transform);
        // Blank runs last, so the children wired above are kept and only the remaining null fields
        // get blank children.
        Fill.Blank(popup);
        return popup.gameObject;
    }

    static GameObject PortraitManager()
    {
        var portraits = Fill.Blank(Fill.Make<DialoguePortraitManager>("DialoguePortraitManager"));
        // ItemImage exists only because Blank created it; it is hidden so the manager starts
        // without an item picture.
        portraits.ItemImage.gameObject.SetActive(false);
        return portraits.gameObject;
    }

    static GameObject Portrait(string path)
    {
        // IndexOf('/') + 1 drops the "Cinematics/" prefix. For example, "Cinematics/X" gives an
        // object named "X", which also names its skeleton data on the next line.
        var skeleton = Fill.Make<SkeletonAnimation>(path.Substring(path.IndexOf('/') + 1));
        skeleton.skeletonDataAsset = Prefabs.SkeletonData(skeleton.name);
        skeleton.gameObject.AddComponent<MeshRenderer>();
        return skeleton.gameObject;
    }

    // The pages' labels sit under the screenshot sprite or the plain page; the buttons show as sprites.
    static GameObject TutorialPopup()
    {
        var popup = Fill.Make<TutorialPopup>("TutorialPopup");
        popup.BG = Fill.Object("BG", popup.transform).transform;
        popup.InfoWidget = Fill.Make<UIWidget>("InfoWidget", popup.BG);
        popup.Screenshot = Fill.Make<UISprite>("Screenshot", popup.InfoWidget.transform);
        // The atlas lives on its own child of the popup root rather than under the Screenshot
        // sprite that uses it.
        popup.Screenshot.atlas = Fill.Make<UIAtlas>("TutorialAtlasReference", popup.transform);
        popup.ScreenshotTitle = Fill.Make<UILabel>("ScreenshotTitle", popup.Screenshot.transform);
        popup.ScreenshotDesc = Fill.Make<UILabel>("ScreenshotDesc", popup.Screenshot.transform);
        popup.ScreenshotPage = Fill.Make<UILabel>("ScreenshotPage", popup.Screenshot.transform);
        // NonScreenshot is a sibling of Screenshot under InfoWidget, each holding its own title,
        // description and page labels.
        popup.NonScreenshot = Fill.Object("NonScreenshot", popup.InfoWidget.transform);
        popup.NonScreenshotTitle = Fill.Make<UILabel>("NonScreenshotTitle", popup.NonScreenshot.transform);
        popup.NonScreenshotDesc = Fill.Make<UILabel>("NonScreenshotDesc", popup.NonScreenshot.transform);
        popup.NonScreenshotPage = Fill.Make<UILabel>("NonScreenshotPage", popup.NonScreenshot.transform);
        popup.ButtonInfo = Fill.Object("ButtonInfo", popup.transform).transform;
        // The arrows sit one level deeper than the other buttons, under LeftRightIndicator.
        popup.LeftRightIndicator = Fill.Object("LeftRightIndicator", popup.ButtonInfo).transform;
        popup.LeftArrow = Button("LeftArrow", popup.LeftRightIndicator);
        popup.RightArrow = Button("RightArrow", popup.LeftRightIndicator);
        popup.ConfirmButton = Button("ConfirmButton", popup.ButtonInfo);
        popup.BackButton = Button("BackButton", popup.ButtonInfo);
        popup.TutorialOff = Button("TutorialOff", popup.ButtonInfo);
        Fill.Blank(popup);
        return popup.gameObject;
    }

    static GameObject Button(string name, Transform parent)
    {
        var sprite = Fill.Make<UISprite>(name, parent);
        // Using the object name as the sprite name makes the screen dump show, for example,
        // "sprite LeftArrow: LeftArrow".
        sprite.spriteName = name;
        return sprite.gameObject;
    }

    // The card's parts sit under its background, whose alpha fades the whole card.
    static GameObject Card()
    {
        // Blank is not called here, so any card field not set below stays null.
        var card = Fill.Make<SolutionCard>("Card");
        card.CardBG = Fill.Make<UISprite>("CardBG", card.transform);
        Transform bg = card.CardBG.transform;
        card.GhostTexture = Fill.Make<UISprite>("GhostTexture", bg);
        card.CardImage = Fill.Make<UISprite>("CardImage", bg);
        card.CardFrame = Fill.Make<UISprite>("CardFrame", bg);
        card.TitleText = Fill.Make<UILabel>("TitleText", bg);
        card.DescriptionText = Fill.Make<UILabel>("DescriptionText", bg);
        card.ButtonSprite = Fill.Make<UISprite>("ButtonSprite", bg);
        return card.gameObject;
    }

    static GameObject EventDialogBox()
    {
        // The prompt's fields are left entirely to Blank.
        return Fill.Blank(Fill.Make<EventActivationPrompt>("EventDialogBox")).gameObject;
    }

    static GameObject ChaosOrderNotification()
    {
        return Fill.Blank(Fill.Make<ChaosOrderNotificationPopup>("ChaosOrderNotificationPopup")).gameObject;
    }
}
