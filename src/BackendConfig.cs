using UnityEngine;

/// <summary>
/// Switches for the rate prompt, the interstitials and the share dialog, set in the inspector. The
/// scripts read them through instance, which the component sets when it wakes.
/// </summary>
public class BackendConfig : MonoBehaviour
{
    public static BackendConfig instance;

    public bool showAppirater;
    public int appiraterViews;
    public bool showListAd;
    public int listAdViews;
    public bool showShareDialog;

    private void Awake()
    {
        instance = this;
    }
}
