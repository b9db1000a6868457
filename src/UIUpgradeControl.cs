using UnityEngine;

/// <summary>
/// The plane upgrade panel. A plane upgrade takes time (ParaSocial.TIME_UPGRADE); a rewarded video
/// (RewardedAdsType.SKIP_UPGRADE) finishes it at once.
/// </summary>
public class UIUpgradeControl : MonoBehaviour
{
    public static UIUpgradeControl instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Finishes the upgrade in progress: the plane (Constants.GetPlaneUpgrading) goes up one level,
    /// up to 8, and no upgrade is counted any more. The menu shows the new level and the upgrade
    /// effect, which MenuEventListener.WaitHideEff hides.
    /// </summary>
    public void UpgradeSuccessful()
    {
        int plane = Constants.GetPlaneUpgrading();
        if (plane == 0)
        {
            return;
        }
        int level = Constants.GetLevelPlane(plane - 1);
        if (level < 8)
        {
            Constants.SetLevelPlane(plane - 1, level + 1);
        }
        Constants.SetPlaneUpgrading(0);
        PlayerPrefs.SetInt("TimeUpgrade", 0);
        ParaSocial.timeCountUpgrade = 0;
        if (MenuEventListener.instance != null)
        {
            MenuEventListener.instance.CheckActive();
            MenuEventListener.instance.effUpgrade.SetActive(true);
        }
        DialogSocial.instance.ShowDialog("UPGRADE SUCCESSFUL !");
    }
}
