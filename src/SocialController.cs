using UnityEngine;

/// <summary>
/// The amounts that a rewarded video grants when the player has not enough energy, gold or crystals
/// (RewardedAdsType ENERGY_ENOUGH, GOLD_ENOUGH, CRYSTAL_ENOUGH), set in the inspector.
/// </summary>
public class SocialController : MonoBehaviour
{
    public static SocialController instance;
    public int energyEnough;
    public int goldEnough;
    public int crystalEnough;

    void Awake()
    {
        instance = this;
    }
}
