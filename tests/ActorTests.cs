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
		// With false the dog keeps its local position. The scene object sits at the origin with
		// unit scale, so the dog's local and world positions match, which the drag test relies on.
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
		// One frame of 0.05 seconds is enough to start the walk but too short to reach the plate.
		Host.Step( 0.05f );
		Assert.Equal( Character.State.Move, dog.state );
		Assert.NotEqual( goal, (Vector2)dog.transform.localPosition );

		Run( 3f );
		// Assert.Equal compares Vector2 through the exact IEquatable Equals rather than the
		// approximate ==, so the dog must stop exactly on the goal. The cast to Vector2 drops z.
		Assert.Equal( goal, (Vector2)dog.transform.localPosition );
		Assert.Equal( Character.State.Cooking, dog.state );
		Assert.Equal( Target.Purpose.Plate_1, dog.GetPurpose() );
		Assert.Null( dog.target.node );
	}

	[Fact]
	public void A_node_holds_one_character_and_only_a_bed_gives_a_sleep_node()
	{
		Manager m = IdleManager();
		GameObject scene = new GameObject( "Scene" );
		TerritoryWagon wagon = Wagon( m, scene );
		Character a = Dog( m, scene, wagon, 0 );
		Character b = Dog( m, scene, wagon, 1 );

		Assert.True( a.SetPurpose( Target.Purpose.Plate_2 ) );
		// Dog a already holds the Plate_2 node, so b is refused and is left with no node.
		Assert.False( b.SetPurpose( Target.Purpose.Plate_2 ) );
		Assert.Null( b.node );
		// No bed in the wagon: no Sleep node to reach.
		Assert.False( b.SetPurpose( Target.Purpose.Sleep ) );

		// Clearing a's purpose frees the node, so the requests swap: b now gets it and a is
		// refused.
		a.SetPurpose( Target.Purpose.None );
		Assert.True( b.SetPurpose( Target.Purpose.Plate_2 ) );
		Assert.False( a.SetPurpose( Target.Purpose.Plate_2 ) );

		Furniture bed = Furniture.Create( m, Furniture.Type.Bed, 0, Entity.Dir.Left, new Vector2( -0.09f, -0.23f ), wagon.id, 3, -1, false );
		Assert.Same( bed, m.RequiredFurniture( Furniture.Type.Bed ) );
		Assert.Contains( bed, wagon.furnitures );
		Assert.True( a.SetPurpose( Target.Purpose.Sleep ) );
		bed.Destroy();
		// A's purpose is cleared before retrying, so the failed Sleep request comes from the bed
		// being gone rather than from a still holding the sleep node.
		a.SetPurpose( Target.Purpose.None );
		Assert.False( a.SetPurpose( Target.Purpose.Sleep ) );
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

		Vector3 drop = new Vector3( 0.3f, -0.4f, 0f );
		// The press lands 0.1 above the dog's position, and the second call moves the held pointer
		// to the drop point. Release follows only at the third call, so in between the dog is
		// being carried and has left its node and the wagon's list.
		Pointer( dog.transform.position + new Vector3( 0f, 0.1f, 0f ), true );
		Pointer( drop, true );
		Assert.Equal( Character.State.Carry, dog.state );
		Assert.False( plate.IsOccupied( null ) );
		Assert.DoesNotContain( dog, wagon.characters );

		Pointer( drop, false );
		Assert.True( ended );
		Assert.Equal( Character.State.Stay, dog.state );
		Assert.Contains( dog, wagon.characters );
		// Compared to 3 decimal places. The world drop point equals the local position because the
		// scene sits at the origin with unit scale.
		Assert.Equal( 0.3f, dog.transform.localPosition.x, 3 );
		Assert.Equal( -0.4f, dog.transform.localPosition.y, 3 );
	}
}
