using UnityEngine;

/// <summary>
/// Opens the game's store page, where the player can rate it.
/// </summary>
public class RateApp : MonoBehaviour
{
    public static void RateThisApp()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
    }
}
