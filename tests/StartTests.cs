/*
 * Tests the start of the wagon scene across simulated processes. A save written during one
 * StartWagon is read by the next one after Restart, which resets the host and begins a fresh
 * process on the same folder. Time away is made by moving data.system_time back, either before a
 * save or between pause and resume. It is then measured by how far a sleepy worker's turn_count
 * drops. The Android tests hold Escape for one 0.05 s step and release it for another, then check
 * what the key closed and whether the host still runs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1, 2 and 15: starting the wagon scene, time away, the back key.
/// </summary>
public class StartTests : GameTest
{
	/// <summary>The game starts again in a new process, on what was saved.</summary>
	static Manager Restart()
	{
		Host.Reset();
		FreshProcess();
		return StartWagon( 0f );
	}

	/// <summary>Worker 1 works at TOWN, sleepy: each catch-up tick counts its action down by one.</summary>
	static Data.Worker SleepyWorkerInTown( Data data )
	{
		Data.Worker w = Hire( data, Data.AreaData.eArea.TOWN, 1 );
		w.state = ParttimeManager.eState.SLEEPY;
		w.status[ 1 ] = 0;
		w.turn_count = 1000;
		data.SetMissionAchievement( Data.MissionData.CategoryType.Lifework, 2 );
		return w;
	}

	static void PressBack()
	{
		// Holding the key for one full step and releasing it for another gives the game one press
		// and one release.
		Input.SetKey( KeyCode.Escape, true );
		Host.Step( 0.05f );
		Input.SetKey( KeyCode.Escape, false );
		Host.Step( 0.05f );
	}

	[Fact]
	public void First_start_on_an_empty_folder_makes_a_new_game_shows_the_main_dog_and_saves()
	{
		Manager m = StartWagon( 0f );

		Assert.True( Manager.IsRunning() );
		Assert.Equal( Data.StartCoin, m.data.coin );
		Assert.Equal( m.data.main_id, m.main_dog.id );
		Assert.StartsWith( "main_", m.main_dog.name );
		// The save file already exists right after the first start, before any quit.
		Assert.True( File.Exists( Path.Combine( dir, Data.SaveFile ) ) );
		Assert.True( Manager.IsWagonAppearance() );
		Assert.True( Sound.IsPlayBgm() );

		// After 6 s the entrance is over, opening is 1 and running_time has counted 6 whole
		// seconds.
		Run( 6f );
		Assert.False( Manager.IsWagonAppearance() );
		Assert.Equal( 1, m.data.opening );
		Assert.Equal( 6, m.data.running_time );
	}

	[Fact]
	public void A_second_start_restores_what_the_first_saved()
	{
		Manager m = StartWagon( 0f );
		// The furniture is counted before the quit so the restarted scene can be checked to build
		// the same number.
		int furniture = UnityEngine.Object.FindObjectsOfType<Furniture>().Length;
		m.data.SetCoinCount( 345 );
		Hire( m.data, Data.AreaData.eArea.HARVEST, 2 );
		m.data.store_data[ 0 ].color[ 1 ] = new Color( 0.2f, 0.4f, 0.6f );
		// The quit saves; the coin, the hired worker and the wagon colour set above must all come
		// back after Restart.
		Host.SendApplicationQuit();

		m = Restart();
		Assert.Equal( 345, m.data.coin );
		// Worker 2 hired at HARVEST must be the only entry in m.dogs.
		Assert.Equal( 2, Assert.Single( m.dogs ).id );
		Assert.Equal( furniture, UnityEngine.Object.FindObjectsOfType<Furniture>().Length );
		Assert.Equal( new Color( 0.2f, 0.4f, 0.6f ), m.GetTerritory( Territory.Type.Wagon ).transform.Find( "Bg/Color_1" ).GetComponent<SpriteRenderer>().color );
	}

	[Fact]
	public void Update_gives_the_dog_in_front_the_nearer_z()
	{
		// The first start only makes the data that Hire edits; the second start builds the scene
		// with that worker's dog in it.
		StartWagon();
		Hire( Data.Init(), Data.AreaData.eArea.HARVEST, 1 );
		Manager m = StartWagon();
		Character back = m.main_dog, front = m._getCharacter( Character.Type.Dog, 1 );
		back.transform.localPosition = new Vector3( 0f, 0.3f );
		front.transform.localPosition = new Vector3( 0f, -0.3f );
		Host.Step( 0.05f );
		// After one Update, the dog lower on screen (y −0.3) must have the smaller z, so it is
		// drawn in front of the main dog at y 0.3.
		Assert.True( front.transform.position.z < back.transform.position.z );
	}

	[Fact]
	public void A_save_an_hour_old_runs_300_catch_up_ticks_on_start()
	{
		Manager m = StartWagon( 0f );
		SleepyWorkerInTown( m.data );
		// The save is made to look an hour old; the test expects 300 catch-up ticks, so turn_count
		// goes from 1000 to 700.
		m.data.system_time -= 3600 * TimeSpan.TicksPerSecond;
		m.data.Save();

		m = Restart();
		Assert.Equal( 700, m.data.worker[ 1 ].turn_count );
		Assert.False( Manager.IsRestart() );
	}

	/// <summary>The catch-up ticks run with no current area: a cook weighing a spare crepe asks its own store.</summary>
	[Fact]
	public void A_cook_with_a_spare_crepe_and_no_orders_gets_through_the_catch_up()
	{
		Manager m = StartWagon( 0f );
		// A HARVEST cook with a finished crepe on plate 0 and no customers; the test only checks
		// that the catch-up finishes and the scene runs in HARVEST.
		Hire( m.data, Data.AreaData.eArea.HARVEST, 1 ).state = ParttimeManager.eState.COOKING;
		m.data.store_data[ 0 ].plates[ 0 ].cook_crepe.state = Data.StoreData.Crepe.eState.COMPLETE;
		m.data.SetMissionAchievement( Data.MissionData.CategoryType.Lifework, 2 );
		m.data.system_time -= 3600 * TimeSpan.TicksPerSecond;
		m.data.Save();

		m = Restart();
		Assert.Equal( Data.AreaData.eArea.HARVEST, m.data.main_area );
		Assert.True( Manager.IsRunning() );
	}

	/// <summary>
	/// The ticks are counted from turn_count after 1 s of running: 61 s away gives 60 ticks and 700
	/// s gives 180.
	/// </summary>
	[Theory]
	[InlineData( 61, 60 )]
	[InlineData( 700, 180 )]
	public void Pause_and_resume_after_a_minute_reloads_the_scene( int away, int ticks )
	{
		Manager m = StartWagon( 0f );
		Data.Worker w = SleepyWorkerInTown( m.data );
		Run( 1f );
		int before = w.turn_count;

		Host.SendApplicationPause( true );
		m.data.system_time -= away * TimeSpan.TicksPerSecond;
		Host.SendApplicationPause( false );

		Manager reloaded = Manager.GetSceneManager();
		Assert.NotSame( m, reloaded );
		// Unity's overloaded == is true for a destroyed object, so this checks that the reload
		// destroyed the old Manager even though the C# reference still points at it.
		Assert.True( m == null );
		Assert.Equal( before - ticks, reloaded.data.worker[ 1 ].turn_count );
	}

	[Fact]
	public void The_wagon_first_appearance_hides_furniture_and_dogs_and_touch_until_Running()
	{
		// The store flagged for its entrance (a first load of the process plays it too).
		StartWagon();
		Data data = Data.Init();
		// Setting first_appearance on the main area's store before the second start makes that
		// start play the entrance.
		data.store_data[ (int)data.main_area ].first_appearance = 1;
		Manager m = StartWagon( 0.05f );
		TerritoryWagon wagon = (TerritoryWagon)m.GetTerritory( Territory.Type.Wagon );
		Furniture chair = wagon.furnitures.Find( a => a.type == Furniture.Type.Chair );
		SpriteRenderer chair_sprite = chair.transform.Find( "body" ).GetComponent<SpriteRenderer>();
		Assert.Equal( TerritoryWagon.State.Appearance, wagon.state );
		Assert.False( chair_sprite.enabled );
		Assert.False( m.main_dog.gameObject.activeSelf );
		Assert.False( ScreenTouchable( m ) );

		Run( 6f );
		Assert.Equal( TerritoryWagon.State.Running, wagon.state );
		Assert.True( chair_sprite.enabled );
		Assert.True( m.main_dog.gameObject.activeSelf );
		// Once the entrance reaches Running, the store's first_appearance flag is cleared back to
		// 0.
		Assert.Equal( 0, data.store_data[ (int)data.main_area ].first_appearance );
		Assert.True( ScreenTouchable( m ) );
	}

	[Fact]
	public void On_android_the_back_key_turns_a_status_panel_back_then_quits()
	{
		Application.platform = RuntimePlatform.Android;
		StartWagon();
		UI.ChgUIBottomContents( UIBottomContents.Type.Status );

		// The first press only turns the Status panel back to Controller and leaves the host
		// running; the next press, from Controller, quits.
		PressBack();
		Assert.Equal( UIBottomContents.Type.Controller, UI.CurrentUIBottomContents() );
		Assert.True( Host.running );

		PressBack();
		Assert.False( Host.running );
	}

	/// <summary>A second press while the pickup slides away closes nothing more: one avatar icon flies back.</summary>
	[Fact]
	public void On_android_the_back_key_closes_a_pickup_once()
	{
		Application.platform = RuntimePlatform.Android;
		StartWagon();
		Tutorial.Pickup();
		Run( 3f );

		PressBack();
		PressBack();
		// Exactly one AvatarMissionIcon animation means the second press started no second close.
		Assert.Single( Array.FindAll( UnityEngine.Object.FindObjectsOfType<Animation>(), a => a.name == "AvatarMissionIcon" ) );
		Assert.True( Host.running );
	}
}
