/*
 * Spins the object 100 degrees per second about its Z axis.
 */
using UnityEngine;

public class PickUpRotator : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(new Vector3(0, 0, 100) * Time.deltaTime);
    }
}
