/*
 * Slides the object along z while spinning it around y. Both directions reverse each time it
 * collides with an object tagged "Wall". Position is kept in its own fields and written back every
 * physics step, so x and y stay at their Start values.
 */
using UnityEngine;

public class CylinderMovement : MonoBehaviour {
    private bool invertDirection = false;

    private Vector3 newPosition;

    private float actualXPosition;
    private float actualYPosition;
    private float actualZPosition;

    private float yRotation;
    private float zChangePosition;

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
            // Forward means spinning at -70 degrees per second around y and moving +1 unit per
            // second along z.
            yRotation = -70;
            zChangePosition = 1;
        }
        else
        {
            yRotation = 70;
            zChangePosition = -1;
        }

        transform.Rotate(new Vector3(0, yRotation, 0) * Time.deltaTime);

        // With a 0.02 s fixed step, z changes by 0.02 per step, which is 1 unit per second.
        actualZPosition = actualZPosition + zChangePosition * Time.deltaTime;
        newPosition.Set(actualXPosition, actualYPosition, actualZPosition);
        transform.position = newPosition;
        
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Wall"))
        {
            // Each wall hit flips the direction, so a second hit restores the original one.
            invertDirection = !invertDirection;
        }
    }
}
