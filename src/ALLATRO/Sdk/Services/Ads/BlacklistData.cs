/*
 * Plain value pair of a URL and an impression count, set together by the constructor.
 */
namespace ALLATRO.Sdk.Services.Ads
{
	public struct BlacklistData
	{
		public string url;

		public int impressions;

		public BlacklistData(string url, int impressions)
		{
			this.url = url;
			this.impressions = impressions;
		}
	}
}
