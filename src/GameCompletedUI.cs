using UnityEngine;

/// <summary>
/// The game-over screen's video rewards: the song it offers, or the play's diamonds once more.
/// </summary>
public class GameCompletedUI : MonoBehaviour
{
    public string songID;
    public int diamonds;

    public void UnlockedVideo()
    {
        CoreData.SetOpenSong(songID, true);
        Util.GoToGamePlay(songID);
    }

    public void X2DiamondFinish()
    {
        TopBar.instance.UpdateDiamond(diamonds, Income_Type.VIDEO);
    }
}
