/*
 * Plays the shipped levels through Game commands and checks special tokens, obstacles, objectives,
 * the score bar and the power-up bar, reading the results from Board.board and the player's save.
 * At opens a level with hints off. Calm recolours the board so that nothing matches by itself, and
 * Move and Line then colour a few cells and drag one token to make exactly the match a test wants.
 * Web lays a web on a plain token and updates the board's web and free-token counters the way the
 * board's own web would. The helpers only work while a level is open, and Move calls Calm each
 * time because refills bring in new colours.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Special tokens, obstacles, objectives and the power-up bar, on the shipped levels.
public class SpecialTests
{
    static Board B { get { return Board.board; } }
    static PlayerSaveData Save { get { return Main.main.player.SaveData; } }
    /// <summary>
    /// Column first, then row. Rows grow downward: row r-1 is above row r, which Line and Bottom
    /// rely on.
    /// </summary>
    static Token T(int c, int r) { return B.BoardTokenInColunaLinha(c, r); }

    // A new player Ann (hints off) at the given level, which is opened as the map opens it.
    static Game At(int level, Action<PlayerSaveData> setup = null, params string[] args)
    {
        // The caller's setup runs after ShowHelp is cleared, so a test can still turn hints back
        // on, as the bonus helper test does.
        return Game.AtLevel(level, s => { s.ShowHelp = false; setup?.Invoke(s); }, args);
    }

    // The lowest tab of a column, where an ingredient falls out of the board.
    static BoardTab Bottom(int c) { return Enumerable.Range(1, 8).Select(r => B.Tabs[c, r]).Last(t => t.Visible); }
    // Colours the plain tokens so that no line is left and only one move, at the bottom of the last
    // column, which keeps the board from being shuffled; so only the lines a test makes are played.
    static void Calm()
    {
        // Colour is (column + 2*row) mod 5 plus 1, so neighbours in a row differ by 1 and in a
        // column by 2, and no two adjacent plain tokens share a colour. For example, row 3 gives
        // token4, token5 and token1 at columns 2, 3 and 4.
        foreach (var t in B.TokenList.Where(t => t.Info.TipoToken == TipoToken.Token && t.AnexadoEm))
            t.TrocaTipo("token" + ((t.AnexadoEm.Coluna + 2 * t.AnexadoEm.Linha) % 5 + 1));
        // Two token8s stacked at the bottom of column 7 and one at (6, b-2): swapping it with (7,
        // b-2) makes a vertical three. Cells that hold something other than a plain token are left
        // alone.
        int b = Bottom(7).Linha;
        foreach (var t in new[] { T(7, b), T(7, b - 1), T(6, b - 2) }) if (t && t.Info.TipoToken == TipoToken.Token) t.TrocaTipo("token8");
    }

    // Gives the cells a colour of their own and drags the token at `from` onto `to`, which
    // completes the line; waits for the board to settle.
    static void Move(Game game, (int c, int r) from, (int c, int r) to, params (int c, int r)[] cells) { Move(game, "token9", from, to, cells); }
    /// <summary>
    /// Calm runs first so the chosen colour is the only one that can match, and `from` is coloured
    /// along with the cells. The drag swaps `from` into `to`. For example, Line(game, 2, 5) colours
    /// (2,5), (3,5) and (4,4), then drags (4,4) down to (4,5), completing columns 2 to 4 of row 5.
    /// </summary>
    static void Move(Game game, string colour, (int c, int r) from, (int c, int r) to, params (int c, int r)[] cells)
    {
        Calm();
        foreach (var (c, r) in cells.Append(from)) T(c, r).TrocaTipo(colour);
        game.Do("drag " + T(from.c, from.r).name + " " + T(to.c, to.r).name, "wait 3");
    }
    // A line of three in row r from column c, completed from above its right end.
    static void Line(Game game, int c, int r) { Move(game, (c + 2, r - 1), (c + 2, r), (c, r), (c + 1, r)); }

    /// <summary>
    /// Only tokens sitting on a tab are counted; detached ones are left out.
    /// </summary>
    static Token[] Of(TipoToken kind) { return B.TokenList.Where(t => t.Info.TipoToken == kind && t.AnexadoEm).ToArray(); }
    /// <summary>
    /// Returns null unless the cell holds a plain token without an obstacle, so callers keep the
    /// results with Where(t =&gt; t). Tests then compare how many webs were laid with the web
    /// objective's count.
    /// </summary>
    static Token Web(int c, int r)
    {
        var t = T(c, r);
        if (t != null && t.Info.TipoToken == TipoToken.Token && t.PresoPattern == TabObstacle.None) { t.PresoPattern = TabObstacle.Web; B.TotalCurrentWebs++; B.TotalTokensLivres--; return t; }
        return null;
    }
    // Taps a power-up twice: the first tap selects it, the second sets it off.
    static void SetOff(Game game, Token p) { game.Do("click " + p.name, "wait 0.3", "click " + p.name, "wait 4"); }

    [Fact]
    public void WhichMatchMakesWhichPowerUp()
    {
        var game = At(5);
        // Three in a row: no power-up (looked at before the refill can make lines of its own).
        Calm();
        foreach (var (c, r) in new[] { (2, 3), (3, 3), (4, 2) }) T(c, r).TrocaTipo("token9");
        // The 0.6 second wait reads the statistics before the refill can make matches of its own:
        // one match, no bomb and one move.
        game.Do("drag " + T(4, 2).name + " " + T(4, 3).name, "wait 0.6");
        Assert.Equal((1, 0, 1), (B.Statistics.Matchs, B.Statistics.Bomb, B.Statistics.Movements));
        game.Do("wait 3");

        // Four in a row: PowerUp01 on the line.
        Move(game, (4, 5), (4, 4), (2, 4), (3, 4), (5, 4));
        // The power-up appears on row 4, the row of the line.
        var p = Of(TipoToken.PowerUp01).Single(t => t.AnexadoEm.Linha == 4);
        Assert.Equal("onboard_powerup_01", p.tokenSprite.CurrentSprite.name);

        // Five in a row: the rocket pair that flies along a row; five in a column: along a column.
        game.Do("open level", "wait 5");
        // Row 2, columns 2 to 6, completed by dropping into (4,2); a horizontal five makes
        // PowerUp03B, and the vertical five below, column 4 rows 2 to 6, makes PowerUp03A.
        Move(game, (4, 3), (4, 2), (2, 2), (3, 2), (5, 2), (6, 2));
        Assert.Contains(Of(TipoToken.PowerUp03B), t => t.AnexadoEm.Linha == 2);
        game.Do("open level", "wait 5");
        Move(game, (5, 4), (4, 4), (4, 2), (4, 3), (4, 5), (4, 6));
        Assert.Contains(Of(TipoToken.PowerUp03A), t => t.AnexadoEm.Coluna == 4);

        // An L or a T: PowerUp04 at its corner.
        game.Do("open level", "wait 5");
        // Row 4, columns 2 to 4, and column 4, rows 2 to 4, meet at (4,4), which is where the
        // power-up must appear.
        Move(game, (4, 5), (4, 4), (2, 4), (3, 4), (4, 3), (4, 2));
        Assert.Equal(TipoToken.PowerUp04, T(4, 4).Info.TipoToken);
        game.NoExceptions();
    }

    [Fact]
    public void AMatchOfFourMakesPowerUp01WhoseTrailsBreakTheDiagonals()
    {
        var game = At(5);
        Move(game, (4, 5), (4, 4), (2, 4), (3, 4), (5, 4));
        var p = Of(TipoToken.PowerUp01).Single();
        int c = p.AnexadoEm.Coluna, r = p.AnexadoEm.Linha;
        // Webs at one and two steps along all four diagonals; cells without a plain token give
        // none, and at least four are needed for the check to mean something.
        var hit = new[] { (-1, -1), (1, -1), (-1, 1), (1, 1), (-2, -2), (2, -2), (-2, 2), (2, 2) }.Select(d => Web(c + d.Item1, r + d.Item2)).Where(t => t).ToArray();
        var spared = new[] { Web(c + 1, r), Web(c, r + 1) };
        Assert.True(hit.Length >= 4);
        SetOff(game, p);
        Assert.NotEqual(TipoToken.PowerUp01, T(c, r)?.Info.TipoToken);
        // The broken count must equal the webs laid, so every diagonal web breaks; the webs
        // directly right and below must stay.
        Assert.Equal(hit.Length, B.Objectives.Web.QtdeCompleted);
        Assert.All(spared, t => Assert.Equal(TabObstacle.Web, t.PresoPattern));
        game.NoExceptions();
    }

    [Fact]
    public void ARocketClearsItsColumnThroughWhatItTouches()
    {
        var game = At(5);
        Move(game, (5, 4), (4, 4), (4, 2), (4, 3), (4, 5), (4, 6));
        var rocket = Of(TipoToken.PowerUp03A).Single(t => t.AnexadoEm.Coluna == 4);
        int c = rocket.AnexadoEm.Coluna, r0 = rocket.AnexadoEm.Linha;
        // Every plain token in the rocket's column is webbed, and so is the column to its right.
        // All of the first must break and none of the second.
        var column = Enumerable.Range(1, 8).Select(r => Web(c, r)).Where(t => t).ToArray();
        var beside = Enumerable.Range(1, 8).Select(r => Web(c + 1, r)).Where(t => t).ToArray();
        Assert.True(column.Length >= 6);
        SetOff(game, rocket);
        Assert.NotEqual(TipoToken.PowerUp03A, T(c, r0)?.Info.TipoToken);
        Assert.Equal(column.Length, B.Objectives.Web.QtdeCompleted);
        Assert.All(beside, t => Assert.Equal(TabObstacle.Web, t.PresoPattern));
        game.NoExceptions();
    }

    [Fact]
    public void SwappingPowerUp04SetsItOffAndItsBombsBreakItsRowAndColumn()
    {
        var game = At(5);
        Move(game, (4, 5), (4, 4), (2, 4), (3, 4), (4, 3), (4, 2));
        var bomb = T(4, 4);
        Assert.Equal(TipoToken.PowerUp04, bomb.Info.TipoToken);
        // Swapped with the token above, it goes off at (4,3): row 3 and column 4.
        game.Do("wait 1");
        // Row 3 and column 4, leaving out the two cells the swap exchanges, (4,3) and (4,4); (5,5)
        // off the cross must keep its web.
        var cross = Enumerable.Range(1, 8).SelectMany(i => new[] { i == 4 ? null : Web(i, 3), i == 3 || i == 4 ? null : Web(4, i) }).Where(t => t).ToArray();
        var diagonal = Web(5, 5);
        Assert.True(cross.Length >= 9);
        game.Do("drag " + bomb.name + " " + T(4, 3).name, "wait 5");
        Assert.NotEqual(TipoToken.PowerUp04, T(4, 3)?.Info.TipoToken);
        Assert.Equal(cross.Length, B.Objectives.Web.QtdeCompleted);
        Assert.Equal(TabObstacle.Web, diagonal.PresoPattern);
        game.NoExceptions();
    }

    [Fact]
    public void AMatchBesideBreaksGatesAMatchOnWebsFreesTheirTokensAndTooManyWebsEndTheLevel()
    {
        var game = At(2);
        // On level 2 the line in row 5 breaks the two gates beside it; one gate is left and stays
        // in the objective panel.
        Line(game, 2, 5);
        Assert.Equal(2, B.Objectives.Gate.QtdeCompleted);
        Assert.Single(Of(TipoToken.Gate));
        Assert.Contains("ObjectiveSprite sprite=gate", game.Do("look LeftBarLayout"));

        game.Do("open level", "wait 1");
        // The level is changed in the save between the two opens, so the second open loads level
        // 6, which starts with webs at (2,5) and (4,5).
        Save.Level = 6;
        game.Do("open level", "wait 5");
        var webbed = new[] { T(2, 5), T(4, 5) };
        Assert.All(webbed, t => Assert.Equal(TabObstacle.Web, t.PresoPattern));
        int webs = B.TotalCurrentWebs;
        // Dragging (3,4) down between the two webs completes row 5; the webbed tokens stay in
        // place with their webs gone, and the web total drops by two.
        Move(game, (3, 4), (3, 5), (2, 5), (4, 5));
        Assert.All(webbed, t => Assert.Equal(TabObstacle.None, t.PresoPattern));
        Assert.Same(webbed[0], T(2, 5));
        Assert.Equal(2, B.Objectives.Web.QtdeCompleted);
        Assert.Equal(webs - 2, B.TotalCurrentWebs);

        // Webs over 70% of the free tokens: the evil forces win.
        foreach (var t in B.TokenList.ToArray()) if (t.AnexadoEm) Web(t.AnexadoEm.Coluna, t.AnexadoEm.Linha);
        var look = game.Do("wait 1", "look formEvilForces");
        Assert.Contains("formEvilForcesWeb", look);
        Assert.DoesNotContain("formEvilForcesImp", look);
        game.NoExceptions();
    }

    [Fact]
    public void ARockTakesTwoHitsAndIceOne()
    {
        var game = At(20);
        var rock = T(2, 6);
        // The rock at (2,6) lies under the line in row 5: after one hit it is the same token with
        // the rock_02 sprite and not yet counted, and after the second it is gone.
        Line(game, 1, 5);
        Assert.Same(rock, T(2, 6));
        Assert.Equal("rock_02", rock.tokenSprite.CurrentSprite.name);
        Assert.Equal(0, B.Objectives.Rock.QtdeCompleted);
        Line(game, 1, 5);
        Assert.NotEqual(TipoToken.Rock, T(2, 6)?.Info.TipoToken);
        Assert.Equal(2, B.Objectives.Rock.QtdeCompleted);

        T(4, 3).Despawn();
        // The ice spawned at (4,3) sits right above (4,4), part of the line in row 4, so one match
        // beside it clears it.
        B.Tabs[4, 3].SpawnToken(false, TipoToken.Ice);
        game.Do("wait 1");
        Assert.Equal("ice_obs_01", T(4, 3).tokenSprite.CurrentSprite.name);
        Line(game, 3, 4);
        Assert.Empty(Of(TipoToken.Ice));

        // A bomb of PowerUp04 is one hit as well: the rock at the end of its row cracks and stays.
        game.Do("open level", "wait 5");
        var far = T(6, 6);
        // The corner (4,5) joins row 5, columns 2 to 4, and column 4, rows 3 to 5. Swapping it
        // down to (4,6) sets it off along row 6, where the rock at (6,6) cracks and stays.
        Move(game, (4, 6), (4, 5), (2, 5), (3, 5), (4, 4), (4, 3));
        Assert.Equal(TipoToken.PowerUp04, T(4, 5).Info.TipoToken);
        game.Do("drag " + T(4, 5).name + " " + T(4, 6).name, "wait 5");
        Assert.Same(far, T(6, 6));
        Assert.Equal("rock_02", far.tokenSprite.CurrentSprite.name);
        game.NoExceptions();
    }

    [Fact]
    public void ImpsGrowAfterAMoveDieBesideAMatchAndTooManyEndTheLevel()
    {
        var game = At(11);
        Assert.Equal(2, B.ImpList.Count);
        Line(game, 3, 2);
        Assert.Equal(3, B.ImpList.Count);
        Assert.Equal(0, B.Objectives.Imp.QtdeCompleted);
        // Level 11 starts with imps at (2,7) and (6,7); after one move a third grows, and the
        // filter picks it out as the one not in either of those cells.
        var grown = B.ImpList.Select(i => i.AnexadoEm).Single(tab => !(tab.Linha == 7 && (tab.Coluna == 2 || tab.Coluna == 6)));
        Assert.True(Math.Abs(grown.Linha - 7) <= 1);

        // The imp whose upper neighbour is free dies beside a line over it.
        int c = T(2, 6).Info.TipoToken == TipoToken.Imp ? 6 : 2;
        Line(game, c == 2 ? 2 : 4, 6);
        Assert.Equal(1, B.Objectives.Imp.QtdeCompleted);
        Assert.NotEqual(TipoToken.Imp, T(c, 7)?.Info.TipoToken);

        // Imps over 70% of the free tokens: the evil forces win.
        foreach (var t in B.TokenList.Where(t => t.Info.TipoToken == TipoToken.Token).Take(30).ToArray()) t.GrowImp();
        var look = game.Do("wait 2", "look formEvilForces");
        Assert.Contains("formEvilForcesImp", look);
        Assert.DoesNotContain("formEvilForcesWeb", look);
        Assert.Equal(BoardStatus.bsNotCompleted, B.Status);
        game.Do("click formEvilForces/btMap", "wait 8");
        Assert.Equal("map", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void SpidersWebATokenAfterTheirMovesAndBurnWhenTheLevelIsDone()
    {
        var game = At(9, null, "CheatMode=true");
        Assert.Equal(2, Spider.SpiderList.Count);
        // With one movement, each of the two spiders acts after the single line, leaving two webs.
        // N, allowed by CheatMode, completes the level, after which the spiders are removed.
        B.Info.SpidersMovements = 1;
        Line(game, 2, 3);
        Assert.Equal(2, B.TotalCurrentWebs);
        Assert.Equal(2, B.TokenList.Count(t => t.PresoPattern == TabObstacle.Web));
        game.Do("key N", "wait 6");
        Assert.Empty(Spider.SpiderList);
        game.NoExceptions();
    }

    static PowerUpSave Power(LevelPowerUps p) { return Main.main.player.GetPowerUpSave(p); }

    [Fact]
    public void TheWandUnlocksOnLevelThreeWithItsPopupAndIsDraggedOntoATokenToDestroyIt()
    {
        var game = At(3);
        var wand = Power(LevelPowerUps.Wand);
        // Level 3 unlocks the wand at level 1 with 1000 tokens and leaves the torch locked; its
        // popup appears after 3 seconds and closes with OK.
        Assert.True(wand.Unlocked);
        Assert.Equal((1, 1000), (wand.Level, wand.Tokens));
        Assert.False(Power(LevelPowerUps.Torch).Unlocked);
        var look = game.Do("look LevelPowerUpBar");
        Assert.Contains("PowerUp_Wand", look);
        Assert.Contains("sprite=powerup_wand", look);
        Assert.Contains("labelText \"help_wand\"", game.Do("wait 3", "look formPowerUpUnlocked"));
        game.Do("click formPowerUpUnlocked/btOk", "wait 1");
        Assert.Null(GameHost.FindObject("formPowerUpUnlocked"));

        // Calm keeps the board from matching by itself, so the cleared count can only grow from
        // the wand. The target is marked as blocked a second after the drop.
        Calm();
        var target = T(4, 4);
        int cleared = B.Statistics.Tokens;
        game.Do("drag PowerUp_Wand " + target.name, "wait 1");
        Assert.True(target.Blocked);
        game.Do("wait 3");
        Assert.True(B.Statistics.Tokens > cleared);
        Assert.True(wand.Tokens < LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand).TokensToUnlock);
        // Each plain token cleared fills the bar again.
        Assert.True(wand.Tokens >= 1);
        game.NoExceptions();
    }

    [Fact]
    public void TheUpgradeCostsCoinsRaisesTheLevelAndIsRefusedWithoutThem()
    {
        // CheatMode is needed for N below. The upgrade to level 2 costs 1500, so with no coins the
        // buy is refused and nothing changes; with 2000 coins it succeeds, leaving 500 and closing
        // the form.
        var game = At(4, s => { var w = Power(LevelPowerUps.Wand); w.Unlocked = true; w.Level = 1; }, "CheatMode=true");
        // Level 4 shows the upgrade tip once.
        Assert.Contains("labelText \"help_upgrade\"", game.Do("wait 3", "look formPowerUpUnlocked"));
        game.Do("click PowerUp_Wand/btUpgrade", "wait 1");
        Assert.Null(GameHost.FindObject("formPowerUpUnlocked"));
        var look = game.Do("look formUpgradePowerUp");
        Assert.Contains("labelPrice \"1500\"", look);
        Assert.Contains("labelTitle \"Wand upgrade\"", look);
        Assert.Contains("labelLevel \"Upgrade to level 2\"", look);
        game.Do("click formUpgradePowerUp/btBuy", "wait 0.5");
        Assert.Contains("NeedMoreCoins", game.Do("look formUpgradePowerUp"));
        Assert.Equal((1, 0), (Power(LevelPowerUps.Wand).Level, Save.Coin));

        Save.Coin = 2000;
        game.Do("wait 2", "click formUpgradePowerUp/btBuy", "wait 1");
        Assert.Equal((2, 500), (Power(LevelPowerUps.Wand).Level, Save.Coin));
        Assert.Null(GameHost.FindObject("formUpgradePowerUp"));
        Assert.Contains("Level2", game.Do("look PowerUp_Wand"));
        // The level is completed and the game restarted from the save: the wand level 2 and the
        // recorded help_upgrade tip both survive, so the tip is not shown again.
        game.Do("key N", "wait 50", "click btContinue", "wait 8");
        var again = new Game(game);
        Assert.Equal(2, Power(LevelPowerUps.Wand).Level);
        Assert.Contains("help_upgrade", Save.Help);
        again.NoExceptions();
    }

    [Fact]
    public void ObjectivesCountDownInThePanelAndTheLevelCompletesWithTheIngredientsCollected()
    {
        var game = At(1);
        var goal = B.Objectives.Token1;
        // Level 1 asks for 9 token1s. Setting 6 as done leaves 3, and the ingredients spawned on
        // the bottom tabs of columns 3 and 5 are collected from there.
        Assert.Equal((9, "token1"), (goal.Qtde, goal.spriteId));
        Assert.Contains("label \"9\"", game.Do("look LeftBarLayout"));
        // As if the player had matched six of them already and both ingredients had come down.
        Calm();
        goal.QtdeCompleted = 6;
        foreach (var (c, item) in new[] { (3, "ingred_08"), (5, "ingred_35") })
        {
            var tab = Bottom(c);
            tab.Token.Despawn();
            tab.SpawnToken(false, TipoToken.LevelItem, B.LevelItemSprite(item));
        }
        Assert.Contains("label \"3\"", game.Do("wait 0.5", "look LeftBarLayout"));
        // Three token1s in row 3, columns 2 to 4, reach the goal. The panel then shows three
        // "Completed" entries, for the token goal and the two ingredients, and no count labels.
        Move(game, "token1", (4, 2), (4, 3), (2, 3), (3, 3));
        Assert.True(goal.QtdeCompleted >= 9);
        game.Do("wait 2");
        Assert.All(B.LevelItems.Items, i => Assert.Equal(1, i.QtdeCompleted));
        var look = game.Do("look LeftBarLayout");
        Assert.Equal(3, look.Split('\n').Count(l => l.Trim() == "Completed"));
        Assert.DoesNotContain("label \"", look);
        Assert.NotEqual(BoardStatus.bsPlaying, B.Status);
        Assert.Contains("labelTitle \"Level 1 completed!\"", game.Do("wait 50", "look formLevelCompleted"));
        game.NoExceptions();
    }

    [Fact]
    public void GoldTilesPayCoinsOnceAndMetalIsBrokenFirst()
    {
        var game = At(7);
        game.Do("wait 3", "click formPowerUpUnlocked/btOk", "wait 1");
        Assert.True(Power(LevelPowerUps.Torch).Unlocked);
        Line(game, 3, 5);
        Assert.Equal(3, B.Objectives.GoldTile.QtdeCompleted);
        // Each collected gold tile is saved as level, column and row. The three tiles of the line
        // pay 150 coins.
        Assert.Equal(new[] { "7_3_5", "7_4_5", "7_5_5" }, Save.GoldCollected.OrderBy(g => g));
        Assert.False(B.Tabs[4, 5].SpriteTokenGold.gameObject.activeSelf);
        Assert.Equal(150, Save.Coin);

        Assert.Equal(1, B.Tabs[2, 7].MetalTile);
        // The metal at (2,7) lies in the line's row, and one match breaks it.
        Line(game, 2, 7);
        Assert.Equal(0, B.Tabs[2, 7].MetalTile);
        Assert.Equal(1, B.Objectives.Metal.QtdeCompleted);

        // Played again, the collected tiles hold no gold, and no gold goal is shown that they would miss.
        game.Do("open mainmenu", "wait 1", "open level", "wait 6");
        // Reopened, the three collected tiles have no gold and three others still do. No gold goal
        // is shown.
        Assert.Equal(3, B.Tabs.Cast<BoardTab>().Count(t => t.GoldTile > 0));
        Assert.Equal(0, B.Tabs[4, 5].GoldTile);
        Assert.DoesNotContain("golden_tile", game.Do("look LeftBarLayout"));
        game.NoExceptions();
    }

    [Fact]
    public void TheScoreBarAndTheStarMarksFollowTheScore()
    {
        var game = At(5);
        var bar = UnityEngine.Object.FindObjectOfType<LevelScore>();
        Assert.Equal(0, bar.ProgressBar.fillAmount);
        // The score is set 10 below the first star, and one line must then make that star ready
        // and fill its mark, while the second star stays not ready.
        B.Statistics.Score = B.Info.Star1Score - 10;
        game.Do("wait 2");
        Assert.InRange(bar.ProgressBar.fillAmount, 0.55f, 0.59f);
        Assert.False(bar.Star1Ready);
        Line(game, 2, 3);
        Assert.True(bar.Star1Ready);
        Assert.Equal(1, bar.Star1.fillAmount);
        Assert.False(bar.Star2Ready);
        Assert.InRange(bar.ProgressBar.fillAmount, 0.59f, 0.78f);
        Assert.DoesNotContain("labelScore1", game.Do("look LevelScore"));
        game.NoExceptions();
    }

    [Fact]
    public void TheBarFillsFromTheTokensClearedAndIsReadyAtItsTarget()
    {
        var game = At(5, s => { var w = Power(LevelPowerUps.Wand); w.Unlocked = true; w.Level = 1; w.Tokens = 40; });
        var wand = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand);
        Assert.Equal(50, wand.TokensToUnlock);
        Assert.InRange(wand.PowerFill.fillAmount, 0.75f, 0.76f);
        Assert.False(wand.ReadyForUse);
        // A locked power-up gathers nothing.
        Assert.Equal(0, Power(LevelPowerUps.Torch).Tokens);
        // Lines in rows 3, 4, 5 and 6 are made until the wand is ready, at most four. The locked
        // torch stays at 0 throughout.
        for (int i = 0; i < 4 && !wand.ReadyForUse; i++) Line(game, 2, 3 + i);
        Assert.True(wand.ReadyForUse);
        Assert.Equal(1, wand.PowerFill.fillAmount);
        Assert.Equal(0, Power(LevelPowerUps.Torch).Tokens);
        game.NoExceptions();
    }

    /// <summary>
    /// Take(4) covers Wand, Torch, Stake and Whirlwind, leaving Hammer and Lightning for levels 23
    /// and 29 to unlock.
    /// </summary>
    static readonly LevelPowerUps[] All = { LevelPowerUps.Wand, LevelPowerUps.Torch, LevelPowerUps.Stake, LevelPowerUps.Whirlwind, LevelPowerUps.Hammer, LevelPowerUps.Lightning };

    [Fact]
    public void TheHammerUnlocksOnLevel23AndTheLightningOn29WithTheirPopups()
    {
        var game = At(23, s => { foreach (var p in All.Take(4)) { Power(p).Unlocked = true; Power(p).Level = 1; } });
        Assert.Equal(23, B.Info.Level);
        Assert.True(Power(LevelPowerUps.Hammer).Unlocked);
        Assert.False(Power(LevelPowerUps.Lightning).Unlocked);
        Assert.Contains("labelText \"help_hammer\"", game.Do("wait 3", "look formPowerUpUnlocked"));
        game.Do("click formPowerUpUnlocked/btOk", "wait 1");
        game.Do("open level", "wait 1");
        Save.Level = 29;
        game.Do("open level", "wait 5");
        Assert.Equal(29, B.Info.Level);
        Assert.True(Power(LevelPowerUps.Lightning).Unlocked);
        Assert.Contains("labelText \"help_lightning\"", game.Do("wait 3", "look formPowerUpUnlocked"));
        // With both unlocked, the bar shows all six power-up sprites.
        Assert.Equal(6, game.Do("look LevelPowerUpBar").Split('\n').Count(l => l.Contains("ItemSprite sprite=powerup_")));
        game.NoExceptions();
    }

    [Fact]
    public void EachPowerUpActsOnlyOnTheTokensItMarks()
    {
        // Every power-up starts unlocked at level 1 with 1000 tokens. The hammer cracks only the
        // rock under it, at (2,6), and leaves (3,6) as rock_01; using it spends all its tokens.
        var game = At(20, s => { foreach (var p in All) { Power(p).Unlocked = true; Power(p).Level = 1; Power(p).Tokens = 1000; } });
        // Hammer: the rock under it takes a hit, the rock beside it none.
        game.Do("drag PowerUp_Hammer " + T(2, 6).name, "wait 1");
        Assert.Equal("rock_02", T(2, 6).tokenSprite.CurrentSprite.name);
        Assert.Equal("rock_01", T(3, 6).tokenSprite.CurrentSprite.name);
        Assert.Equal(0, Power(LevelPowerUps.Hammer).Tokens);

        // Stake: an imp.
        T(4, 3).GrowImp();
        game.Do("wait 1", "drag PowerUp_Stake " + T(4, 3).name, "wait 1");
        Assert.Equal(1, B.Objectives.Imp.QtdeCompleted);
        Assert.Empty(B.ImpList);

        // Lightning at level 1: half of the tokens of the colour under it, that one always.
        Calm();
        var target = T(4, 4);
        // same counts plain tokens of the target's colour. With integer halving, 7 of them give
        // between 4 and 5 struck, all of that colour and including the target.
        int same = B.TokenList.Count(t => t.TokenID == target.TokenID && t.Info.TipoToken == TipoToken.Token);
        int cleared = B.Statistics.Tokens;
        game.Do("drag PowerUp_Lightning " + target.name, "wait 0.1");
        var struck = B.TokenList.Where(t => t.Blocked).ToArray();
        Assert.Contains(target, struck);
        Assert.InRange(struck.Length, same - same / 2, same - same / 2 + 1);
        Assert.All(struck, t => Assert.Equal(target.TokenID, t.TokenID));
        game.Do("wait 3");
        Assert.True(B.Statistics.Tokens - cleared >= struck.Length);

        // Whirlwind: a tap, and the board is shuffled once it is still.
        int sounds = DarkTonic.MasterAudio.MasterAudio.Played.Count;
        game.Do("click PowerUp_Whirlwind", "wait 3");
        Assert.Equal(0, Power(LevelPowerUps.Whirlwind).Tokens);
        Assert.Contains("sfx_power_tornado", DarkTonic.MasterAudio.MasterAudio.Played.Skip(sounds).Select(p => p.name));
        Assert.Contains(B.TokenList, t => t.FazendoShuffleCom != null);
        game.Do("wait 6");
        game.NoExceptions();
    }

    [Fact]
    public void TheTorchDroppedOnAWebbedTokenBurnsTheWebIsSpentAndGoesBack()
    {
        var game = At(6, s => { var t = Power(LevelPowerUps.Torch); t.Unlocked = true; t.Level = 1; t.Tokens = 1000; });
        var torch = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Torch);
        // Level 6 starts with both of these webbed. The torch burns only the one it is dropped on,
        // leaving the token in place and not blocked, then spends its tokens and returns its icon
        // to the old parent and start position.
        var (webbed, other) = (T(2, 5), T(4, 5));
        Assert.All(new[] { webbed, other }, t => Assert.Equal(TabObstacle.Web, t.PresoPattern));
        int sounds = DarkTonic.MasterAudio.MasterAudio.Played.Count;
        game.Do("drag PowerUp_Torch " + webbed.name, "wait 2");
        Assert.Contains("sfx_fireburn", DarkTonic.MasterAudio.MasterAudio.Played.Skip(sounds).Select(p => p.name));
        Assert.Equal(TabObstacle.None, webbed.PresoPattern);
        Assert.False(webbed.Blocked);
        Assert.Equal(TabObstacle.Web, other.PresoPattern);
        Assert.Equal(1, B.Objectives.Web.QtdeCompleted);
        Assert.True(Power(LevelPowerUps.Torch).Tokens < torch.TokensToUnlock);
        Assert.Same(torch.OldCanvas, torch.ItemSpriteRect.parent);
        Assert.Equal(torch.startPosition, (Vector3)torch.ItemSpriteRect.anchoredPosition);
        game.NoExceptions();
    }

    [Fact]
    public void TheBonusPowerUpHelperShowsOncePerPlayer()
    {
        var game = At(5, s => s.ShowHelp = true);
        // The scene's own countdown, which started with play.
        int left = (int)LevelInterface.instance.TemBonusPowerUp;
        Assert.InRange(left, 20, 30);
        Assert.DoesNotContain("formHelpBonusPowerUp", game.Do("wait " + (left - 1), "look LevelCanvas"));
        Assert.Contains("formHelpBonusPowerUp", game.Do("wait 3", "look LevelCanvas"));
        game.Do("click formHelpBonusPowerUp/btOk", "wait 1");
        Assert.Contains("Bonus_PoweUp", Save.Help);
        game.Do("open level", "wait 5");
        Assert.DoesNotContain("formHelpBonusPowerUp", game.Do("wait 35", "look LevelCanvas"));
        Assert.True(LevelInterface.instance.TemBonusPowerUp < 0);
        game.NoExceptions();
    }
}
