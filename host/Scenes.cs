// The scenes and prefabs of the game, built in code as the Unity editor would hold them
// (../shared/SCENES.md): blank objects, the game's components, inspector fields and wiring.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using static B;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("mainmenu", MainMenuScene);
        Engine.RegisterScene("musicsfx", () => { Go("MasterAudio").Add<MasterAudio>(); Go("PlaylistController").Add<PlaylistController>(); });
        Engine.RegisterAsset("Prefabs/formOptions", FormOptions);
        Engine.RegisterAsset("Prefabs/formQuitGame", () => Form<formQuitGame>("formQuitGame", "QuitGame", "CloseQuitGame"));
        Engine.RegisterAsset("Prefabs/formGameMode", FormGameMode);
        Engine.RegisterAsset("Prefabs/formExtras", () => FormExtras("formExtras"));
        Engine.RegisterAsset("Prefabs/formExtrasComplete", () => FormExtras("formExtrasComplete"));
        Engine.RegisterAsset("Prefabs/prefab_loading", PrefabLoading);
        Engine.RegisterAsset("Prefabs/Cursor", CursorPrefab);
        // Every public static method named Register-something is called, so RegisterFlow and
        // RegisterLevel in the other files run without being listed. They must be public for
        // GetMethods to find them.
        foreach (var m in typeof(Scenes).GetMethods().Where(m => m.Name.StartsWith("Register") && m.Name != "Register"))
            m.Invoke(null, null);
    }

    // The Main object: Main and MainConfig with the two canvases (Canvas, whose dialogs show over
    // the scenes' canvases, sorted above those, and CanvasFront above it), the full-screen
    // BlackFront and BuildVersion, its MainConfig values set as a build has them: a store build
    // that starts locked, unless the host's Field=value says otherwise.
    static void MainObject()
    {
        var go = Go("Main");
        var main = go.Add<Main>();
        var config = go.Add<MainConfig>();
        config.Publisher = Publisher.WindowsStore;
        main.MainConfig = config;
        main.SaveData = new SaveData();
        Events(go.transform);
        config.Canvas = Canvas("Canvas", go.transform);
        // Canvas and CanvasFront are sorted 1 and 2.
        config.Canvas.sortingOrder = 1;
        config.CanvasFront = Canvas("CanvasFront", go.transform);
        config.CanvasFront.sortingOrder = 2;
        config.BuildVersion = Label("BuildVersion", config.CanvasFront.transform);
        main.BlackFront = Img("BlackFront", config.CanvasFront.transform).Stretch();
        // Applied after the defaults above, so the host's settings win. Keys name MainConfig
        // fields, as "Publisher=WindowsStore". Enums are parsed without case and other types with
        // invariant culture. An unknown key is reported and skipped; a value that does not convert
        // throws.
        foreach (var s in GameHost.Settings)
        {
            var f = typeof(MainConfig).GetField(s.Key);
            if (f == null) { GameHost.Out.WriteLine("Unknown setting " + s.Key); continue; }
            f.SetValue(config, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, s.Value, true) : Convert.ChangeType(s.Value, f.FieldType, CultureInfo.InvariantCulture));
        }
    }

    static void MainMenuScene()
    {
        // The Main object is built as part of the menu scene.
        MainObject();
        var canvas = Canvas("Canvas").transform;
        var menu = Go("MainMenu").Add<MainMenu>();
        menu.MenuAnimator = Go("MenuAnimator", menu.transform).Add<Animator>();
        menu.Animator = Go("LogoAnimator", menu.transform).Add<Animator>();
        menu.edWelcome = Label("edWelcome", canvas);
        menu.framePlay = Ui("framePlay", canvas).Rt();
        Btn("btPlay", menu.framePlay, menu, "Play");
        Btn("btOptions", canvas, menu, "Options");
        Btn("btChangePlayer", canvas, menu, "ChangePlayer");
        menu.btQuit = Btn("btQuit", canvas, menu, "Quit").Rt();
        menu.btExtras = Btn("btExtras", canvas, menu, "Extras").Rt();
        menu.btExtras.gameObject.Add<CanvasGroup>();
        menu.btBuy = Btn("btBuy", canvas, menu, "BuyNow").Rt();
        menu.btBuy.gameObject.Add<CanvasGroup>();
        menu.btUnlockNow = Btn("btUnlockNow", canvas, menu, "UnlockNow").Rt();
        menu.btMoreGames = Btn("btMoreGames", canvas, menu, "MoreGames").Rt();
        menu.btLevelEditor = Btn("btLevelEditor", canvas, menu, "LevelEditor").gameObject;

        var create = Ui("formCreatePlayer", canvas, false);
        var cp = create.Add<interfaceCreatePlayer>();
        cp.edName = Ui("edName", create.transform).Add<InputField>();
        cp.edName.gameObject.Add<Image>();
        Dlg(create, Btn("btOk", create.transform, cp, "NewPlayerOk"), cp.btCancel = Btn("btCancel", create.transform, cp, "CloseNewPlayer"));
        // The Dialog that Dlg leaves on the form.
        menu.formCreatePlayer = create.GetComponent<Dialog>();

        var error = Ui("formError", canvas, false);
        menu.formError = error.Add<formError>();
        menu.formError.message = Label("message", error.transform);
        var close = Btn("btClose", error.transform, menu.formError, "CloseError");
        Dlg(error, close, close);

        var players = Ui("formPlayers", canvas, false);
        var mp = players.Add<MainMenu_Players>();
        menu.formPlayers = players.Rt();
        mp.Background = Ui("Background", players.transform);
        mp.ToggleGroup = mp.Background.Add<ToggleGroup>();
        // Five player slots. Each toggle passes its index, 0 to 4, to SetSelectedIndex.
        for (int i = 0; i < 5; i++)
        {
            var t = Tgl("Player" + (i + 1), mp.Background.transform, null, null, mp.ToggleGroup);
            t.onValueChanged.AddPersistentListener(mp, "SetSelectedIndex", i);
            Label("ButtonLabel", t.transform);
            mp.PlayersList.Add(t);
        }
        mp.btNew = Btn("btNew", players.transform, mp, "New");
        mp.btDelete = Btn("btDelete", players.transform, mp, "Delete");
        // The Cancel button needs the Dialog as its target before Dlg runs, so it is fetched or
        // added here.
        Dlg(players, Btn("btOk", players.transform, mp, "Ok"), Btn("btCancel", players.transform, players.GetComponent<Dialog>() ?? players.Add<Dialog>(), "CloseDialog"));
        // Under the create-player dialog and its error form, which it opens (New) and which draw above it.
        players.transform.SetSiblingIndex(create.transform.GetSiblingIndex());

        var delete = Ui("dialogDeletePlayer", canvas, false);
        var dp = delete.Add<formDeletePlayer>();
        mp.dialogDeletePlayer = Dlg(delete, Btn("btOk", delete.transform, dp, "DeletePlayerOk"), Btn("btCancel", delete.transform, dp, "DeletePlayerCancel"));
        mp.deleteplayertext = Label("deleteplayertext", delete.transform);
    }

    // A dialog prefab whose buttons call its own script: the first is OK, the last Escape.
    static GameObject Form<T>(string name, params string[] handlers) where T : MonoBehaviour
    {
        var go = Ui(name);
        var script = go.Add<T>();
        // Each button is named after the handler it calls.
        var buttons = handlers.Select(h => Btn(h, go.transform, script, h)).ToArray();
        Dlg(go, buttons.First(), buttons.Last());
        return go;
    }

    static GameObject FormExtras(string name)
    {
        var go = Form<formExtras>(name, "Privacy", "Facebook", "MoreGames", "Credits");
        Btn("btClose", go.transform, go.GetComponent<Dialog>(), "CloseDialog");
        // Form took Privacy as OK and Credits as Escape. Here there is no OK, and btClose is
        // Escape.
        go.GetComponent<Dialog>().OkButton = null;
        go.GetComponent<Dialog>().EscapeButton = go.transform.Find("btClose").GetComponent<Button>();
        return go;
    }

    static GameObject FormGameMode()
    {
        var go = Ui("formGameMode", null, false);
        var gm = go.Add<formGameMode>();
        var group = go.Add<ToggleGroup>();
        // One toggle per GameMode value, named after it, passing its int value to GameModeChange.
        foreach (GameMode mode in Enum.GetValues(typeof(GameMode)))
        {
            var t = Tgl(mode.ToString(), go.transform, null, null, group);
            t.onValueChanged.AddPersistentListener(gm, "GameModeChange", (int)mode);
            gm.Group.Add(t);
        }
        Dlg(go, Btn("Ok", go.transform, gm, "Ok"), Btn("Cancel", go.transform, gm, "Cancel"));
        return go;
    }

    static GameObject FormOptions()
    {
        var go = Ui("formOptions", null, false);
        var o = go.Add<interfaceOptions>();
        o.SFXVolume = Sld("SFXVolume", go.transform, o, "SetSFXVolume");
        o.MusicVolume = Sld("MusicVolume", go.transform, o, "SetMusicVolume");
        o.cbCustomCursor = Tgl("cbCustomCursor", go.transform, o, "CustomCursor", null, true);
        o.cbFullScreen = Tgl("cbFullScreen", go.transform, o, "FullScreen");
        o.cbShowHelp = Tgl("cbShowHelp", go.transform, o, "ShowHelp");
        var modes = go.Add<ToggleGroup>();
        // Challenge and Relaxed share a group, so at most one is on.
        o.CbChallenge = Tgl("CbChallenge", go.transform, o, "Challenge", modes);
        o.CbRelaxed = Tgl("CbRelaxed", go.transform, o, "Relaxed", modes);
        var ok = Btn("btOk", go.transform, o, "Ok");
        var cancel = Btn("btCancel", go.transform, o, "Cancel");
        o.btOk = ok.Rt(); o.btCancel = cancel.Rt();
        o.btFlag = Img("Flag", Btn("btFlag", go.transform, o, "Language").transform);
        foreach (var flag in new[] { "Brazil", "France", "Germany", "Italy", "Netherlands", "Russia", "Spain", "Poland", "Czech-Republic", "Usa" })
            o.SpriteFlags.Add(Sprite(flag));
        var lang = Ui("LanguageGameObject", go.transform, false);
        lang.Add<Image>();
        o.LanguageGameObject = lang.Rt();
        var langs = lang.Add<ToggleGroup>();
        foreach (var l in new[] { "English", "Polish", "German", "Czech", "Russian" })
            o.LanguageToggles.Add(Tgl(l, lang.transform, o, l, langs));
        Btn("btLanguageClose", lang.transform, o, "LanguageClose");
        Dlg(go, ok, cancel);
        return go;
    }

    static GameObject PrefabLoading()
    {
        var go = Ui("prefab_loading");
        go.Add<Image>().Stretch();
        var l = go.Add<Loading>();
        l.LoadingGroup = go.Add<CanvasGroup>();
        l.label = Label("label", go.transform);
        l.FillBarr = Img("FillBarr", go.transform).Rt();
        l.ParticleSystem = Go("ParticleSystem", go.transform).Add<ParticleSystem>();
        l.ParticleSystemRenderer = l.ParticleSystem.gameObject.Add<ParticleSystemRenderer>();
        return go;
    }

    static GameObject CursorPrefab()
    {
        var go = Ui("Cursor");
        var c = go.Add<GameCursor>();
        c.Image = go.Add<Image>();
        // The cursor image takes no raycasts, so it never catches the clicks meant for what lies
        // under it.
        c.Image.raycastTarget = false;
        Go("Particles", go.transform).Add<ParticleSystem>();
        return go;
    }
}
