/// <summary>
/// The popup of the level offers: gold and gem packs, plane packs, unlocks, double gold and the
/// one-time purchase.
/// </summary>
public class PopupOfferController : OfferPopup
{
    public static PopupOfferController instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The store validated the purchase of the shown offer: grants it and closes the popup.
    /// </summary>
    public void BuySuccessLevelOffer()
    {
        GrantOffer();
    }
}
