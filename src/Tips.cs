/*
 * Tips popup whose SetStyle picks its look. With the new-art remote flag, only the close button
 * depends on the style, and style 1 shows it. Otherwise style 1 shows title1 and the close button
 * and sets the analytics location, while any other style shows title2 without a close button.
 */
using UnityEngine;

public class Tips : PopupUI {
    public GameObject title1;
    public GameObject title2;
    public GameObject closeBtn;

    public static Tips instance;
    private void Awake()
    {
        instance = this;
    }

    public void SetStyle(int style)
    {
        if (RemoteCfg.GetBool(RemoteCfg.Key.Enable_NewArt))
        {
            // the new popup will have some new style
            if (style == 1)
            {
                // add close button
                closeBtn.SetActive(true);
            }
            else
            {
                closeBtn.SetActive(false);
            }
        }
        else
        {
            // basic ver
            if (style == 1)
            {
                title1.SetActive(true);
                title2.SetActive(false);
                closeBtn.SetActive(true);
                AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.TIPS, true);
            }
            else
            {
                title1.SetActive(false);
                title2.SetActive(true);
                closeBtn.SetActive(false);
            }
        }
    }

}
