/*
 * Tests the passage between scenes: the loading scene and its bar, the intro's timed panels, the
 * credits, the paywall with its store purchases, and the demo screen. Player boots a game and
 * creates Ann; OnTheMapAtLevel also sets her saved level and carries her to the map past the
 * dialogs shown there. Results are read from Engine.CurrentScene, Loading.instance, the Main.main
 * save data and the text the host prints for look, click and load commands. Some tests boot again
 * on the earlier save folder with new Game(game) to check what was saved.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class FlowTests
{
    static Game Player(params string[] args)
    {
        var game = new Game(args);
        // The same steps as Game.WithPlayer.
        game.Do("wait 3", "type edName Ann", "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1");
        return game;
    }

    [Fact]
    public void LoadLevelClosesDialogsFillsTheBarBlocksInputThenHides()
    {
        var game = Player();
        // Opening the credits closes the extras dialog and shows the loading prefab; a click while
        // it loads is answered "not taken".
        game.Do("click btExtras", "wait 1", "click Credits", "wait 0.5");
        Assert.Empty(Dialogs.Modals);
        Assert.Contains("label \"Loading...\"", game.Do("look prefab_loading"));
        Assert.Contains("not taken", game.Do("click btOptions"));
        game.Do("wait 1.5");
        // 1.5 s in, the fill bar's width lies strictly between its empty and full ends.
        Assert.InRange(Loading.instance.FillBarr.sizeDelta.x, 11, 477);
        game.Do("wait 2");
        Assert.Equal("credits", Engine.CurrentScene);
        Assert.Contains("not found", game.Do("look prefab_loading"));
        // Once the credits scene is in, the loading prefab is gone and the input block has run
        // out.
        Assert.True(Main.main.BlockedUITickCount <= 0);
        game.NoExceptions();
    }

    [Fact]
    public void FirstPlayShowsTheIntroPanelsAndSubtitlesThenTheMap()
    {
        var game = Player();
        // Times add up from the click: the first panel's subtitle by 8 s, panel two by 30 s (8 +
        // 22), panel five by 90 s (30 + 60) and the map by 105 s.
        var look = game.Do("click btPlay", "wait 8", "look");
        Assert.Contains("labelText \"intro1_1\"", look);
        Assert.DoesNotContain("Intro02", look);
        look = game.Do("wait 22", "look");
        Assert.Contains("Intro02", look);
        Assert.Contains("labelText \"intro2_1\"", look);
        look = game.Do("wait 60", "look");
        Assert.Contains("Intro05", look);
        Assert.Contains("labelText \"intro5_1\"", look);
        game.Do("wait 15");
        Assert.Equal("map", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void IntroSkipsOnceItsButtonIsInAndPlaysOnlyOnce()
    {
        var game = Player();
        // At 5 s the skip button is not there yet; at 9 s it is, and it leads to the map.
        Assert.Contains("btSkip not found", game.Do("click btPlay", "wait 5", "click btSkip"));
        game.Do("wait 4", "click btSkip", "wait 4");
        Assert.Equal("map", Engine.CurrentScene);
        // A second Play from the main menu goes straight to the map, without the intro.
        game.Do("open mainmenu", "wait 3", "click btPlay", "wait 4");
        Assert.Equal("map", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void CreditsShowTheVersionAndScrollAndGoBackOnAClickOrAtTheEnd()
    {
        var game = Player();
        game.Do("click btExtras", "wait 1", "click Credits", "wait 6");
        Assert.Contains("LabelVersion \"Version 1.04\"", game.Do("look Credits"));
        // After 6 s the Scroll object has moved, its anchored y lying between 1 and 2999.
        Assert.InRange(((RectTransform)GameHost.FindObject("Scroll").transform).anchoredPosition.y, 1, 2999);
        game.Do("click Scroll", "wait 4");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        // Left alone, the credits are still up at 40 s and back to the main menu by 50 s.
        game.Do("wait 3", "click btExtras", "wait 1", "click Credits", "wait 40");
        Assert.Equal("credits", Engine.CurrentScene);
        game.Do("wait 10");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        // A click just before the end skips once: the end's own call does not start the load over.
        game.Do("click btExtras", "wait 1", "click Credits", "wait 44", "click Scroll", "wait 1.5");
        // 1.5 s after the click at 44 s the loading group is fully shown.
        Assert.Equal(1f, Loading.instance.LoadingGroup.alpha);
        game.Do("wait 5");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        game.NoExceptions();
    }

    static Game OnTheMapAtLevel(int level, params string[] args)
    {
        var game = Player(args);
        // Set on the save before Play, so Play goes to the map at this level without the intro.
        Main.main.player.SaveData.Level = level;
        Main.main.player.SaveData.NeedShowIntro = false;
        // The story dialogue of her unlocked level 1, then the book tip, cover the map until closed.
        game.Do("click btPlay", "wait 8", "click BoxDialog/btSkip", "wait 2", "click formHelpMap/btOk", "wait 1");
        Assert.Equal("map", Engine.CurrentScene);
        return game;
    }

    [Fact]
    public void TheDefaultBuildFromLevel15GetsAPaywallThatStandsWhereBuyFailsLoadIsRefusedAndNotNowGoesBack()
    {
        var game = OnTheMapAtLevel(15);
        // With no publisher argument, Play from level 15 on the map opens the paywall.
        game.Do("click btPlay", "wait 15");
        Assert.Equal("paywall", Engine.CurrentScene);
        Assert.DoesNotContain("BlackFront", game.Do("look CanvasFront"));
        // Buy shows "Purchasing..." at once and the failure a second later, and the game stays
        // locked.
        Assert.Contains("PleaseWaitBlackLabel \"Purchasing...\"", game.Do("click btBuy", "wait 0.5", "look PleaseWait"));
        Assert.Contains("PleaseWaitBlackLabel \"The purchase failed.\"", game.Do("wait 1", "look PleaseWait"));
        Assert.False(Main.main.SaveData.UnlockedGame);
        // The host's load command refuses to open the level scene by hand.
        Assert.Contains("load: level is not a scene to open by hand", game.Do("wait 6", "load level", "wait 1"));
        Assert.Equal("paywall", Engine.CurrentScene);
        game.Do("click btNotNow", "wait 4");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        game.NoExceptions();
        // Booting again on the same save folder still finds the game locked.
        new Game(game);
        Assert.False(Main.main.SaveData.UnlockedGame);
    }

    [Fact]
    public void MapPlayBelowLevel15OrUnlockedGoesToTheLevelThroughTheLoadingScene()
    {
        // Level 14 under the IOS publisher and level 15 under the enum's default publisher both go
        // through the loading scene to "level" instead of the paywall.
        foreach (var (level, publisher) in new[] { (14, "Publisher=IOS"), (15, "Publisher=" + default(Publisher)) })
        {
            var game = OnTheMapAtLevel(level, publisher);
            game.Do("click btPlay", "wait 2");
            Assert.Equal("loading", Engine.CurrentScene);
            Assert.Equal("level", Loading.LevelToLoad);
            game.NoExceptions();
        }
    }

    [Fact]
    public void RestoreShowsOnlyForApplePublishersADemoBuildBuysOnTheStorePageAndAnApprovedPurchaseUnlocks()
    {
        var game = Player("Publisher=AndroidGoogle");
        // Under AndroidGoogle the paywall has no restore button.
        Assert.Contains("btAlready not found", game.Do("open paywall", "wait 1", "look btAlready"));
        game.NoExceptions();
        game = Player("Publisher=IOS", "Demo=true");
        // In an IOS demo build Buy opens a store page instead of a purchase, so no PleaseWait
        // panel appears, while the restore button is shown.
        var output = game.Do("open paywall", "wait 1", "look btAlready", "click btBuy", "wait 2", "look PleaseWait");
        Assert.Contains("OpenURL: http://game.example/full-version", output);
        Assert.Contains("PleaseWait not found", output);
        Assert.DoesNotContain("btAlready not found", output);
        Assert.Contains("\"No previous purchase found.\"", game.Do("click btAlready", "wait 2", "look PleaseWait"));
        game.NoExceptions();

        game = Player("Publisher=IOS");
        StandardPurchasingModule.ApproveForTests = true;
        Assert.Contains("\"Game unlocked!\"", game.Do("open paywall", "wait 1", "click btBuy", "wait 1.5", "look PleaseWait"));
        game.Do("wait 5");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        StandardPurchasingModule.ApproveForTests = false;
        game.NoExceptions();
        // Booting again as IOS on the same folder finds the unlock saved.
        new Game(game, "Publisher=IOS");
        Assert.True(Main.main.SaveData.UnlockedGame);
    }

    [Fact]
    public void DemoScreenSaysDemoVersionThenDemoEndedFromLevel17()
    {
        var game = Player("Demo=true");
        // In a demo build the main menu's Buy opens the demo screen, whose title says it is a
        // demo.
        game.Do("wait 2", "click btBuy", "wait 4");
        Assert.Contains("labelTitle \"Demo version\"", game.Do("look labelTitle"));
        Assert.Contains("OpenURL: http://store.example/full-version", game.Do("click btBuy"));
        game.Do("click btMainMenu", "wait 4");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        // At saved level 17 the same screen says the demo has ended.
        Main.main.player.SaveData.Level = 17;
        Assert.Contains("labelTitle \"The demo has ended.\"", game.Do("wait 2", "click btBuy", "wait 4", "look labelTitle"));
        game.NoExceptions();
    }
}
