using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One gift a day, growing over a week of days in a row; a missed day starts again at day 0.
/// </summary>
public class DailyGift : PopupUI
{
    const string DATE_FORMAT = "yyyyMMdd";

    public int[] amounts = { 10, 20, 30, 40, 50, 60, 100 };
    public Text amountText;
    public GameObject takeButton;

    void Start()
    {
        int day = GetActiveDay();
        takeButton.SetActive(day >= 0);
        amountText.text = day >= 0 ? "+" + amounts[day] : string.Empty;
    }

    /// <summary>
    /// The day (0..6) of today's gift, or -1 when it was taken today.
    /// </summary>
    public static int GetActiveDay()
    {
        string last = PlayerPrefs.GetString("dailygift_date", string.Empty);
        if (last == DateTime.Today.ToString(DATE_FORMAT))
        {
            return -1;
        }
        if (last != DateTime.Today.AddDays(-1).ToString(DATE_FORMAT))
        {
            return 0;
        }
        return PlayerPrefs.GetInt("dailygift_number", 0) % 7;
    }

    public void Take()
    {
        int day = GetActiveDay();
        if (day < 0)
        {
            return;
        }
        TopBar.instance.UpdateDiamond(amounts[day], Income_Type.DAILY_REWARD);
        PlayerPrefs.SetInt("dailygift_number", day + 1);
        PlayerPrefs.SetString("dailygift_date", DateTime.Today.ToString(DATE_FORMAT));
        Close();
    }
}
