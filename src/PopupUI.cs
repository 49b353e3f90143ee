/*
 * Base class for popups. It animates a child named Window, or the popup itself when there is none,
 * in when enabled and out when closed. With MOVEUP it slides the target between y 820 and 0 over
 * 0.3 seconds using iTween; otherwise it toggles the Window's active state and waits 0.3 seconds.
 * After hiding, the popup is destroyed or only deactivated, depending on destroyOnClose, and a
 * deactivated popup replays the show animation when it is enabled again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupUI : MonoBehaviour
{
    public PopUpAnimate animate;
    public Image bg;
    public bool destroyOnClose;

    float moveY = 820;

    /// <summary>
    /// Runs on every enable, so a popup reused with SetActive(true) animates in again.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(ShowPopup());
    }
    
    IEnumerator ShowPopup()
    {
        Transform window = transform.Find("Window");
        // only for moveup
        if (animate == PopUpAnimate.MOVEUP)
        {
            if (window != null)
            {
                Vector3 pos = window.transform.localPosition;
                // Resets y to 820 so each showing starts from the same place before tweening to 0.
                pos.y = moveY;
                window.transform.localPosition = pos;
                iTween.MoveTo(window.gameObject, iTween.Hash("y", 0, "time", 0.3f, "delay", 0f, "easetype", "easeOutExpo", "islocal", true));
            }
            else
            {
                Vector3 pos = gameObject.transform.localPosition;
                pos.y = moveY;
                gameObject.transform.localPosition = pos;
                iTween.MoveTo(gameObject, iTween.Hash("y", 0, "time", 0.3f, "delay", 0f, "easetype", "easeOutExpo", "islocal", true));
            }

        }
        else
        {
            // HidePopup deactivated the window of a popup kept on close.
            if (window != null)
            {
                window.gameObject.SetActive(true);
            }
            yield return new WaitForSeconds(0.3f);
        }
        yield return null;
    }

    // click close
    public void Close()
    {
        SoundManager.instance.PlayGameButton();
        StartCoroutine(HidePopup());

        AnalyticHelper.instance.SetCurrentLocation(LOCATION_NAME.POPUP_CLOSE, true);
    }

    public IEnumerator HidePopup()
    {
        Transform window = transform.Find("Window");
        // only for moveup
        if (animate == PopUpAnimate.MOVEUP)
        {
            if (window != null)
            {
                iTween.MoveTo(window.gameObject, iTween.Hash("y", moveY, "time", 0.3f, "delay", 0f, "easetype", "easeInExpo", "islocal", true));
                yield return new WaitForSeconds(0.3f);
            }
            else
            {
                iTween.MoveTo(gameObject, iTween.Hash("y", moveY, "time", 0.3f, "delay", 0f, "easetype", "easeInExpo", "islocal", true));
                yield return new WaitForSeconds(0.3f);
            }
        }
        else
        {
            if (window != null)
            {
                window.gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(0.3f);

        }

        if (destroyOnClose)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }

    }
}
