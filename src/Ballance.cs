/*
 * Runs a simulated ball-balancing loop on every second physics step: BoardController reports the
 * ball's viewport position, PIDControllerModule turns the error from a target into servo commands,
 * ServoControllerModule rate-limits them, and the resulting positions tilt the board. On a timer
 * it picks a new random target and randomizes lighting, colours and obstacles. With optimizePID
 * set, PIDOptimizer shares the same PID controller, reading its error and rewriting its gains.
 */
using UnityEngine;

using UnityEngine.UI;

public class Ballance : MonoBehaviour
{

    public BoardController boardController;

    public ServoControllerModule servoController;
    public PIDControllerModule pidController;
    public PIDOptimizer pidOptimizer;
    // Turns on the gain search; off keeps the default gains.
    public bool optimizePID;

    private Camera mainCam;
    // Start is called before the first frame update
    void Start()
    {
        servoController = new ServoControllerModule();
        pidController = new PIDControllerModule();
        // PIDOptimizer's constructor writes gains into pidController, so pidController has to be
        // created first.
        if (optimizePID) pidOptimizer = new PIDOptimizer(this);

        mainCam = Camera.main;
    }

    public Vector2 targetPos;
    public Vector3 pid;
    Vector2 ballPosition;
    Vector2 ballPosition_previous;

    public float changePositionTimeDelta;
    public float changePositionRadius;
    private float timer;

    private bool doUpdate = true;
    private void FixedUpdate()
    {
        // Toggling doUpdate skips every other FixedUpdate, so the control loop runs at half the
        // physics rate.
        if (doUpdate) doUpdate = false;
        else
        {
            doUpdate = true;
            return;
        }

        // Each control step spans two physics steps; with BoardController's 0.0125 s step that is
        // 0.025 s.
        float timeStep = Time.fixedDeltaTime*2;
        timer += timeStep;
        if (timer >= changePositionTimeDelta)
        {
            timer = 0;
            // The target is a random point within changePositionRadius of the viewport centre; a
            // radius of 0.2 keeps both coordinates between 0.3 and 0.7.
            pidController.setTargetValue(changePositionRadius * Random.insideUnitCircle + new Vector2(0.5f, 0.5f));
            targetPos.Set(pidController.value_target[0], pidController.value_target[1]);
            RandomizeEnvironment();
        }

        ballPosition = boardController.GetBallPosition();
        // The off-view marker -666 is no reading: the last smoothed position stands.
        if (ballPosition.x != -666) pidController.setActualValue(ballPosition);
        pidController.doupdate(timeStep);
        if (optimizePID) pidOptimizer.doupdate(timeStep);
        ballPosition_previous = ballPosition;

        servoController.moveServo(0, Mathf.RoundToInt(pidController.servo.x));
        servoController.moveServo(1, -Mathf.RoundToInt(pidController.servo.y));

        servoController.doupdate(timeStep);
        // Servo channel 1 feeds the board's x angle and channel 0 its z angle.
        boardController.MoveServos(servoController.servo_actual_pos[1], servoController.servo_actual_pos[0]);
}

    public Light lightSource;
    public Renderer boardRend;
    public Renderer[] obstaclesRend;
    public GameObject[] obstacles;
    public Renderer ballRend;
    public void RandomizeEnvironment()
    {
        mainCam.backgroundColor = Random.ColorHSV();
        ballRend.material.SetFloat("_Glossiness", Random.Range(0.4f, 1f));
        ballRend.material.SetFloat("_Metallic", Random.Range(0.4f, 0.8f));
        // The integer Range overload excludes its maximum, so pitch is a whole degree from 50 to
        // 129 and yaw from 0 to 359.
        lightSource.transform.localRotation = Quaternion.Euler(Random.Range(50, 130), Random.Range(0, 360), 0);
        lightSource.intensity = Random.Range(0.4f, 2.5f);
        lightSource.color = Color.white + Random.ColorHSV() * 0.3f;

        for (int i = 0; i < obstacles.Length; i++)
        {
            float r = obstacles[i].transform.rotation.eulerAngles.y;
            // Yaw moves by a random step in [-0.5, 4) degrees on top of its current value, so
            // obstacles keep turning over successive randomizations.
            obstacles[i].transform.rotation = Quaternion.Euler(0, r + Random.Range(-0.5f, 4f), 0);
            obstaclesRend[i].material.SetColor("_Color", Random.ColorHSV());
            obstaclesRend[i].material.SetFloat("_Glossiness", Random.Range(0.1f, 1f));
            obstaclesRend[i].material.SetFloat("_Metallic", Random.Range(0.1f, 1f));
            Vector3 localScale = obstacles[i].transform.localScale + Random.insideUnitSphere*0.01f;
            localScale.y = 0.02f;
            localScale.x = Mathf.Clamp(localScale.x, 0.005f,0.04f);
            localScale.z = Mathf.Clamp(localScale.z, 0.005f, 0.04f);
            obstacles[i].transform.localScale = localScale;
        }
    }
}
