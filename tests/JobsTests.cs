using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 7, 8 and 9: staff planning, hiring and changing the lead dog, in the jobs field opened
/// from the bottom bar's Jobs button, through touches.
/// </summary>
public class JobsTests : GameTest
{
	readonly Data data;

	/// <summary>HARVEST and TOWN registered; HARVEST's workers 1, 2, 3, TOWN's 4, 5.</summary>
	public JobsTests()
	{
		StartWagon();
		data = Data.Init();
		for( int id = 1; id <= 5; ++id ) Hire( data, id <= 3 ? Data.AreaData.eArea.HARVEST : Data.AreaData.eArea.TOWN, id );
	}

	/// <summary>The wagon scene (re)loaded on the data set up, and the jobs field opened by its button.</summary>
	static FieldJobs Open()
	{
		StartWagon();
		Tap( UI.GetUIBottomContents().transform.Find( "Controller/Jobs" ).position );
		Run( 1.5f );
		return (FieldJobs)UI.GetField();
	}

	/// <summary>A point of the character's touch that no other touch covers.</summary>
	static Vector3 Grip( Character c )
	{
		BoxCollider2D col = c.transform.Find( "touch" ).GetComponent<BoxCollider2D>();
		Bounds b = col.bounds;
		for( float x = 0.1f; x < 1f; x += 0.2f )
			for( float y = 0.1f; y < 1f; y += 0.2f )
			{
				Vector3 p = new Vector3( b.min.x + b.size.x * x, b.min.y + b.size.y * y );
				if( Physics2D.OverlapPointAll( p ).First( a => a.GetComponents<TouchEvent>().Any( e => e.enabled ) ) == col ) return p;
			}
		throw new Xunit.Sdk.XunitException( c.name + " is covered" );
	}

	/// <summary>Carries the worker with that id onto the area.</summary>
	static void Move( Field field, int id, string area )
	{
		Drag( Grip( field.dogs.Find( a => a.id == id ) ), field.transform.Find( area ).position );
	}

	static bool Lit( FieldJobs field )
	{
		return field.transform.Find( "Background/Bg/fix_button" ).GetComponent<BoxCollider2D>().enabled;
	}

	[Fact]
	public void Workers_move_between_areas_and_the_fix_saves_the_rosters()
	{
		FieldJobs field = Open();
		Assert.False( Lit( field ) );

		Move( field, 1, "Area_1" );
		Assert.True( Lit( field ) );
		Tap( field.transform.Find( "Background/Bg/fix_button" ).position );
		Assert.Equal( new[] { 2, 3 }, data.store_data[ 0 ].visit_parttimer );
		Assert.Equal( new[] { 1, 4, 5 }, data.store_data[ 1 ].visit_parttimer );
		Assert.False( Lit( field ) );
		// The live wagon scene (HARVEST) lost worker 1.
		Assert.Null( Manager.GetSceneManager()._getCharacter( Character.Type.Dog, 1 ) );

		// A fourth worker in an area: the fix is refused.
		Move( field, 2, "Area_1" );
		Assert.True( Lit( field ) );
		Tap( field.transform.Find( "Background/Bg/fix_button" ).position );
		Assert.Equal( new[] { 1, 4, 5 }, data.store_data[ 1 ].visit_parttimer );

		// Back where it was, nothing is left to fix.
		Move( field, 2, "Area_0" );
		Assert.False( Lit( field ) );

		// Dropped on an area not registered, the worker goes back to its area and stays on its roster.
		Move( field, 3, "Area_3" );
		Assert.Equal( "Area_0", field.dogs.Find( a => a.id == 3 ).territory.name );
		Assert.False( Lit( field ) );
		Move( field, 2, "Area_1" );
		Move( field, 4, "Area_0" );
		Tap( field.transform.Find( "Background/Bg/fix_button" ).position );
		Assert.Equal( new[] { 3, 4 }, data.store_data[ 0 ].visit_parttimer );
		Assert.Equal( new[] { 1, 2, 5 }, data.store_data[ 1 ].visit_parttimer );

		// A touch outside the field closes it.
		Tap( new Vector3( 2.5f, 5.2f ) );
		Assert.Null( UI.GetField() );
		Run( 1.5f );
		Assert.True( field == null );
	}

	[Fact]
	public void A_hired_candidate_costs_its_price_and_joins_the_first_area_with_room()
	{
		data.SetCoinCount( Price.BuyAddParttimer( 5 ) - 1 );
		FieldJobs field = Open();

		Tap( field.transform.Find( "Background/Bg/plus_button" ).position );
		Run( 1.5f );
		FieldJobsPlus plus = field.jobs_plus;
		// The hire screen covers the jobs field: its plus button takes no second press.
		Tap( field.transform.Find( "Background/Bg/plus_button" ).position );
		Assert.Same( plus, field.jobs_plus );
		Assert.Equal( 5, plus.current_worker_count );
		Assert.False( plus.transform.Find( "ok_button" ).GetComponent<BoxCollider2D>().enabled );
		CharacterJobsPlus six = plus.GetComponentsInChildren<CharacterJobsPlus>().First( a => a.id == 6 );
		Tap( Grip( six ) );
		Assert.Same( six, plus.current_dog );
		// Too few coins leave the hire off.
		Assert.False( plus.transform.Find( "ok_button" ).GetComponent<BoxCollider2D>().enabled );
		data.SetCoinCount( Price.BuyAddParttimer( 5 ) + 50 );
		Tap( Grip( six ) );
		Tap( plus.transform.Find( "ok_button" ).position );

		Assert.Equal( 50, data.coin );
		Assert.Equal( new[] { 4, 5, 6 }, data.store_data[ 1 ].visit_parttimer );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.Jobs, (int)Tutorial.PARTTIME_MISSION.ADD_MEMBER_EASY ) );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.Jobs, (int)Tutorial.PARTTIME_MISSION.ADD_MEMBER_HARD ) );
		Assert.Null( field.jobs_plus );
		// The newcomer walks into its area.
		Run( 8f );
		Assert.Equal( "Area_1", field.dogs.Find( a => a.id == 6 ).territory.name );
		Assert.True( plus == null );

		// Preparing until the field closes (the app leaving with the field open closes it too);
		// then it is at its store and the ticks give it work.
		Assert.True( data.worker[ 6 ].preparing );
		Assert.Equal( Data.ePlace.WORK_AREA, data.worker[ 6 ].place );
		Host.SendApplicationPause( true );
		Assert.False( data.worker[ 6 ].preparing );
		Assert.Equal( Data.ePlace.VISIT_AREA, data.worker[ 6 ].place );
	}

	[Fact]
	public void A_worker_chosen_becomes_the_lead_dog_and_the_lead_takes_its_place()
	{
		FieldJobs field = Open();
		Tap( field.transform.Find( "main_change_button" ).position );
		Run( 1.5f );
		FieldMainChange change = field.main_change;
		Tap( Grip( change.dogs.Find( a => a.id == 2 ) ) );

		Assert.Equal( 2, data.main_id );
		Assert.Equal( new[] { 0, 1, 3 }, data.store_data[ 0 ].visit_parttimer );
		Assert.Equal( 2, field.main_dog.id );
		Assert.NotNull( field.dogs.Find( a => a.id == 0 ) );
		Manager scene = Manager.GetSceneManager();
		Assert.Equal( 2, scene.main_dog.id );
		Assert.NotNull( scene._getCharacter( Character.Type.Dog, 0 ) );
		Run( 1.5f );
		Assert.True( change == null );
	}

	[Fact]
	public void Holiday_markers_follow_the_villa_states()
	{
		FieldJobs field = Open();
		Character worker = field.dogs.Find( a => a.id == 4 );
		data.SetState( 4, ParttimeManager.eState.GO_VILLA );
		Assert.Contains( worker.items, a => a.type == Item.Type.Wine );
		data.SetState( 4, ParttimeManager.eState.VILLA );
		data.SetState( 4, ParttimeManager.eState.NONE );
		Assert.DoesNotContain( worker.items, a => a.type == Item.Type.Wine );
	}
}
