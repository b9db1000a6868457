/*
 * Shows a text effect at a given spot for 1.4 seconds, then hides it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpineTextEff : MonoBehaviour
{
    private void OnEnable()
    {
        StartCoroutine(Wait());
    }

    IEnumerator Wait()
    {
        yield return new WaitForSeconds(1.4f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turning the object off and on restarts the timer in OnEnable, even if the effect is already
    /// showing.
    /// </summary>
    public void SetInfo(Vector3 pos)
    {
        transform.position = pos;
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
