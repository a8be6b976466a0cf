using System;
using Xunit;

public class AdManagerTests : GameTest
{
	[Fact]
	public void Interstitial_loads_only_unpaid_after_five_triggers_and_180_seconds()
	{
		Manager m = IdleManager();
		AdManager ad = AdManager.Init( m );

		m.data.purchase[ 0 ] = 1;
		Assert.False( AdManager.LoadInterstitial() );
		Assert.Equal( 0, m.data.interstitial_count );

		m.data.purchase[ 0 ] = 0;
		for( int i = 0; i < 4; ++i ) Assert.False( AdManager.LoadInterstitial() );
		// The fifth trigger, still inside the first 180 s.
		Assert.False( AdManager.LoadInterstitial() );

		ad.interstitial.timer = (ulong)DateTime.Now.Ticks;
		Assert.True( AdManager.LoadInterstitial() );
		Assert.False( m.data.interstitial_flag );
		Run( 0.1f );
		Assert.True( m.data.interstitial_flag );
	}
}
