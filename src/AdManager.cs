/*
 * Runs interstitial and rewarded-video ads through one persistent component. Static entry points
 * send requests to WebMediator, and the public lowercase methods handle the outcomes and update
 * Data, the pause state and the UI. An interstitial is gated by a load count kept in Data and by a
 * 180-second cooldown. Showing one pauses the game, opens a FieldAds field, and asks for the ad 3
 * seconds later; success pays coins before the field closes. Rewarded video moves through a small
 * state machine and runs the caller's completion or failure callback when playback ends. Init must
 * run before the static methods, which read the instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AdManager : MonoBehaviour
{
  	Manager m = null;
  	Data data = null;

	// 状態
	[System.Serializable]
	public class Interstitial {
		public const int COUNT_LIMIT = 5;
		public const int TIME_LIMIT = 180;
		/// <summary>
		/// Absolute deadline in DateTime ticks; zero means the cooldown has never been started,
		/// which Init checks.
		/// </summary>
		public ulong timer = 0;

		public void Init()
		{
			// 180 seconds × 10,000,000 ticks per second puts the deadline 1.8 billion ticks after
			// now.
			this.timer = (ulong)( System.DateTime.Now.Ticks + System.TimeSpan.TicksPerSecond * TIME_LIMIT );
		}

		public bool IsExpired()
		{
			return (ulong)System.DateTime.Now.Ticks >= timer;
		}

		public void SetTimer()
		{
			this.timer = (ulong)( System.DateTime.Now.Ticks + System.TimeSpan.TicksPerSecond * TIME_LIMIT );
		}
	}


	[System.Serializable]
	public class VideoRwd {
		public enum eState {
			NONE,
			LOADING,
			LOAD_COMPLETED,
			PLAYING,
		};
		/// <summary>
		/// Moves NONE → LOADING (LoadVideo) → LOAD_COMPLETED (videoAdLoaded) → PLAYING (PlayVideo)
		/// → NONE (played or failed); a failed load drops LOADING back to NONE.
		/// </summary>
		public eState state = eState.NONE;

		public UnityAction play_video_completed_cb = null;
		public UnityAction play_video_failed_cb = null;

		public void SetState( eState state )
		{
		 	this.state = state;
		}

 	 	public void SetCallback( UnityAction completed_cb, UnityAction failed_cb )
 	 	{
		 	this.play_video_completed_cb = completed_cb;
		 	this.play_video_failed_cb = failed_cb;
		}
	}

	public Interstitial interstitial = new Interstitial();
	public VideoRwd load_video = new VideoRwd();

	// start of Singleton
	private static AdManager instance;

  	/// <summary>
  	/// The first call builds a template object, clones it, keeps the clone across scene loads and
  	/// destroys the template. Later calls only swap the Manager. A scene object named "Data" with a
  	/// Data component must exist on the first call.
  	/// </summary>
  	public static AdManager Init(Manager manager)
  	{
	  	if( instance == null )
	  	{
				GameObject self_obj = new GameObject();
				self_obj.AddComponent<AdManager>();
				instance = GameObject.Instantiate( self_obj ).GetComponent<AdManager>();
				instance.name = "AdManager";
				instance.data = GameObject.Find("Data").GetComponent<Data>();
				DontDestroyOnLoad( instance.gameObject );

				Destroy( self_obj.gameObject );
		}
		instance.m = manager;

		// Starting the cooldown here means no interstitial loads within 180 seconds of the first
		// Init.
		if( instance.interstitial.timer == 0 ) instance.interstitial.Init();

    	return instance;
  	}
  	// end Singleton

  	FieldAds field = null;
  	/// <summary>
  	/// Passed to UI.CloseField whenever the ad field closes.
  	/// </summary>
  	public bool immediate = false;

	/// <summary>
	/// Passes true to Close, where the normal ad paths pass false.
	/// </summary>
	public static void ForceCloseAnnoucement()
	{
		if( instance.field != null )
		{
			instance.field.Close( true );
		}
	}
 	private void SetAnnouncement()
 	{
			// Loads the FieldAds prefab under the main camera and gives it this manager's Manager.
			field = Utils.Load( "Prefab/Field/FieldAds", Camera.main.transform ).GetComponent<FieldAds>();
			field.SetFrameSpeed( 0.6f );
			field.Init( m );
	}

  	/* -------------------
		インタースティシャル広告関連
	------------------- */
  	/**
  	* 広告をロード（インタースティシャル）
  	*/
	public static bool LoadInterstitial()
	{
		// When purchase[0] is 1, ads are skipped and the count is not advanced either.
		if( instance.data.purchase[ 0 ] == 1 )
		{
	  		return false;
		}

	  	// Every call counts. A load happens only when the count has reached 5 and the cooldown has
	  	// passed, e.g. the fifth call made 200 seconds after the timer was set.
	  	instance.data.InterstitialCount();
	  	if( instance.data.interstitial_count >= AdManager.Interstitial.COUNT_LIMIT &&
	  		instance.interstitial.IsExpired() )
	  	{
			WebMediator.LoadInterstitial();
			return true;
	  	}
	  	return false;
	}

	public void interstitialAdLoaded()
	{
		data.InterstitialFlag(true);
	}

	public void interstitialAdFailedToLoad()
	{
		Debug.Log("interstitialAdFailedToLoad");
	}

	/// <summary>
	/// Opens only when no field is held. The coroutine is started by name, so the string must match
	/// the method name.
	/// </summary>
	public static bool ShowInterstitial()
	{
	  	if( instance.field == null )
	  	{
			Manager.Pause();
			instance.SetAnnouncement();
			instance.StartCoroutine( "ShowInterstitialCoroutine" );
			return true;
		}
		return false;
	}

  	IEnumerator ShowInterstitialCoroutine()
  	{
		yield return new WaitForSeconds(3.0f);
		WebMediator.ShowInterstitial();
	}

	/// <summary>
	/// Resets the count, and if the field is open pays 10 coins, plays the thanks and schedules the
	/// close. The cooldown restarts in either case.
	/// </summary>
	public void interstitialAdShowed()
	{
		data.InterstitialCountReset();

 	   	if( field != null )
  		{
  			int money = 10;

	   		instance.data.SetCoinCount( data.coin + money );
  			field.Thanks();
  			var effect = Effect.Coin( money, 5, m.transform.InverseTransformPoint( field.main_dog.transform.position ), UI.GetUICoin(), Color.white );
  			effect.SetLayer( LayerMask.NameToLayer("UI") );
  			effect.SetOrderInLayer( 10000 );
  			effect.AddFinishCallback( ()=>{
				UICoin.FinishedEffectCoin( money );
  			});
  			// The string must match the coroutine name exactly as it is spelled.
  			StartCoroutine( "ShoowedInterstitialCoroutine" );
  		}

  		interstitial.SetTimer();
	}

  	/// <summary>
  	/// Holds the thanks on screen for 2 seconds, then closes the field, resumes the game and
  	/// returns touch to the main mode.
  	/// </summary>
  	IEnumerator ShoowedInterstitialCoroutine()
  	{
		yield return new WaitForSeconds(2.0f);
		field.Close(false);
		Manager.Resume();

		UI.CloseField( immediate );
		instance.m.tm.SetMode( TouchManager.MainMode );
	}

	/// <summary>
	/// Runs the same teardown at once with no reward, and clears Data's interstitial flag. The
	/// field must be set when this runs.
	/// </summary>
	public void interstitialAdFailedToShow()
	{
		Debug.Log("interstitialAdFailedToShow");
		data.InterstitialFlag(false);
	  	field.main_dog.SetDesignedSpeech(Speech.TextPattern.SEE_YOU, 2.0f );
		field.Close(false);
		Manager.Resume();
		UI.CloseField( immediate );
		instance.m.tm.SetMode( TouchManager.MainMode );
	}

  	/* -------------------
		リワード広告関連
	------------------- */
  	/**
  	* 広告をロード（動画リワード）
  	*/
	public static bool LoadVideo()
	{
		// Returns true while a video is loading or loaded, and false when offline, while playing,
		// or with no instance. Only the NONE state starts a new load.
		if(instance != null)
		{
			if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				if( instance.load_video.state == VideoRwd.eState.NONE )
				{
					instance.load_video.SetState( VideoRwd.eState.LOADING );
					WebMediator.LoadVideo();
					return true;
				}
				else
				if( instance.load_video.state != VideoRwd.eState.PLAYING )
				{
					return true;
				}
			}
		}
	  	return false;
	}

	public void videoAdLoaded(string str)
	{
	  	// The LOADING guard ignores a result that arrives after the state has moved on.
	  	if( load_video.state == VideoRwd.eState.LOADING )
	  	{
			load_video.SetState( VideoRwd.eState.LOAD_COMPLETED );
		}
	}

	public void videoAdFailedToLoad(string str)
	{
	  	if( load_video.state == VideoRwd.eState.LOADING )
	  	{
			load_video.SetState( VideoRwd.eState.NONE );
		}
	}

	/// <summary>
	/// Pauses the game and marks the video PLAYING. It does not check the load state; callers can
	/// use IsVideoLoadCompleted.
	/// </summary>
	public static void PlayVideo( UnityAction completed_cb, UnityAction failed_cb )
	{
		Manager.Pause();

		instance.load_video.SetState( VideoRwd.eState.PLAYING );
	  	WebMediator.PlayVideo();
	  	instance.load_video.SetCallback( completed_cb, failed_cb );
  	}

	public void videoAdPlayed(string str)
	{
		// A finished video also resets the interstitial count, so five more loads are needed
		// before the next interstitial.
		data.InterstitialCountReset();
		load_video.SetState( VideoRwd.eState.NONE );
	  	if( load_video.play_video_completed_cb != null ) load_video.play_video_completed_cb();
	  	Manager.Resume();
	}

	public void videoAdFailedToPlay(string str)
	{
		// Both outcomes return to NONE so LoadVideo can start again, and both resume the game.
		load_video.SetState( VideoRwd.eState.NONE );
	  	if( load_video.play_video_failed_cb != null ) load_video.play_video_failed_cb();
	  	Manager.Resume();
	}

	public static bool IsVideoLoadCompleted()
	{
		return instance.load_video.state == VideoRwd.eState.LOAD_COMPLETED;
	}

	public void changedConsentState()
	{
		Debug.Log("PUP: changedConsentState");
	}


}
