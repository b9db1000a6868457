using UnityEngine;

/// <summary>
/// The chest panel: the reward panel and the reward list show the chest's rewards once a chest is
/// opened or bought.
/// </summary>
public class BoxController : MonoBehaviour
{
    public static BoxController instance;
    public GameObject panelReward;
    public GameObject panelRewardList;

    void Awake()
    {
        instance = this;
    }
}
