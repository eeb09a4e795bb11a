using UnityEngine;

/// <summary>
/// The player's language, as the device reports it.
/// </summary>
public class I18n
{
    public static string GetLanguage()
    {
        return Application.systemLanguage.ToString();
    }
}
