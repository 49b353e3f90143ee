/*
 * Popup that lists rewarded-video offers. It shows a diamond button unless the ads config hides
 * it, one button per ball in BallList.videoItems that is not yet opened, and one per remote song
 * whose type resolves to VIDEO. Each button is a copy of a template, stacked downward one row
 * height apart, and the container is resized once the list is built. When a video ad finishes,
 * CompletedVideoAds tells the button at currentIndex to complete.
 */
using System.Collections.Generic;
using UnityEngine;

public enum FREEVIDEO_TYPE
{
    DIAMOND,
    BALL,
    SONG,
    THEME
}
public class FreeVideo : PopupUI
{
    public Sprite ballSprite;
    public Sprite diamondSprite;
    public Sprite themeSprite;
    public Sprite musicSprite;
    public GameObject button;
    List<GameObject> buttonList;

    public static FreeVideo instance;
    float positionY;
    public RectTransform container;

    /// <summary>
    /// CompletedVideoAds reads this as a position in buttonList, the same numbering AddButton
    /// passes to SetValues.
    /// </summary>
    public int currentIndex = -1;
    // only used for video 
    // ball & dia = id


    private void Awake()
    {
        instance = this;
        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.FREE_GIFT, true);
    }

    // Use this for initialization
    void Start()
    {
        Util.UpdateBannerContent(transform);
        buttonList = new List<GameObject>();
        BuildList();
        // adjust height
        container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (positionY + 300));
    }

    public void IsHideFreeBtn()
    {
        bool isHide = AdsManager.instance.GetHideFreeBtnControl();

        if (isHide)
        {
            Debug.Log("隐藏免费按钮");
        }
        else
        {
            ShowFreeBtn();
        }
    }
    public void ShowFreeBtn()
    {
        AddButton(FREEVIDEO_TYPE.DIAMOND, diamondSprite, null, 0);
    }

    public void BuildList()
    {
        positionY = 0;
        //这里是加载免费按钮

        IsHideFreeBtn();




        // Add Ball
        foreach (int i in BallList.videoItems)
        {
            if (!CoreData.IsOpenBall(i))
            {
                AddButton(FREEVIDEO_TYPE.BALL, ballSprite, null, i);
            }
        }

        foreach (Item item in RemoteFilesData.instance.songList.Values)
        {
            SONGTYPE t = CoreData.GetSongType(item.path, item.type);
            if (t == SONGTYPE.VIDEO)
            {
                AddButton(FREEVIDEO_TYPE.SONG, musicSprite, item.path, 0);
            }
        }
    }

    void AddButton(FREEVIDEO_TYPE type, Sprite bg, string idString, int idInt)
    {
        GameObject item = Instantiate(button);
        item.SetActive(true);
        // The index is the list count before Add, so it equals the button's position in
        // buttonList.
        item.GetComponent<FreeVideoItem>().SetValues(type, bg, idString, idInt, buttonList.Count);
        item.transform.SetParent(button.transform.parent, false);
        // positionY is captured now, so each row keeps its own slot; the downward offset is added
        // to the copy's local position one frame later.
        StartCoroutine(DelayUpdate(item, Vector3.down * positionY));
        buttonList.Add(item);

        positionY += SongList.itemHeight_inner;
    }

    System.Collections.IEnumerator DelayUpdate(GameObject item, Vector3 localPosition)
    {
        yield return null;
        item.transform.localPosition += localPosition;
    }

    public static void ShowPopUp()
    {
        // Opens the popup only when none is open, so repeated taps do not stack copies.
        if (instance == null)
        {
            SoundManager.instance.PlayGameButton();
            Util.ShowPopUp("FreeVideo");
        }
    }

    public void CompletedVideoAds()
    {
        if (buttonList.Count > currentIndex)
        {
            if (buttonList[currentIndex] != null)
            {
                buttonList[currentIndex].GetComponent<FreeVideoItem>().Completed();
            }
        }
    }

    /// <summary>
    /// Declared with new, so this runs only through a FreeVideo reference; a call through PopupUI
    /// goes straight to the base Close and leaves the flag unchanged.
    /// </summary>
    public new void Close()
    {
        Configuration.instance.showFreeGifts = Configuration.FreeGifts.CLOSE;
        base.Close();
    }


}
