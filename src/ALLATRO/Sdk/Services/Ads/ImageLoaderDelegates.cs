using UnityEngine;

namespace ALLATRO.Sdk.Services.Ads
{
	/// <summary>
	/// ImageLoader's listeners, told by bundle id once an image is ready or could not be had.
	/// </summary>
	public delegate void OnImageLoaded(string bundleId, Sprite sprite);

	public delegate void OnImageFailedToLoad(string bundleId);
}
