using UnityEngine;

/// <summary>
/// The player's info panel; its VIP card shows while the player is VIP.
/// </summary>
public class PanelInfo : MonoBehaviour
{
    public static PanelInfo instance;
    public GameObject vipCard;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        vipCard.SetActive(Constants.GetVip() == 1);
    }
}
