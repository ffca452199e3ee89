/*
 * Unit tests that pin the numeric rules the scenes use: PID output and integral clamps, input
 * smoothing, the servo rate limit, board angle limits, the off-view ball marker, and the text
 * format of the Python link. Each test builds its own objects, and Dispose quits the Player after
 * every test.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules the scenes rest on: PID output, servo rate limit, board angles, the Python link's
/// strings.
/// </summary>
public class RuleTests : System.IDisposable
{
    public void Dispose() => Player.Quit();

    [Fact]
    public void PidClampsOutputToServoLimitAndIntegralToOneThenDecays()
    {
        PIDControllerModule pid = new PIDControllerModule();
        pid.setActualValue(new Vector2(0, 1));
        pid.doupdate(0.01f);
        Assert.Equal(800, pid.servo.x);
        Assert.Equal(-800, pid.servo.y);
        pid.doupdate(10);
        Assert.Equal(0.98f, pid.error_sum.x, 5);
        Assert.Equal(-0.98f, pid.error_sum.y, 5);
    }

    [Fact]
    public void PidSmoothingLeansOnTheNewReading()
    {
        PIDControllerModule pid = new PIDControllerModule();
        pid.value_actual[0] = 0.1f;
        pid.setActualValue(new Vector2(1, 0));
        // 0.82 is 0.2 × 0.1 + 0.8 × 1, so the new reading weighs 0.8.
        Assert.Equal(0.82f, pid.value_actual[0], 5);
    }

    [Fact]
    public void ServoMovesAtLimitedRateTowardClampedTargetAndStaysThere()
    {
        ServoControllerModule servo = new ServoControllerModule();
        servo.moveServo(0, 5000);
        servo.moveServo(1, -100);
        Assert.Equal(800, servo.servo_target_pos[0]);
        servo.doupdate(0.025f);
        // Each 0.025 s step moves a servo at most 75, a rate of 3000 per second.
        Assert.Equal(new[] { 75, -75 }, servo.servo_actual_pos);
        servo.doupdate(0.025f);
        servo.doupdate(0.025f);
        // Servo 0 is still short of its clamped 800 target at 225, while servo 1 stopped at -100
        // instead of overshooting to -150.
        Assert.Equal(new[] { 225, -100 }, servo.servo_actual_pos);
    }

    [Fact]
    public void BoardAngleIsClampedCommandTimesDegreesPerPwmWithinLimits()
    {
        BoardScene s = BoardScene.Board();
        s.board.boardAngleLimits = new Vector3(20, 20, 20);
        s.board.MoveServos(5000, -1000);
        Assert.Equal(10.596f, s.board.boardTargetAngle.x, 4);
        // 5000 and -1000 give the same magnitude, so both commands are limited to one bound before
        // scaling.
        Assert.Equal(-10.596f, s.board.boardTargetAngle.z, 4);
        s.board.boardAngleLimits = new Vector3(6, 6, 6);
        s.board.MoveServos(1000, 0);
        Assert.Equal(new Vector3(6, 0, 0), s.board.boardJoint.targetRotation.eulerAngles);
    }

    [Fact]
    public void BallOffTheViewIsReportedAsMinus666()
    {
        BoardScene s = BoardScene.Board();
        Player.Frame();
        Assert.InRange(s.board.GetBallPosition().x, 0.49f, 0.51f);
        s.ball.transform.position = new Vector3(1, 0.02f, 0);
        Assert.Equal(new Vector2(-666, -666), s.board.GetBallPosition());
    }

    [Fact]
    public void BallPositionIsSentAsXSpaceYAndServoRepliesAreStoredSwapped()
    {
        CommunicationManager c = new GameObject("Communication").AddComponent<CommunicationManager>();
        c.SetBallPosition(new Vector2(0.25f, 0.75f));
        Assert.Equal("0.2500 0.7500", c.GetBallPosition());
        c.MoveServos("12 34");
        Assert.Equal(new Vector2Int(34, 12), c.GetServos());
        c.MoveServos("x 34");
        // An unparsable field becomes 0 while the other field still parses.
        Assert.Equal(new Vector2Int(34, 0), c.GetServos());
    }
}
