/*
 * Models two servos whose actual positions chase their targets at a limited speed. moveServo sets
 * a clamped target, and doupdate moves each actual position toward it by one time step.
 */
using UnityEngine;


public class ServoControllerModule
{
    public static int[] servo_pulse_neutral = new int[] { 388, 379 };
    public static int[] servo_pulse_range = new int[] { 100, 100 };
    public static int[] servo_pos_limit = new int[] { 800, 800 };
    public static int[] servo_movement_speed = new int[] { 3000,3000 };

    public int[] servo_actual_pos = new int[2];
    public int[] servo_target_pos = new int[2];

    public ServoControllerModule() { doupdate(0); }

    public void moveServo(int channel, int pos)
    {
        servo_target_pos[channel] = Mathf.Clamp(pos, -servo_pos_limit[channel], servo_pos_limit[channel]);
    }

    public void doupdate(float deltaTime)
    {
        for(int i = 0; i < 2; i++)
        {
            float sign = Mathf.Sign(servo_target_pos[i] - servo_actual_pos[i]);
            float[] servo_temp_pos = new float[2];
            // At speed 3000 and a 0.025 s step, a servo moves 75 units, so from 0 toward 100 it
            // reads 75 and then 100.
            servo_temp_pos[i] = servo_movement_speed[i] * sign * deltaTime + servo_actual_pos[i];
            // Capping at the target stops overshoot; when the sign is 0 the position stays where
            // it is.
            if(sign>0) servo_temp_pos[i] = Mathf.Min(servo_temp_pos[i], servo_target_pos[i]);
            else if(sign<0) servo_temp_pos[i] = Mathf.Max(servo_temp_pos[i], servo_target_pos[i]);

            servo_actual_pos[i] = Mathf.RoundToInt(servo_temp_pos[i]);
        }
    }
}
