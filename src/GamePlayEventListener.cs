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

    /// <summary>
    /// A tap on the overlay of a pause of the first battle (TutorialManager.bgBlack[index], 0 to 4)
    /// resumes: the overlay and the hand hide, time runs again, and TutorialManager moves on to its
    /// next stage, which starts when its wave comes. The last pause's overlay ends the tutorial.
    /// </summary>
    public void ClickBgBlack(int index)
    {
        TutorialManager tutorial = TutorialManager.instance;
        tutorial.bgBlack[index].SetActive(false);
        foreach (GameObject hand in tutorial.hand)
        {
            hand.SetActive(false);
        }
        Time.timeScale = 1;
        Constants.isTutorialPause = false;
        tutorial.step++;
        tutorial.isNext = false;
        if (index == 4)
        {
            ClickSkipTutorial();
        }
    }

    /// <summary>
    /// Ends the first battle: no stage starts again, and TutorialManager plays its win.
    /// </summary>
    public void ClickSkipTutorial()
    {
        Constants.isTutorialPause = false;
        TutorialManager.instance.isNext = true;
        TutorialManager.instance.isDone = true;
    }
}
