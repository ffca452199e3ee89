using AsyncIO;
using NetMQ;
using NetMQ.Sockets;
using UnityEngine;

/// <summary>
/// Sends the ball position and reads two servo values back, in strict request/reply order.
/// </summary>
public class PythonCommunicator : RunAbleThread
{
    public CommunicationManager communicationManager;

    protected override void Run()
    {
        ForceDotNet.Force(); // this line is needed to prevent unity freeze after one use, not sure why yet
        using (RequestSocket client = new RequestSocket())
        {
            client.Connect("tcp://localhost:5555");
            
            string msg = null;
            string reply = null;
            bool gotReply = false;
            while (Running)
            {
                msg = communicationManager.GetBallPosition();
                // Retries until sent, but gives up if Running goes false.
                while (Running) // TRY send
                {
                    if (client.TrySendFrame(msg)) break;
                }
                while (Running)
                {
                    gotReply = client.TryReceiveFrameString(out reply);
                    if (gotReply) break;
                }

                // Skipped when stopping mid-wait, so no stale string gets parsed.
                if (gotReply) communicationManager.MoveServos(reply);
            }
        }

        NetMQConfig.Cleanup(); // this line is needed to prevent unity freeze after one use, not sure why yet
    }
}
