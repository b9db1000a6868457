using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's item list: rockets, shields and supports for gold, 10% cheaper once the player has
/// watched a rewarded video (Constants.isReduce10Percent); and the popup that tells the player a
/// purchase or a reward succeeded.
/// </summary>
public class UIListItem : MonoBehaviour
{
    public static UIListItem instance;

    public GameObject popupSuccess;
    public Text txtSuccessContent;

    /// <summary>
    /// Gold price of one rocket, one shield and one support, in that order; txtCost and btnBuy
    /// follow the same order.
    /// </summary>
    public int[] cost;
    public Text[] txtCost;
    public Button[] btnBuy;
    /// <summary>
    /// The "-10%" mark.
    /// </summary>
    public GameObject reduce10;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        ShowReduce10();
        SetCost();
        CheckEnableButton();
    }

    /// <summary>
    /// The price of the item at that index, less 10% after a rewarded video.
    /// </summary>
    int GetCost(int index)
    {
        return Constants.isReduce10Percent ? cost[index] * 9 / 10 : cost[index];
    }

    public void SetCost()
    {
        for (int i = 0; i < cost.Length; i++)
        {
            txtCost[i].text = GetCost(i).ToString();
        }
    }

    public void ShowReduce10()
    {
        reduce10.SetActive(Constants.isReduce10Percent);
    }

    /// <summary>
    /// An item can be bought only while the player's gold covers its price.
    /// </summary>
    public void CheckEnableButton()
    {
        for (int i = 0; i < cost.Length; i++)
        {
            btnBuy[i].interactable = Constants.lastCoin.Value >= GetCost(i);
        }
    }
}
