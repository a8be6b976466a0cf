using UnityEngine;
using Xunit;

public class ActorTests : GameTest
{
	/// <summary>
	/// An inactive Manager (its Init does not run) with a wagon territory set up under an active
	/// scene object, where characters walk.
	/// </summary>
	static TerritoryWagon Wagon( Manager m, GameObject scene )
	{
		TerritoryWagon wagon = scene.transform.Find( "Wagon" ).gameObject.AddComponent<TerritoryWagon>();
		wagon.type = Territory.Type.Wagon;
		m.territories.Add( wagon );
		wagon.Init( m );
		wagon.SpredRoute();
		PrefabData.Init();
		MaterialData.Init();
		FurnitureData.Init();
		Character.Init();
		return wagon;
	}

	static Character Dog( Manager m, GameObject scene, Territory territory, int id )
	{
		Character c = Character.Create( m, Character.Type.Dog, id );
		c.transform.SetParent( scene.transform, false );
		c.SetTerritory( territory );
		return c;
	}

	[Fact]
	public void A_character_sent_to_a_plate_walks_there_over_frames_and_holds_its_node()
	{
		Manager m = IdleManager();
		GameObject scene = new GameObject( "Scene" );
		Character dog = Dog( m, scene, Wagon( m, scene ), 0 );

		Assert.True( dog.SetPurpose( Target.Purpose.Plate_1 ) );
		Assert.Equal( "WorkerPoint_1", dog.node.name );
		Assert.True( dog.node.IsOccupied( null ) );
		Vector2 goal = dog.GetNodePos( Target.Purpose.Plate_1 );
		Host.Step( 0.05f );
		Assert.Equal( Character.State.Move, dog.state );
		Assert.NotEqual( goal, (Vector2)dog.transform.localPosition );

		Run( 3f );
		Assert.Equal( goal, (Vector2)dog.transform.localPosition );
		Assert.Equal( Character.State.Cooking, dog.state );
		Assert.Equal( Target.Purpose.Plate_1, dog.GetPurpose() );
		Assert.Null( dog.target.node );
	}

	[Fact]
	public void Two_characters_cannot_hold_one_node_and_a_purpose_without_nodes_fails()
	{
		Manager m = IdleManager();
		GameObject scene = new GameObject( "Scene" );
		TerritoryWagon wagon = Wagon( m, scene );
		Character a = Dog( m, scene, wagon, 0 );
		Character b = Dog( m, scene, wagon, 1 );

		Assert.True( a.SetPurpose( Target.Purpose.Plate_2 ) );
		Assert.False( b.SetPurpose( Target.Purpose.Plate_2 ) );
		Assert.Null( b.node );
		// No bed in the wagon: no Sleep node to reach.
		Assert.False( b.SetPurpose( Target.Purpose.Sleep ) );

		a.SetPurpose( Target.Purpose.None );
		Assert.True( b.SetPurpose( Target.Purpose.Plate_2 ) );
		Assert.False( a.SetPurpose( Target.Purpose.Plate_2 ) );
	}

	[Fact]
	public void A_dragged_dog_lets_go_of_its_node_and_is_dropped_where_released()
	{
		Manager m = IdleManager();
		GameObject scene = new GameObject( "Scene" );
		TerritoryWagon wagon = Wagon( m, scene );
		Character dog = Dog( m, scene, wagon, 0 );
		dog.SetPurposePos( Target.Purpose.Plate_1 );
		RouteNode plate = dog.node;
		TouchManager tm = scene.AddComponent<TouchManager>();
		tm.Init();
		bool ended = false;
		dog.RegistCarryEnd( () => ended = true );

		Input.SetMouse( Camera.main.WorldToScreenPoint( dog.transform.position + new Vector3( 0f, 0.1f, 0f ) ), true );
		Host.Step( 0.05f );
		Vector3 drop = Camera.main.WorldToScreenPoint( new Vector3( 0.3f, -0.4f, 0f ) );
		Input.SetMouse( drop, true );
		Host.Step( 0.05f );
		Assert.Equal( Character.State.Carry, dog.state );
		Assert.False( plate.IsOccupied( null ) );
		Assert.DoesNotContain( dog, wagon.characters );

		Input.SetMouse( drop, false );
		Host.Step( 0.05f );
		Assert.True( ended );
		Assert.Equal( Character.State.Stay, dog.state );
		Assert.Contains( dog, wagon.characters );
		Assert.Equal( 0.3f, dog.transform.localPosition.x, 3 );
		Assert.Equal( -0.4f, dog.transform.localPosition.y, 3 );
	}

	[Fact]
	public void A_bed_gives_its_territory_a_sleep_node()
	{
		Manager m = IdleManager();
		GameObject scene = new GameObject( "Scene" );
		TerritoryWagon wagon = Wagon( m, scene );
		Furniture bed = Furniture.Create( m, Furniture.Type.Bed, 0, Entity.Dir.Left, new Vector2( -0.09f, -0.23f ), wagon.id, 3, -1, false );
		Character dog = Dog( m, scene, wagon, 0 );

		Assert.Same( bed, m.RequiredFurniture( Furniture.Type.Bed ) );
		Assert.Contains( bed, wagon.furnitures );
		Assert.True( dog.SetPurpose( Target.Purpose.Sleep ) );
		bed.Destroy();
		dog.SetPurpose( Target.Purpose.None );
		Assert.False( dog.SetPurpose( Target.Purpose.Sleep ) );
	}

	[Fact]
	public void The_wagon_first_appearance_ends_in_Running_with_furniture_and_dogs_shown_and_touch_back()
	{
		// The store flagged for its entrance (a first load of the process plays it too).
		WagonScene.Register();
		Host.LoadScene( WagonScene.Name );
		Run( 6f );
		Data data = Data.Init();
		data.store_data[ (int)data.main_area ].first_appearance = 1;
		Host.LoadScene( WagonScene.Name );
		Host.Step( 0.05f );
		Manager m = Manager.GetSceneManager();
		TerritoryWagon wagon = (TerritoryWagon)m.GetTerritory( Territory.Type.Wagon );
		Furniture chair = wagon.furnitures.Find( a => a.type == Furniture.Type.Chair );
		SpriteRenderer chair_sprite = chair.transform.Find( "body" ).GetComponent<SpriteRenderer>();
		Assert.Equal( TerritoryWagon.State.Appearance, wagon.state );
		Assert.False( chair_sprite.enabled );
		Assert.False( m.main_dog.gameObject.activeSelf );
		Input.SetMouse( new Vector3( 5f, 5f, 0f ), true );
		Host.Step( 0.05f );
		Assert.False( m.tm.IsExecuteScreenTouchEvent() );
		Input.SetMouse( new Vector3( 5f, 5f, 0f ), false );

		Run( 6f );
		Assert.Equal( TerritoryWagon.State.Running, wagon.state );
		Assert.True( chair_sprite.enabled );
		Assert.True( m.main_dog.gameObject.activeSelf );
		Assert.Equal( 0, data.store_data[ (int)data.main_area ].first_appearance );
		Input.SetMouse( new Vector3( 5f, 5f, 0f ), true );
		Host.Step( 0.05f );
		Assert.True( m.tm.IsExecuteScreenTouchEvent() );
	}
}
