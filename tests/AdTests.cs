/*
 * The tests drive the game's ad flows by stepping the engine and firing touches. The flows covered
 * are an interstitial shown on closing the cooking field, the rewarded video's load and play
 * states, and a present box that trades watching a video for coins. Each test starts from a wagon
 * scene or from an idle Manager given AdManager.Init. Setting WebMediator.fail or the network
 * reachability picks the success or failure path, and Run advances time before the asserts check
 * data, states and scene objects.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 10 to 12: interstitial ads, the rewarded video and the present box.
/// </summary>
public class AdTests : GameTest
{
	/// <summary>The cooking field opened from the bottom bar, then a touch outside it closes it.</summary>
	static void OpenAndCloseField()
	{
		// Each close counts as one interstitial trigger; the 1.5 s runs let the field finish
		// opening and closing before the next touch.
		UI.OpenWorkField( UIBottomContents.WorkType.Cooking );
		Run( 1.5f );
		UI.CancelWorkButton( UIBottomContents.WorkType.Cooking );
		Run( 1.5f );
	}

	/// <summary>The speech sprite the announcement's dog shows.</summary>
	static string Said( FieldAds ads )
	{
		// Reads the sprite name of the speech bubble's "text" child, which the tests compare with
		// names such as SEE_YOU.
		return ads.main_dog.GetComponentInChildren<Speech>().transform.Find( "text" ).GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void After_five_field_closes_and_180_s_an_interstitial_shows_pays_and_closes_the_field()
	{
		Manager m = StartWagon();
		// As the second test shows, setting the timer to the current ticks meets the 180 s
		// condition, so only the five closes remain.
		m.ad.interstitial.timer = (ulong)DateTime.Now.Ticks;
		for( int i = 0; i < 5; ++i ) OpenAndCloseField();
		Assert.True( m.data.interstitial_flag );

		Field field = UI.OpenWorkField( UIBottomContents.WorkType.Cooking );
		Run( 1.5f );
		int coin = m.data.coin;
		UI.CancelWorkButton( UIBottomContents.WorkType.Cooking );
		// With the flag set, the close keeps the same field up and pauses the Manager while the
		// FieldAds announcement plays.
		Assert.Same( field, UI.GetField() );
		Assert.False( Manager.IsRunning() );
		FieldAds ads = FieldAds.instance;
		Assert.True( ads != null );
		Run( 2.5f );
		// At 2.5 s the dog says SEE_YOU2_JA and nothing is paid yet; 0.8 s later the 10 coins
		// arrive and the count and flag are reset.
		Assert.Equal( "SEE_YOU2_JA", Said( ads ) );
		Assert.Equal( coin, m.data.coin );

		Run( 0.8f );
		Assert.Equal( coin + 10, m.data.coin );
		Assert.Equal( 0, m.data.interstitial_count );
		Assert.False( m.data.interstitial_flag );
		Assert.Equal( "THANK_YOU", Said( ads ) );
		Assert.Equal( Item.Type.Bouquet, ads.main_dog.items[ ads.main_dog.items.Count - 1 ].type );
		Run( 1f );
		// The coin display's reserved_coin reaches the new total a second after the payment.
		Assert.Equal( coin + 10, UI.GetUICoin().reserved_coin );

		Run( 3f );
		Assert.Null( UI.GetField() );
		// These use == null rather than Assert.Null because a destroyed UnityEngine.Object
		// compares equal to null while the reference stays.
		Assert.True( field == null );
		Assert.True( ads == null );
		Assert.True( Manager.IsRunning() );
	}

	[Fact]
	public void Interstitial_loads_only_unpaid_after_five_triggers_and_180_seconds()
	{
		Manager m = IdleManager();
		AdManager ad = AdManager.Init( m );

		// A nonzero purchase entry makes LoadInterstitial refuse without counting the trigger.
		m.data.purchase[ 0 ] = 1;
		Assert.False( AdManager.LoadInterstitial() );
		Assert.Equal( 0, m.data.interstitial_count );

		m.data.purchase[ 0 ] = 0;
		for( int i = 0; i < 4; ++i ) Assert.False( AdManager.LoadInterstitial() );
		// The fifth trigger, still inside the first 180 s.
		Assert.False( AdManager.LoadInterstitial() );

		ad.interstitial.timer = (ulong)DateTime.Now.Ticks;
		// Once the timer is met the call loads, but the flag only rises a step later; with
		// WebMediator.fail the load is still accepted and the flag stays down.
		Assert.True( AdManager.LoadInterstitial() );
		Assert.False( m.data.interstitial_flag );
		Run( 0.1f );
		Assert.True( m.data.interstitial_flag );

		m.data.InterstitialFlag( false );
		WebMediator.fail = true;
		Assert.True( AdManager.LoadInterstitial() );
		Run( 0.1f );
		Assert.False( m.data.interstitial_flag );
	}

	[Fact]
	public void An_interstitial_that_fails_to_show_says_goodbye_closes_the_field_and_the_game_goes_on()
	{
		Manager m = StartWagon();
		Field field = UI.OpenWorkField( UIBottomContents.WorkType.Cooking );
		Run( 1.5f );
		m.data.InterstitialFlag( true );
		WebMediator.fail = true;
		int coin = m.data.coin;
		UI.CancelWorkButton( UIBottomContents.WorkType.Cooking );
		FieldAds ads = FieldAds.instance;
		Run( 3.3f );
		Assert.Equal( "SEE_YOU", Said( ads ) );
		Run( 2f );
		Assert.True( ads == null );
		Assert.Null( UI.GetField() );
		Assert.True( field == null );
		Assert.True( Manager.IsRunning() );
		Assert.Equal( coin, m.data.coin );
	}

	[Fact]
	public void A_rewarded_video_loads_plays_and_calls_back_and_none_loads_without_network()
	{
		Manager m = IdleManager();
		AdManager ad = AdManager.Init( m );
		int played = 0, failed = 0;

		// Without network, LoadVideo refuses and the state stays NONE.
		Application.internetReachability = NetworkReachability.NotReachable;
		Assert.False( AdManager.LoadVideo() );
		Assert.Equal( AdManager.VideoRwd.eState.NONE, ad.load_video.state );

		Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
		Assert.True( AdManager.LoadVideo() );
		Assert.Equal( AdManager.VideoRwd.eState.LOADING, ad.load_video.state );
		Run( 0.1f );
		Assert.True( AdManager.IsVideoLoadCompleted() );
		// While PLAYING, LoadVideo refuses; one step later the success callback has run once and
		// the state is back to NONE.
		AdManager.PlayVideo( () => ++played, () => ++failed );
		Assert.Equal( AdManager.VideoRwd.eState.PLAYING, ad.load_video.state );
		Assert.False( AdManager.LoadVideo() );
		Run( 0.1f );
		Assert.Equal( AdManager.VideoRwd.eState.NONE, ad.load_video.state );
		Assert.Equal( new[] { 1, 0 }, new[] { played, failed } );

		// The failure paths: a failed load goes back to NONE, a failed play calls the failure back.
		WebMediator.fail = true;
		AdManager.LoadVideo();
		Run( 0.1f );
		Assert.Equal( AdManager.VideoRwd.eState.NONE, ad.load_video.state );
		AdManager.PlayVideo( () => ++played, () => ++failed );
		Run( 0.1f );
		Assert.Equal( AdManager.VideoRwd.eState.NONE, ad.load_video.state );
		Assert.Equal( new[] { 1, 1 }, new[] { played, failed } );
	}

	/// <summary>The present box the running time brings once a video is loaded.</summary>
	static Furniture PresentBox( Manager m )
	{
		// The counter sits one below PresentInterval, so one second of running brings the box.
		m.data.running_time = Data.PresentInterval - 1;
		Run( 1f );
		Assert.True( m.HasPresentBox() );
		return Array.Find( m.GetComponentsInChildren<Furniture>(), f => f.name == "PresentBox" );
	}

	[Fact]
	public void A_tapped_present_box_prompts_cancel_resumes_and_ok_plays_the_video_and_pays()
	{
		Manager m = StartWagon();
		// With TOWN registered as well, the prompt offers 400 coins.
		m.data.store_data[ (int)Data.AreaData.eArea.TOWN ].reg = 1;
		int coin = m.data.coin;

		Tap( PresentBox( m ).transform.Find( "touch" ).position );
		Assert.False( m.HasPresentBox() );
		Assert.False( Manager.IsRunning() );
		Transform prompt = Camera.main.transform.Find( "UICoinPresent" );
		Assert.Equal( "400", prompt.Find( "coin" ).GetComponent<CustomText>().text );
		Tap( prompt.Find( "cancel" ).position );
		Assert.True( Manager.IsRunning() );
		Assert.Equal( coin, m.data.coin );
		Assert.True( prompt == null );

		Tap( PresentBox( m ).transform.Find( "touch" ).position );
		// OK starts the video and pauses the game; one step later the 400 coins are paid, and a
		// second later the next video has loaded.
		Tap( Camera.main.transform.Find( "UICoinPresent/ok" ).position );
		Assert.Equal( AdManager.VideoRwd.eState.PLAYING, m.ad.load_video.state );
		Assert.False( Manager.IsRunning() );
		Run( 0.1f );
		Assert.True( Manager.IsRunning() );
		Assert.Equal( coin + 400, m.data.coin );
		Assert.False( m.HasPresentBox() );
		Run( 1f );
		Assert.Equal( coin + 400, UI.GetUICoin().reserved_coin );
		Assert.True( AdManager.IsVideoLoadCompleted() );
	}

	[Fact]
	public void An_untouched_present_box_goes_after_60_seconds()
	{
		Manager m = StartWagon();
		PresentBox( m );
		// Half-second steps: the box is still there after 59 s and gone after 60 s.
		Run( 59f, 0.5f );
		Assert.True( m.HasPresentBox() );
		Run( 1f, 0.5f );
		Assert.False( m.HasPresentBox() );
	}
}
