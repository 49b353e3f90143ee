using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the song list: a tap plays an open song, asks a video for a VIDEO song and pays the
/// diamonds of a LOCK song.
/// </summary>
public class SongItem : MonoBehaviour
{
    public SONGTYPE type;
    public string songID;
    public Text nameText;
    int price;

    public void SetSong(SONGTYPE type, Item item)
    {
        this.type = type;
        songID = item.path;
        price = item.diamonds;
        nameText.text = item.name;
    }

    public void OnClick()
    {
        SoundManager.instance.PlayGameButton();
        if (type == SONGTYPE.OPEN)
        {
            Util.GoToGamePlay(songID);
        }
        else if (type == SONGTYPE.VIDEO)
        {
            AdsManager.instance.ShowRewardAds(VIDEOREWARD.UNLOCKSONG, transform);
        }
        else if (type == SONGTYPE.LOCK)
        {
            PayDiamonds();
        }
    }

    void PayDiamonds()
    {
        if (CoreData.instance.GetDiamonds() >= price)
        {
            TopBar.instance.UpdateDiamond(-price);
            SongList.instance.OpenSong(transform);
        }
        else
        {
            Util.ShowNeedMore(price - CoreData.instance.GetDiamonds());
        }
    }
}
