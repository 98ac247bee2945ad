/*
 * Tests the level scene: every level file, the opening board, swaps, hints and shuffles,
 * completion and its saving, stars, ingredient credit, buying moves, relaxed mode, the menu and
 * the tutorial tips. The Ids, Line, AnyLine and Swap helpers model the board as a grid of
 * plain-token ids and find lines of three and swaps on it by their own rules, so the tests do not
 * lean on the game's own move check. Play reopens a level through the main menu, and most tests
 * open theirs with Game.AtLevel and NoHelp so no tip covers the board. Board state is read from
 * Board.board, the save from Main.main.player.SaveData, and sounds from MasterAudio.Played.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // A new player Ann in challenge mode, at the given level of the map, then the level opened as
    // Map.Play opens it; setup runs on the save data first.
    static Game AtLevel(int level, Action<PlayerSaveData> setup = null, params string[] args) { return Game.AtLevel(level, setup, args); }
    static Game NewPlayer(params string[] args) { return Game.WithPlayer(args); }
    // Opens a level again from the main menu, so that the running level never sees the new number.
    static string Play(Game game, int level, params string[] then)
    {
        game.Do("open mainmenu", "wait 1");
        Save.Level = level;
        // "wait 6" lets the level finish opening; the printed output of the extra commands is
        // returned.
        return game.Do(new[] { "open level", "wait 6" }.Concat(then).ToArray());
    }
    static PlayerSaveData Save { get { return Main.main.player.SaveData; } }
    static Board B { get { return Board.board; } }
    static void NoHelp(PlayerSaveData s) { s.ShowHelp = false; }
    /// <summary>
    /// Names of the sounds played since index from; callers take MasterAudio.Played.Count just
    /// before the action they check.
    /// </summary>
    static string[] Sounds(int from) { return MasterAudio.Played.Skip(from).Select(p => p.name).ToArray(); }

    // Plain token ids on the board; anything else gets an id of its own.
    static int[,] Ids()
    {
        // Sized columns by rows, like B.Tabs.
        var ids = new int[B.Info.TotalColunas, B.Info.TotalLinhas];
        for (int c = 0; c < ids.GetLength(0); c++)
            for (int r = 0; r < ids.GetLength(1); r++)
            {
                var t = B.BoardTokenInColunaLinha(c, r);
                // Any cell without a plain token gets -1000 - c * 100 - r, a negative number of
                // its own (e.g. (2, 3) gives -1203), so no two such cells match and Line never
                // starts a line on one.
                ids[c, r] = t != null && t.Info.TipoToken == TipoToken.Token ? t.TokenID : -1000 - c * 100 - r;
            }
        return ids;
    }
    static bool Line(int[,] ids, int c, int r)
    {
        // Run counts the equal ids met when stepping from (c, r) by (dc, dr) until the edge or
        // another id, not counting the cell itself. Two opposite runs adding to 2 make three in a
        // row: ids 4 4 4 seen from the middle give Run(-1, 0) = 1 and Run(1, 0) = 1.
        int Run(int dc, int dr) { int n = 0; for (int x = c + dc, y = r + dr; x >= 0 && y >= 0 && x < ids.GetLength(0) && y < ids.GetLength(1) && ids[x, y] == ids[c, r]; x += dc, y += dr) n++; return n; }
        return ids[c, r] >= 0 && (Run(-1, 0) + Run(1, 0) >= 2 || Run(0, -1) + Run(0, 1) >= 2);
    }
    /// <summary>
    /// True when any cell of the current board lies in a horizontal or vertical line of three or
    /// more.
    /// </summary>
    static bool AnyLine() { var ids = Ids(); for (int c = 0; c < ids.GetLength(0); c++) for (int r = 0; r < ids.GetLength(1); r++) if (Line(ids, c, r)) return true; return false; }
    // Two neighbouring plain tokens whose swap makes a line, or makes none.
    static (Token, Token) Swap(bool makesLine)
    {
        var ids = Ids();
        // The first token is never on the outer ring (columns 1 to count - 2, rows likewise); its
        // partner is the cell to the right or below.
        for (int c = 1; c < ids.GetLength(0) - 1; c++)
            for (int r = 1; r < ids.GetLength(1) - 1; r++)
                foreach (var (dc, dr) in new[] { (1, 0), (0, 1) })
                {
                    Token a = B.BoardTokenInColunaLinha(c, r), b = B.BoardTokenInColunaLinha(c + dc, r + dr);
                    // Both must be plain tokens with different ids that PodeFocar accepts; equal
                    // ids would make a swap that changes nothing.
                    if (a == null || b == null || ids[c, r] < 0 || ids[c + dc, r + dr] < 0 || ids[c, r] == ids[c + dc, r + dr] || !a.PodeFocar() || !b.PodeFocar()) continue;
                    (ids[c, r], ids[c + dc, r + dr]) = (ids[c + dc, r + dr], ids[c, r]);
                    // The swap is tried on the id grid, checked at both cells, then undone so the
                    // next candidate sees the board as it is.
                    bool line = Line(ids, c, r) || Line(ids, c + dc, r + dr);
                    (ids[c, r], ids[c + dc, r + dr]) = (ids[c + dc, r + dr], ids[c, r]);
                    // Returns the first pair in column-then-row order whose result matches; throws
                    // when the board has none.
                    if (line == makesLine) return (a, b);
                }
        throw new Exception("no such swap");
    }

    [Fact]
    public void EveryLevelFileLoadsWithItsGoalsObstaclesAndIngredients()
    {
        var game = AtLevel(1, NoHelp);
        var found = new Dictionary<string, int>();
        for (int level = 1; level <= 100; level++)
        {
            // Levels 1 to 100 are opened one after another in the same game, each through the main
            // menu.
            Play(game, level);
            Assert.Equal(level, B.Info.Level);
            // A full board, a goal (at most the four that the result dialog shows), moves and a background.
            Assert.All(B.Tabs.Cast<BoardTab>().Where(t => t.Visible), t => Assert.NotNull(t.Token));
            Assert.InRange(LevelObjectives.instance.Objectives.Count, 1, 4);
            // Gold pays its coins once, so no level can ask for it again on a second try.
            Assert.Equal(0, B.Objectives.GoldTile.Qtde);
            Assert.True(B.Info.MovementsLimit > 0);
            Assert.InRange(B.Info.Background, 1, 6);
            // Adds up each ingredient's quantity over all the levels, for the check against the
            // spell book after the loop.
            foreach (var i in B.LevelItems.Items) found[i.Item] = (found.TryGetValue(i.Item, out var n) ? n : 0) + i.Qtde;
            var tokens = B.TokenList;
            if (level == 2 || level == 17) Assert.Equal(3, tokens.Count(t => t.Info.TipoToken == TipoToken.Gate));
            if (level == 3) Assert.Equal(6, B.Tabs.Cast<BoardTab>().Count(t => t.GoldTile > 0));
            if (level == 6) Assert.Equal(5, tokens.Count(t => t.PresoPattern == TabObstacle.Web));
            if (level == 9) Assert.Equal(2, Spider.SpiderList.Count);
            if (level == 11) Assert.Equal(2, B.ImpList.Count);
            if (level == 20) Assert.Equal(4, tokens.Count(t => t.Info.TipoToken == TipoToken.Rock));
            // The ingredients that BoardEditor lists for the level are its goals, e.g.:
            var items = string.Join(" ", B.LevelItems.Items.Select(i => i.Item + "x" + i.Qtde));
            if (level == 1) Assert.Equal("ingred_08x1 ingred_35x1", items);
            if (level == 11) Assert.Equal("ingred_16x3 ingred_37x1", items);
            if (level == 20) Assert.Equal("ingred_05x3 ingred_36x3", items);
            if (level == 3 || level == 12) Assert.Equal("", items);
            if (level == 21) Assert.Equal("ingred_26x3 ingred_39x3", items);
            if (level == 100) Assert.Equal("ingred_19x7 ingred_31x4 ingred_35x4", items);
        }
        // Together the levels hold just what the spell book's recipes need.
        var needs = Save.SpellList.SelectMany(sp => sp.Ingredients).GroupBy(i => i.Name).ToDictionary(g => g.Key, g => g.Sum(i => i.Qtde));
        Assert.Equal(needs.OrderBy(p => p.Key), found.OrderBy(p => p.Key));
        game.NoExceptions();
    }

    [Fact]
    public void TheLevelStartsWithAFullBoardWithoutLinesTheIntroAndTheLabels()
    {
        var game = NewPlayer();
        Save.Coin = 120;
        var look = game.Do("open level", "wait 1", "look LevelCanvas");
        Assert.Contains("LevelStartText \"Level 1 - Start!\"", look);
        Assert.Contains("LevelStartImage", look);
        // Level 1 opens with 56 tokens and, by the Line rules, no line of three yet.
        Assert.Equal(56, B.TokenList.Count);
        Assert.False(AnyLine());
        Assert.Contains("labelLevel \"Level 1\"", look);
        Assert.Contains("labelCoin \"120\"", look);
        Assert.Contains("MovementsLeftLabel \"20\"", look);
        Assert.Contains("ObjectiveSprite sprite=token1", look);
        Assert.Contains("ObjectiveSprite sprite=ingred_35", look);
        Assert.Contains("labelScore \"0\"", look);
        // The start text is gone 4 s later, and opening the level has already marked it played.
        Assert.DoesNotContain("LevelStartText", game.Do("wait 4", "look LevelCanvas"));
        Assert.True(Save.LevelInfo(1).Played);
        game.NoExceptions();
    }

    [Fact]
    public void ASwapThatMakesNoLineGoesBackAndOneThatDoesScoresCountsAMoveAndRefills()
    {
        var game = AtLevel(1, NoHelp);
        var (a, b) = Swap(false);
        var (ca, ra) = (a.AnexadoEm.Coluna, a.AnexadoEm.Linha);
        int sounds = MasterAudio.Played.Count;
        game.Do("click " + a.name, "click " + b.name, "wait 1");
        // A swap that makes no line plays the wrong-move sound, puts the token back in its cell
        // and counts no move.
        Assert.Contains("sfx-wrong-move", Sounds(sounds));
        Assert.Equal((ca, ra), (a.AnexadoEm.Coluna, a.AnexadoEm.Linha));
        Assert.Equal(0, B.Statistics.Movements);

        (a, b) = Swap(true);
        // A drag works like two clicks; the line scores at least 30, spends one of the 20 moves,
        // and the refill leaves all 56 tokens attached to cells.
        game.Do("drag " + a.name + " " + b.name, "wait 3");
        Assert.Equal(1, B.Statistics.Movements);
        Assert.True(B.Statistics.Score >= 30);
        Assert.Contains("MovementsLeftLabel \"19\"", game.Do("look PanelMovements"));
        Assert.Equal(56, B.TokenList.Count(t => t.AnexadoEm != null));

        // A far token only becomes the selection.
        var c = Swap(false).Item1;
        // far is more than 2 cells away by column plus row distance, so clicking it after c only
        // moves the selection and counts no move.
        var far = B.TokenList.First(t => t.PodeFocar() && Math.Abs(t.AnexadoEm.Coluna - c.AnexadoEm.Coluna) + Math.Abs(t.AnexadoEm.Linha - c.AnexadoEm.Linha) > 2);
        game.Do("click " + c.name, "click " + far.name, "wait 1");
        Assert.Same(far, B.TokenSelecionado);
        Assert.Equal(1, B.Statistics.Movements);
        game.NoExceptions();
    }

    [Fact]
    public void AHintArrowAfterTenIdleSecondsAndAShuffleWhenNoMoveIsLeft()
    {
        var game = AtLevel(5, NoHelp);
        Assert.False(LevelInterface.instance.HintArrow.gameObject.activeSelf);
        // By 8 s into the wait the hint arrow is shown.
        game.Do("wait 8");
        Assert.True(LevelInterface.instance.HintArrow.gameObject.activeSelf);
        // Colours in a pattern that leaves no move: every token's neighbours differ from it.
        foreach (var t in B.TokenList.Where(t => t.Info.TipoToken == TipoToken.Token))
            t.TrocaTipo("token" + ((t.AnexadoEm.Coluna + 2 * t.AnexadoEm.Linha) % 5 + 1));
        Assert.False(B.ShowHint(true));
        int sounds = MasterAudio.Played.Count;
        // Within 3 s the level shows labelNoValidMoves and plays the tornado sound; 8 s later a
        // move exists again.
        Assert.Contains("labelNoValidMoves", game.Do("wait 3", "look LevelCanvas"));
        Assert.Contains("sfx_power_tornado", Sounds(sounds));
        game.Do("wait 8");
        Assert.True(B.ShowHint(true));
        game.NoExceptions();
    }

    [Fact]
    public void ANewPlayerCompletesLevelOneSeesTheResultAndLevelTwoIsUnlockedAndSaved()
    {
        // CheatMode allows "key N"; with help on, the two tips of level 1 are closed first.
        var game = AtLevel(1, null, "CheatMode=true", "LogLevelsInfo=true");
        game.Do("wait 1", "click formHelp/btOk", "wait 3", "click formHelp/btOk", "wait 2");
        var (a, b) = Swap(true);
        game.Do("click " + a.name, "click " + b.name, "wait 3");
        Assert.Equal(1, B.Statistics.Movements);
        game.Do("key N", "wait 4");
        // Challenge mode: the 19 moves left become bonus power-ups and 500 points each.
        Assert.Equal(B.Info.MovementsLimit, B.Statistics.Movements);
        Assert.Equal(19, B.Statistics.MovementsLeftOnLevelCompleted);
        Assert.True(B.Statistics.Score >= 19 * 500);
        var look = game.Do("wait 50", "look formLevelCompleted");
        Assert.Contains("labelTitle \"Level 1 completed!\"", look);
        Assert.Contains("labelScore \"" + B.Statistics.Score + "\"", look);
        Assert.Contains("lbMoviments \"1\"", look);
        Assert.Contains("lbRemainingMovements \"19\"", look);
        // The log file in the save folder starts with its header line and a row for level 1.
        Assert.StartsWith("Level,Time,Movements,Movements Left,Score,Stars,Coins,Challenge Mode\r\n1,", File.ReadAllText(Path.Combine(game.SaveFolder, "log.csv")));
        // The moves tip, shown once three moves are made, stands over the result until closed.
        game.Do("click formHelp/btOk", "wait 1", "click btContinue", "wait 8");
        Assert.Equal("map", Engine.CurrentScene);
        Assert.True(Save.LevelInfo(1).Completed);
        Assert.Equal(2, Save.UnlockedLevel);
        // Booting again on the same folder reads the unlock and the completion back.
        var again = new Game(game);
        Assert.Equal(2, Main.main.player.SaveData.UnlockedLevel);
        Assert.True(Main.main.player.SaveData.LevelInfo(1).Completed);
        again.NoExceptions();
    }

    [Fact]
    public void StarsFollowTheThresholdsAndStaySavedAtTheirBest()
    {
        var game = AtLevel(5, NoHelp, "CheatMode=true");
        // Relaxed mode so the moves can't run out; the score is then set just above the two-star
        // threshold.
        Save.GameMode = GameMode.gmRelaxed;
        B.Statistics.Score = B.Info.Star2Score + 1;
        game.Do("key N", "wait 10");
        Assert.Equal(2, B.Statistics.Stars);
        Assert.Equal(2, Save.LevelInfo(5).Stars);
        Assert.True(formLevelCompleted.instance.Star2.gameObject.activeSelf);
        Assert.False(formLevelCompleted.instance.Star3.gameObject.activeSelf);
        game.Do("click btContinue", "wait 8");
        Play(game, 5);
        // A lower score on the replay keeps the saved two stars.
        B.Statistics.Score = B.Info.Star1Score + 1;
        game.Do("key N", "wait 10");
        Assert.Equal(2, Save.LevelInfo(5).Stars);
        // A score right on a threshold earns that star, shown and saved.
        game.Do("click btContinue", "wait 8");
        Play(game, 5);
        // A score equal to Star3Score earns three stars.
        B.Statistics.Score = B.Info.Star3Score;
        game.Do("key N", "wait 10");
        Assert.Equal(3, B.Statistics.Stars);
        Assert.Equal(3, Save.LevelInfo(5).Stars);
        Assert.True(formLevelCompleted.instance.Star3.gameObject.activeSelf);
        game.NoExceptions();
    }

    [Fact]
    public void AFirstCompletionCreditsTheIngredientsToTheSpellsAndAReplayNeitherCreditsNorLocks()
    {
        // UnlockedLevel starts at 5 so the test can see whether completing level 1 lowers it.
        var game = AtLevel(1, s => { NoHelp(s); s.UnlockedLevel = 5; }, "CheatMode=true");
        Assert.Equal(1, B.LevelItems.Items.Single(i => i.Item == "ingred_08").Qtde);
        game.Do("key N", "wait 50", "click btContinue", "wait 8");
        var spell = Save.SpellList[0];
        // The first completion credits one of each of level 1's ingredients to the first spell.
        Assert.Equal(1, spell.Ingredients.Single(i => i.Name == "ingred_08").QtdeFound);
        Assert.Equal(1, spell.Ingredients.Single(i => i.Name == "ingred_35").QtdeFound);
        Assert.Equal(5, Save.UnlockedLevel);
        Play(game, 1, "key N", "wait 50", "click btContinue", "wait 8");
        // The replay credits nothing more and keeps UnlockedLevel at 5, though Save.Level moves on
        // to 2.
        Assert.Equal(1, spell.Ingredients.Single(i => i.Name == "ingred_08").QtdeFound);
        Assert.Equal(5, Save.UnlockedLevel);
        Assert.Equal(2, Save.Level);
        game.NoExceptions();
    }

    [Fact]
    public void OutOfMovesOffersTenMovesForFiveHundredCoinsOrGivingUp()
    {
        var game = AtLevel(5, NoHelp);
        // A limit of 1 lets the one swap below spend the last move.
        B.Info.MovementsLimit = 1;
        var (a, b) = Swap(true);
        var look = game.Do("click " + a.name, "click " + b.name, "wait 3", "look formNoMovesLeft");
        Assert.Contains("btBuy", look);
        Assert.Contains("MovementsLeftLabel \"0\"", game.Do("look PanelMovements"));
        // With 0 coins Buy shows NeedMoreCoins and changes neither coins nor the limit.
        game.Do("click btBuy", "wait 0.3");
        Assert.True(LevelInterface.instance.formNoMovesLeft.GetComponent<formOutOfMoves>().NeedMoreCoins.gameObject.activeSelf);
        Assert.Equal(0, Save.Coin);
        Assert.Equal(1, B.Info.MovementsLimit);
        Save.Coin = 600;
        game.Do("wait 2", "click btBuy", "wait 2");
        // With 600 coins Buy takes 500 (600 - 500 = 100) and adds 10 moves (1 + 10 = 11), closes
        // the dialog and play goes on.
        Assert.Equal(100, Save.Coin);
        Assert.Equal(11, B.Info.MovementsLimit);
        Assert.True(B.Statistics.BoughtExtraMoves);
        Assert.True(LevelInterface.instance.Playing);
        Assert.Empty(Dialogs.Modals);
        // One move is already spent, so a limit of 1 leaves none and the dialog comes back, this
        // time to give up.
        B.Info.MovementsLimit = 1;
        game.Do("wait 3", "click btGiveUp", "wait 8");
        Assert.Equal("map", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void InRelaxedModeTheMovesNeverRunOut()
    {
        var game = AtLevel(5, s => { NoHelp(s); s.GameMode = GameMode.gmRelaxed; });
        // A limit of 0 opens no out-of-moves dialog and the moves panel is hidden, yet a swap
        // still counts as a move.
        B.Info.MovementsLimit = 0;
        game.Do("wait 3");
        Assert.Empty(Dialogs.Modals);
        Assert.False(LevelInterface.instance.PanelMovements.gameObject.activeSelf);
        var (a, b) = Swap(true);
        game.Do("click " + a.name, "click " + b.name, "wait 2");
        Assert.Equal(1, B.Statistics.Movements);
        game.NoExceptions();
    }

    [Fact]
    public void TheMenuRestartsTheLevelOrGoesToTheMap()
    {
        var game = AtLevel(5, NoHelp);
        game.Do("click btMenu", "wait 1", "click formMenu/btRestart", "wait 8");
        Assert.Equal("level", Engine.CurrentScene);
        // Restart opens the level again with no moves counted.
        Assert.Equal(0, B.Statistics.Movements);
        // Only the new board camera takes the two-finger gestures.
        var pinch = (Delegate)typeof(EasyTouch).GetField("On_PinchIn", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        Assert.Same(BoardCamera.instance, pinch.GetInvocationList().Single().Target);
        game.Do("wait 3", "click btMenu", "wait 1", "click formMenu/btMap", "wait 8");
        Assert.Equal("map", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void TutorialHintsShowOncePerPlayerOnTheirLevelAndTheHelpToggleTurnsThemOff()
    {
        // No setup, so help is on: level 1 shows two tips in order, each closed by its OK.
        var game = AtLevel(1);
        Assert.Contains("labelHelp \"help_ingredients\"", game.Do("look formHelp"));
        Assert.Contains("labelHelp \"help_swapmode\"", game.Do("wait 1", "click formHelp/btOk", "wait 3", "look formHelp"));
        game.Do("wait 1", "click formHelp/btOk", "wait 3");
        Assert.Null(GameHost.FindObject("formHelp"));
        // A closed tip is recorded in Save.Help and does not show again on a replay.
        Assert.Contains("help_swapmode", Save.Help);
        Play(game, 1);
        Assert.Null(GameHost.FindObject("formHelp"));
        Assert.Contains("labelHelp \"help_gate_1\"", Play(game, 2, "look formHelp"));
        Assert.Contains("labelHelp \"help_gate_2\"", game.Do("wait 1", "click formHelp/btOk", "wait 1", "look formHelp"));
        // Unticking cbShowHelp turns ShowHelp off, so level 6 shows no tip and records none.
        game.Do("click formHelp/cbShowHelp", "click formHelp/btOk", "wait 1");
        Assert.False(Save.ShowHelp);
        Play(game, 6, "wait 2");
        Assert.Null(GameHost.FindObject("formHelp"));
        Assert.DoesNotContain("help_web_1", Save.Help);
        game.NoExceptions();
    }
}
