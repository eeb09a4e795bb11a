/*
 * Returns to the main menu canvas by hiding the current canvas and activating mainMenuCanvas.
 * Escape does this when pressed on this object, and the button methods do it for the Options and
 * About canvases, which they find by name.
 */
using UnityEngine;

public class BackToMainMenu : MonoBehaviour
{
    public GameObject mainMenuCanvas;

    private bool change = true;

    void Start()
    {
    }

    void Update()
    {
        if (SystemInfo.deviceType == DeviceType.Desktop)
        {
            // On desktop, GetKey is true on every frame the key is held. Other devices use
            // GetKeyDown, which fires once per press, as with the Android back button.
            if (Input.GetKey("escape"))
            {
                if (change)
                {
                    change = false;
                    backToMainMenu();
                }
            }
        }
        else
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (change)
                {
                    change = false;
                    backToMainMenu();
                }
            }
        }
    }

    public void backToMainMenu()
    {
        // Deactivating this object also stops its Update until it is shown again.
        gameObject.SetActive(false);
        mainMenuCanvas.SetActive(true);
        change = true;
    }

    public void backToMainMenuFromOptionButton()
    {
        // GameObject.Find only returns active objects, so the Options Canvas must be showing when
        // this button is pressed.
        Canvas optionsCanvas = GameObject.Find("Options Canvas").GetComponent<Canvas>();
        optionsCanvas.gameObject.SetActive(false);
        mainMenuCanvas.SetActive(true);
        change = true;
    }

    public void backToMainMenuFromAboutButton()
    {
        Canvas aboutCanvas = GameObject.Find("About Canvas").GetComponent<Canvas>();
        aboutCanvas.gameObject.SetActive(false);
        mainMenuCanvas.SetActive(true);
        change = true;
    }
}
