/*
 * Popup that highlights the current language and lets the player switch it. On start it resolves
 * the saved language, falling back to the system language or English. It then wires each child of
 * langContainer named after a listed language to LanguageClick. A click saves the new id, reloads
 * the localization dictionary and moves the highlight, and selectedId tracks the highlighted
 * entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageSelection : PopupUI
{
    public static LanguageSelection instance;
    public GameObject langContainer;
    public GameObject langActive;
    int selectedId;

    void Start()
    {
        instance = this;
        string lang = Configuration.GetLanguageID();
        if (string.IsNullOrEmpty(lang))
        {
            // As LocalizationManager picks it: plain Chinese is simplified, and what is not listed is English.
            lang = Application.systemLanguage == SystemLanguage.Chinese ? SystemLanguage.ChineseSimplified.ToString() : Application.systemLanguage.ToString();
            if (!LocalizationManager.instance.supportedList.Contains(lang))
            {
                lang = "English";
            }
        }

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.LANGUAGE_SELECTION, true);
        // The loop starts at 1, so entry 0 of supportedList gets no button; selectedId stays 0 if
        // no listed item matches.
        for (int i = 1; i < LocalizationManager.instance.supportedList.Count; i++)
        {
            Transform item = langContainer.transform.Find(LocalizationManager.instance.supportedList[i]);
            if (item != null)
            {
                if (LocalizationManager.instance.supportedList[i] == lang)
                {
                    ActiveItem(item.gameObject);
                    selectedId = i;
                }
                // Copies i so each listener keeps its own index; otherwise the lambda would
                // capture the shared loop variable and see its final value.
                int id = i;
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    LanguageClick(id);
                });
            }
        }
    }

    void LanguageClick(int i)
    {
        SoundManager.instance.PlayGameButton();
        if (selectedId != i)
        {
            string langID = LocalizationManager.instance.supportedList[i];
            Configuration.SetLanguageID(langID);
            LocalizationManager.instance.GetDictionary(RemoteFilesData.GetLanguageData(), langID);

            Transform selectedItem = langContainer.transform.Find(LocalizationManager.instance.supportedList[selectedId]);
            if (selectedItem != null)
            {
                DeactiveItem(selectedItem.gameObject);
            }

            Transform item = langContainer.transform.Find(LocalizationManager.instance.supportedList[i]);
            if (item != null)
            {
                ActiveItem(item.gameObject);
            }
            selectedId = i;

            AnalyticHelper.button_click(FIRE_EVENT.Change_Language);
        }
    }

    void ActiveItem(GameObject item)
    {

        item.transform.Find("LangText").GetComponent<Text>().color = Color.white;
        // There is only one marker, so reparenting it also removes it from the previously active
        // item; as first sibling it draws behind the item's other children.
        langActive.transform.SetParent(item.transform, false);
        langActive.transform.SetAsFirstSibling();
    }

    void DeactiveItem(GameObject item)
    {
           item.transform.Find("LangText").GetComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
    }
}
