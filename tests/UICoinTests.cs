/*
 * Tests UICoin alone and inside a started wagon scene. The counter moves its shown number toward a
 * new total over several frames. Payments from other areas show one at a time as "+amount" with
 * the area's icon, and each is added to reserved_coin as its turn comes. A tap on the counter adds
 * a Total child, and a second tap removes it.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Job 13: the coin counter, its payment popups and the total-coins popup.
/// </summary>
public class UICoinTests : GameTest
{
	static Transform Child( Transform parent, string name )
	{
		// Looks at direct children only and returns null when none has the name.
		foreach( Transform c in parent ) if( c.name == name ) return c;
		return null;
	}

	[Fact]
	public void Counter_steps_toward_a_new_total_frame_by_frame()
	{
		Manager m = IdleManager();
		UICoin ui = new GameObject( "UICoin" ).AddComponent<UICoin>();
		ui.Init( m );
		CustomText text = ui.transform.Find( "text" ).GetComponent<CustomText>();
		Assert.Equal( "100", text.text );

		// UpdateCoin(250) raises the target from the shown 100 to 350; one 0.05 s step shows 125,
		// and after 3 s the counter has arrived.
		ui.UpdateCoin( 250 );
		Host.Step( 0.05f );
		Assert.Equal( 125, ui.coin );
		Assert.Equal( "125", text.text );
		Run( 3f );
		Assert.Equal( 350, ui.coin );
		Assert.Equal( "350", text.text );
	}

	[Fact]
	public void Payments_of_other_stores_queue_and_pay_in_order()
	{
		StartWagon();
		UICoin ui = UI.GetUICoin();
		int coin = ui.coin;
		UI.SetPayment( Data.AreaData.eArea.TOWN, 30 );
		UI.SetPayment( Data.AreaData.eArea.HARBOR, 250 );
		Transform payment = ui.transform.Find( "payment" );
		CustomText text = payment.Find( "text" ).GetComponent<CustomText>();
		SpriteRenderer area = payment.Find( "mark" ).GetComponent<SpriteRenderer>();
		Assert.Equal( "+30", text.text );
		Assert.Same( SpriteCommon.GetAreaIcon( Data.AreaData.eArea.TOWN ), area.sprite );

		Run( 0.5f );
		// After 0.5 s the 30 is already in reserved_coin while its popup still shows; the 250
		// takes over by 3 s, and by 6 s both 280 are in reserved_coin and coin.
		Assert.Equal( coin + 30, ui.reserved_coin );
		Assert.Equal( "+30", text.text );
		Run( 2.5f );
		Assert.Equal( "+250", text.text );
		Assert.Same( SpriteCommon.GetAreaIcon( Data.AreaData.eArea.HARBOR ), area.sprite );
		Run( 3f );
		Assert.Equal( coin + 280, ui.reserved_coin );
		Assert.Equal( coin + 280, ui.coin );
	}

	[Fact]
	public void A_tap_on_the_counter_toggles_the_total_coins_popup()
	{
		StartWagon();
		UICoin ui = UI.GetUICoin();
		Data.Init().total_coin = 1234;
		Tap( ui.transform.position );
		Transform total = Child( ui.transform, "Total" );
		Assert.Equal( "1234", total.Find( "text" ).GetComponent<CustomText>().text );

		Tap( ui.transform.position );
		// Unity's == reports the destroyed popup as null; the lookup below confirms that no Total
		// child is left.
		Assert.True( total == null );
		Assert.Null( Child( ui.transform, "Total" ) );
	}
}
