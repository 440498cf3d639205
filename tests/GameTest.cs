using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: the scenes of example/, scene 0 loaded, frames, and the same
/// calls as `send`. Each test gets a fresh PlayerPrefs folder, engine and game singletons, and the
/// time server stand-in on a free port when it needs the time. Console output is captured in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;
    private readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    private Process timeServer;

    protected GameTest()
    {
        Console.SetOut(log);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
        Reset();
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected static DataCtrl Data
    {
        get { return DataCtrl.Instance; }
    }

    /// <summary>
    /// A new run of the program on the same PlayerPrefs folder.
    /// </summary>
    protected void Reset()
    {
        StopTimeServer();
        Engine.Reset();
        SetStatic(typeof(DataCtrl), "sInstance", null);
        SetStatic(typeof(DMOGameManager), "sInstance", null);
        SetStatic(typeof(UtilsCtrl), "instAdsCounts", new int[2]);
        SdkCtrl.isRewardAdGiven = 0;
        SdkCtrl.isRewardAdClosed = false;
    }

    /// <summary>
    /// Starts the program with the time server answering the given time (null: no server), and
    /// runs it into scene 1; with tapStart the start screen's intro has ended (UI clickable).
    /// </summary>
    protected void Launch(string time = "2026-12-14 10:00:00", bool tapStart = true)
    {
        int port = FreePort();
        if (time != null) StartTimeServer(port, time);
        Host.Start("http://127.0.0.1:" + port + "/time.cgi");
        Wait(1.5f);
        Assert.Equal(1, Engine.LoadedScene);
        if (tapStart) Send("Canvas/StartObject", "AnimFunc", "0");
    }

    protected static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    protected static void Send(string path, string method, string argument = null)
    {
        Assert.True(Host.Send(path, method, argument), method + " on " + path);
    }

    protected static GameObject Find(string path)
    {
        return Engine.Find(path, true);
    }

    protected static T Get<T>(string path)
    {
        return Find(path).GetComponent<T>();
    }

    protected static bool Active(string path)
    {
        GameObject go = Find(path);
        return go != null && go.activeInHierarchy;
    }

    protected static string TextOf(string path)
    {
        return Get<UnityEngine.UI.Text>(path).text;
    }

    protected static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    protected static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    private static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    private static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private void StartTimeServer(int port, string time)
    {
        string script = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/time_server.py");
        timeServer = Process.Start(new ProcessStartInfo("python3") { ArgumentList = { script, port.ToString(), time }, RedirectStandardOutput = true });
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port)) return;
            }
            catch (SocketException)
            {
                Thread.Sleep(50);
            }
        }
        throw new Exception("time server did not start");
    }

    private void StopTimeServer()
    {
        if (timeServer == null) return;
        timeServer.Kill();
        timeServer.WaitForExit();
        timeServer = null;
    }

    public void Dispose()
    {
        StopTimeServer();
        Console.SetOut(console);
        Assert.Empty(Engine.Errors);
    }
}
