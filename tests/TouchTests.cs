using UnityEngine;
using Xunit;

/// <summary>
/// TouchManager turns the pointer into the TouchEvent calls of the object under it.
/// </summary>
public class TouchTests : GameTest
{
	int clicks, starts, drags, ends;

	static void Touch( Vector3 from, Vector3 to )
	{
		Input.SetMouse( from, true );
		Host.Step( 0.05f );
		Input.SetMouse( to, true );
		Host.Step( 0.05f );
		Input.SetMouse( to, false );
		Host.Step( 0.05f );
	}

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
		Vector3 on = Camera.main.WorldToScreenPoint( Vector3.zero );
		Vector3 moved = on + new Vector3( 10f, 0f, 0f );
		Vector3 off = Camera.main.WorldToScreenPoint( new Vector3( 3f, 0f, 0f ) );

		Touch( on, on );
		Touch( off, off );
		Touch( on, moved );
		Assert.Equal( 2, clicks );
		Assert.Equal( 0, starts );

		e.SetUseDrag( true );
		Touch( on, moved );
		Assert.Equal( new[] { 2, 1, 1, 1 }, new[] { clicks, starts, drags, ends } );
		Assert.Equal( Camera.main.ScreenToWorldPoint( moved ), e.param.pos );

		e.SetEnabled( false );
		Touch( on, on );
		e.SetEnabled( true );
		tm.SetMode( TouchManager.Ignore );
		Touch( on, on );
		Assert.Equal( 2, clicks );

		tm.SetMode( TouchManager.OccupiedMode );
		Touch( on, on );
		Assert.Equal( 3, clicks );
	}
}
