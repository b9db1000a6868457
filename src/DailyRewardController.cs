using UnityEngine;

/// <summary>
/// Opens the daily offer popup.
/// </summary>
public class DailyRewardController : MonoBehaviour
{
    public static DailyRewardController instance;
    public GameObject popupDailyOffer;

    void Awake()
    {
        instance = this;
    }

    public void ShowDailyOffer()
    {
        popupDailyOffer.SetActive(true);
    }
}
