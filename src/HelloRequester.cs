using AsyncIO;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;

public class HelloRequester : RunAbleThread
{
    protected override void Run()
    {
        ForceDotNet.Force(); // this line is needed to prevent unity freeze after one use, not sure why yet
        using (RequestSocket client = new RequestSocket())
        {
            client.Connect("tcp://localhost:5555");
            // Each pass sends one request and waits for its reply; a request socket needs that
            // send/receive alternation.
            for (int i = 0; i < 1000000 && Running; i++)
            {
                Debug.Log("Sending Hello"); // break the loop when Running is false so that we could properly exit the app
                client.SendFrame("Hello");

                string message = null;
                // ReceiveFrameString() blocks the thread until you receive the string, but TryReceiveFrameString()
                // do not block the thread
                bool gotMessage = false;
                // Polling instead of a blocking receive lets the loop notice Running going false
                // and exit, so Stop's Join can return.
                while (Running)
                {
                    gotMessage = client.TryReceiveFrameString(out message); // this returns true if it's successful
                    if (gotMessage) break;
                }

                if (gotMessage) Debug.Log("Received " + message);
            }
        }

        NetMQConfig.Cleanup(); // this line is needed to prevent unity freeze after one use, not sure why yet
    }
}
