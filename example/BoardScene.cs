using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lays out the scenes as their Unity scenes would: objects, components and the values set in the
/// inspector. Units are metres; the camera looks down on a 0.3 m board.
/// </summary>
public class BoardScene
{
    public Camera camera;
    public BoardController board;
    public GameObject ball;
    public Ballance ballance;
    public InvokePump pump;
    public CommunicationManager communication;
    public ScreenshotManager screenshots;
    public Canvas canvas;
    public InputField[] fields;

    /// <summary>
    /// Camera, board and ball: what every board scene holds.
    /// </summary>
    public static BoardScene Board()
    {
        BoardScene s = new BoardScene();
        GameObject cam = new GameObject("Main Camera");
        cam.transform.position = new Vector3(0, 0.5f, 0);
        s.camera = cam.AddComponent<Camera>();
        s.camera.backgroundColor = new Color(0.2f, 0.3f, 0.5f);
        cam.AddComponent<SetResolution>().targetResolution = new Vector2Int(512, 512);

        s.ball = new GameObject("Ball");
        s.ball.transform.position = new Vector3(0, 0.02f, 0);
        s.ball.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        s.ball.AddComponent<Rigidbody>();
        s.ball.AddComponent<Renderer>();
        s.ball.AddComponent<BallRespawner>().thresholdY = -0.1f;

        GameObject board = new GameObject("Board");
        board.transform.localScale = new Vector3(0.3f, 0.01f, 0.3f);
        board.AddComponent<Renderer>();
        s.board = board.AddComponent<BoardController>();
        s.board.boardJoint = board.AddComponent<ConfigurableJoint>();
        s.board.boardAngleLimits = new Vector3(6, 6, 6);
        s.board.ball = s.ball;
        s.board.board = board;
        return s;
    }

    /// <summary>
    /// The board scene driven by Ballance, with light, obstacles and InvokePump.
    /// </summary>
    public static BoardScene Balance(bool optimizePID)
    {
        BoardScene s = Board();
        GameObject light = new GameObject("Directional Light");
        light.transform.rotation = Quaternion.Euler(50, -30, 0);
        s.pump = new GameObject("InvokePump").AddComponent<InvokePump>();

        s.ballance = new GameObject("Ballance").AddComponent<Ballance>();
        s.ballance.boardController = s.board;
        s.ballance.optimizePID = optimizePID;
        s.ballance.changePositionTimeDelta = 5;
        s.ballance.changePositionRadius = 0.2f;
        s.ballance.lightSource = light.AddComponent<Light>();
        s.ballance.boardRend = s.board.GetComponent<Renderer>();
        s.ballance.ballRend = s.ball.GetComponent<Renderer>();
        s.ballance.obstacles = new GameObject[2];
        s.ballance.obstaclesRend = new Renderer[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject obstacle = new GameObject("Obstacle " + (i + 1));
            obstacle.transform.position = new Vector3(i == 0 ? -0.1f : 0.1f, 0.02f, 0.1f);
            obstacle.transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
            s.ballance.obstacles[i] = obstacle;
            s.ballance.obstaclesRend[i] = obstacle.AddComponent<Renderer>();
        }
        return s;
    }

    /// <summary>
    /// The board scene driven from outside through CommunicationManager.
    /// </summary>
    public static BoardScene Python()
    {
        BoardScene s = Board();
        s.communication = new GameObject("Communication").AddComponent<CommunicationManager>();
        s.communication.boardController = s.board;
        return s;
    }

    /// <summary>
    /// The Ballance scene with ScreenshotManager on the camera and its Canvas of four fields:
    /// camera resolution, capture resolution, count and save path.
    /// </summary>
    public static BoardScene Capture()
    {
        BoardScene s = Balance(false);
        s.screenshots = s.camera.gameObject.AddComponent<ScreenshotManager>();
        s.screenshots.ball = s.ball.transform;
        s.screenshots.randomness = 0.1f;
        s.canvas = new GameObject("Canvas").AddComponent<Canvas>();
        s.fields = new InputField[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject field = new GameObject("InputField " + (i + 1));
            field.transform.parent = s.canvas.transform;
            s.fields[i] = field.AddComponent<InputField>();
        }
        s.screenshots.cameraResInputField = s.fields[0];
        s.screenshots.captureResInputField = s.fields[1];
        s.screenshots.captureCountInputField = s.fields[2];
        s.screenshots.savePathInputField = s.fields[3];
        return s;
    }
}
