/*
 * Drives the main menu through scripted input and checks the results in three places: the text
 * each step prints, the live objects on `Main.main` and `MainMenu.instance`, and the BSON save
 * file. Each `Game` runs the `Do` commands in order; "wait" advances time so that forms can open
 * or close before the next click or "look". `WithPlayers` builds a menu with players already
 * created. `Saved` reads the file as the next start would. Many tests end with `NoExceptions`, so
 * an error logged at any step fails them even when every assertion holds.
 */
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using I2.Loc;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    /// <summary>
    /// Creates the players in the given order, so the last name is the active player. The first
    /// player goes through the create form that a fresh menu opens by itself. Each later player
    /// first needs Change Player and New, which is why the player count is checked before each
    /// name.
    /// </summary>
    static Game WithPlayers(params string[] names)
    {
        var game = new Game();
        game.Do("wait 3");
        foreach (var name in names)
        {
            if (Main.main.SaveData.playerList.Count > 0) game.Do("click btChangePlayer", "wait 1", "click btNew", "wait 1");
            game.Do("type edName " + name, "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1");
        }
        return game;
    }

    static string SaveFile(Game game) { return Path.Combine(game.SaveFolder, "save.dat"); }

    /// <summary>
    /// Deserializes `save.dat` with a BSON reader, so assertions see the file on disk rather than
    /// the in-memory `SaveData`.
    /// </summary>
    static SaveData Saved(Game game)
    {
        using (var reader = new BsonReader(File.OpenRead(SaveFile(game))))
            return new JsonSerializer().Deserialize<SaveData>(reader);
    }

    [Fact]
    public void CreatePlayerRejectsBlankAndTakenNamesThenAddsActivatesAndSaves()
    {
        var game = new Game();
        // With no players yet, the create form opens by itself and Cancel is disabled.
        Assert.Contains("btCancel (disabled)", game.Do("wait 3", "look formCreatePlayer"));
        Assert.Contains("message \"The player name cannot be blank.\"", game.Do("click formCreatePlayer/btOk", "wait 1", "look formError"));
        // A rejected name writes nothing, so no save file exists yet.
        Assert.False(File.Exists(SaveFile(game)));

        // Closing the error leaves the create form open, so the name can be typed straight away.
        game.Do("click btClose", "wait 1", "type edName Ann", "click formCreatePlayer/btOk", "wait 1");
        Assert.Equal("Ann", Main.main.player.SaveData.Name);
        Assert.True(Main.main.formGameMode.gameObject.activeSelf);
        // Creating the player saves at once, before the game-mode form is closed.
        Assert.Equal("Ann", Saved(game).playerList.Single().SaveData.Name);

        var look = game.Do("click formGameMode/Ok", "wait 1", "click btChangePlayer", "wait 1", "click btNew", "wait 1", "look formCreatePlayer");
        // Once a player exists, Cancel on the create form is enabled.
        Assert.DoesNotContain("(disabled)", look);
        Assert.Contains("message \"A player named Ann already exists.\"", game.Do("type edName Ann", "click formCreatePlayer/btOk", "wait 1", "look formError"));
        // A duplicate name is refused without adding a second entry.
        Assert.Single(Main.main.SaveData.playerList);
        game.NoExceptions();
    }

    [Fact]
    public void PlayersPickDeleteAndNewLimit()
    {
        var game = WithPlayers("Ann", "Bob");
        // Bob, the last player created, is the active one.
        Assert.Contains("\"Welcome, Bob!\"", game.Do("look edWelcome"));
        // Player1 is the first row, Ann, so picking it sets the active index to 0.
        Assert.Contains("\"Welcome, Ann!\"", game.Do("click btChangePlayer", "wait 1", "click Player1", "click formPlayers/btOk", "wait 1", "look edWelcome"));
        Assert.Equal(0, Main.main.SaveData.ActivePlayerIndex);

        game.Do("click btChangePlayer", "wait 1", "click Player2", "click btDelete", "wait 1");
        Assert.Contains("\"Are you sure you want to delete the player Bob?\"", game.Do("look dialogDeletePlayer"));
        var look = game.Do("click dialogDeletePlayer/btOk", "wait 1", "look formPlayers");
        // With only one player left, Delete is disabled and the active player falls back to Ann.
        Assert.Contains("btDelete (disabled)", look);
        Assert.DoesNotContain("Bob", look);
        Assert.Equal("Ann", Main.main.player.SaveData.Name);
        Assert.Single(Main.main.SaveData.playerList);

        game.Do("click formPlayers/btOk", "wait 1");
        foreach (var name in new[] { "Carl", "Dora", "Eve", "Finn" })
            game.Do("click btChangePlayer", "wait 1", "click btNew", "wait 1", "type edName " + name, "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1");
        // Ann plus four more makes five players, and at that count New is disabled.
        Assert.Contains("btNew (disabled)", game.Do("click btChangePlayer", "wait 1", "look formPlayers"));
        Assert.Equal(5, Saved(game).playerList.Count);
        game.NoExceptions();
    }

    [Fact]
    public void AnOpenDialogTakesTheClicksOfTheButtonsItCovers()
    {
        var game = new Game();
        // While the create form covers the menu, the click on Play is not taken and the scene
        // stays "mainmenu".
        Assert.Contains("click btPlay: not taken", game.Do("wait 3", "click btPlay", "wait 1"));
        Assert.True(MainMenu.instance.formCreatePlayer.gameObject.activeSelf);
        Assert.Equal("mainmenu", Engine.CurrentScene);
        game.NoExceptions();
    }

    [Fact]
    public void DeletingTheActivePlayerLeavesTheLastOneActive()
    {
        var game = WithPlayers("Ann", "Bob", "Carl");
        // The players form opens with the active player, Carl, selected, so Delete removes him
        // without a row click. Bob, now last in the list, becomes active.
        game.Do("click btChangePlayer", "wait 1", "click btDelete", "wait 1", "click dialogDeletePlayer/btOk", "wait 1", "click formPlayers/btOk", "wait 1");
        Assert.Equal(new[] { "Ann", "Bob" }, Main.main.SaveData.playerList.Select(p => p.SaveData.Name));
        Assert.Equal("Bob", Main.main.player.SaveData.Name);
        Assert.Contains("\"Welcome, Bob!\"", game.Do("look edWelcome"));
    }

    [Fact]
    public void OptionsApplyAtOnceOkSavesAndCancelRestoresTheBackup()
    {
        var game = WithPlayers("Ann");
        // Every control is changed while the options form stays open, so the assertions that
        // follow show each change taking effect at once.
        game.Do("click btOptions", "wait 1", "slide MusicVolume 0.2", "slide SFXVolume 0.3", "click cbFullScreen", "click cbCustomCursor",
            "click cbShowHelp", "click CbRelaxed", "click btFlag", "wait 1", "click German", "wait 0.1");
        var data = Main.main.SaveData;
        Assert.Equal((0.2f, 0.3f, false, false), (data.MusicVolume, data.SfxVolume, data.FullScreen, data.CustomCursor));
        Assert.Equal(0.2f, MasterAudio.PlaylistMasterVolume);
        Assert.False(Main.main.GameCursor.gameObject.activeSelf);
        Assert.False(Main.main.player.SaveData.ShowHelp);
        Assert.Equal(GameMode.gmRelaxed, Main.main.player.SaveData.GameMode);
        Assert.Equal(("German", "German (Standard)"), (data.GameLanguage, LocalizationManager.CurrentLanguage));
        Assert.Contains("sprite=Germany", game.Do("look Flag"));
        Assert.Contains("\"Willkommen, Ann!\"", game.Do("look edWelcome"));

        game.Do("click btLanguageClose", "wait 1", "click formOptions/btCancel", "wait 1");
        // Cancel restores these four values to the backup taken when the form opened, 0.7, 0.7,
        // true and true, and re-applies the cursor and full screen.
        Assert.Equal((0.7f, 0.7f, true, true), (data.MusicVolume, data.SfxVolume, data.FullScreen, data.CustomCursor));
        Assert.True(Main.main.GameCursor.gameObject.activeSelf && Screen.fullScreen);
        // Cancel writes nothing new; the file still holds the 0.7 saved when the player was
        // created.
        Assert.Equal(0.7f, Saved(game).MusicVolume);

        game.Do("click btOptions", "wait 1", "slide MusicVolume 0.4", "click formOptions/btOk", "wait 1");
        Assert.False(Main.main.formOptions.gameObject.activeSelf);
        var saved = Saved(game);
        // The second options visit changes only music volume, yet the save written by Ok holds
        // German and the relaxed mode. Both were set in the first visit and stayed through its
        // Cancel.
        Assert.Equal((0.4f, "German"), (saved.MusicVolume, saved.GameLanguage));
        Assert.Equal(GameMode.gmRelaxed, saved.playerList[0].SaveData.GameMode);

        game.Do("click btChangePlayer", "wait 1", "click btNew", "wait 1");
        // The German language chosen in options carries over to the create-player error messages.
        Assert.Contains("message \"Der Spielername darf nicht leer sein.\"", game.Do("click formCreatePlayer/btOk", "wait 1", "look formError"));
        Assert.Contains("message \"Ein Spieler namens Ann existiert bereits.\"",
            game.Do("click btClose", "wait 1", "type edName Ann", "click formCreatePlayer/btOk", "wait 1", "look formError"));
        game.NoExceptions();
    }

    [Fact]
    public void GameModeOkSavesAndCancelRestoresTheOpeningMode()
    {
        var game = new Game();
        game.Do("wait 3", "type edName Ann", "click formCreatePlayer/btOk", "wait 1");
        // A new player starts in challenge mode.
        Assert.Contains("gmChallenge [on]", game.Do("look formGameMode"));
        game.Do("click gmRelaxed", "click formGameMode/Ok", "wait 1");
        Assert.Equal(GameMode.gmRelaxed, Saved(game).playerList[0].SaveData.GameMode);

        game.Do("click btChangePlayer", "wait 1", "click btNew", "wait 1", "type edName Bob", "click formCreatePlayer/btOk", "wait 1", "click gmRelaxed");
        Assert.Equal(GameMode.gmRelaxed, Main.main.player.SaveData.GameMode);
        // Cancel puts back the mode the form opened with, undoing the click on relaxed.
        game.Do("click formGameMode/Cancel", "wait 1");
        Assert.Equal(GameMode.gmChallenge, Main.main.player.SaveData.GameMode);
        Assert.False(Main.main.formGameMode.gameObject.activeSelf);
        game.NoExceptions();
    }

    [Fact]
    public void QuitClosesOrEndsTheProgram()
    {
        var game = WithPlayers("Ann");
        game.Do("click btQuit", "wait 1", "click CloseQuitGame", "wait 1");
        Assert.False(Main.main.formQuitGame.gameObject.activeSelf);
        // Confirming quit prints "Application.Quit", and after that the host refuses further
        // commands.
        Assert.Contains("Application.Quit", game.Do("click btQuit", "wait 1", "click QuitGame"));
        Assert.False(GameHost.Execute("wait 1"));
        game.NoExceptions();
    }

    [Fact]
    public void ExtrasOpenLinksAndCreditsSavesAndLoads()
    {
        var game = WithPlayers("Ann");
        var output = game.Do("click btExtras", "wait 1", "click Privacy", "click Facebook", "click MoreGames");
        Assert.Equal(3, output.Split('\n').Count(l => l.StartsWith("OpenURL: http")));
        // The file is deleted first, so its return proves that opening Credits saves before
        // loading the "credits" level.
        File.Delete(SaveFile(game));
        game.Do("click Credits");
        Assert.True(File.Exists(SaveFile(game)));
        Assert.True(Loading.instance.LoadingNow);
        Assert.Equal("credits", Loading.LevelToLoad);
        game.NoExceptions();
    }

    [Fact]
    public void SavingWritesOnFocusLossOnlyWithPlayersAndTheNextStartRestoresIt()
    {
        var game = new Game();
        // Losing focus with no players writes no file.
        game.Do("wait 3", "focus off");
        Assert.False(File.Exists(SaveFile(game)));

        game.Do("type edName Ann", "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1",
            "click btChangePlayer", "wait 1", "click btNew", "wait 1", "type edName Bob", "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1",
            "click btChangePlayer", "wait 1", "click Player1", "click formPlayers/btOk", "wait 1", "focus off");
        // Losing focus with players saves, including the active index 0 just picked.
        Assert.Equal(0, Saved(game).ActivePlayerIndex);
        // Polish is picked and then cancelled, yet the restart shows Polish. Only the later Ok
        // visit's volumes and toggles are what the restart checks for audio, full screen and
        // cursor.
        game.Do("click btOptions", "wait 1", "slide MusicVolume 0.1", "click cbFullScreen", "click btFlag", "wait 1", "click Polish", "wait 0.1",
            "click btLanguageClose", "wait 1", "click formOptions/btCancel", "wait 1",
            "click btOptions", "wait 1", "slide MusicVolume 0.3", "slide SFXVolume 0.5", "click cbFullScreen", "click cbCustomCursor", "click formOptions/btOk", "wait 1",
            "click btQuit", "wait 1", "click QuitGame");

        // Builds a new game on the previous one's save, standing for the next start of the
        // program.
        var next = new Game(game);
        Assert.DoesNotContain("No Previous Game Found", next.Output.ToString());
        Assert.Contains("\"Witaj, Ann!\"", next.Do("wait 3", "look edWelcome"));
        Assert.Equal(new[] { "Ann", "Bob" }, Main.main.SaveData.playerList.Select(p => p.SaveData.Name));
        // SFX volume is applied as the MasterAudio master level, and music volume as the playlist
        // master volume.
        Assert.Equal((0.3f, 0.5f), (MasterAudio.PlaylistMasterVolume, MasterAudio.MasterVolumeLevel));
        Assert.False(Screen.fullScreen || Main.main.GameCursor.gameObject.activeSelf);
        Assert.Equal("Polish", LocalizationManager.CurrentLanguage);
        Assert.Contains("sprite=Poland", next.Do("click btOptions", "wait 1", "look Flag"));
        next.NoExceptions();
    }

    [Fact]
    public void EscapeAndReturnPressTheTopDialogsWiredButtonsElseRaiseTheFlags()
    {
        var game = new Game();
        // Before the opening wait, the menu takes no clicks.
        Assert.Contains("not taken", game.Do("click btOptions"));
        // The create form's Cancel is disabled, so Escape only raises the flag and the form stays
        // open.
        game.Do("wait 3", "key Escape");
        Assert.True(ReturnEscapeEvent.EscapePressed);
        Assert.True(MainMenu.instance.formCreatePlayer.gameObject.activeSelf);

        // Return presses Ok on the create form; with an empty name this opens the error form.
        game.Do("key Return", "wait 1");
        Assert.True(MainMenu.instance.formError.gameObject.activeSelf);
        game.Do("key Escape", "wait 1");
        Assert.False(MainMenu.instance.formError.gameObject.activeSelf);

        // The first Return creates Ann, and the second presses Ok on the game-mode form, which
        // leaves no modal open.
        game.Do("type edName Ann", "key Return", "wait 1", "key Return", "wait 1");
        Assert.Equal("Ann", Main.main.player.SaveData.Name);
        Assert.Empty(Dialogs.Modals);
        game.Do("click btExtras", "wait 1", "key Return");
        // The extras form wires no button to Return, so only the flag is raised; Escape does close
        // it.
        Assert.True(ReturnEscapeEvent.OkPressed);
        game.Do("key Escape", "wait 1");
        Assert.False(Main.main.formExtras.gameObject.activeSelf);
        game.NoExceptions();
    }
}
