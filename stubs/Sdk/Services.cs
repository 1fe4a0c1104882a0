// Stand-ins for the outside services the game calls: analytics (records the event), the
// tamper-proof clock (the machine's clock), video ads (always ready, reported watched), sharing and
// leaderboards (logged through Host.Report).
using System;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent (string _eventName)
		{
			Host.Report ("analytics", _eventName);
		}
	}
}

public class UnbiasedTime
{
	public static readonly UnbiasedTime Instance = new UnbiasedTime ();

	public DateTime Now ()
	{
		return DateTime.Now;
	}
}

public static class AdService
{
	public static bool IsReady ()
	{
		return true;
	}

	/// <summary>Shows a video ad; the callback hears whether it was watched to the end.</summary>
	public static void Show (Action<bool> _finished)
	{
		Host.Report ("ads", "video shown and watched");
		_finished (true);
	}
}

public static class ShareService
{
	public static void Share (string _text, Texture _image)
	{
		Host.Report ("share", "shared \"" + _text + "\"" + (_image == null ? string.Empty : " with a " + _image.width + "x" + _image.height + " picture"));
	}
}

public static class LeaderboardService
{
	public static void Show ()
	{
		Host.Report ("leaderboards", "leaderboards shown");
	}
}
