/*
 * Plays the board scenes frame by frame through the stub Player and checks what the scripts leave
 * behind: servo positions, board angles, targets, PID gains, respawns, screen settings,
 * cross-thread callbacks and saved captures. Each test builds its scene with BoardScene and moves
 * time forward only by calling Player.Frame, either directly or through PlayUntil. The scene list
 * and the clock are static and shared between tests, so the tests stay independent only because
 * Dispose calls Player.Quit after each one.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The board scene and its scripts, played as the example plays it.
/// </summary>
public class BoardSceneTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test and disposes it afterwards, so Quit empties the
    /// scene and resets Time and the frame rate before the next test builds its own scene.
    /// </summary>
    public void Dispose() => Player.Quit();

    /// <summary>
    /// Each frame adds 1/60 s times timeScale, so PlayUntil(1) plays about 60 frames; if timeScale
    /// were 0 this loop would never end.
    /// </summary>
    static void PlayUntil(float time)
    {
        while (Time.time < time) Player.Frame();
    }

    [Fact]
    public void BoardTiltsToBringTheBallBackWorkingEverySecondStep()
    {
        BoardScene s = BoardScene.Balance(false);
        // The ball is 0.48 m below the camera, so the stub camera sees a view 2 * 0.48 * tan 30° =
        // 0.554 m tall, and on a square screen the ball lands near viewport (0.59, 0.59), off the
        // centre.
        s.ball.transform.position = new Vector3(0.05f, 0.02f, 0.05f);
        Player.Frame();
        int[] first = (int[])s.ballance.servoController.servo_actual_pos.Clone();
        Assert.Equal(75, Math.Abs(first[0]));
        Player.Frame();
        // The second frame must leave the servos exactly as the first one set them, which is the
        // every-second-step behaviour the test name describes.
        Assert.Equal(first, s.ballance.servoController.servo_actual_pos);
        PlayUntil(1);
        Assert.True(s.board.boardTargetAngle.x > 0);
        Assert.True(s.board.boardTargetAngle.z < 0);
    }

    [Fact]
    public void NewTargetLiesWithinRadiusAndObstaclesStayInShape()
    {
        BoardScene s = BoardScene.Balance(false);
        // The first obstacle is flattened on purpose, so the later loop shows that the target
        // change reshapes every obstacle.
        s.ballance.obstacles[0].transform.localScale = new Vector3(0.1f, 0.1f, 0.001f);
        // Plays to 5.5 s, just past the 5 s interval, so the target has had time to change.
        PlayUntil(s.ballance.changePositionTimeDelta + 0.5f);
        Vector2 target = new Vector2(s.ballance.targetPos.x - 0.5f, s.ballance.targetPos.y - 0.5f);
        // The lower bound of 1e-12 rules out a target exactly at the centre, and the upper bound
        // is the radius squared (0.2² = 0.04).
        Assert.InRange(target.sqrMagnitude, 1e-12f, s.ballance.changePositionRadius * s.ballance.changePositionRadius);
        Assert.Equal(s.ballance.targetPos.x, s.ballance.pidController.value_target[0]);
        foreach (GameObject o in s.ballance.obstacles)
        {
            Assert.Equal(0.02f, o.transform.localScale.y);
            Assert.InRange(o.transform.localScale.x, 0.005f, 0.04f);
            Assert.InRange(o.transform.localScale.z, 0.005f, 0.04f);
        }
    }

    [Fact]
    public void TuningStepsTheGridAndTurnsBallanceOffAtItsEnd()
    {
        BoardScene s = BoardScene.Balance(true);
        Player.Frame();
        Assert.Equal(new Vector3(100, 100, 100), s.ballance.pidController.GetKPID());
        // By 16 s the optimizer has moved KP from 100 to 200 and has recorded a score, so
        // bestFound.w is no longer -999.
        PlayUntil(16);
        Assert.Equal(200, s.ballance.pidController.KP);
        Assert.NotEqual(-999, s.ballance.pidOptimizer.bestFound.w);

        // With KP at 1500, the next candidate puts KP back to 100 and raises KI to 200; with all
        // three gains at 1500, the grid is finished and Ballance turns itself off.
        s.ballance.pidController.SetKPID(1500, 100, 100);
        s.ballance.pidOptimizer.NextCandidate();
        Assert.Equal(new Vector3(100, 200, 100), s.ballance.pidController.GetKPID());
        s.ballance.pidController.SetKPID(1500, 1500, 1500);
        s.ballance.pidOptimizer.NextCandidate();
        Assert.False(s.ballance.enabled);
    }

    [Fact]
    public void FallenBallRespawnsAboveStartAndRespawnBallZeroesServos()
    {
        BoardScene s = BoardScene.Board();
        Player.Frame();
        // y = -0.5 is below the respawner's thresholdY of -0.1, and the downward velocity checks
        // that the respawn clears it as well.
        s.ball.transform.position = new Vector3(0.1f, -0.5f, 0);
        s.ball.GetComponent<Rigidbody>().velocity = new Vector3(0, -3, 0);
        Player.Frame();
        Assert.Equal(new Vector3(0, 0.04f, 0), s.ball.transform.position);
        Assert.Equal(Vector3.zero, s.ball.GetComponent<Rigidbody>().velocity);

        // Tilts the board first, so the assertion below shows that RespawnBall levels it again.
        s.board.MoveServos(500, 500);
        s.board.RespawnBall(new Vector2(0.1f, 0.3f));
        Assert.Equal(Vector3.zero, s.board.boardTargetAngle);
        Assert.Equal(new Vector3(0.095f, 0.15f, 0), s.ball.transform.position);
    }

    [Fact]
    public void SetResolutionSetsFrameRateAndWindow()
    {
        BoardScene s = BoardScene.Board();
        s.camera.GetComponent<SetResolution>().targetResolution = new Vector2Int(300, 200);
        Player.Frame();
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(300, Screen.width);
        Assert.Equal(200, Screen.height);
    }

    [Fact]
    public void InvokePumpRunsAnotherThreadsCallbackOnceOnTheNextFrame()
    {
        BoardScene s = BoardScene.Balance(false);
        Player.Frame();
        int runs = 0, thread = -1;
        Thread t = new Thread(() => InvokePump.Instance.Invoke(() => { runs++; thread = Environment.CurrentManagedThreadId; }));
        t.Start();
        t.Join();
        Assert.Equal(0, runs);
        Player.Frame();
        Player.Frame();
        Assert.Equal(1, runs);
        Assert.Equal(Environment.CurrentManagedThreadId, thread);
    }

    [Fact]
    public void CaptureSavesLabelledCropsUntilTheCountAndEmptyFieldThrows()
    {
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        BoardScene s = BoardScene.Capture();
        Player.Frame();
        string[] typed = { "512", "32", "3", path };
        for (int i = 0; i < 4; i++) s.fields[i].text = typed[i];
        s.screenshots.StartGrabbing();
        // Stops after 10 frames at most, so that a grab that never ends fails the assertion below
        // and does not hang the test.
        for (int i = 0; i < 10 && s.screenshots.grab; i++) Player.Frame();
        Assert.False(s.screenshots.grab);
        Assert.Equal(0, Time.timeScale);
        Assert.False(s.canvas.enabled);
        string[] files = Directory.GetFiles(Path.Combine(path, "GeneratedFrames"));
        Assert.NotEmpty(files);
        foreach (string f in files)
        {
            byte[] png = File.ReadAllBytes(f);
            // The first four bytes of the PNG signature. IHDR stores the width and height as
            // big-endian 32-bit values at bytes 16 to 19 and 20 to 23, so bytes 19 and 23 hold the
            // 32-pixel crop size.
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            Assert.Equal(32, png[19]);
            Assert.Equal(32, png[23]);
            // Each file name must carry exactly two numbers, both within 0 to 1.
            float[] label = Regex.Matches(Path.GetFileName(f), @"[-\d.E]+\d").Select(m => float.Parse(m.Value)).ToArray();
            Assert.Equal(2, label.Length);
            Assert.All(label, v => Assert.InRange(v, 0, 1));
        }
        Directory.Delete(path, true);

        // The directory is deleted first, then an empty camera-resolution field must make
        // StartGrabbing throw.
        s.fields[0].text = "";
        Assert.Throws<FormatException>(() => s.screenshots.StartGrabbing());
    }
}
