using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The lobby's level select, shown in place of the menu. instance is set while it is shown.
/// </summary>
public class SelectLevelControl : MonoBehaviour
{
    public static SelectLevelControl instance;

    /// <summary>
    /// The buttons of levels 1, 3 and 4, and the fight button, that the tutorials lift.
    /// </summary>
    public GameObject level1;
    public GameObject level3;
    public GameObject level4;
    public GameObject btnFight;

    public Text txtEnergy;
    /// <summary>
    /// Countdown to the next energy, shown while energy is below 100.
    /// </summary>
    public Text txtCounter;

    void OnEnable()
    {
        instance = this;
        UpdateText();
        // The active tutorial's objects here, and the step it shows here.
        UITutorialController.instance.GetObjectTutorial();
        TutorialController.instance.NextStep();
    }

    /// <summary>
    /// A button that a tutorial lifts here (a level, fight): the next step.
    /// </summary>
    public void ClickTutorial()
    {
        TutorialController.instance.NextStep();
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void UpdateText()
    {
        txtEnergy.text = Constants.energyToPlay.Value.ToString();
    }

    /// <summary>
    /// seconds is the time left to the next energy, shown as m:ss.
    /// </summary>
    public void UpdateTextEnergy(int seconds)
    {
        txtCounter.gameObject.SetActive(Constants.energyToPlay.Value < 100);
        txtCounter.text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
    }
}
