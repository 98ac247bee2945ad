/*
 * Boots a new game, checks its startup output for the save folder and the no-save notice, then
 * checks that the player-creation form shows after a wait and that no command threw.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootsIntoMainMenuAndAsksForAPlayer()
    {
        var game = new Game();
        var output = game.Output.ToString();
        Assert.Contains("Save Folder : " + game.Home, output);
        Assert.Contains("No Previous Game Found...", output);
        var look = game.Do("wait 2.5", "look");
        Assert.Contains("formCreatePlayer", look);
        Assert.Contains("edWelcome \"Welcome, Player!\"", look);
        // A command without its name is answered as a name that matches nothing.
        Assert.Contains("not found", game.Do("click"));
        Assert.Contains("formCreatePlayer", game.Do("look formCreatePlayer"));
        // Run last so that it covers every command sent above.
        game.NoExceptions();
    }
}
