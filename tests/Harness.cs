using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// One fresh game through the host, with its own save folder, as a new process would have it.
public class Game
{
    public readonly string Home = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    public readonly StringWriter Output = new StringWriter();

    public Game(params string[] args) : this(null, args) { }

    /// Boots with the save folder of an earlier game, when one is given.
    public Game(Game earlier, params string[] args)
    {
        if (earlier != null) Home = earlier.Home;
        else AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(Home, true);
        Directory.CreateDirectory(Home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Home);
        GameHost.Out = Output;
        GameHost.Boot(args);
    }

    // A new game whose first player, Ann, has been created in challenge mode.
    public static Game WithPlayer(params string[] args)
    {
        var game = new Game(args);
        game.Do("wait 3", "type edName Ann", "click formCreatePlayer/btOk", "wait 1", "click formGameMode/Ok", "wait 1");
        return game;
    }

    // Ann at the given level of the map, setup run on her save, then the level opened as Map.Play opens it.
    public static Game AtLevel(int level, Action<PlayerSaveData> setup = null, params string[] args)
    {
        var game = WithPlayer(args);
        var save = Main.main.player.SaveData;
        save.Level = save.UnlockedLevel = level;
        setup?.Invoke(save);
        game.Do("open level", "wait 5");
        return game;
    }

    public string SaveFolder { get { return Main.main.MainConfig.SaveFolder; } }

    /// Runs typed commands and returns what they printed; the tests' own "open SCENE" opens a scene
    /// directly through the engine stand-in, as the editor's Play does.
    public string Do(params string[] commands)
    {
        int start = Output.GetStringBuilder().Length;
        foreach (var c in commands)
            if (c.StartsWith("open ")) { Engine.LoadScene(c.Substring(5), false); GameHost.Tick(GameHost.Frame); }
            else GameHost.Execute(c);
        return Output.ToString().Substring(start);
    }

    public void NoExceptions()
    {
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
    }

}
