// Stand-in for the ad SDK (namespace ConsoliDLL): no ad is shown; each interstitial the game asks
// for is printed and counted.
using System;

namespace ConsoliDLL
{
    public class ConsoliAds
    {
        public static ConsoliAds Instance { get; } = new ConsoliAds();

        public int interstitialsShown;

        public void ShowInterstitial(int sceneIndex)
        {
            interstitialsShown++;
            Console.WriteLine("Ad: interstitial " + sceneIndex + " would show");
        }
    }
}
