using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// From a fresh boot to the editor: create Ann, confirm the game mode, then open the level
    /// editor; each wait lets the scene that the previous click started finish loading before the
    /// next click.
    /// </summary>
    static readonly string[] Open = { "wait 3", "type edName Ann", "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1", "click btLevelEditor", "wait 4" };

    static Game Editor(params string[] args)
    {
        // LevelEditor=true goes after the caller's arguments, so every game built here boots with
        // it; the assertion stops a test at once if the Open steps did not end in the editor
        // scene.
        var game = new Game(args.Concat(new[] { "LevelEditor=true" }).ToArray());
        game.Do(Open);
        Assert.Equal("editor", UnityEngine.Engine.CurrentScene);
        return game;
    }

    // The saved cells; a plain token (under a web) loads with a new random colour, so its colour is left out.
    static string Tabs()
    {
        // Blanking Token on every plain-token cell lets two boards with the same layout serialise
        // to the same string, so Assert.Equal can compare them.
        var tabs = new BoardSaveLoad(Board.board).BoardTabs;
        tabs.Where(t => t.TipoToken == TipoToken.Token).ToList().ForEach(t => t.Token = "");
        return JsonConvert.SerializeObject(tabs);
    }
    /// <summary>
    /// Tabs is indexed [column, row], so Tab(3, 3) is the cell that "click Tab3_3" paints.
    /// </summary>
    static BoardTab Tab(int c, int r) { return Board.board.Tabs[c, r]; }

    [Fact]
    public void MakesALevelSavesItLoadsItAgainAndPlaysIt()
    {
        var game = Editor();
        Assert.Contains("labelLevelName \"New\"", game.Do("look labelLevelName"));
        // Gate at (3,3), gold at (4,4) and a level item at (5,5), saved as level 30, which the
        // file name writes as three digits.
        game.Do("click btGate", "click Tab3_3", "click btGold", "click Tab4_4", "click btLevelItem", "click Tab5_5", "wait 0.1",
            "click btSaveAs", "wait 1", "click 30", "wait 1");
        Assert.True(File.Exists(Path.Combine(game.SaveFolder, "levels", "030.txt")));
        var made = Tabs();
        // An empty board saved as 29 gives the load list a second entry and leaves the board
        // without the gate.
        game.Do("click btNew", "wait 0.1", "click btSaveAs", "wait 1", "click 29", "wait 1");
        Assert.Null(Tab(3, 3).Token);
        var list = game.Do("click btLoad", "wait 1", "look formLoad/Buttons");
        // The load list shows a different base sprite for the empty level 29 than for the filled
        // level 30.
        Assert.Contains("029 sprite=base_yellow", list);
        Assert.Contains("030 sprite=base_blue", list);
        Assert.Contains("labelLevelName \"30\"", game.Do("click 030", "wait 1", "look labelLevelName"));
        Assert.Equal(TipoToken.Gate, Tab(3, 3).Token.Info.TipoToken);
        Assert.Equal(1, Tab(4, 4).GoldTile);
        Assert.Equal("ingred_01", Tab(5, 5).Token.ItemSprite.sprite.name);

        // btPrior steps from 30 to 29, whose board is empty; btNext returns to 30, so Play runs
        // the board with the gate.
        Assert.Contains("labelLevelName \"29\"", game.Do("click btPrior", "wait 0.1", "look labelLevelName"));
        Assert.Null(Tab(3, 3).Token);
        game.Do("click btNext", "wait 0.1", "click btPlay", "wait 3");
        Assert.Equal("level", UnityEngine.Engine.CurrentScene);
        game.Do("click btBackToEditor", "wait 4");
        Assert.Equal("editor", UnityEngine.Engine.CurrentScene);
        // Coming back from the level scene must restore exactly the cells taken right after the
        // first save.
        Assert.Equal(made, Tabs());
        game.NoExceptions();
    }

    [Fact]
    public void CountersStarsAndTokensChangeWithTheirButtons()
    {
        var game = Editor();
        // The expected labels are the editor's defaults for a new level after one or two presses
        // of each button.
        var look = game.Do("click btMoreMovimentsLimit", "click btLessLevelGold", "click btMoreSpiders", "click btMoreSpiders", "click btPriorBackground",
            "click btMoreLevelItems", "click btLessSpidersMovements", "wait 0.1", "look EditorCanvas");
        Assert.Contains("labelMovimentsLimitValue \"101\"", look);
        Assert.Equal(249, Board.board.Info.LevelGold);
        Assert.Contains("labelSpiders \"2\"", look);
        Assert.Contains("labelBackground \"6\"", look);
        Assert.Contains("labelMaxLevelItems \"5\"", look);
        Assert.Contains("labelSpidersMovements \"Moves: 4\"", look);

        // Stars follow the objectives while auto-calculation is on; a star button takes over.
        game.Do("click btObjectives", "wait 1", "click objGate/btPlus", "click objGate/btPlus", "wait 0.1");
        Assert.Contains("label1Star \"5000\"", game.Do("look label1Star"));
        // One press of btPlus1Star moves 5000 to 5010; changing a star by hand clears
        // cbAutoCalculate, so the objectives no longer set the stars.
        look = game.Do("click formObjectives/btClose", "wait 1", "click btPlus1Star", "click btMinus3Star", "wait 0.1", "look EditorCanvas");
        Assert.Contains("label1Star \"5010\"", look);
        Assert.Contains("label3Star \"7490\"", look);
        Assert.Contains("cbAutoCalculate [off]", look);

        // Clicking token1 and token6 toggles them: token1 leaves the list and token6 joins it, and
        // the first token objective moves to token2, the first token still available.
        look = game.Do("click btAvailableTokens", "wait 1", "click token1", "click token6", "click btAvailableTokens", "wait 1", "look EditorCanvas");
        Assert.Equal(new[] { "token2", "token3", "token4", "token5", "token6" }, Board.board.Info.AvailableTokens);
        Assert.Equal("token2", Board.board.Objectives.Token1.spriteId);
        Assert.Contains("Token5 sprite=token6", look);
        game.NoExceptions();
    }

    [Fact]
    public void EachToolPaintsItsTabAndSaveAndLoadGiveTheSameBoard()
    {
        var game = Editor();
        // btTab on a cell hides it (Visible false).
        game.Do("click btTab", "click Tab0_0");
        Assert.False(Tab(0, 0).Visible);
        string[] tools = { "btGold", "btMetal", "btWeb", "btRock", "btGate", "btImp", "btIce", "btNoSpawn", "btEmpty", "btPowerUp1", "btPowerUp3a", "btPowerUp3b", "btPowerUp4" };
        // The i-th tool paints Tab(i % 9 + 1, i / 9 + 2): tools 0 to 8 go to columns 1 to 9 of row
        // 2, tools 9 to 12 to columns 1 to 4 of row 3; e.g. btPowerUp1 (i = 9) lands on Tab1_3.
        for (int i = 0; i < tools.Length; i++) game.Do("click " + tools[i], "click Tab" + (i % 9 + 1) + "_" + (i / 9 + 2));
        // Gold clicked twice on the same cell sets it and clears it again, while Tab(1, 2) keeps
        // the gold painted in the loop.
        game.Do("click btGold", "click Tab1_3", "click Tab1_3", "wait 0.1");
        Assert.Equal(1, Tab(1, 2).GoldTile);
        Assert.Equal(0, Tab(1, 3).GoldTile);
        Assert.Equal(1, Tab(2, 2).MetalTile);
        Assert.Equal(TabObstacle.Web, Tab(3, 2).Token.PresoPattern);
        Assert.Equal(new[] { TipoToken.Rock, TipoToken.Gate, TipoToken.Imp, TipoToken.Ice },
            Enumerable.Range(4, 4).Select(c => Tab(c, 2).Token.Info.TipoToken));
        Assert.True(Tab(8, 2).NoSpawn);
        Assert.True(Tab(9, 2).Emptyatstart);
        Assert.Equal(new[] { TipoToken.PowerUp01, TipoToken.PowerUp03A, TipoToken.PowerUp03B, TipoToken.PowerUp04 },
            new[] { Tab(1, 3), Tab(2, 3), Tab(3, 3), Tab(4, 3) }.Select(t => t.Token.Info.TipoToken));
        // The single gate painted at (5, 2) is counted in labelLevelGate.
        Assert.Contains("labelLevelGate \"1\"", game.Do("look labelLevelGate"));

        // Rock keeps the gold under it; Tab (create) clears it.
        game.Do("click Tab7_2", "click btRock", "click Tab7_2", "click btTab", "click Tab1_2", "wait 0.1");
        Assert.Equal(1, Tab(7, 2).GoldTile);
        Assert.Equal(0, Tab(1, 2).GoldTile);

        var made = Tabs();
        // btNew must change the board, so the equality after loading 007 shows the load restored
        // it rather than leaving it unchanged.
        game.Do("click btSaveAs", "wait 1", "click 7", "wait 1", "click btNew", "wait 0.1");
        Assert.True(File.Exists(Path.Combine(game.SaveFolder, "levels", "007.txt")));
        Assert.NotEqual(made, Tabs());
        game.Do("click btLoad", "wait 1", "click 007", "wait 1");
        Assert.Equal(made, Tabs());
        game.NoExceptions();
    }
    [Fact]
    public void TwoPlayerBoardIsSavedApartPlayedFromTheEditorAndLeftBackToIt()
    {
        var game = Editor();
        // Level 1 is saved as a one-player board first; btNewTwoPlayers then makes a 17-column
        // board.
        game.Do("click btSaveAs", "wait 1", "click 1", "wait 1", "click btNewTwoPlayers", "wait 0.1");
        Assert.Equal(17, Board.board.Info.TotalColunas);
        game.Do("click btRock", "click Tab15_5", "click btSaveAs", "wait 1", "click 2", "wait 1");
        // The two-player board is written only under levels/twoplayers, not beside the one-player
        // levels.
        Assert.True(File.Exists(Path.Combine(game.SaveFolder, "levels", "twoplayers", "002.txt")));
        Assert.False(File.Exists(Path.Combine(game.SaveFolder, "levels", "002.txt")));
        game.Do("click btPlay", "wait 3");
        Assert.True(Board.board.Info.TwoPlayer);
        // Played from the editor, the two-player board sits at x = -530 and keeps the rock painted
        // at column 15.
        Assert.Equal(-530, Board.board.transform.localPosition.x);
        Assert.Equal(TipoToken.Rock, Tab(15, 5).Token.Info.TipoToken);
        game.Do("click btBackToEditor", "wait 4");
        Assert.Equal("editor", UnityEngine.Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void ShippedTwoPlayerLevelPlaysAndItsBackButtonCompletesIt()
    {
        // CheatMode=true; "load level2p" opens the shipped two-player level from the menu rather
        // than from the editor.
        var game = new Game("CheatMode=true");
        game.Do("wait 3", "type edName Ann", "click formCreatePlayer/btOk", "wait 2", "click formGameMode/Ok", "wait 1", "load level2p", "wait 3");
        Assert.Equal(17, Board.board.Info.TotalColunas);
        Assert.Equal(TipoToken.Gate, Tab(8, 5).Token.Info.TipoToken);
        // Outside the editor the back button is absent until "key D"; clicking it then leaves for
        // the map with level 1 completed and level 2 unlocked.
        Assert.Contains("not found", game.Do("look btBackToEditor"));
        game.Do("key D", "click btBackToEditor", "wait 8");
        Assert.Equal("map", UnityEngine.Engine.CurrentScene);
        Assert.True(Main.main.player.SaveData.LevelInfo(1).Completed);
        Assert.Equal(2, Main.main.player.SaveData.UnlockedLevel);
        game.NoExceptions();
    }
}
