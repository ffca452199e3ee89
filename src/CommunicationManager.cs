/*
 * Bridges the physics loop and PythonCommunicator's worker thread. FixedUpdate stores the ball
 * position and applies the latest servo pair, while the worker reads the position as text and
 * writes servos from each reply. Every shared field is accessed under threadLocker.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CommunicationManager : MonoBehaviour
{

    public PythonCommunicator _communicator;
    private object threadLocker = new object();
    public BoardController boardController;
    Vector2 ballPosition;
    Vector2Int servos;
    // Start is called before the first frame update
    void Start()
    {
        _communicator = new PythonCommunicator();
        _communicator.communicationManager = this;
        _communicator.Start();
    }

    private void FixedUpdate()
    {
        SetBallPosition(boardController.GetBallPosition());
        Vector2Int s = GetServos();
        boardController.MoveServos(s.x, s.y);
    }

    public void SetBallPosition(Vector2 pos)
    {
        lock (threadLocker)
        {
            ballPosition = pos;
        }
    }
    public string GetBallPosition()
    {
        string str = "(-1.0, -1.0)";
        lock (threadLocker)
        {
            str = ballPosition.ToString("0.0000");
        }
        // "(0.5000, 0.2500)" becomes "0.5000 0.2500" once the brackets and the comma are removed.
        str = str.Substring(1, str.Length-2);
        str = str.Replace(",", "");

        return str;
    }

    public Vector2Int GetServos()
    {
        Vector2Int s = Vector2Int.zero;
        lock (threadLocker)
        {
            s = servos;
        }
        return s;
    }
    public void MoveServos(string vals)
    {
        // Expects two whitespace-separated integers; an unparsable value stays 0.
        string[] sp = vals.Split();
        int ser1 = 0, ser2 = 0;

        Int32.TryParse(sp[0], out ser1);
        Int32.TryParse(sp[1], out ser2);

        lock (threadLocker)
        {
            // The order is swapped: the reply "120 -40" stores (-40, 120).
            servos = new Vector2Int(ser2, ser1);
        }
    }
    void OnDestroy()
    {
        // Stop waits for the worker thread to leave its loop before the component goes away.
        _communicator.Stop();
    }
}
