// Stand-in for the native ad plugin (WebMediator, its C# face): no ads are shown.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the native ad plugin's C# face. Like the plugin, it answers each request on a
/// later frame (never inside the call) by sending the callback to the object "AdManager".
/// With fail set it answers with the failure callbacks. Native ads only record that they show.
/// </summary>
public static class WebMediator
{
	public static bool fail;
	public static bool native_shown;

	private static Answer answer;

	public static void LoadInterstitial()
	{
		Send(fail ? "interstitialAdFailedToLoad" : "interstitialAdLoaded", null);
	}

	public static void ShowInterstitial()
	{
		Send(fail ? "interstitialAdFailedToShow" : "interstitialAdShowed", null);
	}

	public static void LoadVideo()
	{
		Send(fail ? "videoAdFailedToLoad" : "videoAdLoaded", "");
	}

	public static void PlayVideo()
	{
		Send(fail ? "videoAdFailedToPlay" : "videoAdPlayed", "");
	}

	/// <summary>
	/// Shows the native ad between the two screen heights: the stand-in records that it shows.
	/// </summary>
	public static void ShowNative(float top, float bottom)
	{
		native_shown = true;
	}

	public static void RemoveNative()
	{
		native_shown = false;
	}

	private static void Send(string callback, string arg)
	{
		if (answer == null)
		{
			var obj = new GameObject("WebMediator");
			answer = obj.AddComponent<Answer>();
			Object.DontDestroyOnLoad(obj);
		}
		answer.pending.Add(new KeyValuePair<string, string>(callback, arg));
	}

	/// <summary>
	/// Each Update sends the answers queued before the previous one, so an answer always goes out
	/// on a later frame than its request.
	/// </summary>
	private class Answer : MonoBehaviour
	{
		public List<KeyValuePair<string, string>> pending = new List<KeyValuePair<string, string>>();
		private List<KeyValuePair<string, string>> due = new List<KeyValuePair<string, string>>();

		private void Update()
		{
			var sending = due;
			due = pending;
			pending = new List<KeyValuePair<string, string>>();
			foreach (var item in sending)
			{
				GameObject.Find("AdManager").SendMessage(item.Key, item.Value);
			}
		}
	}
}
