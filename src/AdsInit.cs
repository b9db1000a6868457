/*
 * Initializes the Vungle SDK at scene start with the inspector-set Android and iOS app ids,
 * trimmed of surrounding whitespace.
 */
using UnityEngine;

public class AdsInit : MonoBehaviour {
	public string unityAdsGameIdsAndroid;
	public string unityAdsGameIdsIOS;
	
	public string vungleAppIdAndroid;
	public string vungleAppIdIOS;

    void Start()
    {
        Vungle.init(vungleAppIdAndroid.Trim(), vungleAppIdIOS.Trim(), string.Empty);
    }

    void Update()
    {

    }
}
