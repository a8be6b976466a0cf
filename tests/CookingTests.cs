using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Job 6: the cooking field, played through touches.
/// </summary>
public class CookingTests : GameTest
{
	readonly Data data;
	readonly Data.StoreData store;

	/// <summary>
	/// The HARVEST store with three strawberries in the fridge and customer 0 ordering a
	/// strawberry crepe at plate 1 (customer 1, wanting a banana, at plate 3); crepe making
	/// learnt, so foods can be dragged.
	/// </summary>
	public CookingTests()
	{
		StartWagon();
		data = Data.Init();
		store = data.store_data[ 0 ];
		store.fridge.dishes[ 0 ].type = Data.eFoodType.STRAWBERRY;
		store.fridge.dishes[ 0 ].count = 3;
		for( int i = 0; i < 3; ++i ) data.SetMissionAchievement( Data.MissionData.CategoryType.MakeCrepe, i );
		Order( 0, 0, Data.eFoodType.STRAWBERRY );
		Order( 1, 2, Data.eFoodType.BANANA );
	}

	void Order( int customer_id, int plate, Data.eFoodType food )
	{
		store.customers.Add( new Data.StoreData.Customer { customer_id = customer_id, type = Character.Type.Dog, id = 3, request_food = food, state = Data.StoreData.Customer.eState.WAIT_PURCHASE_1 + plate } );
		store.order_customer.Add( customer_id );
		store.plates[ plate ].wait_chara = customer_id;
	}

	/// <summary>
	/// The wagon scene (re)loaded on the data set up, with the cooking field opened: by a tap on the
	/// bottom bar's work button once the wagon has arrived, or at once as the button does.
	/// </summary>
	static FieldCooking Open( bool tap = false )
	{
		if( tap )
		{
			StartWagon();
			Tap( UI.GetUIBottomContents().transform.Find( "Controller/Work/Cooking" ).position );
		}
		else
		{
			StartWagon( 0.05f );
			UI.OpenWorkField( UIBottomContents.WorkType.Cooking );
		}
		Run( 1.5f );
		return (FieldCooking)UI.GetField();
	}

	/// <summary>The crepe's bake (and, with burn, its keeping) time passes.</summary>
	static void Elapse( Data.StoreData.Crepe crepe, bool burn )
	{
		crepe.start_time -= ( crepe.limit + ( burn ? CrepeManager.BURNT_TIME : 0 ) + 1 ) * TimeSpan.TicksPerSecond;
		Run( 1.1f );
	}

	[Fact]
	public void Bake_top_serve_trash_and_close_through_touches()
	{
		FieldCooking field = Open( true );
		Assert.Same( field, UI.GetField() );
		Crepe[] crepes = field.GetCrepes();
		Data.StoreData.Crepe plate1 = store.plates[ 0 ].cook_crepe, plate2 = store.plates[ 1 ].cook_crepe;

		Tap( crepes[ 0 ].transform.position );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKING, plate1.state );
		Elapse( plate1, false );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKED, plate1.state );

		Drag( field.transform.Find( "Fridge/Food_1" ).position, crepes[ 0 ].transform.position );
		Assert.Equal( Data.StoreData.Crepe.eState.COMPLETE, plate1.state );
		Assert.Equal( Data.eFoodType.STRAWBERRY, plate1.food_type );
		Assert.Equal( 2, store.fridge.dishes[ 0 ].count );

		int coin = data.coin;
		Drag( crepes[ 0 ].transform.position, field.GetCustomers()[ 0 ].position );
		Assert.Equal( coin + Price.BuyCrepe( Data.eFoodType.STRAWBERRY ), data.coin );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.SalesCrepe, 0 ) );
		Assert.Equal( Data.StoreData.Crepe.eState.NONE, plate1.state );
		Assert.DoesNotContain( 0, store.order_customer );

		Tap( crepes[ 1 ].transform.position );
		Elapse( plate2, true );
		Assert.Equal( Data.StoreData.Crepe.eState.BURNT, plate2.state );
		// The trash jumps again and again while a crepe is burnt, and swallows it.
		Animation trash = field.GetTrash().GetComponent<Animation>();
		Run( 1f );
		Assert.True( trash.IsPlaying( "TrashJump" ) );
		Drag( crepes[ 1 ].transform.position, field.GetTrash().transform.position - new Vector3( 0f, 0.15f ) );
		Assert.Equal( Data.StoreData.Crepe.eState.NONE, plate2.state );
		Assert.True( trash.IsPlaying( "TrashGrowing" ) );

		// A touch outside the field closes it; the waiting customer is back at its plate in the scene.
		Tap( new Vector3( 2.5f, 2.5f ) );
		Assert.Null( UI.GetField() );
		Run( 1.5f );
		Assert.True( field == null );
		Character customer = Manager.GetSceneManager()._getCharacter( 1 );
		Assert.True( customer.gameObject.activeSelf );
		Assert.Equal( Character.State.CrepeBuy, customer.state );
	}

	/// <summary>Taps the Completed banner once it waits for it, and runs on while it slides away.</summary>
	static void TapBannerAway( float slide )
	{
		Run( 4.5f );
		Tap( GameObject.Find( "UIMissionComplete" ).transform.position );
		Run( slide );
	}

	/// <summary>
	/// The crepe-making tutorial of a new game, its items in order: no food drags before the first
	/// bake by a tap (item 0); the crepe bakes while its banner is up (item 1); topped by a drag
	/// (item 2). Once a banner has slid away the next pickup opens, after the last the
	/// tutorial-finished screen.
	/// </summary>
	[Fact]
	public void The_crepe_tutorial_is_learnt_by_baking_and_topping_by_hand()
	{
		Array.Clear( data.mission[ (int)Data.MissionData.CategoryType.MakeCrepe ].achievement );
		Assert.False( Tutorial.SetMissionAchieved( Data.MissionData.CategoryType.MakeCrepe, 1 ) );
		FieldCooking field = Open( true );
		Crepe[] crepes = field.GetCrepes();
		Data.StoreData.Crepe plate1 = store.plates[ 0 ].cook_crepe;
		Transform food = field.transform.Find( "Fridge/Food_1" );
		Vector3 home = food.position;
		Pointer( home, true );
		Pointer( crepes[ 0 ].transform.position, true );
		Assert.Equal( home, food.position );
		Pointer( crepes[ 0 ].transform.position, false );

		Tap( crepes[ 0 ].transform.position );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.MakeCrepe, 0 ) );
		Assert.Equal( UIMission.Type.Completed, UIMission.MissionType() );
		TapBannerAway( 2f );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKED, plate1.state );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.MakeCrepe, 1 ) );
		TapBannerAway( 5f );
		Assert.Equal( UIMission.Type.Pickup, UIMission.MissionType() );
		Run( 3f );
		Tap( GameObject.Find( "UIMissionPickup" ).transform.Find( "outline_bottom/close_button" ).position );
		Run( 1.5f );

		Drag( food.position, crepes[ 0 ].transform.position );
		Assert.Equal( Data.StoreData.Crepe.eState.COMPLETE, plate1.state );
		Assert.Equal( 1, data.MissionAchievement( Data.MissionData.CategoryType.MakeCrepe, 2 ) );
		TapBannerAway( 2f );
		Assert.Equal( UIMission.Type.Completed, UIMission.MissionType() );
		Run( 3.5f );
		Assert.Equal( UIMission.Type.TutorialFinished, UIMission.MissionType() );
	}

	/// <summary>A finished crepe dropped on a customer spot with no customer goes back to its plate.</summary>
	[Fact]
	public void A_crepe_dropped_where_no_customer_waits_stays_on_its_plate()
	{
		store.plates[ 0 ].cook_crepe.state = Data.StoreData.Crepe.eState.COMPLETE;
		FieldCooking field = Open();
		int coin = data.coin;
		Drag( field.GetCrepes()[ 0 ].transform.position, field.GetCustomers()[ 1 ].position );
		Assert.Equal( Data.StoreData.Crepe.eState.COMPLETE, store.plates[ 0 ].cook_crepe.state );
		Assert.Equal( coin, data.coin );
	}

	/// <summary>Worker 1 cooking at plate 2, with strawberry crepes ready on the given plates.</summary>
	void WorkerWithCrepes( params int[] plates )
	{
		Hire( data, Data.AreaData.eArea.HARVEST, 1 );
		data.worker[ 1 ].state = ParttimeManager.eState.COOKING;
		store.plates[ 1 ].use_chara = 1;
		foreach( int p in plates )
		{
			store.plates[ p ].cook_crepe.state = Data.StoreData.Crepe.eState.COMPLETE;
			store.plates[ p ].cook_crepe.food_type = Data.eFoodType.STRAWBERRY;
		}
	}

	/// <summary>Steps until the worker carries a crepe toward plate 1's customer.</summary>
	static FieldCooking.WorkerInfo CarryingToCustomer( FieldCooking field )
	{
		for( int i = 0; i < 200; ++i )
		{
			FieldCooking.WorkerInfo w = field.workers[ 0 ];
			if( w.crepe_food != Data.eFoodType.NONE && w.dog.GetPurpose() == Target.Purpose.Plate_1 ) return w;
			Host.Step( 0.05f );
		}
		throw new Exception( "the worker never carried a crepe to the customer" );
	}

	[Fact]
	public void A_worker_takes_a_crepe_from_its_plate_to_the_customer_and_goes_back_on_close()
	{
		WorkerWithCrepes( 1 );
		FieldCooking field = Open();
		Assert.False( Manager.GetSceneManager()._getCharacter( Character.Type.Dog, 1 ).gameObject.activeSelf );
		FieldCooking.WorkerInfo w = CarryingToCustomer( field );
		Assert.Equal( 1, w.target_crepe );
		Assert.Equal( Data.StoreData.Crepe.eState.NONE, store.plates[ 1 ].cook_crepe.state );
		int coin = data.coin;
		Run( 2f );
		Assert.Equal( coin + Price.BuyCrepe( Data.eFoodType.STRAWBERRY ), data.coin );
		Assert.DoesNotContain( 0, store.order_customer );
		Assert.Equal( "WorkerPoint_1", w.dog.node.name );
		Assert.Equal( ParttimeManager.eState.COOKING, data.worker[ 1 ].state );

		UI.CloseField( true );
		Character main = Manager.GetSceneManager()._getCharacter( Character.Type.Dog, 1 );
		Assert.True( main.gameObject.activeSelf );
		Assert.Equal( Character.State.Cooking, main.state );
		Assert.Single( Array.FindAll( store.plates, p => p.use_chara == 1 ) );
	}

	/// <summary>A crepe of a food no one ordered goes to an ordering customer for 5 coins, as outside the field.</summary>
	[Fact]
	public void A_worker_takes_a_crepe_no_one_ordered_to_an_ordering_customer_for_5()
	{
		WorkerWithCrepes( 1 );
		store.plates[ 1 ].cook_crepe.food_type = Data.eFoodType.GRAPE;
		CarryingToCustomer( Open() );
		int coin = data.coin;
		Run( 2f );
		Assert.Equal( coin + CustomerManager.DISLIKE_PRICE, data.coin );
		Assert.DoesNotContain( 0, store.order_customer );
	}

	/// <summary>
	/// The only order is covered by the crepe worker 1 serves: worker 2 tops its baked crepe with
	/// the food the fridge holds most of.
	/// </summary>
	[Fact]
	public void A_cook_whose_orders_are_all_covered_tops_with_the_fridge_food_in_stock()
	{
		store.order_customer.Remove( 1 );
		store.customers.RemoveAll( c => c.customer_id == 1 );
		store.fridge.dishes[ 0 ].type = Data.eFoodType.NONE;
		store.fridge.dishes[ 0 ].count = 0;
		store.fridge.dishes[ 1 ].type = Data.eFoodType.GRAPE;
		store.fridge.dishes[ 1 ].count = 2;
		WorkerWithCrepes( 1 );
		Hire( data, Data.AreaData.eArea.HARVEST, 2 ).state = ParttimeManager.eState.COOKING;
		store.plates[ 0 ].use_chara = 2;
		CrepeManager.Baking( store.plates[ 0 ].cook_crepe, 1 );
		Open();
		for( int i = 0; i < 100 && store.plates[ 0 ].cook_crepe.state != Data.StoreData.Crepe.eState.COMPLETE; ++i ) Host.Step( 0.05f );
		Assert.Equal( Data.eFoodType.GRAPE, store.plates[ 0 ].cook_crepe.food_type );
		Assert.Equal( 1, store.fridge.dishes[ 1 ].count );
	}

	/// <summary>Back at plate 1 from serving, the worker finds its crepe burnt, trashes it and cooks again.</summary>
	[Fact]
	public void A_worker_that_trashed_a_burnt_crepe_cooks_again()
	{
		WorkerWithCrepes( 1 );
		CarryingToCustomer( Open() );
		Run( 2f );
		store.plates[ 0 ].cook_crepe.state = Data.StoreData.Crepe.eState.BURNT;
		Run( 5f );
		Assert.Equal( ParttimeManager.eState.COOKING, data.worker[ 1 ].state );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKING, store.plates[ 0 ].cook_crepe.state );
	}

	/// <summary>A cooking worker walks to a burnt crepe on another plate, trashes it and cooks again.</summary>
	[Fact]
	public void A_worker_trashes_a_burnt_crepe_on_another_plate_and_cooks_again()
	{
		WorkerWithCrepes();
		store.plates[ 0 ].cook_crepe.state = Data.StoreData.Crepe.eState.BURNT;
		Open();
		Run( 8f );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKING, store.plates[ 0 ].cook_crepe.state );
		Assert.Equal( ParttimeManager.eState.COOKING, data.worker[ 1 ].state );
	}

	/// <summary>
	/// While the worker walks a crepe to customer 0, the player serves that customer: on arrival
	/// the worker finds no one waiting for its food and, with no customer left, eats it.
	/// </summary>
	[Fact]
	public void A_customer_served_while_the_worker_walked_leaves_the_worker_its_crepe()
	{
		store.order_customer.Remove( 1 );
		store.plates[ 2 ].wait_chara = -1;
		store.customers.RemoveAll( c => c.customer_id == 1 );
		WorkerWithCrepes( 1, 2 );
		FieldCooking field = Open();
		FieldCooking.WorkerInfo w = CarryingToCustomer( field );
		int coin = data.coin;
		Drag( field.GetCrepes()[ 3 - w.target_crepe ].transform.position, field.GetCustomers()[ 0 ].position );
		Assert.Equal( coin + Price.BuyCrepe( Data.eFoodType.STRAWBERRY ), data.coin );
		Run( 2f );
		Assert.Equal( coin + Price.BuyCrepe( Data.eFoodType.STRAWBERRY ), data.coin );
		Assert.Equal( Character.State.CrepeEating, w.dog.state );
	}
}
