/*
 * Builds a bare TouchManager with one collider-backed TouchEvent under it and counts the four
 * listener calls as taps and drags land on or off the button. Drag events fire only after
 * SetUseDrag(true). SetEnabled(false) and the Ignore mode each stop a tap on the button from
 * clicking, and OccupiedMode lets clicks through again.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// TouchManager turns the pointer into the TouchEvent calls of the object under it.
/// </summary>
public class TouchTests : GameTest
{
	/// <summary>
	/// Incremented by the TouchEvent listeners added below.
	/// </summary>
	int clicks, starts, drags, ends;

	[Fact]
	public void The_pointer_clicks_or_drags_the_event_under_it_as_the_mode_and_flags_allow()
	{
		GameObject root = new GameObject( "UI" );
		TouchManager tm = root.AddComponent<TouchManager>();
		tm.Init();
		GameObject button = new GameObject( "button" );
		button.transform.SetParent( root.transform, false );
		button.AddComponent<BoxCollider2D>();
		TouchEvent e = button.AddComponent<TouchEvent>();
		e.ClickUp.AddListener( () => ++clicks );
		e.DragStart.AddListener( () => ++starts );
		e.Drag.AddListener( () => ++drags );
		e.DragEnd.AddListener( () => ++ends );
		Vector3 on = Vector3.zero, moved = new Vector3( 0.1f, 0f, 0f ), off = new Vector3( 3f, 0f, 0f );

		Tap( on );
		Tap( off );
		// Without drag use a drag that starts on the button still clicks, and the tap 3 units away
		// misses the collider, so this gives 2 clicks and no drag start.
		Drag( on, moved );
		Assert.Equal( 2, clicks );
		Assert.Equal( 0, starts );

		e.SetUseDrag( true );
		Drag( on, moved );
		// With drag use on, one drag gives 1 start, 4 Drag calls and 1 end, adds no click, and
		// leaves the last pointer position in e.param.pos.
		Assert.Equal( new[] { 2, 1, 4, 1 }, new[] { clicks, starts, drags, ends } );
		Assert.Equal( moved, e.param.pos );

		e.SetEnabled( false );
		Tap( on );
		e.SetEnabled( true );
		tm.SetMode( TouchManager.Ignore );
		Tap( on );
		Assert.Equal( 2, clicks );

		tm.SetMode( TouchManager.OccupiedMode );
		Tap( on );
		Assert.Equal( 3, clicks );
	}
}
