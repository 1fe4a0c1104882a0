// Stand-in for the replay recording SDK: recording is supported and its state is kept in memory;
// what it does is logged through Host.Report ("replays").
using UnityEngine;

public static class Everyplay
{
	static bool recording, paused;

	internal static void Reset ()
	{
		recording = paused = false;
	}

	public static bool IsRecordingSupported ()
	{
		return true;
	}

	public static bool IsRecording ()
	{
		return recording;
	}

	public static bool IsPaused ()
	{
		return paused;
	}

	public static void StartRecording ()
	{
		recording = true;
		paused = false;
		Host.Report ("replays", "recording");
	}

	public static void StopRecording ()
	{
		if (recording) {
			recording = paused = false;
			Host.Report ("replays", "recording stopped, replay kept");
		}
	}

	public static void PauseRecording ()
	{
		paused = recording;
	}

	public static void ResumeRecording ()
	{
		paused = false;
	}

	public static void ShowWithPath (string _path)
	{
		Host.Report ("replays", "showed " + _path);
	}

	public static void ShowSharingModal ()
	{
		Host.Report ("replays", "showed the replay sharing dialog");
	}
}
