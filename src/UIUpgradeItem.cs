using UnityEngine;

/// <summary>
/// The panel where an item (missile, shield, support) is upgraded.
/// </summary>
public class UIUpgradeItem : MonoBehaviour
{
    public static UIUpgradeItem instance;

    void Awake()
    {
        instance = this;
    }
}
