using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One free-gift button: a tap asks the rewarded video of its kind; Completed gives the ball, song
/// or theme. Diamonds are paid by AdsManager itself.
/// </summary>
public class FreeVideoItem : MonoBehaviour
{
    // By FREEVIDEO_TYPE: DIAMOND, BALL, SONG, THEME.
    static VIDEOREWARD[] rewards = { VIDEOREWARD.GETDIAMOND, VIDEOREWARD.UNLOCKBALL, VIDEOREWARD.UNLOCKSONG, VIDEOREWARD.UNLOCKTHEME };

    FREEVIDEO_TYPE type;
    string idString;
    int idInt;
    int index;

    public void SetValues(FREEVIDEO_TYPE type, Sprite sprite, string idString, int idInt, int index)
    {
        this.type = type;
        this.idString = idString;
        this.idInt = idInt;
        this.index = index;
        GetComponent<Image>().sprite = sprite;
    }

    public void OnClick()
    {
        SoundManager.instance.PlayGameButton();
        FreeVideo.instance.currentIndex = index;
        AdsManager.instance.ShowRewardAds(rewards[(int)type]);
    }

    public void Completed()
    {
        if (type == FREEVIDEO_TYPE.BALL)
        {
            CoreData.SetOpenBall(idInt, true);
        }
        else if (type == FREEVIDEO_TYPE.SONG)
        {
            CoreData.SetOpenSong(idString, true);
        }
        else if (type == FREEVIDEO_TYPE.THEME)
        {
            CoreData.SetOpenTheme(idInt, true);
        }
        gameObject.SetActive(false);
    }
}
