using UnityEngine;
using Xunit;

public class DataTests : GameTest
{
	[Fact]
	public void Save_and_load_give_back_what_it_held()
	{
		Data data = Data.Init();
		data.LoadData();
		Assert.Equal( Data.StartCoin, data.coin );
		data.SetCoinCount( 1234 );
		data.SetMainArea( Data.AreaData.eArea.TOWN );
		data.store_data[ 1 ].reg = 1;
		data.store_data[ 1 ].visit_parttimer.Add( 3 );
		data.store_data[ 1 ].color[ 2 ] = new Color( 1f, 0.5f, 0f );
		data.SetState( 3, ParttimeManager.eState.COOKING );
		data.SetMissionAchievement( Data.MissionData.CategoryType.Lifework, 2 );
		data.Save();

		Host.Reset();
		Assert.False( Data.IsInitialized() );
		Data loaded = Data.Init();
		loaded.LoadData();
		Assert.Equal( 1234, loaded.coin );
		Assert.Equal( Data.AreaData.eArea.TOWN, loaded.main_area );
		Assert.Equal( new[] { 3 }, loaded.store_data[ 1 ].visit_parttimer );
		Assert.Equal( 0.5f, loaded.store_data[ 1 ].color[ 2 ].g );
		Assert.Equal( ParttimeManager.eState.COOKING, loaded.worker[ 3 ].state );
		Assert.Equal( 1, loaded.MissionAchievement( Data.MissionData.CategoryType.Lifework, 2 ) );
	}
}
