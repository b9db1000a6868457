/*
 * Serializable container holding one ad unit identifier string per ad format.
 */
using System;
namespace ALLATRO.Sdk.Services.Ads
{
	[Serializable]
	public class AdMobUnit
	{
		public string bannerAdUnit;

		public string interstitialAdUnit;

		public string rewardedAdUnit;
	}
}
