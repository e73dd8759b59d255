/*
 * Builds a world-map scene for one story, selected by a stage-ID prefix. The camera, map manager
 * and popups are created inactive, wired, and filled with Fill.Blank, and they are activated
 * together at the end. Under Unity's rules, their Awake and OnEnable calls then run only after
 * every reference is set. Map nodes first sit in a row, one per qualifying stage. Each stage's
 * next stages are then linked in both directions, and each target node moves to a fixed offset
 * from its source. The popups get fixed button lists and array lengths.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// "MapScenePrincess" and "MapSceneLegate": the world map and the pause menu's popups.
public static class MapScene
{
    // Where a stage's next stages lie from it: the first east, then north, then south; the way back is opposite.
    static readonly string[] Ways = { "East", "North", "South" };
    /// <summary>
    /// WaysBack[i] is the reverse of Ways[i], so a link east from A pairs with a link west from B
    /// back to A.
    /// </summary>
    static readonly string[] WaysBack = { "West", "South", "North" };
    /// <summary>
    /// Offsets[i] places the i-th next stage to the right, to the right and up, or to the right and
    /// down.
    /// </summary>
    static readonly Vector3[] Offsets = { new Vector3(600f, 0f, 0f), new Vector3(600f, 400f, 0f), new Vector3(600f, -400f, 0f) };

    public static void Register()
    {
        // The scene name chooses the prefix that the stage IDs must start with.
        SceneManager.RegisterScene("MapScenePrincess", () => Build("NP"));
        SceneManager.RegisterScene("MapSceneLegate", () => Build("NL"));
    }

    // The story's stages that have a map place (a StageName), linked as their next stages say.
    static void Build(string storyPrefix)
    {
        Transform uiRoot = Fill.Object("UI Root").transform;

        GameObject camera = Inactive("WorldMapCamera", null);
        var mapCamera = Fill.Blank(camera.AddComponent<WorldMapCamera>());
        // DefaultCursor exists only once Blank has filled it, so this copy must follow the Blank
        // call.
        mapCamera.Cursor = mapCamera.DefaultCursor;

        GameObject map = Inactive("WorldMapManager", null);
        var manager = map.AddComponent<WorldMapManager>();
        var nodes = new Dictionary<StageID, MapNode>();
        foreach (StageData stage in StageDataManager.Data.Values)
        {
            // Stages without a StageName and stages of the other story get no node.
            if (stage.StageName == null || !stage.ID.ToString().StartsWith(storyPrefix))
                continue;
            GameObject go = Fill.Object(stage.ID.ToString(), map.transform);
            go.AddComponent<SpriteRenderer>();
            var node = go.AddComponent<MapNode>();
            node.StageID = stage.ID;
            // The node shares the stage's evolution list object rather than a copy.
            node.EvolvedIDList = stage.PossibleStageEvolutions;
            Fill.Blank(node);
            // This first placement is a row by creation order; for example, the third node sits at
            // x = 1200 until a link moves it.
            go.transform.localPosition = new Vector3(600f * nodes.Count, 0f, 0f);
            nodes[stage.ID] = node;
        }
        foreach (StageData stage in StageDataManager.Data.Values)
        {
            if (!nodes.TryGetValue(stage.ID, out MapNode from))
                continue;
            // At most three next stages are linked, one per way; further entries are ignored.
            for (int i = 0; i < stage.DefaultNextStages.Length && i < Ways.Length; i++)
            {
                if (!nodes.TryGetValue(stage.DefaultNextStages[i], out MapNode to))
                    continue;
                Link(from, Ways[i], to);
                Link(to, WaysBack[i], from);
                // Placement follows the link. With `from` at (0,0), the second next stage moves to
                // (600,400), and a later link to the same node overrides this position.
                to.transform.localPosition = from.transform.localPosition + Offsets[i];
            }
        }
        manager.Nodes = new List<MapNode>(nodes.Values).ToArray();
        // NodeIconSpriteList gets one slot per MapNodeIcon value.
        Fill.Blank(manager, new Dictionary<string, int>
        {
            { "NodeIconSpriteList", Enum.GetValues(typeof(MapNodeIcon)).Length },
            { "RankSpriteBG", 6 },
            { "RankSprite", 5 },
        });

        var menu = Popup<SelectionMenuPopup>("SelectionMenuPopup", uiRoot);
        // These arrays are filled below, before Blank, which keeps the existing elements and their
        // length.
        menu.MenuButtonList = new UISprite[5];
        menu.MenuIcon = new Transform[5];
        string[] entries = { "gemstone", "exemplar", "collection", "save", "setting" };
        for (int i = 0; i < entries.Length; i++)
        {
            menu.MenuButtonList[i] = Fill.Make<UISprite>(entries[i], menu.transform);
            menu.MenuButtonList[i].spriteName = entries[i];
            menu.MenuIcon[i] = Fill.Object(entries[i] + "Icon", menu.MenuButtonList[i].transform).transform;
        }
        Fill.Blank(menu);
        // SavingIcon is one of the fields Blank filled, and it starts transparent, so Screen's
        // visibility check leaves it out.
        menu.SavingIcon.alpha = 0f;

        var equipment = Popup<EquipmentPopup>("EquipmentPopup", uiRoot);
        // Because EquipmentItem and Scrollbar are deep types, each item's own fields are filled,
        // and the shared lengths give each item three ItemEffect entries.
        Fill.Blank(equipment, new Dictionary<string, int>
        {
            { "EquipedSpellIcon", 3 }, { "SpellActivateVFX", 3 }, { "Equipment", 3 }, { "Inventory", 6 }, { "ItemEffect", 3 },
        }, typeof(EquipmentItem), typeof(Scrollbar));
        foreach (EquipmentItem item in equipment.Equipment)
        {
            item.gameObject.AddComponent<UIPanel>();
            InInfo(item);
        }
        foreach (EquipmentItem item in equipment.Inventory)
        {
            // Inventory rows are moved under InventoryItem, whereas equipment rows stay under the
            // popup and each gets its own UIPanel.
            item.transform.SetParent(equipment.InventoryItem.transform, false);
            InInfo(item);
        }
        equipment.EquipmentCursor.gameObject.AddComponent<UIPanel>();
        // Only the first inventory row gets a UIWidget.
        equipment.Inventory[0].gameObject.AddComponent<UIWidget>();

        var exemplar = Popup<ExemplarPopup>("ExemplarPopup", uiRoot);
        Fill.Blank(exemplar, new Dictionary<string, int>
        {
            { "ExemplarIcons", 5 }, { "DeathblowObjects", 5 }, { "DeathblowName", 3 }, { "DeathblowBG", 3 },
        });

        var collection = Popup<CollectionPopup>("CollectionPopup", uiRoot);
        collection.MenuButtonList = new UISprite[5];
        collection.MenuIcon = new Transform[5];
        string[] pages = { "history", "decrees", "spells", "traits", "guide" };
        for (int i = 0; i < pages.Length; i++)
        {
            collection.MenuButtonList[i] = Fill.Make<UISprite>(pages[i], collection.transform);
            collection.MenuButtonList[i].spriteName = pages[i];
            collection.MenuIcon[i] = Fill.Object(pages[i] + "Icon", collection.MenuButtonList[i].transform).transform;
        }
        Fill.Blank(collection, new Dictionary<string, int> { { "ItemBGList", 8 }, { "ItemLabelList", 8 } }, typeof(Scrollbar));

        var setting = Popup<SettingPopup>("SettingPopup", uiRoot);
        string[] settings = { "bgm", "sfx", "voice", "fullscreen", "graphics", "vsync", "resolution", "language" };
        setting.SettingItem = new SettingItem[settings.Length];
        for (int i = 0; i < settings.Length; i++)
        {
            setting.SettingItem[i] = Fill.Make<SettingItem>(settings[i], setting.transform);
            setting.SettingItem[i].SettingType = settings[i];
            // Only the first three items (bgm, sfx, voice) get 19 bar sprites; the others get an
            // empty BarSprite array. Every item gets two Options.
            Fill.Blank(setting.SettingItem[i], new Dictionary<string, int> { { "BarSprite", i < 3 ? 19 : 0 }, { "Options", 2 } });
        }
        Fill.Blank(setting);

        var party = Popup<PartySelectionPopup>("PartySelectionPopup", uiRoot);
        Fill.Blank(party, new Dictionary<string, int>
        {
            { "CharacterSprite", 3 }, { "SlotSprite", 3 }, { "ExemplarIcons", 5 }, { "DeathblowObjects", 5 }, { "DeathblowName", 3 },
        });

        var morale = Popup<MoraleBar>("MoraleBar", uiRoot);
        Fill.Blank(morale);

        // Activation happens after all wiring, in this order: camera, map, then the popups.
        foreach (Component c in new Component[] { mapCamera, manager, menu, equipment, exemplar, collection, setting, party, morale })
            c.gameObject.SetActive(true);
    }

    static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = Fill.Object(name, parent);
        go.SetActive(false);
        return go;
    }

    static T Popup<T>(string name, Transform parent) where T : Component
    {
        return Inactive(name, parent).AddComponent<T>();
    }

    // A gem row: what SetEmpty hides sits under Info.
    static void InInfo(EquipmentItem item)
    {
        // The ItemEffect array comes from the deep Blank in Build, so InInfo must run after it.
        var parts = new List<Component> { item.ItemName, item.ItemIcon, item.SpellIcon, item.ItemIconBG };
        parts.AddRange(item.ItemEffect);
        foreach (Component part in parts)
            part.transform.SetParent(item.Info.transform, false);
    }

    // A link and its path, shown once both ends are unlocked.
    static void Link(MapNode from, string way, MapNode to)
    {
        // The path is a child of `from` and starts inactive.
        var path = Fill.Make<SWS.BezierPathManager>(way + "Path", from.transform);
        path.gameObject.SetActive(false);
        // The field name is built from the way, for example "EastPath" and "EastDestination";
        // MapNode needs such public fields for each way, or the lookup returns null and SetValue
        // fails.
        typeof(MapNode).GetField(way + "Path").SetValue(from, path);
        typeof(MapNode).GetField(way + "Destination").SetValue(from, to);
    }
}
