// Stand-in of the outside Python controller, not the real one: a reply socket on port 5555 that
// answers each ball place "x y" (viewport units) with two servo values from a proportional rule
// toward the centre, signed as Ballance signs its servos. Runs until stopped.
using System;
using System.Globalization;
using NetMQ;
using NetMQ.Sockets;

const float Gain = 2000;

using (ResponseSocket server = new ResponseSocket("@tcp://localhost:5555"))
{
    Console.WriteLine("Python stand-in listening on tcp://localhost:5555");
    while (true)
    {
        string[] sp = server.ReceiveFrameString().Split(' ');
        string reply = "0 0";
        if (sp.Length == 2 && float.TryParse(sp[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            && float.TryParse(sp[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y) && !(x == -666 && y == -666))
            reply = Servo(0.5f - x) + " " + Servo(y - 0.5f);
        server.SendFrame(reply);
    }
}

static int Servo(float error) => Math.Clamp((int)Math.Round(Gain * error), -1000, 1000);
