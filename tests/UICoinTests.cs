using UnityEngine;
using Xunit;

public class UICoinTests : GameTest
{
	[Fact]
	public void Counter_steps_toward_a_new_total_frame_by_frame()
	{
		Manager m = IdleManager();
		UICoin ui = new GameObject( "UICoin" ).AddComponent<UICoin>();
		ui.Init( m );
		CustomText text = ui.transform.Find( "text" ).GetComponent<CustomText>();
		Assert.Equal( "100", text.text );

		ui.UpdateCoin( 250 );
		Host.Step( 0.05f );
		Assert.Equal( 125, ui.coin );
		Assert.Equal( "125", text.text );
		Run( 3f );
		Assert.Equal( 350, ui.coin );
		Assert.Equal( "350", text.text );
	}
}
