/*
 * Deactivates any object with one of the five TAG_DAN… tags that enters this 2D trigger.
 * TAG_ITEMGOLD objects are deactivated too, unless Constants.currentLevel is LV1, where they stay
 * active.
 */
using UnityEngine;

public class BoundaryControll : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag(ListTag.TAG_DANTA) || other.CompareTag(ListTag.TAG_DAN5) || other.CompareTag(ListTag.TAG_DANTA2))
        {
            other.gameObject.SetActive(false);
        }
        if (other.CompareTag(ListTag.TAG_DANDICH) || other.CompareTag(ListTag.TAG_DANDICH2))
        {
            other.gameObject.SetActive(false);
        }
        if (other.CompareTag(ListTag.TAG_ITEMGOLD))
        {
            if (Constants.currentLevel != LEVEL.LV1)
                other.gameObject.SetActive(false);
        }
    }
}
