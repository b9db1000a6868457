/// <summary>
/// What a rewarded video grants when it is watched to the end.
/// </summary>
public enum RewardedAdsType
{
    ENERGY,
    GOLD,
    CRYSTAL,
    SPIN,
    SPACE,
    SAVEME,
    SKIP_UPGRADE,
    ENERGY_ENOUGH,
    GOLD_ENOUGH,
    CRYSTAL_ENOUGH
}
