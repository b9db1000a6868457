using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the lobby, hidden again after two seconds.
/// </summary>
public class DialogSocial : MonoBehaviour
{
    public static DialogSocial instance;
    public GameObject dialog;
    public Text txtContent;

    WaitForSeconds timeShow = new WaitForSeconds(2f);

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A new message replaces the shown one and shows for the full two seconds.
    /// </summary>
    public void ShowDialog(string content)
    {
        Debug.Log(content);
        txtContent.text = content;
        dialog.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(HideDialog());
    }

    IEnumerator HideDialog()
    {
        yield return timeShow;
        dialog.SetActive(false);
    }
}
