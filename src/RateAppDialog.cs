/*
 * Handles a rate prompt between scenes. The rate button calls RateApp.RateThisApp and stores 0
 * through setRateDialog, and cancel stores 1. Both then load the scene whose index is in the
 * static nextSceneIndex, which all instances share.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class RateAppDialog : MonoBehaviour
{
    public Button rateButton;
    public Button cancelButton;

    public static int nextSceneIndex;

    private GamePreferences gamePrefScript;

    private void Awake()
    {
        gamePrefScript = gameObject.AddComponent<GamePreferences>();

        rateButton.onClick.AddListener(rate);
        cancelButton.onClick.AddListener(closeDialog);
    }

    void rate()
    {
        RateApp.RateThisApp();
        gamePrefScript.setRateDialog(0);
        SceneManager.LoadScene(nextSceneIndex);
        
    }

    void closeDialog()
    {
        gamePrefScript.setRateDialog(1);
        SceneManager.LoadScene(nextSceneIndex);
    }
}
