/// <summary>
/// One kind of rewarded video that GoogleMobileAdsDemoScript may request; its list is set in the
/// inspector, and a kind missing from it is never requested.
/// </summary>
[System.Serializable]
public class AdsInfo
{
    public RewardedAdsType type;
}
