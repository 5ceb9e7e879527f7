// Stand-in for the Google Mobile Ads SDK (ad service): the ad value types the game names.
namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    /// <summary>A native template ad; none is ever loaded here.</summary>
    public class CustomNativeTemplateAd
    {
    }
}
