/// <summary>
/// The popup of the daily offer (treasure, power up, gold mine or invincible), opened by
/// DailyRewardController.ShowDailyOffer.
/// </summary>
public class DailyBonusOffer : OfferPopup
{
    public static DailyBonusOffer instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The store validated the purchase of the shown offer: grants it and closes the popup.
    /// </summary>
    public void BuySuccessDailyOffer()
    {
        GrantOffer();
    }
}
