/*
 * Handles a rate prompt inside the main menu. Rating calls RateApp.RateThisApp and stores 0
 * through setRateDialog, and cancelling stores 1. Both then hide the rate canvas and show the main
 * menu canvas without changing scene. The buttons are wired in Awake, next to a GamePreferences
 * component added at runtime.
 */
using UnityEngine;
using UnityEngine.UI;

public class RateAppStartDialog : MonoBehaviour
{
    public Button rateButton;
    public Button cancelButton;

    public static int nextSceneIndex;

    public Canvas rateDialogCanvas;
    public Canvas mainMenuCanvas;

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
        rateDialogCanvas.gameObject.SetActive(false);
        mainMenuCanvas.gameObject.SetActive(true);
    }

    void closeDialog()
    {
        gamePrefScript.setRateDialog(1);
        rateDialogCanvas.gameObject.SetActive(false);
        mainMenuCanvas.gameObject.SetActive(true);
    }
}
