using UnityEngine;

/// <summary>
/// Base of the components that the scene holds once: Instance is that object, found the first
/// time it is asked for (and again once it has been destroyed).
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }
}
