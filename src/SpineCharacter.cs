/*
 * Picks the player plane's Spine animation and laser size from the level, and hands the plane's
 * collider to MyPlaneController.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SpineCharacter : MonoBehaviour
{
    [SpineAnimation]
    public string level1Anim;
    [SpineAnimation]
    public string level2Anim;
    public Transform laserPlane9;

    SkeletonAnimation skeleton;

    private void Awake()
    {
        // Done in Awake so MyPlaneController holds the collider before any Start runs.
        MyPlaneController.instance.colliderPlayer = gameObject.GetComponent<CircleCollider2D>();
        skeleton = GetComponent<SkeletonAnimation>();
    }

    void Start()
    {
        // On LV1 every plane uses level2Anim, and the laser scaling below is skipped.
        if(Constants.currentLevel == LEVEL.LV1)
        {
            skeleton.AnimationName = level2Anim;
            return;
        }
        // Plane 3 keeps the skeleton's set animation. Other planes use level1Anim up to plane
        // level 4 and level2Anim above it.
        if(Constants.currentPlane != 3)
        {
            if (MyPlaneController.instance.level <= 4)
            {
                skeleton.AnimationName = level1Anim;
            }
            else
            {
                skeleton.AnimationName = level2Anim;
            }
        }
        // Plane 9's laser widens to 0.8 at levels 4 to 6 and to 1.2 from level 7; below level 4
        // its scale is left as is.
        if(Constants.currentPlane == 9)
        {
            if(MyPlaneController.instance.level >= 4 && MyPlaneController.instance.level <=6)
            {
                laserPlane9.localScale = new Vector3(0.8f, 0.75f, 1f);
            }
            if(MyPlaneController.instance.level >= 7)
            {
                laserPlane9.localScale = new Vector3(1.2f, 0.75f, 1f);
            }
        }
    }
}
