using UnityEngine;

public class CylinderRotator : MonoBehaviour
{
    public float rotationSpeed;

	// Update is called once per frame
	void Update ()
    {
        // Degrees per second about X, scaled; a speed of 2 turns 100 degrees each second.
        transform.Rotate(new Vector3(50, 0, 0) * Time.deltaTime * rotationSpeed);
    }
}
