using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's screen: the right-hand item panel, the skip-tutorial button and the win and lose
/// popups.
/// </summary>
public class GamePlayEventListener : MonoBehaviour
{
    public static GamePlayEventListener instance;

    public GameObject RightCanvas;
    public Button btnSkipTutorial;
    public GameObject winPopup;
    public GameObject losePopup;

    private void Awake()
    {
        instance = this;
    }
}
