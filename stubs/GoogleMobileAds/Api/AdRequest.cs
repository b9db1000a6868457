// Stand-in for the Google Mobile Ads service (an ad network): only its namespace, which SpinWheel
// names in a using and calls nothing of, with the banner position. Area I's stand-in of this file
// takes its place.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top
    }
}
