using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Runs the game's start as its own process, as a player would: a save folder, the console's
/// commands on standard input, and what it prints.
/// </summary>
public sealed class GameRun : IDisposable
{
    public string SaveDir { get; } = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>The server's address; by default a closed loopback port, so the game plays offline.</summary>
    public string Server = "http://127.0.0.1:" + FreePort();

    /// <summary>The game's TZ, when set.</summary>
    public string TimeZone;

    public GameRun()
    {
        Directory.CreateDirectory(SaveDir);
    }

    public string Play(string commands, params string[] args)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
        foreach (string arg in args)
        {
            info.ArgumentList.Add(arg);
        }
        info.Environment["GAME_SAVE_DIR"] = SaveDir;
        info.Environment["GAME_SERVER"] = Server;
        if (TimeZone != null)
        {
            info.Environment["TZ"] = TimeZone;
        }
        using (Process process = Process.Start(info))
        {
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            process.StandardInput.Write(commands.Replace("\r", ""));
            process.StandardInput.Close();
            if (!process.WaitForExit(120000))
            {
                process.Kill();
                throw new TimeoutException("the game did not end");
            }
            return output.Result + error.Result;
        }
    }

    public string Read(string name)
    {
        return File.ReadAllText(Path.Combine(SaveDir, name));
    }

    public bool Has(string name)
    {
        string path = Path.Combine(SaveDir, name);
        return File.Exists(path) && new FileInfo(path).Length > 0;
    }

    public void Write(string name, string text)
    {
        File.WriteAllText(Path.Combine(SaveDir, name), text);
    }

    public void Dispose()
    {
        Directory.Delete(SaveDir, true);
    }

    /// <summary>A loopback port that nothing listens on now.</summary>
    public static int FreePort()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}

/// <summary>
/// The server stand-in on a free loopback port, with the shipped data or a test's own.
/// </summary>
public sealed class TestServer : IDisposable
{
    private readonly GameServer server;
    private readonly string dataDir;

    public string Url { get; }

    /// <summary>dataDir: a DataCopy, deleted on Dispose.</summary>
    public TestServer(string dataDir = null)
    {
        this.dataDir = dataDir;
        int port = GameRun.FreePort();
        server = new GameServer(port, dataDir);
        server.Start();
        Url = "http://127.0.0.1:" + port;
    }

    /// <summary>
    /// A copy of the shipped server data in a new folder, for a test to edit.
    /// </summary>
    public static string DataCopy()
    {
        string dir = Directory.CreateTempSubdirectory("game-data-").FullName;
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
        {
            File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        }
        return dir;
    }

    public void Dispose()
    {
        server.Stop();
        if (dataDir != null)
        {
            Directory.Delete(dataDir, true);
        }
    }
}
