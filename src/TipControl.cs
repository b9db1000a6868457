using UnityEngine;
/// <summary>
/// Has no behaviour. Start and Update are both empty.
/// </summary>
public class TipControl : MonoBehaviour
{

    int random;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
