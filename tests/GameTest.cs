using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the host does, from a fresh data folder; a launch sets the scripts'
/// static fields back to their values at load, as a new start of the program would.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const string PrivateCode = "private-board-code", PublicCode = "public-board-code";
    static readonly (FieldInfo field, object value)[] statics;
    static readonly int port;
    static readonly HttpClient direct = new HttpClient(new HttpClientHandler { UseProxy = false });

    protected readonly StringWriter log = new StringWriter();
    protected readonly string data = Directory.CreateTempSubdirectory("game-test").FullName;
    readonly TextWriter console = Console.Out;
    protected GameHost host;

    static GameTest()
    {
        statics = typeof(Tools).Assembly.GetTypes()
            .SelectMany(t =>
            {
                RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            })
            .Where(f => !f.IsLiteral && !f.IsInitOnly)
            .Select(f => (f, f.GetValue(null))).ToArray();
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Dreamlo.Build(port, PrivateCode, PublicCode).StartAsync().Wait();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
    }

    protected GameTest()
    {
        System.Environment.SetEnvironmentVariable("GAME_DATA", data);
        System.Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        Console.SetOut(log);
    }

    /// <summary>A start of the program on the saved data, and its first frame.</summary>
    protected void Launch(Action prefs = null)
    {
        foreach (var (field, value) in statics) field.SetValue(null, value);
        Engine.Reset();
        prefs?.Invoke();
        host = new GameHost(log);
        host.Start();
        host.Wait(0.02f);
    }

    /// <summary>A player who has been through the Tutorial, not yet on the leaderboard.</summary>
    protected void Returning(Action prefs = null) => Launch(() =>
    {
        PlayerPrefs.SetString("Username", "Ann");
        PlayerPrefs.SetInt("PlayerID", -1);
        prefs?.Invoke();
    });

    /// <summary>No traffic but what the test sends.</summary>
    protected static void QuietRoad() => Find("UI/Game/Top Environment").GetComponent<SpawnTraffic>().StopAllCoroutines();

    /// <summary>Does what loads the scene again, waits for the new scene's first frame and quiets its road.</summary>
    protected void Reload(Action action)
    {
        var spawner = Find("UI/Game/Top Environment").GetComponent<SpawnTraffic>();
        action();
        for (int i = 0; i < 200 && Find("UI/Game/Top Environment").GetComponent<SpawnTraffic>() == spawner; i++) host.Wait(0.02f);
        host.Wait(0.02f);
        QuietRoad();
    }

    protected void StartRun()
    {
        host.Click("UI/Menu/Main Menu", "Play");
        host.Click("UI", "ToGameAnim");
        host.Wait(1.2f);
    }

    /// <summary>Sends down a lane a pooled road object of that kind that has not run yet.</summary>
    protected static GameObject Send<T>(int lane, int index = 0) where T : Component
    {
        var road = Find("UI/Game/Traffic/Road Lane " + lane).transform;
        var objects = Enumerable.Range(0, road.childCount).Select(road.GetChild).Where(t => t.GetComponent<T>() != null && !t.gameObject.activeSelf).ToArray();
        objects[index].gameObject.SetActive(true);
        return objects[index].gameObject;
    }

    protected static GameObject Find(string path) => GameHost.Find(path);
    protected static string Text(string path) => Find(path).GetComponent<TextMeshProUGUI>().text;
    protected static string Clip(string path) => Find(path).GetComponent<Animation>().LastClip;
    protected static string Board(string query) => direct.GetStringAsync("http://127.0.0.1:" + port + "/lb/" + query).Result;

    public virtual void Dispose()
    {
        Console.SetOut(console);
        System.Environment.SetEnvironmentVariable("GAME_OFFLINE", null);
        Directory.Delete(data, true);
        Assert.Empty(Engine.Exceptions);
    }
}
