/*
 * Singleton message popup whose Close runs a follow-up chosen by the func code given to Set: 1
 * returns home unless an unlock screen is open, and 2 shows the game-over panel. Close also
 * cancels an open continue screen before animating away.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessagePopup : PopupUI
{
    public Text message;
    int func;
    public static MessagePopup instance;

    private void Awake()
    {
        //Singleton :
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(gameObject);
        }
    }

    public void Set(string msg, int setFunc = 0)
    {
        message.text = msg;
        // Activating triggers PopupUI.OnEnable, which plays the show animation.
        gameObject.SetActive(true);
        func = setFunc;
    }


    /// <summary>
    /// Unlike the base Close, this sends no analytics location.
    /// </summary>
    public new void Close()
    {
        SoundManager.instance.PlayGameButton();
        if (func == 1)
        {
            if (UnlockNewSong.instance != null)
            {

            }
            else if (HomeManager.instance == null)
            {
                Util.GoHome();
            }
            else
            {
                HomeManager.instance.ShowHome();
            }
        }
        else if (func == 2)
        {
            UIController.ui.gameover.SetActive(true);
        }


        if (UIController.ui != null)
        {
            if (UIController.ui.continueui.activeSelf)
            {
                UIController.ui.continueui.GetComponent<ContinueUI>().Cancel();
            }
        }

        StartCoroutine(HidePopup());
    }

}
