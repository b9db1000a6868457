using UnityEngine;

/// <summary>
/// The player's plane in battle: its upgrade level, its collider, and whether it fires its guns
/// and rockets.
/// </summary>
public class MyPlaneController : MonoBehaviour
{
    public static MyPlaneController instance;

    /// <summary>Set by SpineCharacter from the plane's skeleton.</summary>
    public CircleCollider2D colliderPlayer;
    public bool isFire;
    public bool fireRocket;
    /// <summary>
    /// Upgrade level, 1 to 8: the selected plane's level when the battle starts. The tutorial
    /// raises it on its own.
    /// </summary>
    public int level;

    private void Awake()
    {
        instance = this;
        level = Constants.GetLevelPlane(Constants.currentPlane.Value - 1);
    }
}
