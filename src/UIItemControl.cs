using UnityEngine;

/// <summary>
/// The item shop. It offers VIP while the player is not VIP, and the removal of ads until it is
/// bought.
/// </summary>
public class UIItemControl : MonoBehaviour
{
    public static UIItemControl instance;
    public GameObject btnBuyVip;
    public GameObject btnRemoveAds;
    public GameObject popUpOneTimePurchase;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        CheckBuyVip();
        CheckRemoveAds();
    }

    public void CheckBuyVip()
    {
        btnBuyVip.SetActive(Constants.GetVip() != 1);
    }

    public void CheckRemoveAds()
    {
        btnRemoveAds.SetActive(DataSocial.instance.GetIsRemoveAds() != 1);
    }
}
