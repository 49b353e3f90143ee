/*
 * Singleton popup whose quit action closes the running application through Application.Quit.
 */
using UnityEngine;

public class ExitPopUp : PopupUI
{
    public static ExitPopUp instance;

    private void Awake()
    {
        instance = this;
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
}
