using UnityEngine;
using UnityEngine.UI;

public class I18nTextTranslator : MonoBehaviour
{
	public string TextId;
	private string language;

    private void Awake()
    {
        // The language is read once here, so later language changes are not picked up.
        language = I18n.GetLanguage();
        Debug.Log("LANGUAJE: " + language);
    }
	
	// Update is called once per frame
	void Update () {

	}


}
