/*
 * Shows a title and message with OK and Cancel, and remembers the popup's type. OK hides the popup
 * and then acts on that type; Cancel only hides it. The listeners are added once in Awake, so
 * repeated ShowPopup calls do not stack them.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question with OK and Cancel; the popup's type says what OK does.
/// </summary>
public class PopupManager : MonoBehaviour
{
    public static PopupManager instance;
    public GameObject popup;
    public Text txtTitle;
    public Text txtContent;
    public Button btnOk;
    public Button btnCancel;

    /// <summary>
    /// Each ShowPopup overwrites it. Before the first call it holds the enum's default,
    /// WATCH_VIDEO.
    /// </summary>
    TYPE_POPUP typePopup;

    void Awake()
    {
        instance = this;
        btnOk.onClick.AddListener(ClickOk);
        btnCancel.onClick.AddListener(ClickCancel);
    }

    public void ShowPopup(string title, string content, TYPE_POPUP type)
    {
        Debug.Log(title + ": " + content);
        txtTitle.text = title;
        txtContent.text = content;
        typePopup = type;
        popup.SetActive(true);
    }

    void ClickOk()
    {
        popup.SetActive(false);
        switch (typePopup)
        {
            case TYPE_POPUP.WATCH_VIDEO:
                SpinWheel.instance.ShowVideo();
                break;
        }
    }

    void ClickCancel()
    {
        popup.SetActive(false);
    }
}
