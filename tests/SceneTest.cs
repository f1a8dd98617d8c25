using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's singletons are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test launches the scene as the start builds it, in a data folder of its own.</summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory().FullName;

    protected static GameManager Game => GameManager.env;

    string SavePath => Path.Combine(data, "gamesave.dat");

    protected void Launch(string lang = "en_US.UTF-8")
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
        Environment.SetEnvironmentVariable("LANG", lang);
        Scene.Load();
    }

    /// <summary>Commands as the start reads them.</summary>
    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
            Program.Do(command);
    }

    /// <summary>Sets the first keeper moving by that pattern from its pooled spot and gives its x each frame.</summary>
    protected static List<float> Sweep(int move, int frames)
    {
        var keeper = Game.enemies[0];
        var goalie = keeper.GetComponent<GoalieController>();
        Game.CleanScene();
        goalie.typeMove = move;
        keeper.SetActive(true);
        goalie.DoMovement();
        var xs = new List<float>();
        for (var frame = 0; frame < frames; frame++)
        {
            Host.Run(Time.deltaTime);
            xs.Add(keeper.transform.position.x);
        }
        return xs;
    }

    protected static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static string[] Popups() =>
        Host.Roots.Where(root => root.name == "ButScore(Clone)").Select(popup => popup.GetComponent<TextMesh>().text).ToArray();

    protected void WriteSave(params object[] objects)
    {
        using var file = File.Create(SavePath);
        foreach (var graph in objects)
            new BinaryFormatter().Serialize(file, graph);
    }

    protected (int version, DataV2 data) ReadSave()
    {
        using var file = File.OpenRead(SavePath);
        var formatter = new BinaryFormatter();
        return ((int)formatter.Deserialize(file), (DataV2)formatter.Deserialize(file));
    }

    public void Dispose() => Directory.Delete(data, true);
}
