/*
 * Holds the image and count text for one item's display; it has no logic.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIItemCore : MonoBehaviour {
    public Image imgCore;
    public Text txtNumberCore;
}
