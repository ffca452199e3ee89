/*
 * Two-axis PID controller on viewport coordinates. setActualValue smooths each reading, and
 * doupdate derives the error, derivative and a leaky integral, then clamps the output to the servo
 * position limits.
 */
using UnityEngine;

public class PIDControllerModule
{
    public float[] value_target = new float[2] { 0.5f, 0.5f };
    public float[] value_actual = new float[2];
    public float value_smoothing = 0.8f;


    public float KP = 1300;
    public float KI = 200;
    public float KD = 400;
    public Vector2 servo;

    public Vector2 error;
    public Vector2 prev_error;
    public Vector2 derivative;
    public Vector2 error_sum;

    public void doupdate(float deltaTime)
    {
        error.x = value_target[0] - value_actual[0];
        error.y = value_target[1] - value_actual[1];

        derivative = (error - prev_error)/deltaTime;
        prev_error = error;
        error_sum += error*deltaTime;
        // Example: an x error of 0.1 with KP 1300 contributes 130 before the derivative and
        // integral terms.
        servo = error * KP + derivative * KD + error_sum * KI;

        servo.x = Mathf.Clamp(servo.x, -ServoControllerModule.servo_pos_limit[0], ServoControllerModule.servo_pos_limit[0]);
        servo.y = Mathf.Clamp(servo.y, -ServoControllerModule.servo_pos_limit[1], ServoControllerModule.servo_pos_limit[1]);

        // The integral is held within ±1 and decays 2% per step, so with KI 200 its term stays
        // within ±200.
        error_sum.x = Mathf.Clamp(error_sum.x, -1f, 1f) * 0.98f;
        error_sum.y = Mathf.Clamp(error_sum.y, -1f, 1f) * 0.98f;
    }

    public void setActualValue(Vector2 vec)
    {
        // With smoothing 0.8, a stored value of 0.5 and a reading of 0.6 give 0.58.
        value_actual[0] = Mathf.Lerp(value_actual[0], vec.x, value_smoothing);
        value_actual[1] = Mathf.Lerp(value_actual[1], vec.y, value_smoothing);
    }

    public void setTargetValue(Vector2 vec)
    {
        value_target[0] = vec.x;
        value_target[1] = vec.y;
    }

    public void ResetValues()
    {
        servo.Set(0, 0);
        error.Set(0, 0);
        prev_error.Set(0, 0);
        derivative.Set(0, 0);
        error_sum.Set(0, 0);
    }

    public Vector3 GetKPID()
    {
        return new Vector3(KP, KI, KD);
    }

    public void SetKPID(float _kp, float _ki, float _kd)
    {
        KP = _kp;
        KI = _ki;
        KD = _kd;
    }
}
