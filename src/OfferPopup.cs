using UnityEngine;

/// <summary>
/// A popup that offers one store pack, its contents set in the inspector. The store hands the
/// validated purchase to the popup (PopupOfferController, DailyBonusOffer), which grants the pack it
/// shows and closes.
/// </summary>
public abstract class OfferPopup : MonoBehaviour
{
    public int gold;
    public int crystal;
    /// <summary>
    /// Rockets, shields and supports: this many of each.
    /// </summary>
    public int items;
    /// <summary>
    /// Indexes (0 to 11) of the planes the pack unlocks; each is raised to planeLevel when lower.
    /// </summary>
    public int[] planes = new int[0];
    public int planeLevel;
    /// <summary>
    /// Seconds of double gold.
    /// </summary>
    public float x2GoldSeconds;

    protected void GrantOffer()
    {
        Constants.AddCoin(gold);
        Constants.SaveCoin();
        Constants.AddCrystal(crystal);
        Constants.SaveCrystal();

        Constants.totalRocketClick.Value += items;
        Constants.SetRocket(Constants.totalRocketClick);
        Constants.totalShieldClick.Value += items;
        Constants.SetShield(Constants.totalShieldClick);
        Constants.totalSupportClick.Value += items;
        Constants.SetSupport(Constants.totalSupportClick);

        foreach (int plane in planes)
        {
            Constants.SetLockPlane(plane, 1);
            if (Constants.GetLevelPlane(plane) < planeLevel)
            {
                Constants.SetLevelPlane(plane, planeLevel);
            }
        }

        if (x2GoldSeconds > 0)
        {
            Constants.isX2Coin = true;
            Constants.currentTimeX2Coin += x2GoldSeconds;
            Constants.SetTimeX2Coin(Constants.currentTimeX2Coin);
        }

        if (MenuEventListener.instance != null)
        {
            MenuEventListener.instance.UpdateText();
            MenuEventListener.instance.CheckActive();
        }
        DialogSocial.instance.ShowDialog("PURCHASE SUCCESSFUL !");
        gameObject.SetActive(false);
    }
}
