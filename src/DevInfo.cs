/*
 * Builds a developer panel. Start fills each row under Window with an identifier, attaches
 * copy-to-clipboard buttons and syncs four toggle pairs with the current flags. Each toggle
 * handler flips a flag in Configuration or in the remote config dictionary, plays a click and
 * redraws its pair, and the debug, superpowered and autoplay redraws also write the flag to
 * PlayerPrefs. ResetGame wipes saved data and reloads the Init scene, and ShowSetting_Click lists
 * the remote config values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Firebase.InstanceId;
using Firebase.Extensions;
using Facebook.Unity;
using Firebase.Analytics;

public class DevInfo : PopupUI
{
    private Transform container;
    public static DevInfo instance;

    // Start is called before the first frame update
    void Start()
    {
        // HomeManager may already have set instance right after creating the popup; Start sets it
        // again before any row is filled.
        instance = this;
        container = transform.Find("Window");

        UpdateDebugState();
        UpdateSuperpoweredState();
        UpdateAutoPlayState();
        UpdateNeonState();

        // Rows vary in structure. The Value and Button children are looked up by name, and the
        // switch fills Value only for rows whose GameObject name matches a case, so other rows
        // keep their layout text.
        for (int i = 0; i < container.childCount; i++)
        {
            GameObject child = container.GetChild(i).gameObject;
            Text value = child.transform.Find("Value") ? child.transform.Find("Value").GetComponent<Text>() : null;

            if (child.transform.Find("Button"))
            {
                CopyButton(child.transform.Find("Button").GetComponent<Button>(), value);
            }

            switch (child.name)
            {
                case "Firebase":
                    // The callback runs on Unity's main thread, and only a completed,
                    // non-faulted, non-cancelled task writes the token.
                    FirebaseInstanceId.DefaultInstance.GetTokenAsync().ContinueWithOnMainThread(task =>
                    {
                        if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted)
                        {
                            value.text = task.Result;
                        }
                    });
                    break;
                case "Facebook":
                    value.text = Facebook.Unity.Settings.FacebookSettings.AppId;
                    break;
                case "Ironsource":
                    value.text = (AdsManager.instance.adn as AdIronSource).androidAppKey;
                    break;
                case "Appsflyer":
                    value.text = AdsManager.instance.GetComponent<AppsFlyerInit>().appsFlyerKey;
                    break;
            }
        }
    }

    /// <summary>
    /// The text is read when the button is clicked, not when the listener is added, so a token that
    /// the async callback fills in later is what gets copied.
    /// </summary>
    private void CopyButton(Button button, Text value)
    {
        button.onClick.AddListener(() =>
        {
            SoundManager.instance.PlayGameButton();
            GUIUtility.systemCopyBuffer = value.text;
        });
    }

    /// <summary>
    /// SceneManager.LoadScene takes effect on a later frame, so every step below still runs in the
    /// current scene after PlayerPrefs are wiped and before Init loads.
    /// </summary>
    public void ResetGame()
    {
        SoundManager.instance.PlayGameButton();

        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        SceneManager.LoadScene("Init");
        Configuration.instance.gameloaded = false;
        RemoteFilesData.DeleteLocalFile("songlocal.csv");
        RemoteFilesData.instance.localSongList = new Dictionary<string, Item>();

        CoreData.instance.UpdateAchievement();

        Configuration.instance.InitSettings();

        CoreData.instance.SetDiamonds(15);

        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            FirebaseSDK.instance.auth = null;
            CoreUser.instance.user = null;
        }
    }

    public void DebugMode_Click()
    {
        Configuration.instance.isDebug = !Configuration.instance.isDebug;
        SoundManager.instance.PlayGameButton();

        UpdateDebugState();

        if (Configuration.instance.isDebug)
        {
            // Passes the difference from 1000 rather than a fixed amount; for example, holding 240
            // diamonds gives 760.
            TopBar.instance.UpdateDiamond(1000 - CoreData.instance.GetDiamonds());
        }
    }

    public void Superpowered_Click()
    {
        HomeManager.instance.groundMusic.StopMusic();
        SuperpoweredSDK.instance.PauseMusic();
        Configuration.instance.isSuperpowered = !Configuration.instance.isSuperpowered;
        SoundManager.instance.PlayGameButton();

        UpdateSuperpoweredState();

    }
    public void AutoPlay_Click()
    {
        Configuration.instance.isAutoPlay = !Configuration.instance.isAutoPlay;
        SoundManager.instance.PlayGameButton();

        UpdateAutoPlayState();
    }

    public void Neon_Click()
    {
        // Writes the flipped value straight into RemoteDict, with 1 becoming 0 and 0 becoming 1 as
        // judged by GetBool; only the in-memory dictionary is changed here.
        RemoteCfg.instance.RemoteDict[RemoteCfg.Key.Enable_NewArt] = RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt) ? 0 : 1;
        SoundManager.instance.PlayGameButton();

        UpdateNeonState();
        Util.GoHome();
    }

    /// <summary>
    /// Same pattern as the other Update*State methods: the Disable child is active while the flag
    /// is on and Enable while it is off, so one of the pair shows at a time.
    /// </summary>
    private void UpdateDebugState()
    {
        container.Find("Menu/DebugMode/Disable").gameObject.SetActive(Configuration.instance.isDebug);
        container.Find("Menu/DebugMode/Enable").gameObject.SetActive(!Configuration.instance.isDebug);
        PlayerPrefs.SetInt("IsDebug", Configuration.instance.isDebug ? 1 : 0);
    }

    private void UpdateNeonState()
    {
        container.Find("Menu/Neon/Disable").gameObject.SetActive(RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt));
        container.Find("Menu/Neon/Enable").gameObject.SetActive(!RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt));
    }


    private void UpdateSuperpoweredState()
    {
        container.Find("Menu/Superpowered/Disable").gameObject.SetActive(Configuration.instance.isSuperpowered);
        container.Find("Menu/Superpowered/Enable").gameObject.SetActive(!Configuration.instance.isSuperpowered);
        PlayerPrefs.SetInt("IsSuperpowered", Configuration.instance.isSuperpowered ? 1 : 0);
    }

    private void UpdateAutoPlayState()
    {
        container.Find("Menu/AutoPlay/Disable").gameObject.SetActive(Configuration.instance.isAutoPlay);
        container.Find("Menu/AutoPlay/Enable").gameObject.SetActive(!Configuration.instance.isAutoPlay);
        PlayerPrefs.SetInt("isAutoPlay", Configuration.instance.isAutoPlay ? 1 : 0);
    }

    /// <summary>
    /// Lists only the keys present in RemoteDict, in enum order, one line each as the key name
    /// followed by its value inside a rich-text color tag; with an empty dictionary the text is
    /// empty.
    /// </summary>
    public void ShowSetting_Click()
    {
        SoundManager.instance.PlayGameButton();
        transform.Find("Details").gameObject.SetActive(true);
        string value = string.Empty;
        foreach (RemoteCfg.Key key in Enum.GetValues(typeof(RemoteCfg.Key)))
        {
            if (RemoteCfg.instance.RemoteDict.ContainsKey(key))
            {
                value += key.ToString() + ": <color='#FF0000'>" + RemoteCfg.instance.RemoteDict[key] + "</color>\n";
            }
        }
        
        transform.Find("Details/Scroll View/Viewport/Content/Text").GetComponent<Text>().text = value;
    }

    public void CloseDetails()
    {
        SoundManager.instance.PlayGameButton();
        transform.Find("Details").gameObject.SetActive(false);
    }

    public void Close()
    {
        HomeManager.instance.ShowHome();
        base.Close();
    }
}
