/*
 * Grid-searches the PID gains. Each candidate is scored over evaluationCount windows of
 * evaluationTime, each window starting from reset controller state and a new target near the
 * centre. The squared error is summed every step, and the best mean is kept in bestFound, whose w
 * holds the score. Ballance is disabled once KD passes its range.
 */
using UnityEngine;

public class PIDOptimizer
{
    public Ballance ballance;

    /// <summary>
    /// Each gain runs from 100 to 1500 in steps of 100, which gives 15 values.
    /// </summary>
    public Vector2 KP_range = new Vector2(0.1f, 1.5f) * 1000;
    public Vector2 KI_range = new Vector2(0.1f, 1.5f) * 1000;
    public Vector2 KD_range = new Vector2(0.1f, 1.5f) * 1000;

    public float step = 100;

    private int evaluationIndex = 0;
    private float evaluationTime = 3;
    private float error = 0;
    private float timer = 0;
    private int evaluationCount = 5;


    /// <summary>
    /// A negative w means no candidate has been scored yet, so the first summary is always
    /// accepted.
    /// </summary>
    public Vector4 bestFound = new Vector4(0,0,0,-999);

    public PIDOptimizer(Ballance ballanceModule)
    {
        ballance = ballanceModule;

        ballance.pidController.KP = KP_range.x;
        ballance.pidController.KI = KI_range.x;
        ballance.pidController.KD = KD_range.x;
    }

    public void UpdateError()
    {
        error += ballance.pidController.error.sqrMagnitude;
    }

    void SummarizeCandidate()
    {
        // The sum of per-step errors is divided by total seconds (3 × 5 = 15), not by the step
        // count.
        error /= evaluationTime * evaluationCount;
        if (error < bestFound.w || bestFound.w < 0)
        {
            bestFound = ballance.pidController.GetKPID();
            bestFound.w = error;
            Debug.Log("New best found = " + bestFound);
        }
        error = 0;
    }

    void FinishOptimization()
    {
        ballance.enabled = false;
    }

    public void NextCandidate()
    {
        Vector3 newValues = ballance.pidController.GetKPID();

        // The gains advance like an odometer with KP fastest: KP 1500 + 100 exceeds the range, so
        // KP wraps to 100 and KI rises by 100.
        newValues.x += step;
        if(newValues.x > KP_range.y)
        {
            newValues.x = KP_range.x;
            newValues.y += step;
            if(newValues.y > KI_range.y)
            {
                newValues.y = KI_range.x;
                newValues.z += step;
                if(newValues.z > KD_range.y)
                {
                    // A disabled Ballance stops receiving FixedUpdate, which also stops this
                    // optimizer.
                    FinishOptimization();
                } 
            }
        }

        ballance.pidController.SetKPID(newValues.x, newValues.y, newValues.z);

    }

    public void doupdate(float deltaTime)
    {
        if (timer >= evaluationTime)
        {
            timer = 0;
            evaluationIndex++;
            if (evaluationIndex >= evaluationCount)
            {
                evaluationIndex = 0;
                SummarizeCandidate();
                NextCandidate();
            }
            ballance.pidController.ResetValues();
            // Each window aims at a point within 0.15 of the viewport centre.
            ballance.pidController.setTargetValue(Random.insideUnitCircle * 0.15f + new Vector2(0.5f, 0.5f));
        }
        UpdateError();

        timer += deltaTime;
    }
}
