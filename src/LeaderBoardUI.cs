/*
 * Drives the leaderboard panel's sign-in prompt: the localized title and diamond texts and the
 * player's profile photo. Start subscribes to language changes and fills the texts. For a
 * signed-in user it then loads the photo and reacts to a friend list that is already loaded. The
 * handler kept in a field is removed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

public class LeaderBoardUI : MonoBehaviour
{
    public static LeaderBoardUI instance;
    public Image profileImage;
    public Text profileText;
    public Text titleText;
    public Text diamondText;

    LocalizationManager.LanguageChangeHandler handler;

    void Awake()
    {
        // Set on every Awake with no guard, so the newest panel is the one other code reaches, as
        // when UserEntry pushes a photo address.
        instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        if (LocalizationManager.instance != null)
        {
            Subscribe(LocalizationManager.instance);
            LanguageHasChanged();
        }

        if (CoreUser.instance.user != null)
        {
            SetProfilePhoto(CoreUser.instance.user.photoUrl);

            if (CoreUser.instance.loadedFriend)
            {
                FriendLoadedTrigger();
            }
        }
	}

    public void FacebookLogin_Click()
    {
        CoreUser.instance.FacebookLogin();
    }

    public void SetProfilePhoto(string url)
    {
        // With no address, the image is just shown with whatever sprite it already has.
        if (url == null)
        {
            profileImage.transform.gameObject.SetActive(true);
        }
        else
        {
            StartCoroutine(UpdateProfilePhoto(url));
        }
    }

    public void FriendLoadedTrigger()
    {
        // Signed in: the texts follow the login state.
        LanguageHasChanged();
    }

    IEnumerator UpdateProfilePhoto(string url)
    {
        using (WWW www = new WWW(url))
        {
            yield return www;

            // A failed download changes nothing, and the image keeps its earlier state.
            if (www.error == null)
            {
                profileImage.transform.gameObject.SetActive(true);
                // Also enables the Image component two parents up from the photo.
                profileImage.transform.parent.parent.GetComponent<Image>().enabled = true;
                // Pivot Vector2.zero puts the sprite's origin at its bottom-left corner.
                profileImage.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), Vector2.zero);

                www.Dispose();
            }
        }
    }

    void LanguageHasChanged()
    {
        if (CoreUser.instance.user != null)
        {
            titleText.text = LocalizationManager.instance.GetLocalizedValue("SHARE_YOUR_FRIENDS");
        }
        else
        {
            titleText.text = LocalizationManager.instance.GetLocalizedValue("LOGIN_DESC");
        }

        // Every "10" in the localized text becomes "20", whatever language is active.
        diamondText.text = LocalizationManager.instance.GetLocalizedValue("GET_FREE_X_DIAMONDS").Replace("10", "20");
    }

    public void Subscribe(LocalizationManager localizationManager)
    {
        // The delegate is kept so OnDestroy can unsubscribe the very same instance.
        handler = new LocalizationManager.LanguageChangeHandler (LanguageHasChanged);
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
