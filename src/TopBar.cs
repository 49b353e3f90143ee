/*
 * Runs the in-game top bar: the diamond balance with its floating +/- label and rolling count, and
 * the score with its milestone effects. UpdateDiamond stores the new balance at once through
 * CoreData. PlayTextEffect shows the change for 0.4 s and then hands the amount to Update, which
 * walks the label toward it a few units per frame. For the score, GamePrepare resets state and
 * ScorePointPrepare must fill scorePoints first; each UpdateScore then compares the score with
 * requireScore, the next milestone set by SetStepScore.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class TopBar : MonoBehaviour
{
    public Text diamiondText;
    public GameObject diamondContainer;
    public Text scoreText;

    public static TopBar instance;
    /// <summary>
    /// updateAmount is how far the label still has to move and updateAmountFrame is the step per
    /// frame; updateSign sets the direction.
    /// </summary>
    int updateAmount = 0;
    int updateAmountFrame = 0;

    public Text diamondPlusText;
    public Animation diamondPlusAnim;
    public Animation scorePlusAnim;

    int updateSign = 1;
    Dictionary<int, int> scorePoints = new Dictionary<int, int>();
    /// <summary>
    /// Clip names for scorePlusAnim; only the first two are played here.
    /// </summary>
    string[] plusScoreName = { "PlusScore", "PlusScoreBig", "PlusScoreFly" };
    int maxScore = 0;

    public Sprite[] emoList;
    public Image emoImage;
    public ParticleSystem emoAnim;

    /// <summary>
    /// Index into emoList of the next sprite to show; it wraps to 0 after the last.
    /// </summary>
    int activeEmo;
    public GameObject overlayCanvas;

    public ParticleSystem effectPointScore;
    public ParticleSystem effectFlyScore;

    /// <summary>
    /// requireScore is the next score that fires an effect; stepScore is the gap between such
    /// scores in the current band.
    /// </summary>
    int requireScore;
    int stepScore;

    void Awake()
    {
        instance = this;

        CheckPay();
    }

    public void CheckPay()
    {
        // Calls checkPay on the current Android activity, reached through the Unity player class.
        AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("checkPay");
    }

    // Use this for initialization
    void Start ()
    {
        // The label starts from the stored balance. Later changes roll it through Update and
        // int.Parse, so it must hold plain digits.
        diamiondText.text = CoreData.instance.GetDiamonds().ToString();

        diamondPlusText.gameObject.SetActive(false);
    }

    public void SetUIButtonFalse()
    {
        // Runs every frame from Update: buttons named Profile are disabled and those named
        // Diamonds are enabled, whatever else turned them on or off.
        Button[] btn = GetComponentsInChildren<Button>();

        for (int i = 0; i < btn.Length; i++)
        {
            if (btn[i].name == "Profile")
            {
                btn[i].enabled = false;
            }
            if (btn[i].name == "Diamonds")
            {
                btn[i].enabled = true;
            }
        }
    }

    public void ScorePointPrepare()
    {
        // Integer division: a bonus of 25 gives 1 + 2 = 3, so the milestones become 300, 1500,
        // 3000 and 9000. Any bonus under 10 leaves them at 100, 500, 1000 and 3000.
        int bonusScore = 1 + (GameController.c.GetBonusScore() / 10);

        scorePoints[100] = 100 * bonusScore;
        scorePoints[500] = 500 * bonusScore;
        scorePoints[1000] = 1000 * bonusScore;
        scorePoints[3000] = 3000 * bonusScore;
    }
	
	// Update is called once per frame
	void Update ()
    {
        SetUIButtonFalse();

        // Example: 500 diamonds at a step of 32 adds 32 for 15 frames (480), then the last 20 on
        // the next frame, so the label ends exactly 500 higher.
        if (updateAmount > 0)
        {
            if (updateAmount - updateAmountFrame > 0)
            {
                updateAmount -= updateAmountFrame;
            }
            else
            {
                updateAmountFrame = updateAmount;
                updateAmount = 0;
            }

            // The label is its own running total: its text is parsed and moved by one signed step.
            diamiondText.text = (int.Parse(diamiondText.text) + (updateSign * updateAmountFrame)).ToString();
        }
	}

    #region // Logic

    public void UpdateDiamond(int change, Income_Type type = Income_Type.NONE)
    {
        if (type != Income_Type.NONE)
        {
            AnalyticHelper.Currency_Income(type, change);
        }

        if (change > 0)
        {
            if (change >= 5)
            {
                SoundManager.instance.PlayCoins();
            }
        }
        else
        {
            SoundManager.instance.PlayBuy();
        }

        StartCoroutine(PlayTextEffect(change));

        // The stored balance changes now; only the label lags behind.
        CoreData.instance.IncreaseDiamonds(change);
    }

    IEnumerator PlayTextEffect(int amount)
    {
        string updateString = "";
        if (amount > 0)
        {
            updateString = "+" + amount.ToString();
        }
        else
        {
            updateString = "-" + Mathf.Abs(amount);
        }
        diamondPlusText.text = updateString;

        // Both branches replay the clip; if the text was hidden, it is also shown.
        if (diamondPlusText.transform.gameObject.activeSelf)
        {
            diamondPlusAnim.Play();
        }
        else
        {
            diamondPlusAnim.Play();
            diamondPlusText.transform.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.4f);

        diamondPlusText.transform.gameObject.SetActive(false);
        // A count still running is netted with this change, so the label ends on the balance.
        amount += updateSign * updateAmount;
        updateAmount = 0;
        if (amount < 0)
        {
            updateSign = -1;
        }
        else
        {
            updateSign = 1;
        }

        updateAmount += (updateSign * amount);
        // The step is about four times the amount per second of frame time, and at least 1. At
        // 0.016 s a frame, 500 gives about (int)8 * 4 = 32, while 50 gives 0 and becomes 1.
        updateAmountFrame = (int)(Time.deltaTime * updateAmount) * 4;
        if (updateAmountFrame == 0)
        {
            updateAmountFrame = 1;
        }
    }

    void SetStepScore()
    {
        // With unscaled milestones: below 1000 the step is 100; from 1000 to 2999 it is 500,
        // starting at 1000; from 3000 on it is 1000, starting at 3000. requireScore is reset only
        // when the band changes, which GamePrepare forces by zeroing stepScore.
        if (GameController.c.GetScore() < scorePoints[1000])
        {
            if (stepScore != scorePoints[100])
            {
                requireScore = scorePoints[100];
            }

            stepScore = scorePoints[100];
        }
        else if (GameController.c.GetScore() < scorePoints[3000])
        {
            if (stepScore != scorePoints[500])
            {
                requireScore = scorePoints[1000];
            }

            stepScore = scorePoints[500];
        }
        else
        {
            if (stepScore != scorePoints[1000])
            {
                requireScore = scorePoints[3000];
            }

            stepScore = scorePoints[1000];
        }
    }

    public void UpdateScore(int score)
    {
        scoreText.text = Util.KiloFormat(score);

        // Milestone effects need a positive score, an emoji image and the Level_Enable remote
        // setting; otherwise only the text changes.
        if (score > 0 && emoImage != null && RemoteCfg.GetBool(RemoteCfg.Key.Level_Enable))
        {
            SetStepScore();

            // Each call passes at most one milestone, so a score that jumps over several reaches
            // them over the next calls.
            if (score >= requireScore)
            {
                // The point effect plays in the 500 and 1000 step bands, the emoji only in the
                // 1000 band; both bands are scaled by the bonus.
                if (stepScore >= scorePoints[500])
                {
                    effectPointScore.Play();
                }

                if (stepScore >= scorePoints[1000])
                {
                    emoImage.gameObject.SetActive(true);
                    emoAnim.Play();
                    emoImage.sprite = emoList[activeEmo];
                    if (activeEmo < emoList.Length -1)
                    {
                        activeEmo++;
                    }
                    else
                    {
                        activeEmo = 0;
                    }
                }

                requireScore += stepScore;

                scorePlusAnim.Play(plusScoreName[1]);
            }
            else
            {
                scorePlusAnim.Play(plusScoreName[0]);
            }
        }
    }
    #endregion
    #region // Button Click
    public void ToggleDiamond(bool enable)
    {
        diamondContainer.SetActive(enable);
    }

    public void ToggleScore(bool enable)
    {
        scoreText.transform.parent.gameObject.SetActive(enable);
        // Showing or hiding the score always hides the diamond container.
        diamondContainer.SetActive(false);
    }

    public void GamePrepare()
    {
        stepScore = 0;
        ToggleScore(true);

        scoreText.text = Util.KiloFormat(GameController.c.GetScore());
        if (emoImage != null)
        {
            activeEmo = 0;
            maxScore = 0;
            emoImage.sprite = emoList[activeEmo];
            emoImage.gameObject.SetActive(false);
        }
    }

    public void ShowShop()
    {
        // A click while the shop is already open has no effect, so only one shop pop-up exists at
        // a time.
        if (Shop.instance == null)
        {
            SoundManager.instance.PlayGameButton();
            Util.ShowPopUp("Shop");

            AnalyticHelper.button_click(FIRE_EVENT.Button_Shop);
        }
    }
    
    public void ShowFreeVideo()
    {
        SoundManager.instance.PlayGameButton();

        AnalyticHelper.button_click(FIRE_EVENT.Button_FreeVideo);

        FreeVideo.ShowPopUp();
    }
    #endregion
}
