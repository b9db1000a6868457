using UnityEngine;

/// <summary>
/// The player's purchase flags that the store keeps on the device: whether ads are removed.
/// </summary>
public class DataSocial : MonoBehaviour
{
    public static DataSocial instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// 1 once the remove-ads product is bought or restored, else 0.
    /// </summary>
    public int GetIsRemoveAds()
    {
        return PlayerPrefs.GetInt("IsRemoveAds", 0);
    }

    public void SetIsRemoveAds(int value)
    {
        PlayerPrefs.SetInt("IsRemoveAds", value);
    }
}
