/*
 * Runs a continue-offer panel: each time it is enabled it restarts a three-second countdown
 * coroutine, held in ie, that drains a fill image and then calls Cancel, which opens the game-over
 * screen. Watching a rewarded video or spending 50 diamonds is the alternative to that timeout,
 * and each of those paths stops ie first so the countdown cannot fire Cancel on top of the chosen
 * outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ContinueUI : MonoBehaviour
{
    public Button continueButton;
    public Button continueButtonDiamond;
    public Button cancelButton;
    public Text countDownText;
    public Image countDownImg;

    /// <summary>
    /// Handle of the running countdown coroutine; OnEnable replaces it and every exit path stops it
    /// through this reference.
    /// </summary>
    public System.Collections.IEnumerator ie;
    public Text continueText;

    /// <summary>
    /// Optional; played each time the displayed countdown digit changes.
    /// </summary>
    public Animation anim;

    // Use this for initialization
    void Start()
    {
        // The cancel button is optional, while both continue buttons must be assigned or Start
        // throws.
        if (cancelButton != null)
        {
            cancelButton.onClick.AddListener(Cancel);
        }

        continueButton.onClick.AddListener(ShowVideo);
        continueButtonDiamond.onClick.AddListener(PayDiamond);

        // Only the diamond option is offered at start; the video button is hidden here.
        ShowContinueDiamond();

        DebugThisGOname();

    }

    private void DebugThisGOname()
    {
        Debug.Log("打印自身的名称");

        Debug.Log("this go name. " + gameObject.name);
    }

    public void ShowContinueDiamond()
    {
        // Indexes three buttons, so at least three active Button components must exist under this
        // object or this throws.
        Button[] bts = GetComponentsInChildren<Button>();
        Debug.Log("button name:" + bts[0].gameObject.name);
        Debug.Log("button name:" + bts[1].gameObject.name);
        Debug.Log("button name:" + bts[2].gameObject.name);

        continueButton.gameObject.SetActive(false);
        continueButtonDiamond.gameObject.SetActive(true);
    }


    public void SetText4()
    {
        // Replaces the diamond button's label, then blanks with a space every Text below this
        // object whose content contains "50" anywhere, so "150" is blanked as well.
        continueButtonDiamond.GetComponentInChildren<Text>().text = "4元";
        Text[] texts = GetComponentsInChildren<Text>();
        for(int i=0;i<texts.Length;i++)
        {
            if (texts[i].text.Contains("50"))
            {
                texts[i].text = " ";
            }
        }
    }


    public void ShowVideo()
    {
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.CONTINUE, null);
        
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add ("Type", "Video");
        AnalyticHelper.FireEvent (FIRE_EVENT.Continue_watch, parameters);
        
        // Stops the countdown so it cannot reach Cancel and open game over while the ad is
        // showing; the panel itself stays open.
        if(ie != null) StopCoroutine(ie);
    }

    public void PayDiamond()
    {
        // The 50-diamond price is hard-coded here and in the TopBar update; with 30 diamonds, for
        // example, the shop opens asking for 20 more.
        if(CoreData.instance.GetDiamonds() >= 50)
        {
            ContinueBuyPaydiamond();
        }
        else
        {
            Util.ShowNeedMore(50 - CoreData.instance.GetDiamonds());
        }
    }

    public void Pay(string id)
    {
        // Android only: calls the "pay" method on the current Unity player activity with the given
        // id.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("pay", id);
    }

	public void ContinueBuyPaydiamond()
    {
			GameController.c.GameContinue(SONG_PLAY_COST.Diamonds);
			// Shows a change of -50 on the top bar, matching the price checked in PayDiamond.
			TopBar.instance.UpdateDiamond(-50);


			//Close UI
			UIController.ui.continueui.SetActive(false);

			if (ie != null)
				StopCoroutine (ie);
    }

    /// <summary>
    /// Same steps as the parameterless overload; id is not used.
    /// </summary>
    public void ContinueBuyPaydiamond(string id)
    {
        GameController.c.GameContinue(SONG_PLAY_COST.Diamonds);
        TopBar.instance.UpdateDiamond(-50);


        //Close UI
        UIController.ui.continueui.SetActive(false);

        if (ie != null)
            StopCoroutine(ie);
    }

    public void NotEnoughDiamonds()
    {
        // Android only: calls the activity's "Debug" method with no arguments.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("Debug");
    }

    void OnEnable()//Start CountDown
    {        
        AnalyticHelper.instance.SetCurrentLocation (LOCATION_NAME.CONTINUE_GAME, false);
        // Stops any countdown left from an earlier enable so two coroutines never drive the same
        // text.
        if (ie != null) StopCoroutine(ie);

        ie = CountDown(3);
        StartCoroutine(ie);

        // Example: best 120 and current score 100 gives need 20, inserted into the localized text
        // as larger orange rich text.
        int best = CoreData.GetBestScore(CoreData.instance.GetCurrentSong().path);
        if(best > GameController.c.GetScore())
        {
            int need = best - GameController.c.GetScore();
            continueText.text = LocalizationManager.instance.GetLocalizedValue("NEED_MORE_SCORE")
                .Replace("{0}", "<size=42><color='#FFBC00'> "  + need + " </color></size>");
        }
        else
        {
            continueText.text = LocalizationManager.instance.GetLocalizedValue("CONTINUE_TEXT");
        }

        // StartCoroutine already ran the countdown up to its first yield, setting the fill to
        // full; this resets it to empty until the next frame.
        if(countDownImg != null) countDownImg.fillAmount = 0;
    }

    IEnumerator CountDown(float time)
    {
        float total = time;
        do
        {
            // fillAmount works out to time / total, so with total 3 it is 1 at the start, 0.5 with
            // 1.5 s left and 0 at the end.
            float percent = 1 - time / total;
            if(countDownImg != null) countDownImg.fillAmount = 1 - percent;
            
            
            // The digit is compared before the text is updated, so the animation plays once per
            // new digit as ceil(time) drops through 3, 2 and 1.
            if(anim != null)
	            //For animation play
	            if(Mathf.Ceil(time).ToString() != countDownText.text)
	            {
		            anim.Play();   
	            }
            
            countDownText.text = Mathf.Ceil(time).ToString();
            time -= Time.deltaTime;
            
            // On reaching zero the text shows 0 for one frame, then Cancel stops this same
            // coroutine and opens game over, so the loop does not resume.
            if(time <= 0)
            {
                countDownText.text = "0";
                yield return null;
                Cancel();
            }
            
            yield return null;
            
        }
        while (time >= 0);
    }

    public void Cancel()
    {
        if(ie != null) StopCoroutine(ie);

        UIController.ui.gameover.SetActive(true);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same steps as Cancel() plus a log line; id is not used.
    /// </summary>
    public void Cancel(string id)
    {
        Debug.Log("ContinueUI 11111");

        if (ie != null) StopCoroutine(ie);

        UIController.ui.gameover.SetActive(true);        
        gameObject.SetActive(false);
    }
}
