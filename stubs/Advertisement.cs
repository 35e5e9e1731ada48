// Stand-in for the ad service (UnityEngine.Advertisements), which is not rebuilt: showing an ad
// writes one line.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Show() => System.Console.WriteLine("Advertisement: an ad was shown");
    }
}
