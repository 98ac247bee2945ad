/*
 * Drives the map scene through scripted input for players restored from a prepared save, and
 * checks printed "look" trees, live `Map` objects, played sounds and the scene queued to load.
 * `Saved` creates a player, lets a test edit its save data, saves, and restarts from that file.
 * Every map test therefore starts from a real load rather than from objects changed in memory.
 * `At` fills in progress up to a level, and `Sounds` slices the MasterAudio play log from a
 * recorded count. Several tests restart again with `new Game(game)` to check what the map wrote
 * back.
 */
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    // A new player Ann, saved with setup applied, then the game started again from that save.
    static Game Saved(Action<PlayerSaveData> setup = null, params string[] args)
    {
        var game = Game.WithPlayer(args);
        setup?.Invoke(Main.main.player.SaveData);
        Main.main.Save();
        // The restart keeps the same arguments, such as "Demo=true", so the flag holds in the
        // loaded game too.
        game = new Game(game, args);
        game.Do("wait 3");
        return game;
    }
    /// <summary>
    /// Sets the current and unlocked level to the same value and marks the listed dialogues as
    /// already seen, so the map does not start them again.
    /// </summary>
    static void At(PlayerSaveData s, int level, params string[] seen)
    {
        s.Level = s.UnlockedLevel = level;
        s.PlayerDialog.Dialogs.AddRange(seen);
        // Each level below the given one is completed with i % 3 + 1 stars: level 1 gets 2, level
        // 2 gets 3 and level 3 gets 1.
        for (int i = 1; i < level; i++) { s.LevelInfo(i).Completed = true; s.LevelInfo(i).Stars = i % 3 + 1; }
    }
    static PlayerSaveData Save { get { return Main.main.player.SaveData; } }
    /// <summary>
    /// Names of the sounds played since index `from`. Callers record `MasterAudio.Played.Count`
    /// just before a click so that only the click's sounds are compared.
    /// </summary>
    static string[] Sounds(int from) { return MasterAudio.Played.Skip(from).Select(p => p.name).ToArray(); }

    [Fact]
    public void NewPlayersFirstMapTellsDialogueOneThenShowsLevelOneCurrent()
    {
        var game = Saved();
        game.Do("open map");
        // The box rests above the canvas origin, as on a screen, and closing brings it back there.
        Map.instance.MapDialog.transform.position = new Vector3(0, 300, 0);
        var look = game.Do("wait 2.5", "look MapDialog");
        // The first line of dialogue1 belongs to char2, with its label on the left.
        Assert.Contains("BoxDialogTitleLeftLabel \"char2\"", look);
        Assert.Contains("labelDialog \"dialog1\"", look);
        Assert.Contains("Char2", look);
        // The next line belongs to char1, with its label on the right.
        look = game.Do("click DialogNext", "wait 0.5", "look MapDialog");
        Assert.Contains("BoxDialogTitleRightLabel \"char1\"", look);
        Assert.Contains("labelDialog \"dialog2\"", look);
        Assert.Contains("labelHelp \"help_book\"", game.Do("click btSkip", "wait 2", "look formHelpMap"));
        // After Skip the box is back at the y of 300 it was given before the dialogue began.
        Assert.Equal(300f, Map.instance.MapDialog.transform.position.y, 1);
        look = game.Do("click formHelpMap/btOk", "wait 1", "look Map");
        Assert.DoesNotContain("MapDialog", look);
        Assert.Contains("MapLevel1 sprite=level_current", look);
        Assert.Contains("MapLevel2 sprite=level_locked", look);
        Assert.Contains("labelLevel \"1\"", look);
        // The dialogue is recorded as seen once it is shown.
        Assert.Contains("dialog1", Save.PlayerDialog.Dialogs);
        game.NoExceptions();
    }

    [Fact]
    public void MapOpensAtTheSavedOffsetScrollsToTheLevelAndPlaysTheSelectedOne()
    {
        // Level 5 with a saved map offset of 1000.
        var game = Saved(s => { At(s, 5); s.MapOffSet = 1000; });
        game.Do("open map", "wait 0.1");
        // The content first opens at the saved offset, before any scroll.
        Assert.Equal(1000f, Map.instance.Content.anchoredPosition.y);
        var look = game.Do("wait 4", "look Content");
        // After scrolling the offset is 2304 - (1024 + 5 * 12.8) = 1216 for level 5.
        Assert.Equal(2304f - (1024f + 5 * 12.8f), Map.instance.Content.anchoredPosition.y, 1);
        // Levels 1 and 2 show 2 and 3 stars, as `At` set them.
        Assert.Contains("MapLevel1 sprite=level_finished\n    Star1\n    Star2\n  MapLevel2", look.Replace("\r", ""));
        Assert.Contains("MapLevel2 sprite=level_finished\n    Star1\n    Star2\n    Star3\n  MapLevel3", look.Replace("\r", ""));
        Assert.Contains("MapLevel5 sprite=level_current\n  MapLevel6 sprite=level_locked", look.Replace("\r", ""));

        int sounds = MasterAudio.Played.Count;
        game.Do("click MapLevel1", "wait 0.5");
        // A first click on an open level plays only the select sound and makes it current, without
        // loading.
        Assert.Equal(new[] { "sfx-levelselect" }, Sounds(sounds));
        Assert.Equal(1, Save.Level);
        Assert.Contains("labelLevel \"1\"", game.Do("look labelLevel"));
        Assert.Null(LoadingScreen.SceneToLoad);
        // A second click on the already current level starts loading "level".
        game.Do("click MapLevel1", "wait 0.1");
        game.NoExceptions();
        var output = game.Do("wait 5");
        Assert.Equal("level", LoadingScreen.SceneToLoad);
        // Passes when the scene has changed to "level", or when the output shows the load of
        // "level" or "loading" under way.
        Assert.True(Engine.CurrentScene == "level" || output.Contains("Scene 'level'") || output.Contains("Scene 'loading'"), output);
        new Game(game);
        Assert.Equal(1, Save.Level);
        // The saved offset is the one scrolled to for level 5, not one for the newly picked level
        // 1.
        Assert.Equal(2304f - (1024f + 5 * 12.8f), Save.MapOffSet, 1);
    }

    [Fact]
    public void DialogueSendsFoundIngredientsToTheBookAndTheHatToTheFirstCharacter()
    {
        var game = Saved(s =>
        {
            At(s, 3);
            // Every ingredient of the first spell is found, so opening the map runs the
            // spell-complete dialogue.
            foreach (var i in s.SpellList[0].Ingredients) i.QtdeFound = i.Qtde;
        });
        var look = game.Do("open map", "wait 2.5", "look MapDialog");
        Assert.Contains("IngredImage1 sprite=ingred_03", look);
        Assert.Contains("IngredImage3 sprite=ingred_35", look);
        // The ingredients fly to the book first, with no dialogue text yet.
        Assert.DoesNotContain("labelDialog \"", look);
        look = game.Do("wait 6", "look MapDialog");
        // After the ingredients, the bonus image and particles appear and dialogue10 begins.
        Assert.Contains("BonusImage sprite=spellbonus_1", look);
        Assert.Contains("GreenParticleExplode", look);
        Assert.Contains("labelDialog \"dialog10\"", look);
        Assert.DoesNotContain("Char1Hat", look);
        look = game.Do("click DialogNext", "wait 1", "look MapDialog");
        Assert.Contains("labelDialog \"dialog11\"", look);
        // The hat on the first character appears only from dialog11.
        Assert.Contains("Char1Hat", look);
        Assert.Contains("labelDialog \"dialog12\"", game.Do("click DialogNext", "wait 1", "look MapDialog"));
        // After dialog12 the box closes, the first spell is marked completed and dialog3 is
        // recorded as seen.
        Assert.Contains("look: MapDialog not found", game.Do("click DialogNext", "wait 1", "look MapDialog"));
        Assert.True(Save.SpellList[0].Completed);
        Assert.Contains("dialog3", Save.PlayerDialog.Dialogs);
        game.NoExceptions();
    }

    [Fact]
    public void BookGlowsOnAMilestoneUntilOpenedAndShowsEachSpellsIngredientsFoundOutOfNeeded()
    {
        var game = Saved(s =>
        {
            // Level 4 with dialog4 seen, so no dialogue plays. The second spell has two
            // ingredients partly or fully found.
            At(s, 4, "dialog4");
            s.SpellList[1].Ingredients[0].QtdeFound = 2;
            s.SpellList[1].Ingredients[1].QtdeFound = 2;
        });
        // The book glows and its transform tweens until the book is opened.
        Assert.Contains("GlowBook", game.Do("open map", "wait 2", "look btBook"));
        Assert.True(DOTween.IsTweening(Map.instance.btBook.transform));
        var look = game.Do("click btBook", "wait 1", "look Map").Replace("\r", "");
        Assert.DoesNotContain("GlowBook", look);
        Assert.False(DOTween.IsTweening(Map.instance.btBook.transform));
        // The book opens at the page for spell_2, with page numbers 3 and 4; Page1 is not built.
        Assert.Contains("Page2\n          labelLeftPageNumber \"3\"\n          labelRightPageNumber \"4\"\n          labelSpeelTitle \"spell_2\"\n          labelBonus \"Bonus: spellbonus_2\"", look);
        // Each row shows found out of needed; an ingredient not set here shows 0/3.
        Assert.Contains("ingred_23 \"ingred_23\"\n              Numeral \"i.\"\n              Count \"2/3\"", look);
        Assert.Contains("ingred_30 \"ingred_30\"\n              Numeral \"ii.\"\n              Count \"2/2\"", look);
        Assert.Contains("Count \"0/3\"", look);
        Assert.DoesNotContain("Page1", look);
        // Next Page swaps spell_3 in for spell_2, and Prior Page brings spell_2 back.
        look = game.Do("click btNextPage", "look formBook");
        Assert.Contains("labelSpeelTitle \"spell_3\"", look);
        Assert.DoesNotContain("Page2", look);
        Assert.Contains("labelSpeelTitle \"spell_2\"", game.Do("click btPriorPage", "look formBook"));
        // The page left open is saved as the active book page.
        Assert.Equal(2, Save.ActivePageBook);
        Assert.Contains("look: formBook not found", game.Do("click formBook/btClose", "wait 1", "look formBook"));
        game.NoExceptions();
    }

    [Fact]
    public void MenuOpensOptionsAndQuitAndBackToTheMainMenuSaves()
    {
        var game = Saved(s => At(s, 5));
        game.Do("open map", "wait 2", "click MapLevel2", "wait 0.5", "click btMenu", "wait 1");
        Assert.Contains("btMainMenu", game.Do("look formMenu"));
        Assert.Contains("formOptions", game.Do("click btOptions", "wait 1", "look Main"));
        Assert.Contains("formQuitGame", game.Do("click formOptions/btCancel", "wait 1", "click formMenu/btQuit", "wait 1", "look Main"));
        Assert.DoesNotContain("formQuitGame", game.Do("click CloseQuitGame", "wait 1", "look Main"));
        // Back to main menu queues "mainmenu"; the wait lets the scene switch complete.
        game.Do("click btMainMenu", "wait 0.1");
        Assert.Equal("mainmenu", Loading.LevelToLoad);
        game.Do("wait 4");
        Assert.Equal("mainmenu", Engine.CurrentScene);
        game.NoExceptions();
        new Game(game);
        // The level picked before leaving the map was saved.
        Assert.Equal(2, Save.Level);
    }

    [Fact]
    public void DemoSendsThePlayerFromLevel17ToTheDemoEnd()
    {
        // Demo mode at level 17, with dialog17 already seen so no dialogue comes first.
        var game = Saved(s => At(s, 17, "dialog17"), "Demo=true");
        game.Do("open map", "wait 1.5");
        // The demo end is queued only after some delay: not yet at 1.5 s, but by 2.5 s.
        Assert.NotEqual("demo", Loading.LevelToLoad);
        game.Do("wait 1");
        Assert.Equal("demo", Loading.LevelToLoad);
        game.NoExceptions();
    }

    [Fact]
    public void LockedLevelsRefuseWithTheirSound()
    {
        var game = Saved(s => At(s, 5));
        game.Do("open map", "wait 2");
        int sounds = MasterAudio.Played.Count;
        game.Do("click MapLevel6", "wait 0.5", "click MapLevel100", "wait 0.5");
        // Level 6 lies past the unlocked level 5, and both locked clicks play the locked sound.
        Assert.Equal(new[] { "sfx-levellocked", "sfx-levellocked" }, Sounds(sounds));
        // The pointer on a button shakes it, and leaving it puts it back where it stood.
        var at = GameHost.FindObject("MapLevel7").transform.localPosition;
        game.Do("click MapLevel7", "wait 0.3", "move 0 0", "wait 0.1");
        Assert.Equal(at, GameHost.FindObject("MapLevel7").transform.localPosition);
        // Neither the locked clicks nor the shaken button changed the level or started a load.
        Assert.Equal(5, Save.Level);
        Assert.Null(LoadingScreen.SceneToLoad);
        game.NoExceptions();
    }

    [Fact]
    public void DialoguesAreShownOnceAndTheEndingLeadsToTheCredits()
    {
        var game = Saved();
        // Skips the first dialogue, closes help and leaves through the menu so the progress is
        // saved.
        game.Do("open map", "wait 2.5", "click btSkip", "wait 2", "click formHelpMap/btOk", "wait 1", "click btMenu", "wait 1", "click btMainMenu", "wait 4");
        game = new Game(game);
        // On the restart the seen first dialogue does not play again.
        Assert.Contains("look: MapDialog not found", game.Do("wait 3", "open map", "wait 3", "look MapDialog"));

        // Level 100 with 101 unlocked leads into the closing dialogue.
        game = Saved(s => { s.Level = 100; s.UnlockedLevel = 101; });
        game.Do("open map", "wait 2.5");
        // Eight Next clicks step through to the ending line, which also shows in its own ending
        // box.
        for (int i = 0; i < 8; i++) game.Do("click DialogNext", "wait 0.1");
        var look = game.Do("look MapDialog");
        Assert.Contains("labelDialog \"ending\"", look);
        Assert.Contains("BoxDialogEnding\n    label \"ending\"", look.Replace("\r", ""));
        // One more Next queues the credits and records dialog101 as seen.
        game.Do("click DialogNext", "wait 0.1");
        Assert.Equal("credits", Loading.LevelToLoad);
        Assert.Contains("dialog101", Save.PlayerDialog.Dialogs);
        game.NoExceptions();
    }

    [Fact]
    public void BookPagesStrikeCompletedIngredientsAndFillTheirImages()
    {
        var game = Saved(s =>
        {
            At(s, 5);
            s.SpellList[1].Ingredients[0].QtdeFound = 2;
            s.SpellList[1].Ingredients[1].QtdeFound = 2;
        });
        // At level 5, unlike the level-4 save, the book does not glow.
        Assert.DoesNotContain("GlowBook", game.Do("open map", "wait 2", "look btBook"));
        Assert.False(DOTween.IsTweening(Map.instance.btBook.transform));
        var page = Map.instance.Book.BookPages.GetChild(1);
        Func<string, Transform> at = p => page.Find(p);
        // Each image's fill is found over needed: 2 of 3 gives about 0.667, 2 of 2 gives 1, and
        // none found gives 0.
        Assert.Equal(2f / 3f, at("IngredientImages/ingred_23/Full").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(1f, at("IngredientImages/ingred_30/Full").GetComponent<Image>().fillAmount);
        Assert.Equal(0f, at("IngredientImages/ingred_34/Full").GetComponent<Image>().fillAmount);
        // Only an ingredient whose full count is found is struck through.
        Assert.Equal(FontStyles.Strikethrough, at("IngredientNames/ingred_30").GetComponent<TextMeshProUGUI>().fontStyle);
        Assert.NotEqual(FontStyles.Strikethrough, at("IngredientNames/ingred_23").GetComponent<TextMeshProUGUI>().fontStyle);
        var last = Map.instance.Book.BookPages.GetChild(14);
        // The book holds 15 pages; the last one lists six ingredients and has an empty bonus line.
        Assert.Equal(15, Map.instance.Book.BookPages.childCount);
        Assert.Equal("vi.", last.Find("IngredientNames/ingred_35/Numeral").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("", last.Find("labelBonus").GetComponent<TextMeshProUGUI>().text);
        game.NoExceptions();
    }
}
