/*
 * Holds the theme picked in the list; unlocking saves it as open and goes to gameplay.
 */
using UnityEngine;

public class ThemeList : MonoBehaviour
{
    public static ThemeList instance;

    public int selectedid;

    void Awake()
    {
        instance = this;
    }

    public void UnlockTheme()
    {
        CoreData.SetOpenTheme(selectedid, true);
        Util.GoToGamePlay();
    }
}
