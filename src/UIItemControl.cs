using UnityEngine;

/// <summary>
/// The item shop. It offers VIP while the player is not VIP.
/// </summary>
public class UIItemControl : MonoBehaviour
{
    public static UIItemControl instance;
    public GameObject btnBuyVip;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        CheckBuyVip();
    }

    public void CheckBuyVip()
    {
        btnBuyVip.SetActive(Constants.GetVip() != 1);
    }
}
