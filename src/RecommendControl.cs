using UnityEngine;

/// <summary>
/// The lobby's button that recommends watching a rewarded video; it hides while a video plays.
/// </summary>
public class RecommendControl : MonoBehaviour
{
    public static RecommendControl instance;
    public GameObject btnVideo;

    void Awake()
    {
        instance = this;
    }

    public void ShowVideoButton(bool isShow)
    {
        btnVideo.SetActive(isShow);
    }
}
