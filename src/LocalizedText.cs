using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the text of key in the chosen language, now and after every language change.
/// </summary>
public class LocalizedText : MonoBehaviour
{
    public string key;

    void Start()
    {
        LocalizationManager.instance.OnLanguageChange += UpdateText;
        UpdateText();
    }

    void UpdateText()
    {
        GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue(key);
    }

    void OnDestroy()
    {
        if (LocalizationManager.instance != null)
        {
            LocalizationManager.instance.OnLanguageChange -= UpdateText;
        }
    }
}
