/*
 * Turns servo commands into a target rotation on the board's joint and reports the ball as noisy
 * viewport coordinates. Its Start also sets the physics step for the whole scene.
 */
using UnityEngine;

public class BoardController : MonoBehaviour
{
    public ConfigurableJoint boardJoint;
    public Vector3 boardTargetAngle;
    public Vector3 boardAngleLimits;

    public Vector2Int servos;

    private const float anglePerPWM = 10.596f;

    public GameObject ball;
    public GameObject board;
    Camera mainCamera;
    private void Start()
    {
        // 0.0125 s gives 80 physics steps per second.
        Time.fixedDeltaTime = 0.0125f;
        Time.maximumDeltaTime = 1;

        mainCamera = Camera.main;
    }

    public void MoveServos(int x, int y)
    {
        x = Mathf.Clamp(x, -1000, 1000);
        y = Mathf.Clamp(y, -1000, 1000);
        // Commands of ±1000 map to ±10.596 degrees; for example, x = 500 gives 5.298 degrees
        // before the angle limits clip it.
        boardTargetAngle.x = 0.001f * x * anglePerPWM;
        boardTargetAngle.z = 0.001f * y * anglePerPWM;
        LimitTargetAngle();
        ApplyTargetAngle();
    }

    void LimitTargetAngle()
    {
        boardTargetAngle.x = Mathf.Clamp(boardTargetAngle.x, -boardAngleLimits.x, boardAngleLimits.x);
        boardTargetAngle.y = Mathf.Clamp(boardTargetAngle.y, -boardAngleLimits.y, boardAngleLimits.y);
        boardTargetAngle.z = Mathf.Clamp(boardTargetAngle.z, -boardAngleLimits.z, boardAngleLimits.z);
    }

    void ApplyTargetAngle()
    {
        boardJoint.targetRotation = Quaternion.Euler(boardTargetAngle);
    }

    public Vector2 GetBallPosition()
    {
        Vector2 pos = mainCamera.WorldToViewportPoint(ball.transform.position);
        // The noise is added before the bounds test, so a ball near an edge can fall outside the
        // view on one read and not the next.
        pos += Random.insideUnitCircle * 0.005f;
        if (pos.x > 1 || pos.x < 0 || pos.y > 1 || pos.y < 0)
        {
            pos = new Vector2(-666, -666);
        }
        return pos;
    }

    public void RespawnBall(Vector2 pos)
    {
        MoveServos(0, 0);
        pos *= 0.95f;
        pos.y = 0.15f;
        // Assigning the Vector2 sets z to 0 and fixes the height at 0.15 while shrinking x by 5%.
        ball.transform.position = pos;
    }
}
