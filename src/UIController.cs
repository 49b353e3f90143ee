using UnityEngine;

/// <summary>
/// The game scene's UI: a lost play offers the continue popup once, then shows the game-over
/// screen.
/// </summary>
public class UIController : MonoBehaviour, GameSubscriber
{
    public static UIController ui;

    public GameObject gameover;
    [HideInInspector]
    public GameObject continueui;
    bool continued;

    void Awake()
    {
        ui = this;
        continueui = Instantiate(Util.GetContinueUI(), transform);
        continueui.SetActive(false);
    }

    void Start()
    {
        GameController.c.addSubcriber(this);
    }

    public void gameOver()
    {
        if (continued)
        {
            gameover.SetActive(true);
        }
        else
        {
            continueui.SetActive(true);
        }
    }

    public void gameContinue()
    {
        continued = true;
    }

    public void gamePrepare()
    {
    }

    public void gameStart()
    {
    }

    public void onGame()
    {
    }

    public void offGame()
    {
    }
}
