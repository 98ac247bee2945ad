/*
 * Drives the game through text commands given to Game.Do (keys, clicks, waits, mouse moves and
 * looks at named objects) and checks settings behaviour against Unity's static state and the
 * player's save. The areas covered are full screen and its persistence, the version label, the
 * save folder key, cheat keys gated by CheatMode, external and selected translations, the
 * publisher's unlock and extras, and the custom cursor. Player and AtLevel are the setup every
 * test goes through; arguments such as "CheatMode=true" are passed straight into the new Game.
 * Assertions read Screen, Time and Main.main right after each Do, so they follow the order of the
 * commands.
 */
using System.IO;
using I2.Loc;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    /// <summary>
    /// With no earlier game it starts a fresh one with a player; otherwise it builds a new Game
    /// from the earlier one plus the new arguments, so what the earlier run saved can be checked.
    /// The 3 second wait lets that game's scene finish loading before anything is read.
    /// </summary>
    static Game Player(Game earlier = null, params string[] args)
    {
        if (earlier == null) return Game.WithPlayer(args);
        var game = new Game(earlier, args);
        game.Do("wait 3");
        return game;
    }

    [Fact]
    public void KeysSwitchFullScreenShowTheVersionAndOpenTheSaveFolder()
    {
        var game = Player();
        // Alt+Return must leave the game windowed. The restart below then checks that this was
        // saved and that the window comes back at 1536x864, while F11 returns to full screen at
        // 1920x1080 and saves that too.
        game.Do("key LeftAlt+Return", "focus off");
        Assert.False(Screen.fullScreen);
        game = Player(game);
        Assert.False(Screen.fullScreen || Main.main.SaveData.FullScreen);
        Assert.Equal((1536, 864), (Screen.width, Screen.height));
        game.Do("key F11", "wait 0.1");
        Assert.True(Screen.fullScreen && Main.main.SaveData.FullScreen);
        Assert.Equal((1920, 1080), (Screen.width, Screen.height));

        // Ctrl+Alt+V shows the BuildVersion label, whose text starts with the save folder, and
        // Ctrl+Alt+B hides it again. The output of Ctrl+Alt+S must report an OpenURL call on the
        // save folder path.
        Assert.DoesNotContain("BuildVersion", game.Do("look CanvasFront"));
        Assert.Contains("BuildVersion \"Save Folder", game.Do("key LeftControl+LeftAlt+V", "look CanvasFront"));
        Assert.DoesNotContain("BuildVersion", game.Do("key LeftControl+LeftAlt+B", "look CanvasFront"));
        Assert.Contains("OpenURL: " + game.SaveFolder, game.Do("key LeftControl+LeftAlt+S"));
        game.NoExceptions();
    }

    [Fact]
    public void CheatKeysToggleTheSpeedAndAddCoins()
    {
        var game = Player(null, "CheatMode=true");
        // Each pair is a key and the timeScale expected right after it. Starting from 1, F5
        // toggles 1 and 5 and F4 toggles 1 and 0.1, while the other key from a changed speed
        // returns to 1: 0.1 then F5 gives 1, and 5 then F4 gives 1.
        var speeds = new[] { ("F5", 5f), ("F5", 1f), ("F4", 0.1f), ("F5", 1f), ("F5", 5f), ("F4", 1f), ("F4", 0.1f), ("F4", 1f) };
        foreach (var (key, speed) in speeds)
        {
            game.Do("key " + key);
            Assert.Equal(speed, Time.timeScale);
        }
        var coins = Main.main.player.SaveData.Coin;
        game.Do("key G");
        Assert.Equal(coins + 1000, Main.main.player.SaveData.Coin);
        game.NoExceptions();
    }

    /// <summary>
    /// The wand is unlocked in the save before the level opens, so the PowerUp_Wand button exists
    /// for the cheat clicks. The show-help checkbox is toggled in the options form before the level
    /// is entered.
    /// </summary>
    static Game AtLevel(params string[] args)
    {
        var game = Player(null, args);
        Wand.Unlocked = true;
        game.Do("click btOptions", "wait 1", "click cbShowHelp", "click formOptions/btOk", "wait 1", "open level", "wait 5");
        return game;
    }
    /// <summary>
    /// Reads the save on each use, so it always reflects the current Main.main.player.
    /// </summary>
    static PowerUpSave Wand { get { return Main.main.player.GetPowerUpSave(LevelPowerUps.Wand); } }

    [Fact]
    public void LevelCheatsShowTheEditorButtonChangePowerUpsAndCompleteTheLevel()
    {
        var game = AtLevel("CheatMode=true");
        // D toggles the back-to-editor button: the first press shows it together with the build
        // version label, and the second hides it.
        Assert.Contains("btBackToEditor", game.Do("key D", "look btBackToEditor"));
        Assert.True(Main.main.MainConfig.BuildVersion.gameObject.activeSelf);
        Assert.Contains("look: btBackToEditor not found", game.Do("key D", "look btBackToEditor"));

        // Shift-click raises the wand level: 1 to 2 here, then two more clicks give 1, so after
        // level 3 it goes back to 1.
        Assert.Contains("Level2", game.Do("click PowerUp_Wand LeftShift", "look PowerUp_Wand"));
        Assert.Equal(2, Wand.Level);
        game.Do("click PowerUp_Wand LeftShift", "click PowerUp_Wand LeftShift");
        Assert.Equal(1, Wand.Level);
        game.Do("click PowerUp_Wand LeftControl");
        Assert.Equal(500, Wand.Tokens);

        // N completes the level, and the 50 second wait lets the completion form appear.
        Assert.Contains("labelTitle \"Level 1 completed!\"", game.Do("key N", "wait 50", "look formLevelCompleted"));
        game.NoExceptions();
    }

    [Fact]
    public void CheatKeysAreRefusedWithoutCheatMode()
    {
        // No CheatMode here, so every cheat used above must leave the time scale, coins, wand and
        // level forms as they were.
        var game = AtLevel();
        var coins = Main.main.player.SaveData.Coin;
        game.Do("key F5");
        Assert.Equal(1f, Time.timeScale);
        game.Do("key F4", "key G", "key D", "click PowerUp_Wand LeftShift", "click PowerUp_Wand LeftControl", "key N", "wait 50");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(coins, Main.main.player.SaveData.Coin);
        Assert.Equal((1, 0), (Wand.Level, Wand.Tokens));
        Assert.Contains("look: btBackToEditor not found", game.Do("look btBackToEditor"));
        Assert.Contains("look: formLevelCompleted not found", game.Do("look formLevelCompleted"));
        game.NoExceptions();
    }

    [Fact]
    public void ExternalTranslationReplacesTheLanguageSource()
    {
        Directory.CreateDirectory(Application.streamingAssetsPath);
        var csv = Path.Combine(Application.streamingAssetsPath, "de.csv");
        // Two languages, Deutsch and English, with a welcome text whose {0} is filled in. The file
        // is deleted in finally so later tests start without an external translation.
        File.WriteAllText(csv, "Key,Type,Desc,Deutsch,English\nwelcome,Text,,\"Willkommen, {0}!\",\"Welcome, {0}!\"\nplayer,Text,,Spieler,Player\n");
        try
        {
            var game = new Game("ExternalTranslation=true", "GameLanguage=German");
            Assert.Equal(new[] { "Deutsch", "English" }, LocalizationManager.Sources[0].GetLanguages());
            Assert.Equal("Deutsch", LocalizationManager.CurrentLanguage);
            // Only the CSV's columns form the source, so German selects "Deutsch", and the welcome
            // line shows the CSV's word for player in place of {0}.
            Assert.Contains("edWelcome \"Willkommen, Spieler!\"", game.Do("wait 3", "look edWelcome"));
            game.NoExceptions();
        }
        finally { File.Delete(csv); }
    }

    [Fact]
    public void GameLanguageForcesItsLanguageAndAutoDetectKeepsTheSavedOne()
    {
        // A plain new game saves English. The German argument then selects "German (Standard)",
        // and a restart with AutoDetect keeps that saved language rather than changing it. Polish
        // reaches later screens too, such as the loading text after Play.
        var game = new Game();
        Assert.Equal("English", Main.main.SaveData.GameLanguage);
        game = Player(null, "GameLanguage=German");
        Assert.Equal("German (Standard)", LocalizationManager.CurrentLanguage);
        Assert.Contains("\"Willkommen, Ann!\"", game.Do("look edWelcome"));
        Player(game, "GameLanguage=AutoDetect");
        Assert.Equal("German (Standard)", Main.main.SaveData.GameLanguage);
        Assert.Equal("German (Standard)", LocalizationManager.CurrentLanguage);
        var polish = Player(game, "GameLanguage=Polish");
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
        Assert.Contains("\"Witaj, Ann!\"", polish.Do("look edWelcome"));
        Assert.Contains("\"Wczytywanie...\"", polish.Do("click btPlay", "look prefab_loading"));
        game.NoExceptions();
    }

    [Theory]
    [InlineData(default(Publisher), true, "formExtrasComplete")]
    [InlineData(Publisher.MacGameStore, true, "formExtras")]
    [InlineData(Publisher.MacAppStore, false, "formExtras")]
    public void PublisherSetsTheUnlockOfANewSaveAndTheExtras(Publisher publisher, bool unlocked, string extras)
    {
        var game = Player(null, "Publisher=" + publisher);
        Assert.Equal(unlocked, Main.main.SaveData.UnlockedGame);
        // Look lists children one per line indented by two spaces, so "  formExtras\n" cannot
        // match formExtrasComplete. The default publisher unlocks a new save and shows the
        // complete extras, MacGameStore unlocks but shows the plain extras, and MacAppStore leaves
        // the save locked.
        Assert.Contains("  " + extras + "\n", game.Do("click btExtras", "wait 1", "look Main/Canvas"));
        Assert.Contains("Publisher: " + publisher, game.Output.ToString());
        game.NoExceptions();
    }

    [Fact]
    public void CustomCursorFollowsTheMouseWhileTheOptionIsOn()
    {
        var game = Player();
        var cursor = Main.main.GameCursor;
        // A new save has the custom cursor on: its image follows the mouse at z -100 and the
        // system cursor is hidden.
        game.Do("move 300 200");
        Assert.True(cursor.Image.enabled);
        Assert.False(Cursor.visible);
        Assert.Equal(new Vector3(300, 200, -100), cursor.transform.position);

        // Turning the option off hides the custom cursor, restores the system one and saves false;
        // after that, mouse moves no longer move the cursor object.
        game.Do("click btOptions", "wait 1", "click cbCustomCursor", "click formOptions/btOk", "wait 1");
        Assert.False(cursor.gameObject.activeSelf);
        Assert.True(Cursor.visible);
        Assert.False(Main.main.SaveData.CustomCursor);
        var at = cursor.transform.position;
        game.Do("move 50 60");
        Assert.Equal(at, cursor.transform.position);
        game.NoExceptions();
    }
}
