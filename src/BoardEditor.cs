/*
 * Runs a level editor: held mouse buttons apply the selected editing operation to board tabs, and
 * toolbar buttons change level settings and save, load or play the level. Awake registers the
 * component as the static instance, makes sure the level folders exist and fills a table of level
 * items. Start sets up a board and loads the player's current level, or falls back to an empty
 * single-player board. Update turns clicks into tab edits, while FixedUpdate recounts the board's
 * contents into its Info record and refreshes every label and star score. The board's Info record
 * and the player's saved level number, where -1 marks an unsaved new level, are the state that all
 * the handlers share.
 */
using DG.Tweening;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// MonoBehaviour behind the editor scene; its public methods are the targets of UI buttons and
/// toggles, and its Unity callbacks drive editing and the display.
/// </summary>
public class BoardEditor : MonoBehaviour
{
    /// <summary>
    /// Set to true at the end of Start, once a board has been loaded or created.
    /// </summary>
    public static bool Running;

    /// <summary>
    /// Assigned in Awake; the methods that use it test it with Unity's object truth check first, so
    /// they do nothing while it is unset or destroyed.
    /// </summary>
    public static BoardEditor instance = null;

    /// <summary>
    /// Chosen by SetOperation and read by Update to decide what a left or right click does to the
    /// focused tab.
    /// </summary>
    public EditorOperation ActiveOperation;

    public Board Board;

    /// <summary>
    /// Set by SetOperation when a toolbar button is pressed and cleared at the end of every Update,
    /// so the click that picked a tool is not also applied to a tab in that frame.
    /// </summary>
    public bool IgnoreClick;

    /// <summary>
    /// The tab that the held mouse button last acted on; Update compares the focused tab against it
    /// so a drag edits each tab once, and resets it to null when no button is held.
    /// </summary>
    public BoardTab LastTabEdited;

    public BoardTab LastTabFocused;

    /// <summary>
    /// Dialogs shown through Dialogs.ShowDialog: formLoad from Load, formSave from SaveAs when the
    /// level has no number yet.
    /// </summary>
    public Dialog formLoad;
    public Dialog formSave;

    /// <summary>
    /// FixedUpdate writes this checkbox from the board's AutoCalculateScore flag, and
    /// AutoCalculateScore writes the flag back when the box is changed.
    /// </summary>
    public Toggle cbAutoCalculate;

    /// <summary>
    /// The labels below only display values; FixedUpdate and Update overwrite their text from the
    /// board's Info, apart from labelLevelSaved, which SaveOk animates.
    /// </summary>
    [Header("Runtime")]
    public TextMeshProUGUI labelLevelSaved;

    public TextMeshProUGUI labelLevelName;

    public TextMeshProUGUI labelBackground;

    public TextMeshProUGUI labelSpiders;
    
    public TextMeshProUGUI labelMaxLevelItems;

    public TextMeshProUGUI labelSpidersMovements;
    
    public TextMeshProUGUI labelAvailableTokens;

    public TextMeshProUGUI labelSize;

    public TextMeshProUGUI labelMovimentsLimitValue;

    public TextMeshProUGUI labelLevelGold;

    public TextMeshProUGUI labelLevelMetal;

    public TextMeshProUGUI labelLevelWeb;

    public TextMeshProUGUI labelLevelRock;
    
    public TextMeshProUGUI labelLevelImp;

    public TextMeshProUGUI labelLevelGate;

    public TextMeshProUGUI label1Star;

    public TextMeshProUGUI label2Star;

    public TextMeshProUGUI label3Star;

    public TextMeshProUGUI labelLevelItems;

    /// <summary>
    /// btNew, btNext and btSave are hidden by EditorNew and shown again by Load and SaveOk; btPrior
    /// is shown by Update only while the saved level number is above 1.
    /// </summary>
    public GameObject btNew, btNext, btPrior, btSave;

    /// <summary>
    /// Update calls its Update method by hand, once per frame, before handling clicks.
    /// </summary>
    public BoardEditorLevelTokens LevelTokens;

    /// <summary>
    /// Panel whose child Toggles are named after token ids; the names of the toggles that are on
    /// become the board's AvailableTokens list.
    /// </summary>
    public GameObject AvailableTokens;
    /// <summary>
    /// Created with the field so that Awake can add entries to it straight away.
    /// </summary>
    public LevelItemsImport LevelItems = new LevelItemsImport();
    /// <summary>
    /// Sprite handed to SpawnToken when the LevelItem operation places an item on a tab.
    /// </summary>
    public Sprite ActiveLevelItem;
    /// <summary>
    /// Runs before Start, so instance and the save folders are ready before any board is loaded or
    /// saved.
    /// </summary>
    public void Awake()
    {
        instance = this;
        // Both folders under the configured save folder are created when absent, so saving a
        // single-player or two-player level finds its target folder.
        if (!Directory.Exists(Path.Combine(Main.main.MainConfig.SaveFolder, "levels/")))
        {
            Directory.CreateDirectory(Path.Combine(Main.main.MainConfig.SaveFolder, "levels/"));
        }
        if (!Directory.Exists(Path.Combine(Main.main.MainConfig.SaveFolder, "levels/twoplayers/")))
        {
            Directory.CreateDirectory(Path.Combine(Main.main.MainConfig.SaveFolder, "levels/twoplayers/"));
        }

        // The "saved" label stays hidden until SaveOk shows and animates it.
        labelLevelSaved.gameObject.SetActive(false);
        // Each call passes an integer from 1 to 100, an id string and a count from 1 to 9. Some
        // integers, such as 3, 7, 12 and 17, get no entry, and others get two or three.
        LevelItems.Add(1, "ingred_08", 1);
        LevelItems.Add(1, "ingred_35", 1);
        LevelItems.Add(2, "ingred_08", 1);
        LevelItems.Add(2, "ingred_03", 1);
        LevelItems.Add(4, "ingred_23", 2);
        LevelItems.Add(5, "ingred_30", 2);
        LevelItems.Add(5, "ingred_34", 1);
        LevelItems.Add(6, "ingred_23", 1);
        LevelItems.Add(6, "ingred_34", 2);
        LevelItems.Add(8, "ingred_01", 3);
        LevelItems.Add(9, "ingred_16", 2);
        LevelItems.Add(9, "ingred_37", 1);
        LevelItems.Add(10, "ingred_01", 2);
        LevelItems.Add(10, "ingred_37", 2);
        LevelItems.Add(11, "ingred_16", 3);
        LevelItems.Add(11, "ingred_37", 1);
        LevelItems.Add(13, "ingred_02", 4);
        LevelItems.Add(14, "ingred_06", 2);
        LevelItems.Add(14, "ingred_29", 2);
        LevelItems.Add(15, "ingred_02", 2);
        LevelItems.Add(15, "ingred_10", 3);
        LevelItems.Add(16, "ingred_06", 2);
        LevelItems.Add(16, "ingred_10", 2);
        LevelItems.Add(16, "ingred_29", 1);
        LevelItems.Add(18, "ingred_05", 5);
        LevelItems.Add(19, "ingred_26", 3);
        LevelItems.Add(19, "ingred_39", 2);
        LevelItems.Add(20, "ingred_05", 3);
        LevelItems.Add(20, "ingred_36", 3);
        LevelItems.Add(21, "ingred_26", 3);
        LevelItems.Add(21, "ingred_39", 3);
        LevelItems.Add(22, "ingred_26", 3);
        LevelItems.Add(22, "ingred_36", 2);
        LevelItems.Add(22, "ingred_39", 2);
        LevelItems.Add(24, "ingred_21", 5);
        LevelItems.Add(25, "ingred_17", 2);
        LevelItems.Add(25, "ingred_27", 4);
        LevelItems.Add(26, "ingred_09", 3);
        LevelItems.Add(26, "ingred_21", 4);
        LevelItems.Add(27, "ingred_09", 5);
        LevelItems.Add(27, "ingred_17", 2);
        LevelItems.Add(28, "ingred_09", 2);
        LevelItems.Add(28, "ingred_17", 2);
        LevelItems.Add(28, "ingred_27", 4);
        LevelItems.Add(30, "ingred_25", 6);
        LevelItems.Add(31, "ingred_12", 6);
        LevelItems.Add(32, "ingred_04", 2);
        LevelItems.Add(32, "ingred_07", 5);
        LevelItems.Add(33, "ingred_12", 4);
        LevelItems.Add(33, "ingred_25", 4);
        LevelItems.Add(34, "ingred_04", 3);
        LevelItems.Add(34, "ingred_07", 5);
        LevelItems.Add(35, "ingred_04", 4);
        LevelItems.Add(35, "ingred_07", 4);
        LevelItems.Add(35, "ingred_25", 1);
        LevelItems.Add(37, "ingred_11", 5);
        LevelItems.Add(37, "ingred_35", 2);
        LevelItems.Add(38, "ingred_02", 2);
        LevelItems.Add(38, "ingred_15", 6);
        LevelItems.Add(39, "ingred_06", 6);
        LevelItems.Add(39, "ingred_35", 2);
        LevelItems.Add(40, "ingred_02", 5);
        LevelItems.Add(40, "ingred_11", 4);
        LevelItems.Add(41, "ingred_06", 4);
        LevelItems.Add(41, "ingred_15", 3);
        LevelItems.Add(41, "ingred_35", 2);
        LevelItems.Add(42, "ingred_02", 1);
        LevelItems.Add(42, "ingred_11", 2);
        LevelItems.Add(42, "ingred_15", 6);
        LevelItems.Add(44, "ingred_14", 4);
        LevelItems.Add(44, "ingred_38", 4);
        LevelItems.Add(45, "ingred_08", 5);
        LevelItems.Add(45, "ingred_16", 3);
        LevelItems.Add(46, "ingred_14", 2);
        LevelItems.Add(46, "ingred_24", 7);
        LevelItems.Add(47, "ingred_08", 6);
        LevelItems.Add(47, "ingred_38", 3);
        LevelItems.Add(48, "ingred_16", 7);
        LevelItems.Add(48, "ingred_24", 3);
        LevelItems.Add(49, "ingred_08", 2);
        LevelItems.Add(49, "ingred_24", 6);
        LevelItems.Add(49, "ingred_38", 2);
        LevelItems.Add(51, "ingred_01", 4);
        LevelItems.Add(51, "ingred_18", 3);
        LevelItems.Add(52, "ingred_05", 4);
        LevelItems.Add(52, "ingred_18", 4);
        LevelItems.Add(53, "ingred_12", 4);
        LevelItems.Add(53, "ingred_30", 5);
        LevelItems.Add(54, "ingred_12", 5);
        LevelItems.Add(54, "ingred_01", 4);
        LevelItems.Add(55, "ingred_05", 4);
        LevelItems.Add(55, "ingred_18", 6);
        LevelItems.Add(56, "ingred_05", 1);
        LevelItems.Add(56, "ingred_12", 5);
        LevelItems.Add(56, "ingred_30", 4);
        LevelItems.Add(57, "ingred_01", 6);
        LevelItems.Add(57, "ingred_12", 2);
        LevelItems.Add(57, "ingred_30", 2);
        LevelItems.Add(59, "ingred_27", 5);
        LevelItems.Add(59, "ingred_40", 3);
        LevelItems.Add(60, "ingred_28", 4);
        LevelItems.Add(60, "ingred_32", 5);
        LevelItems.Add(61, "ingred_32", 4);
        LevelItems.Add(61, "ingred_36", 5);
        LevelItems.Add(62, "ingred_27", 7);
        LevelItems.Add(62, "ingred_28", 3);
        LevelItems.Add(63, "ingred_32", 4);
        LevelItems.Add(63, "ingred_40", 6);
        LevelItems.Add(64, "ingred_27", 6);
        LevelItems.Add(64, "ingred_28", 1);
        LevelItems.Add(64, "ingred_36", 4);
        LevelItems.Add(65, "ingred_32", 2);
        LevelItems.Add(65, "ingred_36", 7);
        LevelItems.Add(65, "ingred_40", 2);
        LevelItems.Add(67, "ingred_07", 6);
        LevelItems.Add(67, "ingred_11", 3);
        LevelItems.Add(68, "ingred_17", 3);
        LevelItems.Add(68, "ingred_22", 7);
        LevelItems.Add(69, "ingred_13", 5);
        LevelItems.Add(69, "ingred_26", 5);
        LevelItems.Add(70, "ingred_07", 5);
        LevelItems.Add(70, "ingred_17", 6);
        LevelItems.Add(71, "ingred_11", 4);
        LevelItems.Add(71, "ingred_22", 7);
        LevelItems.Add(72, "ingred_07", 7);
        LevelItems.Add(72, "ingred_13", 2);
        LevelItems.Add(72, "ingred_26", 3);
        LevelItems.Add(73, "ingred_13", 5);
        LevelItems.Add(73, "ingred_22", 1);
        LevelItems.Add(73, "ingred_26", 6);
        LevelItems.Add(75, "ingred_15", 3);
        LevelItems.Add(75, "ingred_25", 6);
        LevelItems.Add(76, "ingred_09", 4);
        LevelItems.Add(76, "ingred_23", 6);
        LevelItems.Add(77, "ingred_25", 4);
        LevelItems.Add(77, "ingred_38", 7);
        LevelItems.Add(78, "ingred_23", 5);
        LevelItems.Add(78, "ingred_39", 6);
        LevelItems.Add(79, "ingred_15", 4);
        LevelItems.Add(79, "ingred_38", 8);
        LevelItems.Add(80, "ingred_09", 7);
        LevelItems.Add(80, "ingred_25", 5);
        LevelItems.Add(81, "ingred_15", 2);
        LevelItems.Add(81, "ingred_38", 5);
        LevelItems.Add(81, "ingred_39", 5);
        LevelItems.Add(82, "ingred_09", 1);
        LevelItems.Add(82, "ingred_23", 5);
        LevelItems.Add(82, "ingred_39", 7);
        LevelItems.Add(84, "ingred_10", 7);
        LevelItems.Add(84, "ingred_29", 4);
        LevelItems.Add(85, "ingred_20", 5);
        LevelItems.Add(85, "ingred_34", 6);
        LevelItems.Add(86, "ingred_03", 4);
        LevelItems.Add(86, "ingred_21", 8);
        LevelItems.Add(87, "ingred_20", 7);
        LevelItems.Add(87, "ingred_29", 5);
        LevelItems.Add(88, "ingred_03", 5);
        LevelItems.Add(88, "ingred_10", 8);
        LevelItems.Add(89, "ingred_21", 9);
        LevelItems.Add(89, "ingred_34", 4);
        LevelItems.Add(90, "ingred_10", 4);
        LevelItems.Add(90, "ingred_20", 5);
        LevelItems.Add(90, "ingred_29", 5);
        LevelItems.Add(91, "ingred_03", 4);
        LevelItems.Add(91, "ingred_21", 5);
        LevelItems.Add(91, "ingred_34", 5);
        LevelItems.Add(93, "ingred_31", 5);
        LevelItems.Add(93, "ingred_33", 7);
        LevelItems.Add(94, "ingred_18", 6);
        LevelItems.Add(94, "ingred_35", 6);
        LevelItems.Add(95, "ingred_04", 5);
        LevelItems.Add(95, "ingred_19", 8);
        LevelItems.Add(96, "ingred_18", 6);
        LevelItems.Add(96, "ingred_33", 7);
        LevelItems.Add(97, "ingred_19", 9);
        LevelItems.Add(97, "ingred_31", 5);
        LevelItems.Add(98, "ingred_04", 8);
        LevelItems.Add(98, "ingred_35", 6);
        LevelItems.Add(99, "ingred_04", 1);
        LevelItems.Add(99, "ingred_18", 5);
        LevelItems.Add(99, "ingred_33", 9);
        LevelItems.Add(100, "ingred_19", 7);
        LevelItems.Add(100, "ingred_31", 4);
        LevelItems.Add(100, "ingred_35", 4);
    }

    /// <summary>
    /// Tab size is set to 100 before the board is built. EditorNew changes it to 66 if the saved
    /// level cannot be loaded.
    /// </summary>
    private void Start()
    {
        Board.Info.TabWidth = 100;
        Board.Info.TabHeight = 100;
        // The -90 degree y rotation is the hidden pose that ShowHideAvailableTokens tests for and
        // rotates out of.
        AvailableTokens.transform.eulerAngles = new Vector3(0f, -90f, 0f);
        // Reads the toggle states into AvailableTokens before the board is built, so a new board
        // starts with the tokens already ticked in the panel.
        SetAvailableTokens();
        Board.NewBoard();
        // -1 is the unsaved marker set by EditorNew, so a player left on an unsaved level starts
        // the editor at level 1 instead.
        if (Main.main.player.SaveData.Level == -1)
        {
            Main.main.player.SaveData.Level = 1;
        }
        // When no level with that number can be loaded, a fresh 12-column single-player board is
        // built in its place, and the saved level becomes -1.
        if (!BoardSaveLoad.Load(Main.main.player.SaveData.Level, false))
        {
            EditorNew(false);
        }
        Running = true;
    }

    /// <summary>
    /// Runs on the physics tick rather than every frame. It rebuilds all totals from scratch, then
    /// pushes them and the star scores to the labels, so the display follows any edit made since
    /// the last tick.
    /// </summary>
    private void FixedUpdate()
    {
        labelBackground.text = Board.board.Info.Background.ToString();
        labelSpiders.text = Board.board.Info.Spiders.ToString();
        labelMaxLevelItems.text = Board.board.Info.MaxLevelItems.ToString();
        labelSpidersMovements.text = "Moves: " + Board.board.Info.SpidersMovements;
        labelMovimentsLimitValue.text = Board.board.Info.MovementsLimit.ToString();
        // Keeps the checkbox in step with the flag, which the star buttons switch off without
        // touching the checkbox.
        cbAutoCalculate.isOn = Board.board.Info.AutoCalculateScore;

        int MinColuna = -1, MinLinha = -1, MaxColuna = -1, MaxLinha = -1;
        // Totals are zeroed before the scan because they are counted again on every tick and not
        // kept up to date between ticks.
        Board.board.Info.TotalGold = 0;
        Board.board.Info.TotalMetal = 0;
        Board.board.Info.TotalWeb = 0;
        Board.board.Info.TotalGate = 0;
        Board.board.Info.TotalImp = 0;
        Board.board.Info.TotalRock = 0;
        Board.board.Info.TotalLevelItems = 0;
        int countTiles = 0;
        // Scans column indices 0 to TotalColunas-2 and row indices 0 to TotalLinhas-2. With 12
        // columns and 12 rows that is 11 by 11, or 121 tabs, and only visible tabs are counted.
        for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Board.board.Info.TotalLinhas - 1; j++)
            {
                if (Board.board.Tabs[i, j].Visible)
                {
                    // A tab can add to several totals: gold and metal are tile layers, while web,
                    // gate, imp and rock come from the token it holds, if any.
                    if (Board.board.Tabs[i, j].GoldTile > 0) Board.board.Info.TotalGold++;
                    if (Board.board.Tabs[i, j].MetalTile > 0) Board.board.Info.TotalMetal++;
                    // Webs are counted by the token's PresoPattern, which the Web operation in
                    // Update sets on a plain token, and not by its token type.
                    if (Board.board.Tabs[i, j].Token != null && Board.board.Tabs[i, j].Token.PresoPattern == TabObstacle.Web) Board.board.Info.TotalWeb++;
                    if (Board.board.Tabs[i, j].Token != null && Board.board.Tabs[i, j].Token.Info.TipoToken == TipoToken.Gate) Board.board.Info.TotalGate++;
                    if (Board.board.Tabs[i, j].Token != null && Board.board.Tabs[i, j].Token.Info.TipoToken == TipoToken.Imp) Board.board.Info.TotalImp++;
                    if (Board.board.Tabs[i, j].Token != null && Board.board.Tabs[i, j].Token.Info.TipoToken == TipoToken.Rock) Board.board.Info.TotalRock++;
                    // Every visible tab adds one tile to the count shown by labelSize, whatever it
                    // holds.
                    countTiles++;
                    if (MinColuna == -1 || i < MinColuna) MinColuna = i;
                    if (MinLinha == -1 || j < MinLinha) MinLinha = j;
                    if (MaxColuna == -1 || i > MaxColuna) MaxColuna = i;
                    if (MaxLinha == -1 || j > MaxLinha) MaxLinha = j;
                }
            }
        }

        // Each editor level item adds its own Qtde plus the Qtde of its item. Two entries of 2+1
        // and 3+0, for example, give a total of 6.
        foreach (EditorLevelItem li in EditorLevelItems.instance.LevelItems)
        {
            // This running sum starts from the zero set above, so the total is rebuilt on each
            // tick.
            Board.board.Info.TotalLevelItems += li.Qtde + li.item.Qtde;
        }
        labelLevelItems.text = "Level Items (" + Board.board.Info.TotalLevelItems + ")";

        labelSize.text = countTiles + " Tiles";
        labelLevelGold.text = Board.board.Info.TotalGold.ToString();
        labelLevelMetal.text = Board.board.Info.TotalMetal.ToString();
        labelLevelWeb.text = Board.board.Info.TotalWeb.ToString();
        labelLevelGate.text = Board.board.Info.TotalGate.ToString();
        labelLevelImp.text = Board.board.Info.TotalImp.ToString();
        labelLevelRock.text = Board.board.Info.TotalRock.ToString();

        // With auto-calculation on, the star scores are recomputed before being displayed; with it
        // off, the values set by the star buttons are shown unchanged.
        if (Board.board.Info.AutoCalculateScore)
            Board.board.Info.CalculateScore();
        label1Star.text = Board.board.Info.Star1Score.ToString();
        label2Star.text = Board.board.Info.Star2Score.ToString();
        label3Star.text = Board.board.Info.Star3Score.ToString();
    }

    /// <summary>
    /// Refreshes the level label and the Prior button, then turns mouse input on the focused tab
    /// into edits and refreshes the objectives while a button is held.
    /// </summary>
    private void Update()
    {
        // A level number of -1 shows as "New" until the level is saved under a number.
        labelLevelName.text = Board.board.Info.Level == -1 ? "New" : Board.board.Info.Level.ToString();
        btPrior.SetActive(Main.main.player.SaveData.Level > 1);

        LevelTokens.Update();

        // Edits happen only when no toolbar button was pressed this frame, a tab is under the
        // pointer, and that tab reports that it can be edited.
        if (!IgnoreClick && BoardTab.TabFocused && BoardTab.TabFocused.CanBeEdited())
        {
            if (Input.GetMouseButton(0))
            {
                // While the button stays down, each tab is edited only when the pointer first
                // reaches it. Holding still on a Gold tab toggles it once, not every frame.
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;
                    switch (ActiveOperation)
                    {
                        // CreateTab makes the tab visible, clears its gold and metal layers and
                        // removes its token, leaving an empty playable tab.
                        case EditorOperation.CreateTab:
                            {
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                break;
                            }
                        // Gold is a toggle: any value other than 1, including 0 or 2, becomes 1,
                        // and 1 becomes 0. Configure then refreshes the tab to match.
                        case EditorOperation.Gold:
                            {
                                if (LastTabEdited.GoldTile != 1)
                                    LastTabEdited.GoldTile = 1;
                                else
                                    LastTabEdited.GoldTile = 0;
                                LastTabEdited.Configure();
                                break;
                            }
                        case EditorOperation.Metal:
                            {
                                if (LastTabEdited.MetalTile != 1)
                                    LastTabEdited.MetalTile = 1;
                                else
                                    LastTabEdited.MetalTile = 0;
                                LastTabEdited.Configure();
                                break;
                            }
                        // Placing an obstacle or power-up keeps the tab's gold and metal layers,
                        // because SetLastTabVisible is called with false. Any token already on the
                        // tab is despawned before the new one is spawned.
                        case EditorOperation.Rock:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.Rock, null);
                                break;
                            }
                        case EditorOperation.Gate:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.Gate, null);
                                break;
                            }
                        case EditorOperation.PowerUp1:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUp01, null);
                                break;
                            }
                        case EditorOperation.PowerUp3a:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUp03A, null);
                                break;
                            }
                        case EditorOperation.PowerUp3b:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUp03B, null);
                                break;
                            }
                        case EditorOperation.PowerUp4:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.PowerUp04, null);
                                break;
                            }
                        // LevelItem, like CreateTab and Ice, clears the gold and metal layers
                        // before spawning, and it places the sprite held in ActiveLevelItem.
                        case EditorOperation.LevelItem:
                            {
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.LevelItem, ActiveLevelItem);
                                break;
                            }
                        case EditorOperation.Imp:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.Imp, null);
                                break;
                            }
                        case EditorOperation.Ice:
                            {
                                SetLastTabVisible();
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.Ice, null);
                                break;
                            }
                        // The NoSpawn and EmptyAtStart flags are toggled only on visible tabs;
                        // clicking a hidden tab with these tools does nothing.
                        case EditorOperation.NoSpawn:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.NoSpawn = !LastTabEdited.NoSpawn;
                                break;
                            }
                        case EditorOperation.EmptyAtStart:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.Emptyatstart = !LastTabEdited.Emptyatstart;
                                break;
                            }
                        // A web is a plain token with its PresoPattern set to Web, which is what
                        // FixedUpdate counts as TotalWeb.
                        case EditorOperation.Web:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                LastTabEdited.SpawnToken(false, TipoToken.Token, null);
                                // SpawnToken must have put a token on the tab by this point,
                                // because its PresoPattern is written straight after the call.
                                LastTabEdited.Token.PresoPattern = TabObstacle.Web;
                                break;
                            }
                    }
                }
                // Objectives are rebuilt on every frame the left button is held, even when the
                // pointer stays on a tab that was already edited.
                UpdateBoardObjectives();
            }
            else if (Input.GetMouseButton(1))
            {
                // The right button undoes per tab, with the same once-per-tab guard as the left
                // button. Operations without a case here, such as the power-ups, do nothing on a
                // right click.
                if (LastTabEdited != BoardTab.TabFocused)
                {
                    LastTabEdited = BoardTab.TabFocused;
                    switch (ActiveOperation)
                    {
                        // Removing a tab hides it and strips its token and its gold and metal
                        // layers. Borders are rebuilt only when the tab was visible, since only
                        // then does the outline change.
                        case EditorOperation.CreateTab:
                            {
                                if (LastTabEdited.Visible)
                                {
                                    LastTabEdited.Visible = false;
                                    if (LastTabEdited.Token)
                                        LastTabEdited.Token.Despawn();
                                    LastTabEdited.GoldTile = 0;
                                    LastTabEdited.MetalTile = 0;
                                    LastTabEdited.Configure();
                                    Board.board.CreateBorders();
                                }
                                break;
                            }
                        // These operations only remove the tab's token and leave its visibility
                        // and tile layers as they are.
                        case EditorOperation.Rock:
                        case EditorOperation.Ice:
                        case EditorOperation.Imp:
                        case EditorOperation.Gate:
                            {
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();

                                break;
                            }
                        case EditorOperation.LevelItem:
                            {
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();

                                break;
                            }
                        // Unlike the left-click toggle, a right click always clears the layer,
                        // whatever its value was.
                        case EditorOperation.Gold:
                            {
                                LastTabEdited.GoldTile = 0;
                                LastTabEdited.Configure();
                                break;
                            }
                        case EditorOperation.Metal:
                            {
                                LastTabEdited.MetalTile = 0;
                                LastTabEdited.Configure();
                                break;
                            }
                        case EditorOperation.NoSpawn:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.NoSpawn = false;
                                break;
                            }
                        case EditorOperation.EmptyAtStart:
                            {
                                if (LastTabEdited.Visible)
                                    LastTabEdited.Emptyatstart = false;
                                break;
                            }
                        // A right click with Web makes the tab visible, keeping its gold and metal
                        // layers, and then removes whatever token it holds.
                        case EditorOperation.Web:
                            {
                                SetLastTabVisible(false);
                                if (LastTabEdited.Token)
                                    LastTabEdited.Token.Despawn();
                                break;
                            }
                    }
                }
                UpdateBoardObjectives();
            }
            else
                LastTabEdited = null;
        }
        // Cleared unconditionally so that IgnoreClick, set by SetOperation, blocks tab edits for a
        // single frame only.
        IgnoreClick = false;
    }

    /// <summary>
    /// Rebuilds the objectives from the first five available tokens. It is called after edits,
    /// token changes, saves and new boards, so the objectives follow AvailableTokens.
    /// </summary>
    public void UpdateBoardObjectives()
    {
        // Objectives are cleared first, so nothing left over from an earlier list remains.
        Board.board.Objectives.Clear();
        // Slots without a matching token get string.Empty. With three tokens, for example, Token1
        // to Token3 take entries 0 to 2, while Token4 and Token5 are set to empty strings.
        Board.board.Objectives.Token1.spriteId = Board.board.Info.AvailableTokens.Count >= 1 ? Board.board.Info.AvailableTokens[0] : string.Empty;
        Board.board.Objectives.Token2.spriteId = Board.board.Info.AvailableTokens.Count >= 2 ? Board.board.Info.AvailableTokens[1] : string.Empty;
        Board.board.Objectives.Token3.spriteId = Board.board.Info.AvailableTokens.Count >= 3 ? Board.board.Info.AvailableTokens[2] : string.Empty;
        Board.board.Objectives.Token4.spriteId = Board.board.Info.AvailableTokens.Count >= 4 ? Board.board.Info.AvailableTokens[3] : string.Empty;
        Board.board.Objectives.Token5.spriteId = Board.board.Info.AvailableTokens.Count >= 5 ? Board.board.Info.AvailableTokens[4] : string.Empty;
    }

    /// <summary>
    /// Configures the edited tab and makes it visible. Gold and metal layers are wiped unless
    /// ClearGold is false, which the obstacle and power-up operations pass.
    /// </summary>
    private void SetLastTabVisible(bool ClearGold = true)
    {
        // Both tile layers are zeroed before Configure, so the tab is refreshed without them.
        if(ClearGold)
        {
            LastTabEdited.GoldTile = 0;
            LastTabEdited.MetalTile = 0;
        }
        LastTabEdited.Configure();
        // Borders are rebuilt only when visibility actually changes, so repeated edits on a
        // visible tab do not redraw the outline.
        if (!LastTabEdited.Visible)
        {
            LastTabEdited.Visible = true;
            Board.board.CreateBorders();
        }
    }

    /// <summary>
    /// Builds an empty board: 17 columns in two-player mode, otherwise 12, always 12 rows and
    /// 66-unit tabs. It marks the new level as unsaved with -1.
    /// </summary>
    public void EditorNew(bool TwoPlayerMode = false)
    {
        // Only x changes: -530 for the wider two-player board and -320 for single-player, while y
        // and z keep their current values.
        Board.board.transform.localPosition = new Vector3(TwoPlayerMode ? -530 : -320, Board.board.transform.localPosition.y, Board.board.transform.localPosition.z);
        Board.Info.TotalColunas = TwoPlayerMode ? 17 : 12;
        Board.Info.TwoPlayer = TwoPlayerMode;
        Board.Info.TotalLinhas = 12;
        Board.Info.TabWidth = 66;
        Board.Info.TabHeight = 66;

        // Next, Save and New stay hidden until Load or SaveOk shows them again. Save can still go
        // through the Save method, which opens the Save As dialog for an unnumbered level.
        btNext.SetActive(false);
        btSave.SetActive(false);
        btNew.SetActive(false);
        Board.NewBoard();
        // Both the board and the player's saved level are set to -1. Save, Play and the level
        // label use this value to treat the board as a new level.
        Board.board.Info.Level = -1;
        Main.main.player.SaveData.Level = -1;
        // Covers column indices 0 to TotalColunas-2 and row indices 0 to 10, the same range
        // FixedUpdate counts. A single-player board gets 11 by 11 visible tabs.
        for (int i = 0; i < Board.board.Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Board.board.Info.TotalLinhas - 1; j++)
            {
                Board.board.Tabs[i, j].Visible = true;
            }
        }
        // Also called from Start, where Awake has already set instance.
        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    /// <summary>
    /// Maps the pressed button's GameObject name to an editing operation. The cast requires a
    /// pointer event, since any other BaseEventData throws InvalidCastException.
    /// </summary>
    public void SetOperation(BaseEventData _item)
    {
        PointerEventData eventData = (PointerEventData)_item;
        // Each name is tested separately and at most one can match. A name not in the list leaves
        // ActiveOperation as it was.
        if (eventData.pointerPress.name == "btTab")
        {
            ActiveOperation = EditorOperation.CreateTab;
        }
        if (eventData.pointerPress.name == "btGold")
        {
            ActiveOperation = EditorOperation.Gold;
        }

        if (eventData.pointerPress.name == "btMetal")
        {
            ActiveOperation = EditorOperation.Metal;
        }
        if (eventData.pointerPress.name == "btWeb")
        {
            ActiveOperation = EditorOperation.Web;
        }
        if (eventData.pointerPress.name == "btRock")
        {
            ActiveOperation = EditorOperation.Rock;
        }
        if (eventData.pointerPress.name == "btGate")
        {
            ActiveOperation = EditorOperation.Gate;
        }

        if (eventData.pointerPress.name == "btImp")
        {
            ActiveOperation = EditorOperation.Imp;
        }
        if (eventData.pointerPress.name == "btIce")
        {
            ActiveOperation = EditorOperation.Ice;
        }
        if (eventData.pointerPress.name == "btNoSpawn")
        {
            ActiveOperation = EditorOperation.NoSpawn;
        }
        if (eventData.pointerPress.name == "btEmpty")
        {
            ActiveOperation = EditorOperation.EmptyAtStart;
        }

        if (eventData.pointerPress.name == "btPowerUp1")
        {
            ActiveOperation = EditorOperation.PowerUp1;
        }
        if (eventData.pointerPress.name == "btPowerUp3a")
        {
            ActiveOperation = EditorOperation.PowerUp3a;
        }
        if (eventData.pointerPress.name == "btPowerUp3b")
        {
            ActiveOperation = EditorOperation.PowerUp3b;
        }
        if (eventData.pointerPress.name == "btPowerUp4")
        {
            ActiveOperation = EditorOperation.PowerUp4;
        }

        // Set for any button that reaches this handler, even one whose name matched nothing.
        IgnoreClick = true;
    }

    /// <summary>
    /// Rotates the token panel between its shown pose, with zero rotation, and its hidden pose, a
    /// -90 degree turn about y, with a half-second bounce tween.
    /// </summary>
    public void ShowHideAvailableTokens()
    {
        // The Euler angle -90 set in Start reads back as about 270, so a y near 270 means the panel
        // is hidden and should rotate into view.
        if (System.Math.Abs(AvailableTokens.transform.eulerAngles.y - 270f) < 1f)
        {
            // Opening tweens to the zero rotation with a bounce at the end.
            AvailableTokens.transform.DOLocalRotate(Vector3.zero, 0.5f).SetEase(Ease.OutBounce);
        }
        else
        {
            // Closing tweens back to the -90 degree pose that Start sets, with the bounce at the
            // start.
            AvailableTokens.transform.DOLocalRotate(new Vector3(0f, -90f, 0f), 0.5f).SetEase(Ease.InBounce);
        }
    }

    /// <summary>
    /// Copies data to the UI, the reverse of SetAvailableTokens: a toggle is switched on exactly
    /// when its name is in the board's AvailableTokens.
    /// </summary>
    public void LoadAvailableTokens()
    {
        Toggle[] toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in toggles)
        {
            // Toggle names are the token ids, so any id in the list without a toggle of that name
            // is not shown here.
            toggle.isOn = Board.board.Info.AvailableTokens.Contains(toggle.name);
        }
        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
    }

    /// <summary>
    /// Copies the UI to data: rebuilds AvailableTokens from the names of the toggles that are
    /// switched on, in hierarchy order, then refreshes the objectives.
    /// </summary>
    public void SetAvailableTokens()
    {
        Board.board.Info.AvailableTokens.Clear();
        // GetComponentsInChildren without an argument skips toggles on inactive objects, so those
        // are never added.
        Toggle[] toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in toggles)
        {
            if (toggle.isOn)
            {
                Board.board.Info.AvailableTokens.Add(toggle.name);
            }
        }
        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
        // Start calls this before instance could be missing only if Awake had not run; the check
        // keeps the objectives update from running without an instance.
        if (instance)
        {
            instance.UpdateBoardObjectives();
        }
    }

    /// <summary>
    /// Objectives are rebuilt before saving. A level numbered -1 has no number yet, so it goes to
    /// the Save As dialog instead of being written.
    /// </summary>
    public void Save()
    {
        UpdateBoardObjectives();
        if(Board.board.Info.Level != -1)
            SaveOk();
        else
            SaveAs();
    }

    /// <summary>
    /// Opens the save dialog with no delay and a fade effect.
    /// </summary>
    public void SaveAs()
    {
        Dialogs.ShowDialog(formSave, 0f, ShowDialogEffect.Fade);
    }

    /// <summary>
    /// Shows the Next, Save and New buttons again before opening the load dialog.
    /// </summary>
    public void Load()
    {
        btNext.SetActive(true);
        btSave.SetActive(true);
        btNew.SetActive(true);
        Dialogs.ShowDialog(formLoad, 0f, ShowDialogEffect.Fade);
    }

    /// <summary>
    /// Writes the current board through BoardSaveLoad under its level number, records that number
    /// as the player's level, and plays a short "Level N Saved!" pop-up.
    /// </summary>
    public void SaveOk()
    {
        btNext.SetActive(true);
        btSave.SetActive(true);
        btNew.SetActive(true);
        // Syncing the saved level first makes NextLevel and PriorLevel step from the level that
        // has just been written.
        Main.main.player.SaveData.Level = Board.board.Info.Level;
        BoardSaveLoad boardSaveLoad = new BoardSaveLoad(Board.board);
        boardSaveLoad.Save();
        if (instance)
        {
            instance.UpdateBoardObjectives();
        }

        // The label is shown and scaled from zero to full size over half a second.
        labelLevelSaved.gameObject.SetActive(true);
        labelLevelSaved.text = "Level " + Board.board.Info.Level + " Saved!";
        // Starting at zero scale is what makes the first tween grow the label into view.
        labelLevelSaved.transform.localScale = new Vector3(0f, 0f, 1f);
        labelLevelSaved.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // The second tween waits one second, then shrinks the label back to zero over half a
        // second. It is visible from 0 to 1.5 seconds, and its GameObject stays active at zero
        // scale.
        labelLevelSaved.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).SetEase(Ease.InBack).SetDelay(1f);
    }

    /// <summary>
    /// Saves the current level, then tries the next number. If level 7 is shown and 8 fails to
    /// load, the saved level goes back to 7.
    /// </summary>
    public void NextLevel()
    {
        SaveOk();
        Main.main.player.SaveData.Level++;
        // BoardSaveLoad.Load returns false on failure, and the decrement undoes the step, so the
        // player's level number always names a level that exists.
        if (!BoardSaveLoad.Load(Main.main.player.SaveData.Level, false))
            Main.main.player.SaveData.Level--;
    }

    /// <summary>
    /// Saves the current level and then loads the level one number lower.
    /// </summary>
    public void PriorLevel()
    {
        SaveOk();
        Main.main.player.SaveData.Level--;
        // The load result is not checked here. Update shows the Prior button only while the saved
        // level is above 1.
        BoardSaveLoad.Load(Main.main.player.SaveData.Level, false);
    }

    /// <summary>
    /// An unsaved level, numbered -1, opens the Save As dialog and stops there, so the play scene
    /// is never loaded for a board without a number.
    /// </summary>
    public void Play()
    {
        // Returning early matters, because SaveOk would otherwise write a level numbered -1.
        if (Board.board.Info.Level == -1)
        {
            SaveAs();
            return;
        }
        SaveOk();
        // The board is saved first so that the level scene loads what is shown in the editor.
        Application.LoadLevel(Board.board.Info.TwoPlayer ? "level2p" : "level");
    }

    /// <summary>
    /// Backgrounds cycle through 1 to 6: stepping from 6 gives 7, which wraps to 1. The board then
    /// reloads its background.
    /// </summary>
    public void NextBackground()
    {
        Board.board.Info.Background++;
        // The wrap test runs after the increment, so the stored value never rests above 6.
        if (Board.board.Info.Background > 6) Board.board.Info.Background = 1;
        Board.board.LoadBackground();
    }

    /// <summary>
    /// Steps backwards with the opposite wrap: from 1 to 0, which becomes 6.
    /// </summary>
    public void PriorBackground()
    {
        Board.board.Info.Background--;
        if (Board.board.Info.Background < 1) Board.board.Info.Background = 6;
        Board.board.LoadBackground();
    }

    /// <summary>
    /// Step size depends on held keys: LeftAlt gives 100, otherwise LeftShift gives 10, otherwise
    /// 1. Alt wins when both keys are held.
    /// </summary>
    public void MoreMovimentsLimit()
    {
        // No upper bound is applied when increasing.
        Board.board.Info.MovementsLimit += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void LessMoviments()
    {
        Board.board.Info.MovementsLimit -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;

        // The floor is 0: at 5 with Shift held, 5 - 10 = -5, which is clamped to 0.
        if (Board.board.Info.MovementsLimit < 0) Board.board.Info.MovementsLimit = 0;
    }

    /// <summary>
    /// Uses the same step rules as the movement limit: Alt 100, Shift 10, otherwise 1.
    /// </summary>
    public void MoreLevelGold()
    {
        Board.board.Info.LevelGold += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    /// <summary>
    /// Decreases the level gold by the same steps and clamps the result at 0.
    /// </summary>
    public void LessLevelGold()
    {
        Board.board.Info.LevelGold -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        if (Board.board.Info.LevelGold < 0) Board.board.Info.LevelGold = 0;
    }
   
    /// <summary>
    /// Unticks every toggle, shuffles them, and ticks the first five, which then become the
    /// available tokens and the objectives.
    /// </summary>
    public void ShuffleTokens()
    {
        Board.board.Info.AvailableTokens.Clear();
        // Requires at least five toggles on active objects; with fewer, tgs[j] throws
        // IndexOutOfRangeException in the loop below.
        Toggle[] toggles = AvailableTokens.GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in toggles)
        {
            toggle.isOn = false;
        }
        // Sorting by a fresh Guid per toggle gives a random order. The original array keeps its
        // hierarchy order for the unticking loop above.
        Toggle[] tgs = toggles.OrderBy((Toggle n) => System.Guid.NewGuid()).ToArray();
        // Exactly five tokens are picked, matching the five objective slots that
        // UpdateBoardObjectives fills.
        for (int j = 0; j < 5; j++)
        {
            tgs[j].isOn = true;
            Board.board.Info.AvailableTokens.Add(tgs[j].name);
        }
        labelAvailableTokens.text = "Available Tokens (" + Board.board.Info.AvailableTokens.Count + ")";
        UpdateBoardObjectives();
    }
    
    /// <summary>
    /// No upper bound applies to the spider count here.
    /// </summary>
    public void MoreSpiders()
    {
        Board.board.Info.Spiders++;
    }

    public void MoreSpidersMovements()
    {
        Board.board.Info.SpidersMovements++;
    }

    /// <summary>
    /// The spider count is clamped at 0.
    /// </summary>
    public void LessSpiders()
    {
        Board.board.Info.Spiders--;
        if (Board.board.Info.Spiders < 0) Board.board.Info.Spiders = 0;
    }

    /// <summary>
    /// Spider movements never drop below 1, unlike the other counters, which stop at 0.
    /// </summary>
    public void LessSpidersMovements()
    {
        Board.board.Info.SpidersMovements--;
        if (Board.board.Info.SpidersMovements < 1) Board.board.Info.SpidersMovements = 1;
    }

    /// <summary>
    /// The maximum number of level items is clamped at 0.
    /// </summary>
    public void LessLevelItems()
    {
        Board.board.Info.MaxLevelItems--;
        if (Board.board.Info.MaxLevelItems < 0) Board.board.Info.MaxLevelItems = 0;
    }

    /// <summary>
    /// After an increment the clamp can only fire when the value was already negative, or when it
    /// wraps past int.MaxValue.
    /// </summary>
    public void MoreLevelItems()
    {
        Board.board.Info.MaxLevelItems++;
        if (Board.board.Info.MaxLevelItems < 0) Board.board.Info.MaxLevelItems = 0;
    }
    
    /// <summary>
    /// Called when the checkbox is changed; FixedUpdate reads the flag to decide whether to
    /// recalculate the star scores.
    /// </summary>
    public void AutoCalculateScore(bool _value)
    {
        Board.board.Info.AutoCalculateScore = _value;
    }

    /// <summary>
    /// Any manual star change switches auto-calculation off, so FixedUpdate stops overwriting the
    /// edited score, and it unticks the checkbox on the next tick.
    /// </summary>
    public void Plus1Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        // Step checks run in order: LeftControl 100, then LeftShift 1, then LeftAlt 1000,
        // otherwise 10. Holding Control and Alt together gives 100.
        Board.board.Info.Star1Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
    }

    public void Plus2Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star2Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;
    }

    public void Plus3Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star3Score += Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;

    }

    /// <summary>
    /// Lowering a star score uses the same key steps and also turns auto-calculation off.
    /// </summary>
    public void Minus1Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        // No clamp is applied, so a score of 5 lowered by the default step becomes -5.
        Board.board.Info.Star1Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;

    }

    public void Minus2Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star2Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;

    }

    public void Minus3Star()
    {
        Board.board.Info.AutoCalculateScore = false;
        Board.board.Info.Star3Score -= Input.GetKey(KeyCode.LeftControl) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 1 : Input.GetKey(KeyCode.LeftAlt) ? 1000 : 10;

    }
}
