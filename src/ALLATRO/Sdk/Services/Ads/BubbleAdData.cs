/*
 * Ad record read with Newtonsoft.Json, where each property maps to a numeric string key instead of
 * its own name.
 */
using Newtonsoft.Json;

namespace ALLATRO.Sdk.Services.Ads
{
	public class BubbleAdData
	{
		/// <summary>
		/// Payloads must use the keys "1" to "5"; property names are not matched.
		/// </summary>
		[JsonProperty("1")]
		public string ImgUrl { get; set; }

		[JsonProperty("2")]
		public string StoreUrl { get; set; }

		[JsonProperty("3")]
		public string GetId { get; set; }

		[JsonProperty("4")]
		public string BundleId { get; set; }

		[JsonProperty("5")]
		public int Reward { get; set; }
	}
}
