using System;
using System.IO;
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
	}

	public void Dispose()
	{
		Host.Reset();
		if( Directory.Exists( dir ) ) Directory.Delete( dir, true );
	}

	protected static void Run( float seconds, float dt = 0.05f )
	{
		for( int i = (int)Math.Round( seconds / dt ); i > 0; --i ) Host.Step( dt );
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
