// The level scene (board, board cameras, HUD, objectives, score, power-up bar, spiders, dialogs), the
// "BoardItems" pool with its 27 prefabs, Prefabs/LevelObjective and Prefabs/Backgrounds/bk1..bk6
// (../shared/SCENES.md, level, 2.1 and 2.2).
using System.Linq;
using DarkTonic.MasterAudio;
using DigitalRuby.ThunderAndLightning;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static B;

public static partial class Scenes
{
    /// <summary>
    /// These eleven effect names are used in two places: RegisterLevel registers each one as a
    /// particle asset, and BoardItemsPool adds each one as a pool prefab. A name added here
    /// therefore gets both an asset and a pool entry.
    /// </summary>
    static readonly string[] PoolEffects = { "BombParticleExplode", "Lightning", "rock_break", "gate_break", "ice_smoke", "web_break", "ExplodePowerUp1", "ExplodePowerUp4", "Smoke", "Blood", "prefab_icebreak" };

    /// <summary>
    /// The asset paths registered here are the same "BoardItems/..." paths that BoardItemsPool
    /// passes to Resources.Load, so every name in the pool needs a matching registration.
    /// </summary>
    public static void RegisterLevel()
    {
        Engine.RegisterScene("level", LevelScene);
        Engine.RegisterAsset("Prefabs/LevelObjective", LevelObjectivePrefab);
        // n is declared inside the loop body, so each lambda captures its own copy: the delegate
        // registered for "Prefabs/Backgrounds/bk3" creates an object named "bk3", not "bk7".
        for (int i = 1; i <= 6; i++) { var n = "bk" + i; Engine.RegisterAsset("Prefabs/Backgrounds/" + n, () => Go(n)); }
        Engine.RegisterAsset("BoardItems/Tab", TabPrefab);
        Engine.RegisterAsset("BoardItems/Token", TokenPrefab);
        // Also adds the sprite and then hands the same GameObject back, which keeps the whole
        // factory a single expression.
        Engine.RegisterAsset("BoardItems/BonusPowerUp", () => PoolItem<BonusPowerUp>("BonusPowerUp").gameObject.Also(g => g.Add<tk2dSprite>()));
        // Furacao is not built with PoolItem and gets no script, only a SpriteRenderer and a child
        // ParticleSystem that loops.
        Engine.RegisterAsset("BoardItems/Furacao", () => Go("Furacao").Also(g => { g.Add<SpriteRenderer>(); Go("Particles", g.transform).Add<ParticleSystem>().loop = true; }));
        // GoldTokenFound keeps both the gold and the metal sprites on itself; its SpriteRenderer
        // is added to the same object.
        Engine.RegisterAsset("BoardItems/GoldTokenFound", () => PoolItem<GoldTokenFound>("GoldTokenFound").Also(g => { g.Gold = Sprite("gold"); g.Metal = Sprite("metal"); g.gameObject.Add<SpriteRenderer>(); }).gameObject);
        Engine.RegisterAsset("BoardItems/BombParticle", () => PoolItem<BombParticle>("BombParticle").gameObject.Also(g => g.Add<ParticleSystem>()));
        Engine.RegisterAsset("BoardItems/prefab_coinbonus", () => PoolItem<CoinBonus>("prefab_coinbonus").Also(c => c.label = Label3D("label", c.transform)).gameObject);
        Engine.RegisterAsset("BoardItems/prefab_coinuse", () => PoolItem<CoinUse>("prefab_coinuse").Also(c => c.label = Label3D("label", c.transform)).gameObject);
        Engine.RegisterAsset("BoardItems/prefab_score", () => PoolItem<ScoreEffect>("prefab_score").Also(s =>
        {
            // Each score label gets its own MeshRenderer on the label's GameObject.
            s.label = Label3D("label", s.transform); s.label.gameObject.Add<MeshRenderer>();
            s.labelMultiplier = Label3D("labelMultiplier", s.transform); s.labelMultiplier.gameObject.Add<MeshRenderer>();
        }).gameObject);
        Engine.RegisterAsset("BoardItems/ExplodePowerUp1Trail", () => PoolItem<ExplodePowerUp01Trail>("ExplodePowerUp1Trail").gameObject);
        Engine.RegisterAsset("BoardItems/WandParticle", () => PoolItem<WandParticle>("WandParticle").gameObject.Also(g => g.Add<ParticleSystem>()));
        Engine.RegisterAsset("BoardItems/TorchParticle", () => PoolItem<TorchParticle>("TorchParticle").gameObject.Also(g => g.Add<ParticleSystem>()));
        // Rocket carries PowerUp3 and a trigger BoxCollider of 30 units per side, so it reports
        // overlaps instead of blocking.
        Engine.RegisterAsset("BoardItems/Rocket", () => PoolItem<PowerUp3>("Rocket").gameObject.Also(g => { var c = g.Add<BoxCollider>(); c.isTrigger = true; c.size = new Vector3(30, 30, 30); }));
        Engine.RegisterAsset("BoardItems/LevelItemFound", () => Go("LevelItemFound").Also(g => g.Add<SpriteRenderer>()));
        // Teia's SpriteRenderer is scaled by 100, the same factor TokenPrefab uses for ItemSprite.
        Engine.RegisterAsset("BoardItems/Teia", () => PoolItem<Teia>("Teia").gameObject.Also(g => { g.Add<SpriteRenderer>(); g.transform.localScale = Vector3.one * 100; }));
        // This loop registers twelve assets: the eleven PoolEffects plus TokenMatchEffect. In C#
        // the foreach variable is fresh on each pass, so each lambda builds the object named for
        // its own entry, with a ParticleSystem, a renderer and a TokenMatchScript.
        foreach (var n in PoolEffects.Concat(new[] { "TokenMatchEffect" }))
            Engine.RegisterAsset("BoardItems/" + n, () => Go(n).Also(g => { g.Add<ParticleSystem>(); g.Add<ParticleSystemRenderer>(); g.Add<TokenMatchScript>(); }));
    }

    /// <summary>
    /// Also runs the action on o and returns o unchanged, so a component can be configured inside
    /// an expression lambda and then returned or chained.
    /// </summary>
    static T Also<T>(this T o, System.Action<T> a) { a(o); return o; }
    /// <summary>
    /// Creates a GameObject with the given name, adds T to it and returns the component, not the
    /// object.
    /// </summary>
    static T PoolItem<T>(string name) where T : Component { return Go(name).Add<T>(); }

    /// The "BoardItems" SpawnPool with its 27 prefabs; it registers itself in Awake.
    internal static SpawnPool BoardItemsPool()
    {
        var pool = Go("BoardItems").Add<SpawnPool>();
        pool.poolName = "BoardItems";
        // The sixteen listed names plus the eleven PoolEffects make the 27 prefabs. If any path
        // has no asset, Resources.Load returns null and reading .transform throws.
        foreach (var n in new[] { "Tab", "Token", "BonusPowerUp", "Furacao", "GoldTokenFound", "BombParticle", "prefab_coinbonus", "prefab_coinuse", "prefab_score",
            "ExplodePowerUp1Trail", "WandParticle", "TorchParticle", "Rocket", "LevelItemFound", "TokenMatchEffect", "Teia" }.Concat(PoolEffects))
            pool.AddPrefab(n, ((GameObject)Resources.Load("BoardItems/" + n)).transform);
        return pool;
    }

    /// The board with its background and board cameras (the board camera holds BoardCamera), its
    /// focus marker and the sprite lists the code looks names up in.
    internal static Board BoardObject(bool editorMode, Camera interfaceCamera)
    {
        var background = Go("CameraBackground").Add<tk2dCamera>();
        var camera = Go("BoardCamera");
        // At z -10 the board camera sits in front of the board, which stays at z 0.
        camera.transform.localPosition = new Vector3(0, 0, -10);
        camera.Add<tk2dCamera>();
        var board = Go("Board", null, true).Add<Board>();
        board.transform.localPosition = new Vector3(-320, -500, 0);
        // The Camera component is added and stored before BoardCamera is added to the same object.
        board.BoardCamera = camera.Add<Camera>();
        camera.Add<BoardCamera>();
        board.InterfaceCamera = interfaceCamera;
        board.CameraBackground = background;
        board.EditorMode = editorMode;
        // Each board gets new, empty info, configuration, objective and level-item containers.
        board.Info = new BoardInfo(); board.Configuration = new BoardConfiguration(); board.Objectives = new BoardObjectives(); board.LevelItems = new BoardLevelItems();
        board.Foco = Go("Foco", board.transform);
        // The focus marker's MeshRenderer starts disabled.
        board.Foco.Add<MeshRenderer>().enabled = false;
        // The list holds twelve sprites in a fixed order: token1 to token6 at indices 0 to 5, then
        // golden_tile-coin at 6, gate, rock_01, web and imp, and metal at 11.
        board.TokenSprites = Enumerable.Range(1, 6).Select(i => "token" + i).Concat(new[] { "golden_tile-coin", "gate", "rock_01", "web", "imp", "metal" }).Select(Sprite).ToList();
        // The "00" format pads the number to two digits, so i = 7 gives ingred_07 and i = 40 gives
        // ingred_40; index k holds ingred_(k+1).
        board.LevelItemsSprites = Enumerable.Range(1, 40).Select(i => Sprite("ingred_" + i.ToString("00"))).ToList();
        return board;
    }

    static GameObject TabPrefab()
    {
        var go = Go("Tab");
        var tab = go.Add<BoardTab>();
        go.Add<MeshRenderer>();
        // The tab's collider is 66 by 66 and only 1 deep.
        go.Add<BoxCollider>().size = new Vector3(66, 66, 1);
        tab.TabSprite = go.Add<tk2dSprite>();
        // The local helper adds each named child tk2dSprite under the tab. It adds a MeshRenderer
        // only when asked, which only the two border sprites do.
        tk2dSprite S(string n, bool renderer = false) { var s = Go(n, go.transform).Add<tk2dSprite>(); if (renderer) s.gameObject.Add<MeshRenderer>(); return s; }
        tab.SpriteTokenGold = S("SpriteGold"); tab.SpriteTokenGoldCover = S("SpriteTokenGoldCover"); tab.SpriteTokenSpecialGlow = S("SpriteTokenSpecialGlow");
        tab.border1Sprite = S("border1Sprite", true); tab.border2Sprite = S("border2Sprite", true);
        tab.border2DotsLeftSprite = S("border2DotsLeftSprite"); tab.border2DotsLeftSprite2 = S("border2DotsLeftSprite2"); tab.spriteFocused = S("spriteFocused");
        // The editor-only labels are created hidden.
        tab.labelEmptyEditor = Label3D("labelEmptyEditor", go.transform, "Empty"); tab.labelEmptyEditor.gameObject.SetActive(false);
        tab.labelNoSpawnEditor = Label3D("labelNoSpawnEditor", go.transform, "No spawn"); tab.labelNoSpawnEditor.gameObject.SetActive(false);
        return go;
    }

    static GameObject TokenPrefab()
    {
        var go = Go("Token");
        var t = go.Add<Token>();
        go.Add<TokenSelecionadoEffect>();
        t.tokenSprite = go.Add<tk2dSprite>();
        go.Add<MeshRenderer>();
        // The token's collider has the same 66 by 66 face as the tab but is 30 deep.
        go.Add<BoxCollider>().size = new Vector3(66, 66, 30);
        t.Info = new TokenInfo();
        // These child objects start inactive, except LevelItemParticle, which stays active but
        // does not play on awake.
        t.tokenSpriteUpLayer = Go("tokenSpriteUpLayer", go.transform, false).Add<tk2dSprite>();
        t.ItemSprite = Go("ItemSprite", go.transform, false).Add<SpriteRenderer>();
        // ItemSprite is scaled by 100, like Teia.
        t.ItemSprite.transform.localScale = Vector3.one * 100;
        t.LevelItemParticle = Go("LevelItemParticle", go.transform).Add<ParticleSystem>();
        t.LevelItemParticle.playOnAwake = false;
        t.FocoPoder = Go("FocoPoder", go.transform, false); t.FocoPoderTop = Go("FocoPoderTop", go.transform, false); t.NotValid = Go("NotValid", go.transform, false);
        t.BurnEffect = Go("BurnEffect", go.transform, false).Add<tk2dClippedSprite>();
        t.Web = Go("Web", go.transform, false).Add<SpriteRenderer>();
        return go;
    }

    static GameObject LevelObjectivePrefab()
    {
        var go = Ui("LevelObjective");
        go.Add<Image>();
        var o = go.Add<LevelObjective>();
        o.ObjectiveSprite = Img("ObjectiveSprite", go.transform);
        o.label = Label("label", go.transform);
        // Completed and Help start inactive; HelpText is placed under the Help CanvasGroup.
        o.Completed = Ui("Completed", go.transform, false);
        o.Help = Ui("Help", go.transform, false).Add<CanvasGroup>();
        o.HelpText = Label("HelpText", o.Help.transform);
        // Each objective instance starts with its own new BoardObjective and BoardLevelItem.
        o.Objective = new BoardObjective(0);
        o.ObjectiveItem = new BoardLevelItem { Item = "" };
        return go;
    }

    /// <summary>
    /// Creates the dialog's UI object inactive and returns what Dlg makes of it. The out parameter
    /// gives callers the GameObject so they can add the form component and its buttons.
    /// </summary>
    static Dialog LevelDialog(string name, Transform parent, out GameObject go)
    {
        go = Ui(name, parent, false);
        return Dlg(go);
    }

    static void LevelScene()
    {
        var uiCamera = Go("CameraInterface");
        // The Camera has to be on CameraInterface before BoardObject reads it with
        // GetComponent<Camera>.
        uiCamera.Add<Camera>();
        var li = Go("LevelInterface").Add<LevelInterface>();
        li.CameraInterface = uiCamera.Add<tk2dCamera>();
        li.TemBonusPowerUp = 30; // seconds of play before the bonus power-up helper (help on, once per player)
        var board = BoardObject(false, uiCamera.GetComponent<Camera>());
        // The pool is created right after the board, and its return value is not kept here.
        BoardItemsPool();
        li.SoundGroudCreator = Go("SoundGroupCreator").Add<DynamicSoundGroupCreator>();

        var canvas = Canvas("LevelCanvas").transform;
        var level = Go("Level").Add<Level>();
        level.btBackToEditor = Btn("btBackToEditor", canvas, level, "BackToEditor").gameObject;
        Btn("btMenu", canvas, li, "Menu");

        // Hint arrow in the board world, and the spiders in the interface world, away from the board.
        var arrow = Go("HintArrow", null, false);
        li.HintArrow = arrow.Add<HintArrow>();
        li.HintArrow.Arrow = Go("Arrow", arrow.transform).Add<tk2dSprite>();
        var spiders = Go("Spiders");
        // The spiders are parked far off the board, at x -2000 and z -5000.
        spiders.transform.localPosition = new Vector3(-2000, 0, -5000);
        for (int i = 1; i <= 3; i++)
        {
            var s = Go("Spider" + i, spiders.transform).Add<Spider>();
            // y is i × 150, so spiders 1, 2 and 3 sit at 150, 300 and 450, and AranhaNumero
            // matches the name suffix.
            s.transform.localPosition = new Vector3(0, i * 150, 0);
            s.AranhaNumero = i;
            s.gameObject.Add<BoxCollider>().size = new Vector3(80, 80, 1);
            s.Sprite = Go("Sprite", s.transform).Add<tk2dSprite>();
            s.Fire = Go("Fire", s.transform, false); s.Smoke = Go("Smoke", s.transform, false);
        }

        // HUD: labels, moves, coins, score and stars, objectives.
        li.labelLevel = Label("labelLevel", canvas);
        li.labelCoin = Label("labelCoin", canvas);
        li.PanelMovements = Ui("PanelMovements", canvas).Rt();
        // PanelMovements and MovesInterface refer to the same object: one as a RectTransform, one
        // as a GameObject.
        li.MovesInterface = li.PanelMovements.gameObject;
        li.MovementsLeftLabel = Label("MovementsLeftLabel", li.PanelMovements);
        // The help panels for moves and coins start inactive.
        li.PanelHelpMovements = Ui("PanelHelpMovements", canvas, false).Rt();
        li.MovementsLeftLabelHelp = Label("MovementsLeftLabelHelp", li.PanelHelpMovements);
        li.PanelHelpCoin = Ui("PanelHelpCoin", canvas, false).Rt();
        li.labelCoinHelp = Label("labelCoinHelp", li.PanelHelpCoin);
        li.labelNoValidMoves = Label("labelNoValidMoves", canvas, "No valid moves!", false);
        li.LevelStartText = Label("LevelStartText", canvas, "", false);
        li.LevelStartImage = Img("LevelStartImage", canvas, false);
        // Turning raycastTarget off lets clicks pass through the start image to whatever lies
        // under it.
        li.LevelStartImage.raycastTarget = false;
        li.LeftBar = Ui("LeftBar", canvas).Rt();
        li.LeftBarLayout = Ui("LeftBarLayout", li.LeftBar).Rt();
        li.GoldBar = Ui("GoldBar", canvas).Rt();
        var objectives = Go("LevelObjectives", canvas).Add<LevelObjectives>();
        // The objectives are laid out in the left bar's layout object.
        objectives.ObjectivesPanel = li.LeftBarLayout.gameObject;

        var score = Ui("LevelScore", canvas).Add<LevelScore>();
        var value = Go("ScoreValue", score.transform).Add<AnimatedValue>();
        value.label = Label("labelScore", score.transform);
        // One AnimatedValue, on the ScoreValue child, is shared by the interface's labelScore and
        // the score's CurrentScore; its label is a sibling under LevelScore.
        li.labelScore = score.CurrentScore = value;
        // Each star image sits inside its own Holder object, so the star and its holder can be
        // moved or scaled separately.
        Image Star(string n) => Img(n, Ui(n + "Holder", score.transform).transform);
        score.Star1 = Star("Star1"); score.Star2 = Star("Star2"); score.Star3 = Star("Star3");
        score.ProgressBar = Img("ProgressBar", score.transform);
        score.ScoreHelp = Ui("ScoreHelp", score.transform).Add<CanvasGroup>();
        var help = score.ScoreHelp.transform;
        Image HelpStar(string n) => Img(n, Ui(n + "Holder", help).transform);
        score.Star1Help = HelpStar("Star1Help"); score.Star2Help = HelpStar("Star2Help"); score.Star3Help = HelpStar("Star3Help");
        score.ProgressBarHelp = Img("ProgressBarHelp", help);
        score.labelScore1 = Label("labelScore1", help); score.labelScore2 = Label("labelScore2", help); score.labelScore3 = Label("labelScore3", help);

        // The power-up bar has to exist before formPowerUpUnlocked is placed by the bar's sibling
        // index, and it has to come before the dialogs that are added to the same canvas after it.
        PowerUpBar(canvas);
        li.CanvasFront = Canvas("CanvasFront").Rt();

        // Dialogs, all inactive.
        li.formMenu = LevelDialog("formMenu", canvas, out var menu);
        // The formMenu component sits on the same object as the Dialog that LevelDialog returned.
        menu.Add<formMenu>();
        Btn("btRestart", menu.transform, li, "RestartLevel"); Btn("btMap", menu.transform, li, "Map"); Btn("btMainMenu", menu.transform, li, "MainMenu");
        Btn("btOptions", menu.transform, li, "Options"); Btn("btQuit", menu.transform, li, "QuitGame");
        // The close button calls CloseDialog on the menu's own Dialog and also serves as its
        // EscapeButton.
        li.formMenu.EscapeButton = Btn("btClose", menu.transform, li.formMenu, "CloseDialog");

        li.formLevelCompleted = LevelDialog("formLevelCompleted", canvas, out var done);
        var lc = done.Add<formLevelCompleted>();
        RectTransform LcStar(string n) => Ui(n, Ui(n + "Holder", done.transform).transform).Rt();
        lc.Star1 = LcStar("Star1"); lc.Star2 = LcStar("Star2"); lc.Star3 = LcStar("Star3");
        lc.labelTitle = Label("labelTitle", done.transform); lc.labelScore = Label("labelScore", done.transform);
        lc.lbTime = Label("lbTime", done.transform); lc.lbMoviments = Label("lbMoviments", done.transform);
        lc.lbRemainingMovements = Label("lbRemainingMovements", Ui("RemainingMovements", done.transform).transform);
        // The four ObjectiveCompleted entries start inactive; array index 0 to 3 holds Objective1
        // to Objective4.
        lc.Objectives = Enumerable.Range(1, 4).Select(i =>
        {
            var oc = Ui("Objective" + i, done.transform, false).Add<ObjectiveCompleted>();
            oc.spriteObjective = Img("spriteObjective", oc.transform); oc.labelQtde = Label("labelQtde", oc.transform);
            return oc;
        }).ToArray();
        // Continue calls BackToEditor on Level and is also the dialog's OkButton.
        var cont = Btn("btContinue", done.transform, level, "BackToEditor");
        lc.btContinue = cont.gameObject;
        li.formLevelCompleted.OkButton = cont;

        li.formNoMovesLeft = LevelDialog("formNoMovesLeft", canvas, out var nomoves);
        var om = nomoves.Add<formOutOfMoves>();
        var buy = Btn("btBuy", nomoves.transform, om, "Buy");
        om.btBuy = buy.Rt();
        // The coin image is a child of the Buy button, and the "Not enough coins" label starts
        // hidden.
        om.Coin = Img("Coin", buy.transform).Rt();
        om.NeedMoreCoins = Label("NeedMoreCoins", nomoves.transform, "Not enough coins", false).Rt();
        // Giving up goes back to the map through the level interface, and it is the escape action.
        li.formNoMovesLeft.EscapeButton = Btn("btGiveUp", nomoves.transform, li, "BackToMap");

        li.formEvilForces = LevelDialog("formEvilForces", canvas, out var evil);
        li.formEvilForcesImp = Ui("formEvilForcesImp", evil.transform).Rt();
        li.formEvilForcesWeb = Ui("formEvilForcesWeb", evil.transform).Rt();
        // In this dialog OK restarts the level and Escape goes back to the map.
        li.formEvilForces.OkButton = Btn("btRestart", evil.transform, li, "RestartLevel");
        li.formEvilForces.EscapeButton = Btn("btMap", evil.transform, li, "BackToMap");

        var helpGo = Ui("formHelp", canvas, false);
        // formHelp is built with Ui, not LevelDialog, so its component is added first and Dlg is
        // called only after the OK button exists; that one button is passed for both actions.
        li.formHelp = helpGo.Add<formHelp>();
        li.formHelp.labelHelp = Label("labelHelp", helpGo.transform);
        li.formHelp.Char2 = Ui("Char2", helpGo.transform).Rt(); li.formHelp.Char3 = Ui("Char3", helpGo.transform).Rt();
        li.formHelp.ShowHelp = Tgl("cbShowHelp", helpGo.transform, null, null, null, true);
        var helpOk = Btn("btOk", helpGo.transform, li.formHelp, "CloseHelp");
        Dlg(helpGo, helpOk, helpOk);
        // ArrowHelp lives under the help dialog and starts inactive.
        li.ArrowHelp = Ui("ArrowHelp", helpGo.transform, false).Add<ArrowHelp>();

        var upGo = Ui("formUpgradePowerUp", canvas, false);
        var up = li.formUpgradePowerUp = upGo.Add<PowerUpUpgrade>();
        var upBuy = Btn("btBuy", upGo.transform, up, "Buy");
        up.btBuy = upBuy.Rt();
        up.labelTitle = Label("labelTitle", upGo.transform); up.labelDescription = Label("labelDescription", upGo.transform);
        up.labelPrice = Label("labelPrice", upGo.transform); up.labelLevel = Label("labelLevel", upGo.transform);
        up.Level1 = Ui("Level1", upGo.transform).Rt(); up.Level2 = Ui("Level2", upGo.transform).Rt(); up.Level3 = Ui("Level3", upGo.transform).Rt();
        // Here too the coin image is a child of the Buy button.
        up.Coin = Img("Coin", upBuy.transform).Rt();
        up.NeedMoreCoins = Label("NeedMoreCoins", upGo.transform, "Not enough coins", false).Rt();
        up.Raio = Go("Raio", upGo.transform).Add<LightningBoltShapeSphereScript>();
        up.Image = Img("Image", upGo.transform);
        // Btn is evaluated as an argument before Dlg runs, so the close button needs the object's
        // Dialog, fetched or added here, to bind CloseDialog to.
        Dlg(upGo, upBuy, Btn("btClose", upGo.transform, upGo.GetComponent<Dialog>() ?? upGo.Add<Dialog>(), "CloseDialog"));

        var unGo = Ui("formPowerUpUnlocked", canvas, false);
        var un = li.formPowerUpUnlocked = unGo.Add<PowerUpUnlocked>();
        un.labelText = Label("labelText", unGo.transform);
        un.Char2 = Ui("Char2", unGo.transform); un.Char3 = Ui("Char3", unGo.transform);
        un.Arrow = Img("Arrow", unGo.transform);
        var unOk = Btn("btOk", unGo.transform, un, "Close");
        Dlg(unGo, unOk, unOk);
        // Under the power-up bar: the tip dims the rest, and the tool it points at takes the tap, drag
        // or upgrade click that closes it (LevelPowerUp).
        unGo.transform.SetSiblingIndex(canvas.Find("LevelPowerUpBar").GetSiblingIndex());

        li.formHelpBonusPowerUp = LevelDialog("formHelpBonusPowerUp", canvas, out var bonus);
        bonus.Add<HelpBonusPowerUp>();
        // One OK button serves as both the OkButton and the EscapeButton of the bonus help.
        li.formHelpBonusPowerUp.OkButton = li.formHelpBonusPowerUp.EscapeButton = Btn("btOk", bonus.transform, li.formHelpBonusPowerUp, "CloseDialog");
    }

    /// The power-up bar: one LevelPowerUp per power-up (Swap has no button), dragged over GameCanvas.
    static void PowerUpBar(Transform canvas)
    {
        var bar = Ui("LevelPowerUpBar", canvas).Add<LevelPowerUpBar>();
        bar.Help = Ui("Help", bar.transform).Add<CanvasGroup>();
        bar.HelpDescription = Label("HelpDescription", bar.Help.transform);
        // The order of this array sets both the order of LevelPowerUpList and the sibling order of
        // the buttons in the bar.
        foreach (var kind in new[] { LevelPowerUps.Wand, LevelPowerUps.Torch, LevelPowerUps.Stake, LevelPowerUps.Whirlwind, LevelPowerUps.Hammer, LevelPowerUps.Lightning })
        {
            var go = Ui("PowerUp_" + kind, bar.transform);
            go.Add<Image>();
            var p = go.Add<LevelPowerUp>();
            p.PowerUp = kind;
            // Each button gets its own PowerUpSave, tagged with its kind.
            p.PowerUpSave = new PowerUpSave { PowerUp = kind };
            // The enum name is lowercased, so Wand looks up "powerup_wand".
            p.Sprite = Sprite("powerup_" + kind.ToString().ToLower());
            p.GameCanvas = canvas.Rt();
            // PowerFill uses the Filled image type, so its fill amount sets how much of it shows.
            p.PowerFill = Img("PowerFill", go.transform); p.PowerFill.type = Image.Type.Filled;
            p.PowerGlow = Img("PowerGlow", go.transform);
            p.PowerUpSprite = Ui("PowerUpSprite", go.transform);
            p.ItemSprite = Img("ItemSprite", go.transform);
            p.ItemSpriteRect = p.ItemSprite.Rt();
            p.Level1 = Ui("Level1", go.transform); p.Level2 = Ui("Level2", go.transform); p.Level3 = Ui("Level3", go.transform);
            p.GlowHalo = Ui("GlowHalo", go.transform).Rt();
            p.btUpgrade = Btn("btUpgrade", go.transform, p, "Upgrade").gameObject;
            p.Raio = Go("Raio", go.transform).Add<LightningBoltShapeSphereScript>();
            bar.LevelPowerUpList.Add(p);
        }
    }
}
