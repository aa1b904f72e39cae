/*
 * Moves an object back and forth between startPosition and endPosition, one leg per cycleInterval
 * seconds, with optional ease-in-out. GPUAnimation and EnemyAnimation derive from it and call the
 * base Start and Update before their own work.
 */
using UnityEngine;

/*
    Base type for using sine, lerp or linear interpolation on position.
*/
public class MovementBase : MonoBehaviour
{
    public float cycleInterval = 5f;
    public bool moving;

    [SerializeField]
    public Vector2 startPosition;
    [SerializeField]
    public Vector2 endPosition;

    public bool useSin;
    public int sinPower = 2;
    bool movingToEnd = true;

    float initialPercent;

    float startedMovingAt;


    protected virtual void Start()
    {
        // Start backdates the timer so motion resumes from where the object stands. With start
        // (0,0), end (10,0), x = 2.5 and cycleInterval 5, initialPercent is 0.25 and the cycle
        // counts as begun 1.25 s ago. An axis with under 0.1 of travel is ignored; otherwise both
        // fractions are averaged.
        if (Mathf.Abs(endPosition.x - startPosition.x) < 0.1)
        {
            initialPercent = (gameObject.transform.position.y - startPosition.y) / (endPosition.y - startPosition.y);
        }
        else if (Mathf.Abs(endPosition.y - startPosition.y) < 0.1)
        {
            initialPercent = (gameObject.transform.position.x - startPosition.x) / (endPosition.x - startPosition.x);
        }
        else
        {
            float percentX = (gameObject.transform.position.x - startPosition.x) / (endPosition.x - startPosition.x);
            float percentY = (gameObject.transform.position.y - startPosition.y) / (endPosition.y - startPosition.y);
            initialPercent = (percentX + percentY) / 2;
        }

        initialPercent = Mathf.Min(Mathf.Max(initialPercent, 0), 1);
        startedMovingAt = Time.time - cycleInterval * initialPercent;
    }

    protected virtual void Update()
    {
        if (!moving) return;

        float cyclePercent = (Time.time - startedMovingAt) / cycleInterval;

        if (cyclePercent >= 1)
        {
            movingToEnd = !movingToEnd;
            cyclePercent = 1 - cyclePercent;
            startedMovingAt = Time.time;
        }

        if (useSin)
        {
            if (cyclePercent < 0.5f)
            {
                // Power easing: with sinPower 2, 0.25 maps to 0.125 and 0.75 maps to 0.875, while
                // 0.5 stays 0.5.
                cyclePercent = Mathf.Pow(cyclePercent * 2, sinPower) / 2;
            }
            else
            {
                cyclePercent = 2 - Mathf.Pow(1 - 2 * (cyclePercent - 0.5f), sinPower);
                cyclePercent = cyclePercent / 2;
            }
        }

        float percent = movingToEnd ? cyclePercent : (1 - cyclePercent);

        // The Vector2 converts to a position with z set to 0.
        gameObject.transform.position = Vector2.Lerp(startPosition, endPosition, percent);
    }
}
