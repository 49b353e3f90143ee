using UnityEngine;

public class RateUs : PopupUI
{
    /// <summary>
    /// "RateLater" is 99 once rated, else the session in which Later was last tapped: the popup
    /// comes again from two sessions after it (first in the second session).
    /// </summary>
    public static void CheckAndOpenRate()
    {
        int later = PlayerPrefs.GetInt("RateLater", 0);
        if (later != 99 && AnalyticHelper.instance.sessionID > later + 1)
        {
            Util.ShowPopUp("RateUs");
        }
    }

    public void Rate()
    {
        Util.RateUs();
        Close();
    }

    public void Later()
    {
        PlayerPrefs.SetInt("RateLater", AnalyticHelper.instance.sessionID);
        Close();
    }
}
