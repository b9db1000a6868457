/*
 * Drives one draggable bubble ad in a UI layout. Init loads its icon through the manager's image
 * loader, starts a looping idle Spine animation at a random speed and places the bubble at its
 * start position. Starting a drag reports the ad to the manager and lifts the bubble out of layout
 * and raycasting; ending the drag restores both. Break plays a one-shot break animation, fades the
 * icon out and then restores the idle state through ResetAd. Init must run before any drag or
 * click, since the manager and bundle id are only set there.
 */
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ALLATRO.Sdk.Services.Ads
{
	public class BubbleAdItem : 
		MonoBehaviour,
		IBeginDragHandler,
		IDragHandler,
		IEndDragHandler
		{
		public Image icon;

		public SkeletonGraphic skeletonGraphic;

		public GameObject thisGameObject;

		public Transform thisTransform;

		public CanvasGroup canvasGroup;

		public LayoutElement layoutElement;

		private Vector2 lastPosition;

		private BubbleAdManager bubbleAdManager;

		private string bundleId;

		private Vector2 startPosition;

		private bool start = true;
		public void Init(BubbleAdData ad, BubbleAdManager bubbleAdManager,Vector2 startPosition)
		{
			this.bundleId = ad.BundleId;
			this.bubbleAdManager = bubbleAdManager;
			this.startPosition = startPosition;
			bubbleAdManager.imageLoader.GetImage(ad.BundleId, ad.ImgUrl, AdEnums.ImageType.BUBBLE, this.icon);
			this.skeletonGraphic.startingAnimation = "idle";
			this.skeletonGraphic.startingLoop = true;
			// A random speed between 0.7 and 1 makes bubbles animate out of step with each other.
			this.skeletonGraphic.timeScale = Random.Range(0.7f, 1f);
			this.skeletonGraphic.Initialize(true);
			this.icon.color = Color.white;
			this.thisTransform.localPosition = this.startPosition;
		}

		public void ClickAd()
		{
			this.bubbleAdManager.ClickAd(this.bundleId);
		}

		public void ResetAd()
		{
			this.skeletonGraphic.startingAnimation = "idle";
			this.skeletonGraphic.startingLoop = true;
			this.skeletonGraphic.Initialize(true);
			this.thisTransform.localPosition = this.startPosition;
			this.icon.color = Color.white;
		}

		public void Break()
		{
			// Coroutines cannot start on an inactive object, so an inactive bubble is left
			// unchanged.
			if (this.thisGameObject.activeInHierarchy)
			{
				this.skeletonGraphic.startingAnimation = "break";
				this.skeletonGraphic.startingLoop = false;
				this.skeletonGraphic.Initialize(true);
				StartCoroutine(HideBubble());
			}
		}

		IEnumerator HideBubble()
		{
			while (this.icon.color.a > 0f)
			{
				// Alpha falls by 0.02 per step, so about 50 steps of at least 0.01 s take it from
				// 1 to 0; the loop ends once alpha reaches zero or below.
				this.icon.color = new Color(1, 1, 1, this.icon.color.a - 0.02f);
				yield return new WaitForSeconds(0.01f);
			}

			// After the fade, a one-second pause comes before ResetAd restores the idle animation,
			// white icon and start position.
			yield return new WaitForSeconds(1);
			ResetAd();
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			bubbleAdManager.ShowAd(this.bundleId);

			// Turning off raycasts lets pointer events reach objects under the dragged bubble, and
			// ignoreLayout stops the layout group from repositioning it while it moves.
			canvasGroup.blocksRaycasts = false;
			this.layoutElement.ignoreLayout = true;
		}

		public void OnDrag(PointerEventData eventData)
		{
			this.thisTransform.position = Input.mousePosition;

			this.lastPosition = this.thisTransform.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			this.canvasGroup.blocksRaycasts = true;
			this.layoutElement.ignoreLayout = false;
		}
	}
}
