/*
 * Drives the mission UI in a started wagon scene: the constructor starts the scene with no
 * entrance time and stores its Manager in m. Each test then taps, lets time run and compares
 * sprites by reference with the SpriteCommon sprites. The pickup and banner tests also check that
 * Manager.IsRunning is false while the popup waits and true as soon as it is tapped away. The hint
 * test asks for a condition hint twice for one control.
 */
using UnityEngine;
using Xunit;
using Category = Data.MissionData.CategoryType;

/// <summary>
/// Job 14: the mission list, the pickup popup, the condition hint and the completed banner.
/// </summary>
public class MissionTests : GameTest
{
	/// <summary>
	/// Set by the constructor; xUnit builds a new test class instance for each Fact, so each test
	/// has its own started scene.
	/// </summary>
	readonly Manager m;

	public MissionTests()
	{
		m = StartWagon( 0f );
	}

	/// <summary>
	/// GameObject.Find returns null when no active object has the name, so a wrong name fails here
	/// with a null reference, not as an assertion.
	/// </summary>
	static Transform Find( string name )
	{
		return GameObject.Find( name ).transform;
	}

	/// <summary>
	/// Reads the sprite of the item's check_mark child, so the tests can compare it with
	/// SpriteCommon.GetMissionCheckMark by reference.
	/// </summary>
	static Sprite Check( Transform item )
	{
		return item.Find( "check_mark" ).GetComponent<SpriteRenderer>().sprite;
	}

	[Fact]
	public void The_list_shows_check_marks_selects_items_and_closes()
	{
		m.data.SetMissionAchievement( Category.Earnings, 1 );
		Run( 6f );
		Tap( Find( "UIBottomContents" ).Find( "mission_button" ).position );
		Run( 1.5f );
		// The open list takes the screen's touches; they come back only after the close button and
		// its 1.5 s close.
		Assert.False( ScreenTouchable( m ) );

		Transform list = Find( "UIMission" );
		// List names are 1-based: category index i and item j are found at
		// category_(i+1)/item_(j+1), and each mark must match that item's achievement value.
		for( int i = 0; i < Data.MissionData.ItemMax.Length; ++i )
			for( int j = 0; j < Data.MissionData.ItemMax[ i ]; ++j )
				Assert.Same( SpriteCommon.GetMissionCheckMark( m.data.MissionAchievement( (Category)i, j ) ),
					Check( list.Find( "scroller/root/category_" + ( i + 1 ) + "/item_" + ( j + 1 ) ) ) );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 1 ), Check( list.Find( "scroller/root/category_4/item_2" ) ) );

		// The first tap on an item selects it and switches its background to the selected sprite;
		// a second tap on the same item deselects it.
		SpriteRenderer item = list.Find( "scroller/root/category_2/item_3" ).GetComponent<SpriteRenderer>();
		Tap( item.transform.position );
		Assert.Same( SpriteCommon.GetMissionItemBg( true ), item.sprite );
		Tap( item.transform.position );
		Assert.Same( SpriteCommon.GetMissionItemBg( false ), item.sprite );

		Tap( list.Find( "outline_bottom/close_button" ).position );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
		Assert.True( ScreenTouchable( m ) );
	}

	[Fact]
	public void The_pickup_pauses_the_game_until_its_close()
	{
		// The pickup pauses the Manager at once, before any time has run.
		Tutorial.Pickup();
		Assert.Equal( UIMission.Type.Pickup, UIMission.MissionType() );
		Assert.False( Manager.IsRunning() );

		Run( 3f );
		// The close tap resumes the game right away, but the popup still needs time to slide out
		// before IsOpen turns false.
		Tap( Find( "UIMissionPickup" ).Find( "outline_bottom/close_button" ).position );
		Assert.True( Manager.IsRunning() );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
	}

	[Fact]
	public void A_second_condition_for_the_same_control_closes_the_hint()
	{
		UIMission hint = UIMission.Condition( UIBottomContents.ControllerType.Jobs, m, Category.Jobs, 0 );
		hint.SetPosition( UIBottomContents.ControllerType.Jobs );
		Run( 0.5f );
		// A second Condition call for the same control returns null and starts closing the open
		// hint rather than opening another.
		Assert.Null( UIMission.Condition( UIBottomContents.ControllerType.Jobs, m, Category.Jobs, 0 ) );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
	}

	[Fact]
	public void The_completed_banner_checks_unlocks_then_slides_away()
	{
		// MakeCrepe items 0 to 2 are achieved in data, yet the shop lock stays up until the banner
		// below has played.
		foreach( int i in new[] { 0, 1, 2 } ) m.data.SetMissionAchievement( Category.MakeCrepe, i );
		GameObject shop_lock = Find( "UIBottomContents" ).Find( "Controller/Shop/lock" ).gameObject;
		Assert.True( shop_lock.activeSelf );

		// The banner's check mark starts at sprite 0 and turns to sprite 1 only after its 4.5 s
		// animation, by which time the game is paused and the shop lock is gone.
		Assert.True( Tutorial.SetMissionAchieved( Category.Earnings, Data.MissionData.UID.Earnings_2 ) );
		Transform banner = Find( "UIMissionComplete" );
		Transform item = banner.Find( "category_1/item_1" );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 0 ), Check( item ) );

		Run( 4.5f );
		Assert.False( Manager.IsRunning() );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 1 ), Check( item ) );
		Assert.False( shop_lock.activeSelf );

		// The tap resumes the game and starts the slide: 2 s later the banner is still open but
		// below its rest point, with a negative local y, and 5 s after that it is closed.
		Tap( banner.position );
		Assert.True( Manager.IsRunning() );
		Run( 2f );
		Assert.True( UIMission.IsOpen() );
		Assert.True( banner.localPosition.y < 0f );
		Run( 5f );
		Assert.False( UIMission.IsOpen() );
	}
}
