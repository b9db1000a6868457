using UnityEngine;

/// <summary>
/// The AI ally that flies beside the plane. It attacks from the moment it appears until told to stop.
/// </summary>
public class AISupportController : MonoBehaviour
{
    public static AISupportController instance;

    public bool isAttack = true;

    private void Awake()
    {
        instance = this;
    }
}
