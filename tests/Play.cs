using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One game for one test, played through the host: the engine and the game's statics start over,
/// and PlayerPrefs live in a temporary file.
/// </summary>
public class Play : IDisposable
{
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    public readonly StringWriter Screen = new StringWriter();
    /// <summary>What the game logged.</summary>
    public readonly StringWriter Log = new StringWriter();
    private readonly TextWriter console = Console.Error;
    public readonly Host Host;

    public Play(bool start = true)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Prefs);
        Environment.SetEnvironmentVariable("NTP_SERVER", null);
        Host = new Host(Screen);
        Console.SetError(Log);
        if (start)
        {
            Start();
        }
    }

    private static readonly List<(FieldInfo field, object value)> statics = new List<(FieldInfo, object)>();

    /// <summary>
    /// Keeps the game's static fields as they are before any test runs: a new run starts from them.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void KeepStatics()
    {
        foreach (Type type in typeof(Game).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition && !type.Name.Contains('<'))
                {
                    statics.Add((field, field.GetValue(null)));
                }
            }
        }
    }

    /// <summary>
    /// Starts the game as a new run of the program: the same save, everything else anew.
    /// </summary>
    public void Start(string scene = "scene_start")
    {
        Engine.Reset();
        foreach ((FieldInfo field, object value) in statics)
        {
            // The tables start empty in every run.
            field.SetValue(null, value is System.Collections.ICollection ? Activator.CreateInstance(field.FieldType) : value);
        }
        Host.Start(scene);
    }

    /// <summary>
    /// Starts from a save holding animals of these levels on point0, point1, ... (0 leaves a tile
    /// empty), the given gold, saved now, and closes the page of offline gold.
    /// </summary>
    public void Board(float gold, params int[] levels)
    {
        CatDataModel save = Save(gold, DateTime.Now, 0, levels);
        Write(save);
        Start();
        Do("click \"Canvas/Panel/BackPage/Image/Button (1)\"");
    }

    public static CatDataModel Save(float gold, DateTime time, int speed, params int[] levels)
    {
        CatDataModel save = new CatDataModel
        {
            speed = speed, time = time, Gold = (int)gold, Exper = 0, Level = 1, endLevel = 1,
            catDic = new Dictionary<string, int>(), pointList = new List<string>(),
            IdAndPrice = new Dictionary<string, string>(), boxList = new Dictionary<string, string>(),
            ChengJiu = new Dictionary<string, int>(),
        };
        for (int i = 0; i < levels.Length; i++)
        {
            if (levels[i] > 0)
            {
                save.catDic["point" + i] = levels[i];
                save.endLevel = Math.Max(save.endLevel, levels[i]);
            }
        }
        return save;
    }

    public void Write(CatDataModel save)
    {
        PlayerPrefabTool.SetPrivateKey("PRIVATE_KEY_PLACEHOLDER");
        PlayerPrefabTool.SetString("savedadta", JsonMapper.ToJson(save));
    }

    /// <summary>
    /// Runs the host's commands and returns what they printed.
    /// </summary>
    public string Do(params string[] commands)
    {
        Screen.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
        return Screen.ToString();
    }

    public static T Get<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static Transform Tile(int index)
    {
        return Game.Instance.mainPanel.Find("point" + index);
    }

    public static CatData Animal(int index)
    {
        return Tile(index).GetChild(1).GetComponent<CatData>();
    }

    public static GameObject BoxOn(int index)
    {
        return Tile(index).GetChild(0).gameObject;
    }

    /// <summary>
    /// Drags the animal of one tile onto another, where Game takes a drop: 100 above the tile.
    /// </summary>
    public void Merge(int from, int to)
    {
        Vector3 p = Tile(to).position;
        Do($"drag Canvas/Panel/mainPanel/point{from}/Image {p.x},{p.y + 100}");
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetError(console);
        File.Delete(Prefs);
    }
}
