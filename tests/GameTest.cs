using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide scene: tests take turns.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts on an empty engine and its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dir = Path.Combine( Path.GetTempPath(), "crepe-tests", Guid.NewGuid().ToString( "N" ) );

	protected GameTest()
	{
		Host.Reset();
		Input.Reset();
		Application.persistentDataPath = dir;
		Application.platform = RuntimePlatform.WindowsEditor;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		WebMediator.fail = false;
		FreshProcess();
		WagonScene.Register();
	}

	/// <summary>A test fails on any exception the game code threw into the engine (which logs it and goes on).</summary>
	public void Dispose()
	{
		Exception[] thrown = Host.exceptions.ToArray();
		Host.Reset();
		if( Directory.Exists( dir ) ) Directory.Delete( dir, true );
		Assert.Empty( thrown );
	}

	protected static void Run( float seconds, float dt = 0.05f )
	{
		for( int i = (int)Math.Round( seconds / dt ); i > 0; --i ) Host.Step( dt );
	}

	/// <summary>
	/// Manager's statics back to their values at process start, as a new run of the game has them.
	/// </summary>
	protected static void FreshProcess()
	{
		Type t = typeof( Manager );
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		t.GetField( "first_time", flags ).SetValue( null, true );
		t.GetField( "diff_time", flags ).SetValue( null, 0 );
		t.GetField( "instance", flags ).SetValue( null, null );
		Manager.restart = false;
	}

	/// <summary>
	/// Loads the wagon scene as the player does and runs it for the given time (the default 6 s sees the wagon's
	/// first appearance through); returns its Manager.
	/// </summary>
	protected static Manager StartWagon( float seconds = 6f )
	{
		Host.LoadScene( WagonScene.Name );
		Run( seconds );
		return Manager.GetSceneManager();
	}

	/// <summary>Registers the area's store and puts worker id on its roster.</summary>
	protected static Data.Worker Hire( Data data, Data.AreaData.eArea area, int id )
	{
		data.store_data[ (int)area ].reg = 1;
		data.store_data[ (int)area ].visit_parttimer.Add( id );
		data.worker[ id ].place = Data.ePlace.VISIT_AREA;
		return data.worker[ id ];
	}

	/// <summary>Sets the pointer on a world point, pressed or not, and steps a frame.</summary>
	protected static void Pointer( Vector3 world, bool down )
	{
		Input.SetMouse( Camera.main.WorldToScreenPoint( world ), down );
		Host.Step( 0.05f );
	}

	protected static void Tap( Vector3 world )
	{
		Pointer( world, true );
		Pointer( world, false );
	}

	/// <summary>Presses at from, moves to to in four frames and lets go there.</summary>
	protected static void Drag( Vector3 from, Vector3 to )
	{
		Pointer( from, true );
		for( int i = 1; i <= 4; ++i ) Pointer( Vector3.Lerp( from, to, i / 4f ), true );
		Pointer( to, false );
	}

	/// <summary>Whether a press on empty screen counts as the scene's own touch.</summary>
	protected static bool ScreenTouchable( Manager m )
	{
		Vector3 empty = new Vector3( -2.5f, 4.5f, 0f );
		Pointer( empty, true );
		bool touchable = m.tm.IsExecuteScreenTouchEvent();
		Pointer( empty, false );
		return touchable;
	}

	/// <summary>
	/// A scene Manager holding a new game's data, left inactive so its own Init does not run.
	/// </summary>
	protected static Manager IdleManager()
	{
		Data data = Data.Init();
		data.LoadData();
		GameObject root = new GameObject( "Manager" );
		root.SetActive( false );
		Manager m = root.AddComponent<Manager>();
		m.data = data;
		return m;
	}
}
