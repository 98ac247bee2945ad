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

    public string SaveFolder { get { return Main.main.MainConfig.SaveFolder; } }

    /// Runs typed commands and returns what they printed.
    public string Do(params string[] commands)
    {
        int start = Output.GetStringBuilder().Length;
        foreach (var c in commands) GameHost.Execute(c);
        return Output.ToString().Substring(start);
    }

    public void NoExceptions()
    {
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions));
    }

}
