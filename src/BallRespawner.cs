using UnityEngine;

/// <summary>
/// Puts the ball back slightly above its start point when it falls below thresholdY.
/// </summary>
public class BallRespawner : MonoBehaviour
{
    public Vector3 SpawnPos;
    public float thresholdY;

    // Start is called before the first frame update
    void Start()
    {
        SpawnPos = transform.position + Vector3.up * 0.02f;
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y < thresholdY)
        {
            transform.position = SpawnPos;
            // Clears velocity so the ball doesn't keep its falling speed after teleporting.
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
