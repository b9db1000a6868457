/*
 * Briefly zooms the camera in when enabled, from size 4 to 3.9 for a quarter second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StarCollect : MonoBehaviour {
    public GameObject cameraObject;
    Camera cameraX;
    private void Awake()
    {
        cameraX = cameraObject.GetComponent<Camera>();
    }

    private void OnEnable()
    {
        StartCoroutine(Wait());
    }

    /// <summary>
    /// Disabling stops the coroutine, so the size is set back to 4 here in case the dip is cut
    /// short.
    /// </summary>
    private void OnDisable()
    {
        cameraX.orthographicSize = 4f;
    }

    IEnumerator Wait()
    {
        cameraX.orthographicSize = 3.9f;
        yield return new WaitForSeconds(0.25f);
        cameraX.orthographicSize = 4f;

    }
}
