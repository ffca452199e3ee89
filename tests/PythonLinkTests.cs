/*
 * Integration tests that run a separate server program and drive the Player in real time against
 * it. The constructor waits for the server's first output line before any test starts. Dispose
 * quits the Player, then kills the server and waits for it to exit.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// The Python link and Hello, each against the stand-in server started here.
/// </summary>
public class PythonLinkTests : IDisposable
{
    private readonly Process server;

    public PythonLinkTests()
    {
        server = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "PythonServer.dll")) { RedirectStandardOutput = true });
        server.StandardOutput.ReadLine();
    }

    public void Dispose()
    {
        Player.Quit();
        server.Kill();
        server.WaitForExit();
    }

    static void PlayRealTime(Func<bool> done)
    {
        // Runs at most 300 frames 16 ms apart (1000 / 60 rounds down), about five seconds in all,
        // so a timeout shows up only as a failed assertion afterwards.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Player.Frame();
            Thread.Sleep(1000 / 60);
        }
    }

    [Fact]
    public void PythonSceneTiltsTheBoardAsTheServerSays()
    {
        BoardScene s = BoardScene.Python();
        s.ball.transform.position = new Vector3(0.05f, 0.02f, 0.05f);
        PlayRealTime(() => s.board.boardTargetAngle.x != 0);
        Vector2Int servos = s.communication.GetServos();
        Assert.InRange(servos.x, 150, 210);
        Assert.InRange(servos.y, -210, -150);
        Assert.True(s.board.boardTargetAngle.x > 0);
        Assert.True(s.board.boardTargetAngle.z < 0);
        // Quit runs on another task, so a hang fails the test after ten seconds instead of
        // blocking it.
        Assert.True(Task.Run(Player.Quit).Wait(10000));
    }

    [Fact]
    public void HelloLogsRepliesAndStopsWhenQuit()
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        // Captures console output for the checks below, and the finally block restores it even if
        // an assertion throws.
        Console.SetOut(log);
        try
        {
            new GameObject("HelloClient").AddComponent<HelloClient>();
            PlayRealTime(() => log.ToString().Contains("Received"));
            Assert.True(Task.Run(Player.Quit).Wait(10000));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Sending Hello", log.ToString());
        Assert.Contains("Received 0 0", log.ToString());
    }
}
