// Stand-in for the Google Mobile Ads service (an ad network): the request, the sizes and positions,
// and the event arguments of the ads.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize(0, 0);

        private readonly int width;
        private readonly int height;

        public AdSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public enum AdPosition
    {
        Top
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        internal AdFailedToLoadEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }

    public class Reward : EventArgs
    {
        internal Reward(string type, double amount)
        {
            Type = type;
            Amount = amount;
        }

        public string Type { get; }
        public double Amount { get; }
    }
}
