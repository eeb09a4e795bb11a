using UnityEngine;

/// <summary>
/// Wind zone parameters read by the player while inside its trigger; the applied force is direction
/// times strength.
/// </summary>
public class Wind : MonoBehaviour
{
	// this is a float variable called strength
	// of varying strengths by different levels
	public float strength;

	// this defines the direction of the wind
	public Vector3 direction;
}
