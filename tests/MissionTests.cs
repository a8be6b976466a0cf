using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Category = Data.MissionData.CategoryType;

/// <summary>
/// Job 14: the mission list, the pickup popup, the condition hint and the completed banner.
/// </summary>
public class MissionTests : GameTest
{
	readonly Manager m;

	public MissionTests()
	{
		Type t = typeof( Manager );
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
		t.GetField( "first_time", flags ).SetValue( null, true );
		t.GetField( "diff_time", flags ).SetValue( null, 0 );
		WagonScene.Register();
		Host.LoadScene( WagonScene.Name );
		m = Manager.GetSceneManager();
	}

	static void Tap( Vector3 world )
	{
		Vector3 screen = Camera.main.WorldToScreenPoint( world );
		Input.SetMouse( screen, true );
		Host.Step( 0.05f );
		Input.SetMouse( screen, false );
		Host.Step( 0.05f );
	}

	static Transform Find( string name )
	{
		return GameObject.Find( name ).transform;
	}

	static Sprite Check( Transform item )
	{
		return item.Find( "check_mark" ).GetComponent<SpriteRenderer>().sprite;
	}

	/// <summary>Whether a touch on empty screen counts as the scene's own (MainMode only).</summary>
	bool ScreenTouchable()
	{
		Input.SetMouse( Camera.main.WorldToScreenPoint( new Vector3( -2.5f, 4.5f, 0f ) ), true );
		Host.Step( 0.05f );
		bool touchable = m.tm.IsExecuteScreenTouchEvent();
		Input.SetMouse( Vector3.zero, false );
		Host.Step( 0.05f );
		return touchable;
	}

	[Fact]
	public void ListShowsCheckMarksSelectsItemsAndCloses()
	{
		m.data.SetMissionAchievement( Category.Earnings, 1 );
		Find( "UIBottomContents" ).Find( "mission_button" ).GetComponent<TouchEvent>().ClickUp.Invoke();
		Run( 1.5f );
		Assert.False( ScreenTouchable() );

		Transform list = Find( "UIMission" );
		for( int i = 0; i < Data.MissionData.ItemMax.Length; ++i )
			for( int j = 0; j < Data.MissionData.ItemMax[ i ]; ++j )
				Assert.Same( SpriteCommon.GetMissionCheckMark( m.data.MissionAchievement( (Category)i, j ) ),
					Check( list.Find( "scroller/root/category_" + ( i + 1 ) + "/item_" + ( j + 1 ) ) ) );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 1 ), Check( list.Find( "scroller/root/category_4/item_2" ) ) );

		SpriteRenderer item = list.Find( "scroller/root/category_2/item_3" ).GetComponent<SpriteRenderer>();
		Tap( item.transform.position );
		Assert.Same( SpriteCommon.GetMissionItemBg( true ), item.sprite );
		Tap( item.transform.position );
		Assert.Same( SpriteCommon.GetMissionItemBg( false ), item.sprite );

		Tap( list.Find( "outline_bottom/close_button" ).position );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
		Assert.True( ScreenTouchable() );
	}

	[Fact]
	public void PickupPausesTheGameUntilItsClose()
	{
		Tutorial.Pickup();
		Assert.Equal( UIMission.Type.Pickup, UIMission.MissionType() );
		Assert.False( Manager.IsRunning() );

		Run( 3f );
		Tap( Find( "UIMissionPickup" ).Find( "outline_bottom/close_button" ).position );
		Assert.True( Manager.IsRunning() );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
	}

	[Fact]
	public void SecondConditionForTheSameControlClosesTheHint()
	{
		UIMission hint = UIMission.Condition( UIBottomContents.ControllerType.Jobs, m, Category.Jobs, 0 );
		hint.SetPosition( UIBottomContents.ControllerType.Jobs );
		Run( 0.5f );
		Assert.Null( UIMission.Condition( UIBottomContents.ControllerType.Jobs, m, Category.Jobs, 0 ) );
		Run( 1.5f );
		Assert.False( UIMission.IsOpen() );
	}

	[Fact]
	public void CompletedBannerChecksUnlocksThenSlidesAway()
	{
		foreach( int i in new[] { 0, 1, 2 } ) m.data.SetMissionAchievement( Category.MakeCrepe, i );
		GameObject shop_lock = Find( "UIBottomContents" ).Find( "Controller/Shop/lock" ).gameObject;
		Assert.True( shop_lock.activeSelf );

		Assert.True( Tutorial.SetMissionAchieved( Category.Earnings, Data.MissionData.UID.Earnings_2 ) );
		Transform banner = Find( "UIMissionComplete" );
		Transform item = banner.Find( "category_1/item_1" );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 0 ), Check( item ) );

		Run( 4.5f );
		Assert.False( Manager.IsRunning() );
		Assert.Same( SpriteCommon.GetMissionCheckMark( 1 ), Check( item ) );
		Assert.False( shop_lock.activeSelf );

		Tap( banner.position );
		Assert.True( Manager.IsRunning() );
		Run( 2f );
		Assert.True( UIMission.IsOpen() );
		Assert.True( banner.localPosition.y < 0f );
		Run( 5f );
		Assert.False( UIMission.IsOpen() );
	}
}
