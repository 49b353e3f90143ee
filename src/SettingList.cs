/*
 * Runs the settings panel. Start draws the sound and music toggles and the version, subscribes to
 * language changes when a LocalizationManager exists, and lays out the scroll list again. The
 * toggle methods flip the Configuration flag, apply it and redraw with a localized ON or OFF. The
 * language label follows the saved language or the system one, and OnDestroy removes the
 * subscription made in Start.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingList : MonoBehaviour
{
    public Image sound;
    public Image music;
    public Text langText;
    public Text versionText;
    public static SettingList instance;
    private LocalizationManager.LanguageChangeHandler handler;
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Logs every Transform under this object, this object included, with the name of its parent.
    /// </summary>
    private void DebugChildren()
    {
        Debug.Log("打印本身对象下的子对象名称");
        Transform[] ts = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ts.Length; i++)
        {
            Debug.Log("go's chilren. " + ts[i].name + " parent." + ts[i].parent.name);

        }
    }
    void Start()
    {
        Util.UpdateBannerContent(transform);
        DisplayMusicButton();
        DisplaySoundButton();
        if (LocalizationManager.instance != null)
        {
            Subscribe(LocalizationManager.instance);
            // Runs once directly so the label is filled before any change event arrives.
            LanguageHasChanged();
        }
        versionText.text = "V" + Application.version;

        //代替代码，根据美术效果图来修改,屏蔽掉不需要的控件，调节位置 
        GameObject container = transform.Find("Scroll View/Viewport/Content").gameObject;
        Vector3 firstPos = container.transform.GetChild(0).transform.localPosition;
        //需要设置的自控件.起始子控件从1开始编号,0是blank空格.
        for (int i = 1; i < container.transform.childCount; i++)
        {
            if (i == 3 || i == 4 || i == 6 || i == 7)
            {
                container.transform.GetChild(i).gameObject.SetActive(false);
            }
            firstPos -= SongList.itemHeight * Vector3.up;
            container.transform.GetChild(i).transform.localPosition = firstPos;
        }
        // Child 5 is raised two heights, from minus five to minus three, into the slot of hidden
        // child 3; the container must have at least six children.
        container.transform.GetChild(5).transform.localPosition += SongList.itemHeight * Vector3.up;
        container.transform.GetChild(5).transform.localPosition += SongList.itemHeight * Vector3.up;
        container.transform.GetChild(0).gameObject.SetActive(true);
    }

    public void SoundToggle()
    {
        SoundManager.instance.PlayGameButton();
        if (Configuration.instance.SoundIsOn())
        {
            Configuration.instance.SetSoundOff();
        }
        else
        {
            Configuration.instance.SetSoundOn();
        }
        DisplaySoundButton();
    }

    /// <summary>
    /// The home background music is stopped or started at once along with the setting.
    /// </summary>
    public void MusicToggle()
    {
        SoundManager.instance.PlayGameButton();
        if (Configuration.instance.MusicIsOn())
        {
            Configuration.instance.SetMusicOff();
            HomeManager.instance.groundMusic.StopMusic();
        }
        else
        {
            Configuration.instance.SetMusicOn();
            HomeManager.instance.groundMusic.PlayMusic();
        }
        DisplayMusicButton();
    }

    /// <summary>
    /// When on, the Image is enabled and the Off child hidden; when off, the reverse. The label
    /// gets the localized ON or OFF, and its LocalizedText key is set to the same key so the two
    /// stay in step. DisplaySoundButton repeats this for the sound image.
    /// </summary>
    public void DisplayMusicButton()
    {

        if (Configuration.instance.MusicIsOn())
        {
            music.enabled = true;
            music.transform.Find("Off").gameObject.SetActive(false);
            music.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("ON");
            music.transform.Find("Text").GetComponent<LocalizedText>().key = "ON";
        }
        else
        {
            music.enabled = false;
            music.transform.Find("Off").gameObject.SetActive(true);
            music.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("OFF");
            music.transform.Find("Text").GetComponent<LocalizedText>().key = "OFF";
        }

    }

    public void DisplaySoundButton()
    {

        if (Configuration.instance.SoundIsOn())
        {
            sound.enabled = true;
            sound.transform.Find("Off").gameObject.SetActive(false);
            sound.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("ON");
            sound.transform.Find("Text").GetComponent<LocalizedText>().key = "ON";
        }
        else
        {
            sound.enabled = false;
            sound.transform.Find("Off").gameObject.SetActive(true);
            sound.transform.Find("Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("OFF");
            sound.transform.Find("Text").GetComponent<LocalizedText>().key = "OFF";
        }

    }

    public void RateUs()
    {
        Util.RateUs();
    }

    public void Policy_Click()
    {
        Application.OpenURL("https://policy.example/privacy-policy/");
    }

    public void Close()
    {
        gameObject.SetActive(false);
        SoundManager.instance.PlayGameButton();

        HomeManager.instance.ShowHome();
    }

    public void ShowLanguageSelection()
    {
        SoundManager.instance.PlayGameButton();

        Util.ShowPopUp("LanguageSelection");
    }
    public void ShowCredit()
    {
        SoundManager.instance.PlayGameButton();

        Util.ShowPopUp("Credit");
    }

    /// <summary>
    /// Uses the saved language id and falls back to the system language name when that id is null
    /// or empty, then upper-cases it to form the key; for example, SystemLanguage.English gives
    /// ENGLISH.
    /// </summary>
    void LanguageHasChanged()
    {
        string languageId = Configuration.GetLanguageID();
        if (string.IsNullOrEmpty(languageId))
        {
            languageId = Application.systemLanguage.ToString();
        }
        langText.text = LocalizationManager.instance.GetLocalizedValue(languageId.ToUpper());
    }
    /// <summary>
    /// The delegate is kept in handler so OnDestroy removes the same one; if Subscribe never ran,
    /// handler is null and the removal does nothing.
    /// </summary>
    public void Subscribe(LocalizationManager localizationManager)
    {
        handler = new LocalizationManager.LanguageChangeHandler(LanguageHasChanged);
        localizationManager.OnLanguageChange += handler;
    }

    void OnDestroy()
    {
        if (LocalizationManager.instance != null)
        {
            LocalizationManager.instance.OnLanguageChange -= handler;
        }
    }
}
