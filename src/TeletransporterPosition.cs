/*
 * Holds the world coordinates where the ball is placed when it touches a teleporter pickup.
 */
using UnityEngine;

public class TeletransporterPosition : MonoBehaviour
{
    public float xPosition;
    public float yPosition;
    public float zPosition;
}
