/*
 * Builds and maintains a vertical song list inside a scrolling container: an upload-button row
 * first, then one row per imported local song, then one row per catalog song. Each row is placed
 * at a running offset, positionY, below the facebook button's position, stepping by itemHeight.
 * Catalog rows are cached in items by song path and reused across rebuilds while their song type
 * is unchanged, whereas local rows are destroyed and recreated each time. Scroll callbacks toggle
 * the highlight marker and an animated up button. The upload buttons lead, through a free, video
 * or diamond path, to a file selector popup that first asks for storage permission on Android.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SongList : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the most recently awoken instance wins.
    /// </summary>
    public static SongList instance;
    /// <summary>
    /// Static, so the values chosen in Awake persist beyond this instance; itemHeight_inner is only
    /// changed on the new-art path.
    /// </summary>
    public static int itemHeight_inner = 90;
    public static int itemHeight = 90;
    /// <summary>
    /// Number of local songs that can be added for free, used in ShowUploadButton.
    /// </summary>
    public static int freeAdding = 1;

    public RectTransform container;

    public GameObject openedItem;
    public GameObject upButton;
    public GameObject lineObj;
    public GameObject lockedItem;
    public GameObject videoItem;
    public GameObject inviteItem;

    public GameObject facebookButton;
    public Transform currentTransform;
    public GameObject localItem;

    public GameObject effectItem;
    public SongItem playingItem;

    /// <summary>
    /// Catalog rows keyed by song path and kept between rebuilds for reuse; localItems holds local
    /// rows, which are rebuilt from scratch.
    /// </summary>
    public Dictionary<string, GameObject> items = new Dictionary<string, GameObject>();
    public Dictionary<string, GameObject> localItems = new Dictionary<string, GameObject>();

    /// <summary>
    /// Layout cursor in units downward from the facebook button; each placed row advances it by
    /// itemHeight.
    /// </summary>
    private float positionY;

    private Item importingSong;

    /// <summary>
    /// Last upload button type clicked: 1 is free, 2 is video, and any other value is diamonds.
    /// </summary>
    [HideInInspector] public int buttonType;

    private const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

	public SongItemCfg activeCfg;
	public SongItemCfg openCfg;
	public SongItemCfg lockedCfg;
	public SongItemCfg localCfg;
    public List<Sprite> itemBgs;

    /// <summary>
    /// Upload option buttons, siblings of the localItem template found by name in Start; Start
    /// throws if any of them is missing.
    /// </summary>
    private GameObject button1, button2, button3;

    void Awake()
    {
        instance = this;
        // New art uses 120-unit rows and an inner height of 100; otherwise rows are 90 tall.
        if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt))
        {
            itemHeight = 120;
            itemHeight_inner = 100;
        }
        else
            itemHeight = 90;
    }

    void Start()
    {
        button1 = localItem.transform.parent.Find("Button1").gameObject;
        button2 = localItem.transform.parent.Find("Button2").gameObject;
        button3 = localItem.transform.parent.Find("Button3").gameObject;

        Util.UpdateBannerContent(transform);
        BuidList(0);
    }

    public void BuidList(int tabid)
    {
        // tabid is not used; every tab builds the same list.
        BuidListNew();
    }

    public void BuidListNew()
    {
        // Resets the scroll to the top and the layout cursor before any row is placed.
        container.anchoredPosition = Vector2.zero;
        positionY = 0;

        string curSongID = CoreData.instance.GetCurrentSong().path;

        Dictionary<string, Item> localsongs = RemoteFilesData.instance.localSongList;
        // Local rows are always destroyed and recreated, and the clear keeps removed local songs
        // from lingering in localItems.
        foreach (GameObject go in localItems.Values)
        {
            Destroy(go);
        }
        localItems.Clear();

        //LOCAL SONGS


        facebookButton.SetActive(false);

        // With the facebook button hidden, ShowUploadButton reserves no extra row for it, so the
        // upload row takes offset 0 and advances the cursor by one row.
        ShowUploadButton();
        foreach (Item item in localsongs.Values)
        {
            SONGTYPE type = CoreData.GetSongType(item.path, item.type);

            GameObject go = Instantiate(localItem);
            go.GetComponent<SongItem>().SetSong(type, item);
            go.transform.SetParent(facebookButton.transform.parent, false);
            // Example with itemHeight 120: the upload row sits at offset 0, the first local song
            // at 120 and the second at 240.
            UpdatePosition(go, facebookButton.transform.localPosition + Vector3.down * positionY, true, curSongID == item.path);
            localItems[item.path] = go;

            positionY += itemHeight;
        }

        Dictionary<string, Item> songlist = RemoteFilesData.instance.songList;


        foreach (Item item in songlist.Values)
        {
            // Songs with a positive unlockLevel become open once the player's level reaches it;
            // this runs before the type lookup so the row already shows as open.
            if(item.unlockLevel > 0)
            {
                if(CoreData.GetGameLevel() >= item.unlockLevel)
                {
                    CoreData.SetOpenSong(item.path, true);
                }
            }

            SONGTYPE type = CoreData.GetSongType(item.path, item.type);

            GameObject go = null;
            // A cached row is reused only if its SongItem type matches; otherwise it is destroyed
            // and a fresh one is made from the matching template.
            if (items.ContainsKey(item.path) && items[item.path] != null)
            {
                if (items[item.path].GetComponent<SongItem>().type == type)
                {
                    //Type the same, reuse it
                    go = items[item.path];
                }
                else
                {
                    Destroy(items[item.path]);
                }
            }
            if (go == null)
            {
                switch (type)
                {
                    case SONGTYPE.VIDEO:
                        go = Instantiate(videoItem);
                        break;
                    case SONGTYPE.OPEN:
                        go = Instantiate(openedItem);
                        break;
                    case SONGTYPE.INVITE:
                        go = Instantiate(inviteItem);
                        break;
                    // Any type other than video, open or invite gets the locked template.
                    default:
                        go = Instantiate(lockedItem);
                        break;
                }
            }
            go.GetComponent<SongItem>().SetSong(type, item);
            go.transform.SetParent(facebookButton.transform.parent, false);
            // The row for the current song also moves the highlight marker and becomes
            // playingItem.
            UpdatePosition(go, facebookButton.transform.localPosition + Vector3.down * positionY, true, curSongID == item.path);
            items[item.path] = go;

            positionY += itemHeight;
        }

        // Container height is the row height plus bottom padding: 100 with new art and levels, 300
        // with new art alone and 400 otherwise; for example, 1560 of rows with new art and levels
        // gives 1660.
        if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt))
        {
            if(RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
                container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, positionY + 100f);
            else
                container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, positionY + 300f);
        }
        else
        {
            container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, positionY + 400f);
        }
    }

    /// <summary>
    /// active only ever switches the item on, never off, so callers pass false to place a button
    /// without changing its visibility.
    /// </summary>
    private void UpdatePosition(GameObject item, Vector3 localPosition, bool active = true, bool isPlaying = false)
    {
        if (item != null)
        {
            if (active) item.SetActive(true);

            item.transform.localPosition = localPosition;

            if (isPlaying && effectItem != null) //Highlight a song
            {
                // The marker sits 50 units below the row's position.
                effectItem.transform.localPosition = localPosition - Vector3.up * 50f;
                playingItem = item.GetComponent<SongItem>();
            }
        }
    }

    private void ShowUploadButton()
    {
        // A visible facebook button takes one row before the upload buttons.
        if (facebookButton.activeSelf)
        {
            positionY += itemHeight;
        }

        // Buttons 1 and 2 are placed without being activated; button 3 is placed only in its own
        // branch below.
        UpdatePosition(button1, facebookButton.transform.localPosition + Vector3.down * positionY, false, false);
        UpdatePosition(button2, facebookButton.transform.localPosition + Vector3.down * positionY, false, false);

        // Example with Video_LocalSong 2: 0 local songs with free adding on shows the free button;
        // 1 or 2 songs show the video button; from 3 songs the diamond button appears if the
        // player can afford the price, otherwise the video button still shows.
        if (RemoteFilesData.instance.localSongList.Count < freeAdding && Configuration.FreeAddSongIsOn())
        {
            button1.SetActive(true);
            button2.SetActive(false);
            button3.SetActive(false);
        }
        else if (RemoteFilesData.instance.localSongList.Count < freeAdding + RemoteCfg.GetInt(RemoteCfg.Key.Video_LocalSong) || CoreData.instance.GetDiamonds() < RemoteCfg.GetInt(RemoteCfg.Key.Price_Upload_Song) )
        {
            button1.SetActive(false);
            button2.SetActive(true);
            button3.SetActive(false);
        }
        else
        {
            UpdatePosition(button3, facebookButton.transform.localPosition + Vector3.down * positionY, true, false);
            button1.SetActive(false);
            button2.SetActive(false);
            button3.SetActive(true);
            // The price label is refreshed from remote config each time this branch is taken.
            button3.transform.Find("BuyButton/Price").GetComponent<Text>().text = RemoteCfg.GetInt(RemoteCfg.Key.Price_Upload_Song).ToString();
        }

        // The upload row always consumes one row, whichever button is shown.
        positionY += itemHeight;
    }

    public void ScrollChange()
    {
        if (effectItem != null)
        {
            // The highlight shows only while the scroll offset is less than the marker's negated
            // y; a marker at -650, for example, stays visible until the container has scrolled 650
            // units.
            if (container.anchoredPosition.y < effectItem.transform.localPosition.y * -1)
                effectItem.SetActive(true);
            else
                effectItem.SetActive(false);
        }

        // In level mode the up and admin buttons are left untouched.
        if (RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
            return;

        // Below the threshold (200 with new art, 300 otherwise) the up button slides from y 100 to
        // 0 over 0.3 s; the activeSelf check runs this once per crossing rather than on every
        // scroll event.
        if (container.anchoredPosition.y < (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt) ? 200 : 300))
        {
            if (!upButton.activeSelf)
            {
                Vector3 vec3 = upButton.transform.localPosition;
                vec3.y = 100;
                upButton.transform.localPosition = vec3;
                iTween.MoveTo(upButton, iTween.Hash("y", 0, "time", 0.3f, "delay", 0f, "easetype", "easeOutExpo", "islocal", true));
                upButton.SetActive(true);

                //Admin Mode
                if (Configuration.isAdmin())
                {
                    // Admins get the same slide-in for the admin button.
                    vec3 = HomeManager.instance.adminButton.transform.localPosition;
                    vec3.y = 100;
                    HomeManager.instance.adminButton.transform.localPosition = vec3;
                    iTween.MoveTo(HomeManager.instance.adminButton, iTween.Hash("y", 0, "time", 0.3f, "delay", 0f, "easetype", "easeOutExpo", "islocal", true));
                    HomeManager.instance.adminButton.SetActive(true);
                }
            }
        }
        else
        {
            if (upButton.activeSelf)
            {
                upButton.SetActive(false);
                // The admin button is hidden together with the up button.
                HomeManager.instance.adminButton.SetActive(false);
            }
        }
    }

    public void ScrollToTop()
    {
        StartCoroutine(ScrollToTop_IE());
    }

    private IEnumerator ScrollToTop_IE()
    {
        // Stops the ScrollRect's inertia so it does not fight the lerp toward the top.
        transform.Find("Scroll View").GetComponent<ScrollRect>().StopMovement();

        float t = 0f;
        float time = 0.3f;
        Vector2 from = container.anchoredPosition;
        while (t < time)
        {
            t += Time.deltaTime;
            // Lerp clamps t / time at 1, so the last pass lands on zero; halfway through the 0.3 s
            // the offset is half of its starting value.
            container.anchoredPosition = Vector2.Lerp(from, Vector2.zero, t / time);
            yield return null;
        }

        container.anchoredPosition = Vector2.zero;
    }

    public void ReloadSongs()
    {
        BuidList(0);
    }

    public void DisableFacebookButton()
    {
        // Clears the config flag, then rebuilds the whole list.
        Configuration.instance.showFacebookLogin = false;
        BuidListNew();
    }

    public void OpenSong(Transform source)
    {
        string songID = source.GetComponent<SongItem>().songID;
        CoreData.SetOpenSong(songID, true);
        // Destroy takes effect at the end of the frame, so source's localPosition can still be
        // read on the next line.
        Destroy(source.gameObject);

        Vector3 pos = source.localPosition;

        GameObject go = Instantiate(openedItem);
        // songID must be a key of the catalog songList, or this indexer throws.
        go.GetComponent<SongItem>().SetSong(SONGTYPE.OPEN, RemoteFilesData.instance.songList[songID]);
        go.SetActive(true);
        // The new open row is parented under the opened template's parent and placed where the old
        // row was.
        go.transform.SetParent(openedItem.transform.parent, false);
        go.transform.localPosition = pos;

        Util.GoToGamePlay(songID);
    }

    public void OpenSongByID(string songId)
    {
        // Only songs that already have a catalog row can be opened this way, and an interstitial
        // ad is offered before opening.
        if(items.ContainsKey(songId) && items[songId] != null)
        {
            AdsManager.ShowInterstitialAdControl();
            OpenSong(items[songId].transform);
            Util.GoToGamePlay(songId);
        }
    }

    // local
    public void UploadButton_Click(int type)
    {
        buttonType = type;
        SoundManager.instance.PlayGameButton();

        // Type 1 is the free path, type 2 shows a rewarded video and returns, and any other value
        // checks the diamond price.
        if (type == 1)
        {
            PrepareShowFileSelector();
        }    
        else if(type == 2)
        {
            AdsManager.instance.ShowRewardAds(VIDEOREWARD.UPLOADSONG);            
            return;
        }       
        else    // Costs Diamonds
        {
            if (CoreData.instance.GetDiamonds() >= RemoteCfg.GetInt(RemoteCfg.Key.Price_Upload_Song))
            {
                PrepareShowFileSelector();
            }
            else
            {
                // Example: a price of 100 with 60 diamonds opens the shop asking for 40 more.
                Util.ShowNeedMore(RemoteCfg.GetInt(RemoteCfg.Key.Price_Upload_Song) - CoreData.instance.GetDiamonds());
            }
        }
    }

    public void NotEnoughDiamonds()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Debug");
        // Releases both Java proxies after the call.
        jo.Dispose();
        jc.Dispose();
    }

    public void PrepareShowFileSelector(float waitTime = 0f)
    {
        StartCoroutine(ShowFileSelector(waitTime));
    }

    private IEnumerator ShowFileSelector(float waitTime)
    {
        // Nothing happens if a file selector already exists.
        if (FileSelector.instance == null)
        {
            GameObject popup = Util.ShowPopUp("FileSelector");
            if (popup != null)
            {
                // The instance is set before the wait, so a second request during waitTime finds
                // it and does not open another popup.
                FileSelector.instance = popup.GetComponent<FileSelector>();

                yield return new WaitForSeconds(waitTime);
                if (Application.platform == RuntimePlatform.Android)
                {
                    if (!AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION))
                    {
                        // On Android without storage permission, the popup is shown only if the
                        // request is granted and is destroyed if it is denied.
                        AndroidPermissionsManager.RequestPermission(new[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(
                            (grantedPermission) => {                                

                                // The null checks cover the popup having been destroyed while the
                                // permission answer was pending.
                                if (popup != null)
                                {
                                    popup.SetActive(true);
                                }
                            },
                            (deniedPermission) => {
                                if (popup != null)
                                {
                                    Destroy(popup);
                                }
                            }));
                        

                    }
                    else
                    {
                        if (popup != null)
                        {
                            popup.SetActive(true);
                        }
                    }
                }
                else
                {                   
                    
                    if (popup != null)
                    {
                        popup.SetActive(true);
                    }
                }
            }
        }
    }
}
