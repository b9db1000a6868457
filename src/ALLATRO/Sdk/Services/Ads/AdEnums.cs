namespace ALLATRO.Sdk.Services.Ads
{
	public static class AdEnums
	{
		/// <summary>
		/// The kind of an ad image; ImageLoader keeps one cache slot per bundle and kind.
		/// </summary>
		public enum ImageType
		{
			MORE_GAME_BACKGROUND,
			MORE_GAME_ICON,
			POPUP,
			BUBBLE
		}
	}
}
