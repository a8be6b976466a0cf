// The start: a console program that does the host's part of the Unity player for the game.
// It points the save folder, builds the wagon scene (the engine scenes are not written), steps the
// player loop and prints what the game did.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The wagon scene as the Unity scene file would hold it: a root with Manager and its serialized
/// values, and the Wagon territory with its crepes in Store mode. Tests use the same builder.
/// </summary>
public static class WagonScene
{
	public const string Name = "Wagon";

	public static void Register()
	{
		Host.RegisterScene( Name, () => Build() );
	}

	/// <summary>
	/// The scene opened is the saved store's: the live data's, else the save file's, else a new
	/// game's first store.
	/// </summary>
	static Data.AreaData.eArea SavedArea()
	{
		if( Data.IsInitialized() ) return Data.Init().main_area;
		string path = Path.Combine( Application.persistentDataPath, Data.SaveFile );
		if( !File.Exists( path ) ) return Data.AreaData.eArea.HARVEST;
		return (Data.AreaData.eArea)JsonDocument.Parse( File.ReadAllText( path ) ).RootElement.GetProperty( "main_area" ).GetInt32();
	}

	public static Manager Build()
	{
		GameObject root = new GameObject( "Manager" );
		root.SetActive( false );
		Manager m = root.AddComponent<Manager>();
		m.scene_type = Manager.SceneType.Store;
		m.area = SavedArea();

		TerritoryWagon wagon = root.transform.Find( "Wagon" ).gameObject.AddComponent<TerritoryWagon>();
		wagon.type = Territory.Type.Wagon;
		wagon.crepes = new Crepe[ Data.PlateMax ];
		for( int i = 0; i < wagon.crepes.Length; ++i )
		{
			wagon.crepes[ i ] = wagon.transform.Find( "Crepe_" + ( i + 1 ) ).gameObject.AddComponent<Crepe>();
			wagon.crepes[ i ].mode = Crepe.Mode.Store;
		}
		m.territories.Add( wagon );

		root.SetActive( true );
		return m;
	}
}

public static class Program
{
	const string Usage = @"usage: dotnet run --project player -- [options]
  --data DIR        save folder (default: save)
  --seconds N       seconds of game time to run (default 60)
  --dt S            frame time in seconds (default 0.05)
  --every N         print the state every N seconds (default: only at the end)
  --pause-at N      send OnApplicationPause(true) at N seconds
  --resume-at N     send OnApplicationPause(false) at N seconds (the paused span counts as time away)
  --back-at N       press the back key (Escape) at N seconds
  --quit-at N       quit the application at N seconds
  --tap X,Y@N       tap the screen at pixel X,Y (from the bottom left of a 640x1136 screen) at N
                    seconds; may be given more than once
  --drag X1,Y1,X2,Y2@N
                    press at pixel X1,Y1 at N seconds, move to X2,Y2 over four frames, release
                    there; may be given more than once
  --seed N          seed the random numbers (customers, harvests, ...), so that a run repeats
  --android         run as the Android platform";

	public static int Main( string[] args )
	{
		string dir = "save";
		var touches = new System.Collections.Generic.List<(Vector3 from, Vector3 to, float t, int moves)>();
		float seconds = 60f, dt = 0.05f, every = -1f, pause_at = -1f, resume_at = -1f, back_at = -1f, quit_at = -1f;
		for( int i = 0; i < args.Length; ++i )
		{
			switch( args[ i ] )
			{
				case "--data": dir = args[ ++i ]; break;
				case "--seconds": seconds = Number( args[ ++i ] ); break;
				case "--dt": dt = Number( args[ ++i ] ); break;
				case "--every": every = Number( args[ ++i ] ); break;
				case "--pause-at": pause_at = Number( args[ ++i ] ); break;
				case "--resume-at": resume_at = Number( args[ ++i ] ); break;
				case "--back-at": back_at = Number( args[ ++i ] ); break;
				case "--quit-at": quit_at = Number( args[ ++i ] ); break;
				case "--tap":
					string[] tap = args[ ++i ].Split( '@', ',' );
					Vector3 at = new Vector3( Number( tap[ 0 ] ), Number( tap[ 1 ] ) );
					touches.Add( ( at, at, Number( tap[ 2 ] ), 0 ) );
					break;
				case "--drag":
					string[] drag = args[ ++i ].Split( '@', ',' );
					touches.Add( ( new Vector3( Number( drag[ 0 ] ), Number( drag[ 1 ] ) ), new Vector3( Number( drag[ 2 ] ), Number( drag[ 3 ] ) ), Number( drag[ 4 ] ), 4 ) );
					break;
				case "--seed": UnityEngine.Random.InitState( (int)Number( args[ ++i ] ) ); break;
				case "--android": Application.platform = RuntimePlatform.Android; break;
				default: Console.WriteLine( Usage ); return args[ i ] == "--help" ? 0 : 2;
			}
		}

		Application.persistentDataPath = Path.GetFullPath( dir );
		WagonScene.Register();
		Host.LoadScene( WagonScene.Name );

		int frames = Frame( seconds, dt );
		int report = Frame( every, dt );
		Manager scene = Manager.GetSceneManager();
		Report( 0f );
		bool paused = false;
		for( int f = 1; f <= frames && Host.running; ++f )
		{
			if( f == Frame( pause_at, dt ) )
			{
				Host.SendApplicationPause( true );
				paused = true;
			}
			if( f == Frame( resume_at, dt ) && paused )
			{
				// No frames run while the game is in the background, but the device's clock runs on:
				// the paused span is time away.
				Data.Init().system_time -= (long)( ( resume_at - pause_at ) * TimeSpan.TicksPerSecond );
				paused = false;
				Host.SendApplicationPause( false );
			}
			if( f == Frame( quit_at, dt ) ) Application.Quit();
			Input.SetKey( KeyCode.Escape, f == Frame( back_at, dt ) );
			foreach( var touch in touches )
			{
				// Pressed on one frame, moved to the end point over the next ones (none for a tap),
				// released there on the frame after.
				int k = f - Frame( touch.t, dt );
				if( k >= 0 && k <= touch.moves + 1 ) Input.SetMouse( Vector3.Lerp( touch.from, touch.to, k / Math.Max( touch.moves, 1f ) ), k <= touch.moves );
			}
			if( !Host.running ) break;
			if( paused ) continue;
			Host.Step( dt );
			if( Manager.GetSceneManager() != scene )
			{
				scene = Manager.GetSceneManager();
				Console.WriteLine( $"== {f * dt:F0} s: the wagon scene loaded again" );
			}
			if( report > 0 && f % report == 0 && f < frames ) Report( f * dt );
		}
		if( !Host.running )
		{
			Console.WriteLine( "The game quit." );
			return 0;
		}
		Report( frames * dt );
		// The run ends as the player closes the game: it saves on quit.
		Application.Quit();
		return 0;
	}

	static float Number( string s )
	{
		return float.Parse( s, CultureInfo.InvariantCulture );
	}

	static int Frame( float t, float dt )
	{
		return t < 0f ? -1 : (int)Math.Round( t / dt );
	}

	static void Report( float t )
	{
		Data data = Data.Init();
		Console.WriteLine( $"== {t:F0} s: coins {data.coin}, total coins {data.total_coin}, main dog {data.main_id}, store {data.main_area}, running time {data.running_time} s" );
		if( !Manager.IsRunning() ) Console.WriteLine( UIMission.IsOpen() ? $"  paused: a mission popup ({UIMission.MissionType()}) waits for a tap" : "  paused" );
		if( UI.GetField() != null ) Console.WriteLine( $"  open field: {UI.GetField().type}" );
		for( int a = 0; a < data.store_data.Length; ++a )
		{
			Data.StoreData store = data.store_data[ a ];
			if( store.reg != 1 ) continue;
			Console.WriteLine( $"  store {(Data.AreaData.eArea)a}: workers [{string.Join( ", ", store.visit_parttimer )}], waiting customers {store.wait_customer.Count}, ordering {store.order_customer.Count}, stock sales {store.stock_sales}" );
			Console.WriteLine( $"    fridge: [{string.Join( ", ", store.fridge.dishes.ConvertAll( d => $"{d.type} {d.count}" ) )}]" );
			for( int p = 0; p < store.plates.Length; ++p )
			{
				Data.StoreData.Crepe crepe = store.plates[ p ].cook_crepe;
				Console.WriteLine( $"    plate {p + 1}: {crepe.state} {crepe.food_type}" );
			}
		}
		for( int i = 0; i < data.worker.Count; ++i )
		{
			Data.Worker w = data.worker[ i ];
			if( w.place == Data.ePlace.NONE ) continue;
			Console.WriteLine( $"  worker {i}: {w.state} at {w.place}, motivation {w.motivation}, status [{string.Join( ", ", w.status )}]" );
		}
	}
}
