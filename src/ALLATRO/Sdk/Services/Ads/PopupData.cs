namespace ALLATRO.Sdk.Services.Ads
{
	/// <summary>
	/// One game of a full-screen popup set: the same fields, and JSON keys, as a bubble ad.
	/// </summary>
	public class PopupData : BubbleAdData
	{
	}
}
