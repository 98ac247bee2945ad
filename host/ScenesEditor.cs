// The level editor scene (BoardEditor with its tools, counters, token and level-item panels, the
// objectives dialog, formLoad and formSave), the grid buttons Prefabs/btLoadLevel and
// Prefabs/btSaveLevel, and the two-player board scene "level2p" (../shared/SCENES.md, editor and
// two-player level). The Board, its cameras and the BoardItems pool come from ScenesLevel.cs.
// For ScenesLevel.cs's owner: a parameter LevelScene(bool twoPlayers) adding Level2Players in place of
// Level would replace TwoPlayerScene's swap below.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static B;

public static partial class Scenes
{
    public static void RegisterEditor()
    {
        Engine.RegisterScene("editor", EditorScene);
        Engine.RegisterScene("level2p", TwoPlayerScene);
        Engine.RegisterAsset("Prefabs/btLoadLevel", () => GridButton("btLoadLevel", "LoadLevel"));
        Engine.RegisterAsset("Prefabs/btSaveLevel", () => GridButton("btSaveLevel", "SaveOk"));
    }

    static GameObject GridButton(string name, string method)
    {
        var b = Btn(name, null);
        b.onClick.AddPersistentListener(b.gameObject.Add<ButtonSaveLoad>(), method);
        Label("label", b.transform);
        return b.gameObject;
    }

    static readonly string[] Tools = { "btTab", "btGold", "btMetal", "btWeb", "btRock", "btGate", "btImp", "btIce", "btNoSpawn", "btEmpty", "btPowerUp1", "btPowerUp3a", "btPowerUp3b", "btPowerUp4" };
    static readonly BoardObjectiveType[] ObjectiveTypes = { BoardObjectiveType.Gate, BoardObjectiveType.Web, BoardObjectiveType.Rock, BoardObjectiveType.Imp, BoardObjectiveType.Metal, BoardObjectiveType.GoldenTile, BoardObjectiveType.Token1, BoardObjectiveType.Token2, BoardObjectiveType.Token3, BoardObjectiveType.Token4, BoardObjectiveType.Token5 };

    static void EditorScene()
    {
        var board = BoardObject(true, Go("CameraInterface").Add<Camera>());
        BoardItemsPool();
        var t = Canvas("EditorCanvas").transform;
        var ed = Go("BoardEditor").Add<BoardEditor>();
        ed.Board = board;
        board.Editor = ed;
        Go("LevelObjectives").Add<LevelObjectives>().ObjectivesPanel = Go("ObjectivesPanel");

        foreach (var name in Tools)
            Btn(name, t).gameObject.Add<EventTrigger>().AddPersistentListener(EventTriggerType.PointerClick, ed, "SetOperation");
        foreach (var f in typeof(BoardEditor).GetFields().Where(f => f.FieldType == typeof(TextMeshProUGUI)))
            f.SetValue(ed, Label(f.Name, t));
        ed.btNew = Btn("btNew", t, ed, "EditorNew").gameObject;
        Btn("btNewTwoPlayers", ed.btNew.transform).onClick.AddPersistentListener(ed, "EditorNew", true);
        ed.btNext = Btn("btNext", t, ed, "NextLevel").gameObject;
        ed.btPrior = Btn("btPrior", t, ed, "PriorLevel").gameObject;
        ed.btSave = Btn("btSave", t, ed, "Save").gameObject;
        foreach (var m in new[] { "SaveAs", "Load", "Play", "NextBackground", "PriorBackground", "MoreMovimentsLimit", "LessMoviments", "MoreLevelGold", "LessLevelGold",
            "ShuffleTokens", "MoreSpiders", "LessSpiders", "MoreSpidersMovements", "LessSpidersMovements", "MoreLevelItems", "LessLevelItems",
            "Plus1Star", "Plus2Star", "Plus3Star", "Minus1Star", "Minus2Star", "Minus3Star" })
            Btn("bt" + m, t, ed, m);
        ed.cbAutoCalculate = Tgl("cbAutoCalculate", t, ed, "AutoCalculateScore", null, true);

        // The token panel: the button shows or hides it and applies the toggles to the board.
        var tokens = board.TokenSprites.Where(s => s.name.StartsWith("token")).ToList();
        var bt = Btn("btAvailableTokens", t, ed, "ShowHideAvailableTokens");
        bt.onClick.AddPersistentListener(ed, "SetAvailableTokens");
        ed.AvailableTokens = Ui("AvailableTokens", t);
        foreach (var s in tokens) Tgl(s.name, ed.AvailableTokens.transform, null, null, null, tokens.IndexOf(s) < 5);
        ed.LevelTokens = new BoardEditorLevelTokens { TokenSprites = tokens };
        var shown = Ui("LevelTokens", t).transform;
        for (int i = 1; i <= 6; i++) typeof(BoardEditorLevelTokens).GetField("Token" + i).SetValue(ed.LevelTokens, Img("Token" + i, shown));

        // The level-item panel: one toggle per ingredient, made by EditorLevelItems from a template
        // kept under an inactive holder (so the template itself never runs).
        var items = Ui("EditorLevelItems", t).Add<EditorLevelItems>();
        items.Content = Ui("Content", items.transform).Rt();
        items.ToggleGroup = items.gameObject.Add<ToggleGroup>();
        items.Sprites = board.LevelItemsSprites;
        Btn("btShowItems", t, items, "Show");
        Btn("btHideItems", t, items, "Hide");
        var tmpl = Ui("btLevelItem", Ui("Templates", items.transform, false).transform);
        var li = tmpl.Add<EditorLevelItem>();
        li.Image = tmpl.Add<Image>();
        tmpl.Add<Toggle>().onValueChanged.AddPersistentListener(li, "Click");
        li.item = new BoardLevelItem { Item = "" };
        li.labelLevel = Label("labelLevel", tmpl.transform);
        li.labelToAppear = Label("labelToAppear", tmpl.transform);
        Btn("btPlus", tmpl.transform, li, "Plus");
        Btn("btMinus", tmpl.transform, li, "Minus");
        items.Prefab = tmpl;

        // The objectives dialog, opened by btObjectives as the inspector would (SetActive).
        var od = Ui("formObjectives", t, false);
        var eo = od.Add<EditorLevelObjectives>();
        Dlg(od, null, Btn("btClose", od.transform, eo, "Close"));
        eo.Objectives = ObjectiveTypes.Select(type =>
        {
            var go = Ui("obj" + type, od.transform);
            var o = go.Add<EditorBoardObjective>();
            if (type >= BoardObjectiveType.Token1) go.Add<Image>();
            o.ObjectiveType = type;
            o.Objective = new BoardObjective(0);
            o.label = Label("label", go.transform);
            Btn("btPlus", go.transform, o, "Plus");
            Btn("btMinus", go.transform, o, "Minus");
            return go;
        }).ToArray();
        Btn("btObjectives", t).onClick.AddPersistentListener(od, "SetActive", true);

        ed.formLoad = FileForm<EditorLoadLevel>("formLoad", t);
        ed.formSave = FileForm<EditorSaveLevel>("formSave", t);
    }

    // The level scene with Level2Players in place of Level, the buttons wired to Level wired to it.
    static void TwoPlayerScene()
    {
        LevelScene();
        var level = Object.FindObjectOfType<Level>();
        var two = level.gameObject.Add<Level2Players>();
        two.btBackToEditor = level.btBackToEditor;
        foreach (var call in Engine.Objects.SelectMany(g => g.GetComponents<Button>()).SelectMany(b => b.onClick.persistentCalls).Where(c => c.target == level))
            call.target = two;
        Object.DestroyImmediate(level);
    }

    static Dialog FileForm<T>(string name, Transform parent) where T : MonoBehaviour
    {
        var go = Ui(name, parent, false);
        var f = go.Add<T>();
        var d = Dlg(go);
        d.EscapeButton = Btn("btClose", go.transform, d, "CloseDialog");
        Set(f, "Buttons", Ui("Buttons", go.transform).Rt());
        foreach (var s in new[] { "base_blue", "base_yellow", "base_black" }) Set(f, s, Sprite(s));
        return d;
    }
}
