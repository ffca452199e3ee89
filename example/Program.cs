using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: builds a scene as its Unity scene would and plays it with the stand-in's player loop.
/// There is no physics: the points given are where the ball is held.
/// </summary>
public static class Program
{
    const string Usage = "usage: balance|optimize|python SECONDS X,Y,Z [X,Y,Z ...] | capture CAMRES CAPRES COUNT PATH | hello SECONDS";

    public static int Main(string[] args)
    {
        float seconds;
        Vector3[] points;
        try
        {
            if (args[0] == "capture")
                return Capture(args[1], args[2], args[3], args[4]);
            seconds = float.Parse(args[1], CultureInfo.InvariantCulture);
            points = args.Skip(2).Select(Point).ToArray();
            if (args[0] != "hello" && points.Length == 0 || args[0] == "hello" && args.Length != 2)
                throw new FormatException();
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine(Usage);
            return 1;
        }

        switch (args[0])
        {
            case "balance": Hold(BoardScene.Balance(false), seconds, points, false); break;
            case "optimize": Hold(BoardScene.Balance(true), seconds, points, false); break;
            case "python": Hold(BoardScene.Python(), seconds, points, true); break;
            case "hello": Hello(seconds); break;
            default: Console.WriteLine(Usage); return 1;
        }
        return 0;
    }

    static Vector3 Point(string arg)
    {
        float[] v = arg.Split(',').Select(c => float.Parse(c, CultureInfo.InvariantCulture)).ToArray();
        if (v.Length != 3) throw new FormatException();
        return new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>
    /// Plays the first frame with the scene as laid out, then holds the ball at each point for
    /// seconds of game time, printing the state once a second.
    /// </summary>
    static void Hold(BoardScene s, float seconds, Vector3[] points, bool realTime)
    {
        Player.Frame();
        int printed = 0;
        foreach (Vector3 p in points)
        {
            s.ball.transform.position = p;
            float end = Time.time + seconds;
            while (Time.time < end - 0.001f)
            {
                Player.Frame();
                if (realTime) Thread.Sleep(1000 / 60);
                if (Time.time >= printed + 1)
                {
                    printed++;
                    Console.WriteLine(State(s));
                }
            }
        }
        Player.Quit();
    }

    static string State(BoardScene s)
    {
        Vector3 b = s.ball.transform.position, a = s.board.boardTargetAngle;
        Vector2 view = s.camera.WorldToViewportPoint(b);
        string line = string.Format(CultureInfo.InvariantCulture, "t {0:0.00}  ball ({1:0.000}, {2:0.000}, {3:0.000})  view {4}", Time.time, b.x, b.y, b.z, view.ToString("0.000"));
        if (s.ballance != null)
        {
            int[] servo = s.ballance.servoController.servo_actual_pos;
            float[] target = s.ballance.pidController.value_target;
            line += "  target " + new Vector2(target[0], target[1]).ToString("0.000") + "  servos (" + servo[0] + ", " + servo[1] + ")";
        }
        else
        {
            Vector2Int servo = s.communication.GetServos();
            line += "  servos (" + servo.x + ", " + servo.y + ")";
        }
        line += string.Format(CultureInfo.InvariantCulture, "  angles ({0:0.00}, {1:0.00}, {2:0.00})", a.x, a.y, a.z);
        if (s.ballance != null && s.ballance.optimizePID)
        {
            Vector3 k = s.ballance.pidController.GetKPID();
            line += "  gains (" + k.x + ", " + k.y + ", " + k.z + ")";
        }
        return line;
    }

    /// <summary>
    /// Types the four fields, presses the button, and plays frames until the grab is over.
    /// </summary>
    static int Capture(string camRes, string capRes, string count, string path)
    {
        BoardScene s = BoardScene.Capture();
        Player.Frame();
        s.fields[0].text = camRes;
        s.fields[1].text = capRes;
        s.fields[2].text = count;
        s.fields[3].text = path;
        try
        {
            s.screenshots.StartGrabbing();
        }
        catch (Exception e)
        {
            // Unity's console shows an exception from a button's handler as type and message.
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
            Player.Quit();
            return 1;
        }
        while (s.screenshots.grab) Player.Frame();
        Player.Quit();
        Console.WriteLine(Directory.GetFiles(Path.Combine(path, "GeneratedFrames")).Length + " files in " + Path.Combine(path, "GeneratedFrames"));
        return 0;
    }

    /// <summary>
    /// Plays the HelloClient scene for seconds of real time.
    /// </summary>
    static void Hello(float seconds)
    {
        new GameObject("HelloClient").AddComponent<HelloClient>();
        for (int i = 0; i < seconds * 60; i++)
        {
            Player.Frame();
            Thread.Sleep(1000 / 60);
        }
        Player.Quit();
    }
}
