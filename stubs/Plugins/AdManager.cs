// Stand-in for the maker's ad wrapper (AdManager): ads are available (a test may run out of videos) and showing one prints it.
using System;

public static class AdManager
{
	public static bool duringGamePlay;
	public static bool rewardedVideoAvailable = true;

	public static void Init()
	{
	}

	public static bool IsInterstitialAvailable()
	{
		return true;
	}

	public static void ShowInterstial(bool force)
	{
		Console.WriteLine("[ads] interstitial shown");
	}

	public static void ShowMoreApps()
	{
		Console.WriteLine("[ads] more apps shown");
	}

	public static bool ShowRewardedVideo()
	{
		if (!rewardedVideoAvailable)
			return false;
		Console.WriteLine("[ads] rewarded video shown");
		return true;
	}

	// off Android and iPhone the game completes the video itself, so nothing here calls back
	public static void RegisterRewardVideoCompletion(Action callback)
	{
	}

	public static void UnRegisterRewardVideoCompletion()
	{
	}
}
