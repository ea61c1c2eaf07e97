// Stand-in for the Chartboost ad SDK: an ad service, not rebuilt. It shows no ad and prints one line
// naming the location.
namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public static class Chartboost
    {
        public static void showInterstitial(CBLocation location) =>
            System.Console.WriteLine("ad: interstitial at " + location + " (stand-in, no ad shown)");
    }
}
