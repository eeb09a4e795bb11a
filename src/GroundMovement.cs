/*
 * Moves the object back and forth along x at groundSpeed between xMinPositionToInvert1 and
 * xMaxPositionToInvert2. y and z stay at their Start values.
 */
using UnityEngine;

public class GroundMovement : MonoBehaviour
{
    private bool invertDirection = false;

    private Vector3 newPosition;

    private float actualXPosition;
    private float actualYPosition;
    private float actualZPosition;

    private float xChangePosition;

    public float xMinPositionToInvert1;
    public float xMaxPositionToInvert2;
    public float groundSpeed;

    void Start()
    {
        actualXPosition = this.transform.position.x;
        actualYPosition = this.transform.position.y;
        actualZPosition = this.transform.position.z;
    }

    void FixedUpdate()
    {
        if (invertDirection == false)
        {
            xChangePosition = 1;
        }
        else
        {
            xChangePosition = -1;
        }

        // Example: groundSpeed 2 and a 0.02 s step move x by 0.04 per step.
        actualXPosition = actualXPosition + xChangePosition * Time.deltaTime * groundSpeed;
        newPosition.Set(actualXPosition, actualYPosition, actualZPosition);
        transform.position = newPosition;

        // The bounds are checked after moving, so x can pass a bound by up to one step before
        // turning. For example, with a max of 5, x goes 4.98 to 5.02 and then reverses.
        if (actualXPosition <= xMinPositionToInvert1 || actualXPosition >= xMaxPositionToInvert2)
        {
            invertDirection = !invertDirection;
        }
    }
}
