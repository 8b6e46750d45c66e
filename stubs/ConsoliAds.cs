// A plain stand-in for the ConsoliAds ad SDK, not the SDK: no ad network is reached. It prints
// each ad that it shows or loads, with its placement, and a rewarded video that it shows counts
// as watched at once, so onRewardedVideoAdShownEvent is raised.
using System;

public class ConsoliAds
{
    private static ConsoliAds instance;

    public static event Action onRewardedVideoAdShownEvent;

    public static ConsoliAds Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConsoliAds();
            }
            return instance;
        }
    }

    public void Show(int placement)
    {
        Console.WriteLine("ad: show interstitial " + placement);
    }

    public void LoadInterstitial(int placement)
    {
        Console.WriteLine("ad: load interstitial " + placement);
    }

    public void ShowRewardedVideo(int placement)
    {
        Console.WriteLine("ad: show rewarded video " + placement);
        onRewardedVideoAdShownEvent?.Invoke();
    }

    public void LoadRewarded(int placement)
    {
        Console.WriteLine("ad: load rewarded video " + placement);
    }
}
