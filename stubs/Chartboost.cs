// Stand-in for the outside ad service that shows rewarded videos.
// A plain stand-in: it shows nothing, prints one line and answers at once.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");

		private readonly string name;

		private CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public class CBMediation
	{
		public static readonly CBMediation AdMob = new CBMediation("AdMob");

		private readonly string name;

		private CBMediation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		// The reward a completed video gives; the host sets it.
		public static int reward;

		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void setAutoCacheAds(bool autoCacheAds)
		{
		}

		public static void setMediation(CBMediation mediation, string version)
		{
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Console.WriteLine("[ad] rewarded video shown at " + location);
			didCompleteRewardedVideo?.Invoke(location, reward);
		}

		// Forgets the handlers; the reward stays as set.
		internal static void Reset()
		{
			didCompleteRewardedVideo = null;
		}
	}
}
