/*
 * Runs the part-time work loop in the on-screen HARVEST wagon and off screen in TOWN. Scene sets
 * the shared data field, lets the test's setup edit it, then starts the scene again and runs 7 s,
 * storing the Manager in m. Hire and Customer write workers, fridge stock and customers straight
 * into data's store records. Each test then runs time and polls state within a bounded loop, or
 * calls single steps such as CheckParttimerReg, CrepeManager.Monitoring or FixCrepe, and checks
 * the state they leave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 3, 4 and 5: part-timers at work, customers, the crepes on the wagon.
/// </summary>
public class WorkTests : GameTest
{
	const Data.AreaData.eArea HARVEST = Data.AreaData.eArea.HARVEST;
	const Data.AreaData.eArea TOWN = Data.AreaData.eArea.TOWN;
	const Data.eFoodType STRAWBERRY = Data.eFoodType.STRAWBERRY;

	Data data;
	Manager m;

	/// <summary>
	/// The wagon scene of a new game (HARVEST) after setup, once its entrance has played.
	/// </summary>
	void Scene( Action setup )
	{
		// This first start exists only so Data.Init has data to give to setup before the scene is
		// built again.
		StartWagon( 0.05f );
		data = Data.Init();
		setup();
		m = StartWagon( 7f );
	}

	/// <summary>
	/// Worker id works at area, its flyers at level flyer_level; the area's fridge holds count strawberries.
	/// </summary>
	void Hire( Data.AreaData.eArea area, int id, int flyer_level, int count )
	{
		// skill[1] is the flyer skill here. Only fridge dish 0 is set, and a count of 0 also sets
		// its type to NONE, which the harvest test needs for an empty fridge.
		Data.StoreData store = data.store_data[ (int)area ];
		Hire( data, area, id ).skill[ 1 ].level = flyer_level;
		store.fridge.dishes[ 0 ].type = count > 0 ? STRAWBERRY : Data.eFoodType.NONE;
		store.fridge.dishes[ 0 ].count = count;
	}

	/// <summary>
	/// A customer wanting food, ordering at plate (or waiting in line when plate is -1).
	/// </summary>
	int Customer( Data.AreaData.eArea area, Data.eFoodType food, int plate )
	{
		Data.StoreData store = data.store_data[ (int)area ];
		// The new customer ends up in wait_customer; for a plate it is moved to order_customer,
		// tied to that plate and given the purchase state WAIT_PURCHASE_1 plus the plate index.
		int id = CustomerManager.CreateCustomerId( area );
		CustomerManager.CreateCustomer( area, id );
		CustomerManager.GetCustomer( area, id ).request_food = food;
		m.customer_mg.AddCustomer( area, id );
		if( plate != -1 )
		{
			store.wait_customer.Remove( id );
			store.order_customer.Add( id );
			store.plates[ plate ].wait_chara = id;
			data.SetState( area, id, Data.StoreData.Customer.eState.WAIT_PURCHASE_1 + plate );
		}
		return id;
	}

	SpriteRenderer WagonCrepe( int plate, string part )
	{
		// Reads a named sprite child of the wagon's crepe object for the given plate.
		TerritoryWagon wagon = (TerritoryWagon)m.GetTerritory( Territory.Type.Wagon );
		return wagon.crepes[ plate ].transform.Find( part ).GetComponent<SpriteRenderer>();
	}

	[Fact]
	public void Flyers_bring_customers_and_the_worker_bakes_tops_and_gifts_crepes_for_their_price()
	{
		Scene( () => Hire( HARVEST, 1, 2, 10 ) );
		Data.StoreData store = data.store_data[ 0 ];
		int price = Price.BuyCrepe( STRAWBERRY );
		var seen = new HashSet<Data.StoreData.Crepe.eState>();
		bool wagon_shows_topping = false;
		// Up to 800 steps of 0.25 s (200 s), stopping once two sales have lifted coin above 100 +
		// 2 × price; every customer is made to want strawberry so each crepe sells at full price.
		for( int i = 0; i < 800 && data.coin < 100 + 2 * price; ++i )
		{
			store.customers.ForEach( c => c.request_food = STRAWBERRY );
			Run( 0.25f );
			foreach( var p in store.plates ) seen.Add( p.cook_crepe.state );
			int done = Array.FindIndex( store.plates, p => p.cook_crepe.state == Data.StoreData.Crepe.eState.COMPLETE );
			// A COMPLETE crepe must show its strawberry topping through the burnt child's sprite.
			wagon_shows_topping |= done != -1 && WagonCrepe( done, "burnt" ).sprite == SpriteCommon.GetCrepe( STRAWBERRY, Crepe.Mode.Store );
		}

		Assert.True( data.worker[ 1 ].skill[ 1 ].exp > 0 );
		Assert.Contains( Data.StoreData.Crepe.eState.BAKING, seen );
		Assert.Contains( Data.StoreData.Crepe.eState.COMPLETE, seen );
		Assert.True( wagon_shows_topping );
		Assert.True( data.coin >= 100 + 2 * price );
		// All the gain comes from full-price sales: it is a whole number of prices and equals
		// total_coin. At least 2 of the 10 strawberries are used.
		Assert.Equal( 0, ( data.coin - 100 ) % price );
		Assert.Equal( data.coin - 100, data.total_coin );
		Assert.True( store.fridge.dishes[ 0 ].count <= 8 );
	}

	[Fact]
	public void Another_store_stocks_its_sales_and_GetStockSales_pays_them_with_a_payment()
	{
		Scene( () => Hire( TOWN, 1, 0, 10 ) );
		Customer( TOWN, STRAWBERRY, -1 );
		Data.StoreData town = data.store_data[ (int)TOWN ];
		// TOWN is off screen, so its sale goes to stock_sales and not to coin; polled once a
		// second for up to 120 s.
		for( int i = 0; i < 120 && town.stock_sales == 0; ++i ) Run( 1f );

		Assert.Equal( Price.BuyCrepe( STRAWBERRY ), town.stock_sales );
		Assert.Equal( 100, data.coin );
		Assert.Empty( town.customers );
		// GetStockSales moves the stock into coin, zeroes it and shows a "+price" payment on the
		// coin counter.
		ParttimeManager.GetStockSales( TOWN );
		Assert.Equal( 100 + Price.BuyCrepe( STRAWBERRY ), data.coin );
		Assert.Equal( 0, town.stock_sales );
		Assert.Equal( "+" + Price.BuyCrepe( STRAWBERRY ), UI.GetUICoin().transform.Find( "payment/text" ).GetComponent<CustomText>().text );
	}

	[Fact]
	public void A_crepe_left_baking_burns_by_time_and_a_cook_trashes_it()
	{
		Scene( () => Hire( HARVEST, 1, 0, 10 ) );
		Data.StoreData.Crepe crepe = data.store_data[ 0 ].plates[ 0 ].cook_crepe;
		// A 5 s bake is still BAKING at 4.5 s with the dough fully opaque, BAKED by 6 s, and BURNT
		// after BURNT_TIME more, with the burnt sprite at the asserted tint.
		CrepeManager.Baking( crepe, 5 );
		Run( 4.5f );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKING, crepe.state );
		Assert.Equal( 1f, WagonCrepe( 0, "dough" ).color.a );
		Run( 1.5f );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKED, crepe.state );
		Run( CrepeManager.BURNT_TIME );
		Assert.Equal( Data.StoreData.Crepe.eState.BURNT, crepe.state );
		Assert.Equal( new Color( 0.52f, 0.37f, 0.22f, 1 ), WagonCrepe( 0, "burnt" ).color );

		Customer( HARVEST, STRAWBERRY, -1 );
		// The customer sets the cook to work; polling stops once the burnt crepe is gone, within
		// 60 s.
		for( int i = 0; i < 60 && crepe.state == Data.StoreData.Crepe.eState.BURNT; ++i ) Run( 1f );
		Assert.NotEqual( Data.StoreData.Crepe.eState.BURNT, crepe.state );
		Assert.Equal( ParttimeManager.eState.COOKING, data.worker[ 1 ].state );
	}

	/// <summary>
	/// A TOWN cook (off screen) with a spare crepe and no orders cannot eat it there: tick after
	/// tick the crepe stays on the plate, whether the cook keeps its plate or leaves it.
	/// </summary>
	[Fact]
	public void An_off_screen_cook_with_a_spare_crepe_and_no_orders_leaves_it_on_the_plate()
	{
		Scene( () => Hire( TOWN, 1, 0, 10 ) );
		Data.StoreData.Plate plate = data.store_data[ (int)TOWN ].plates[ 0 ];
		// Worker, plate and crepe are reset each round, so each of the 10 checks starts from a
		// COMPLETE crepe on a cooking worker's plate.
		for( int i = 0; i < 10; ++i )
		{
			data.worker[ 1 ].state = ParttimeManager.eState.COOKING;
			plate.use_chara = 1;
			plate.cook_crepe.state = Data.StoreData.Crepe.eState.COMPLETE;
			m.parttime_mg.CheckParttimerReg();
			Assert.Equal( Data.StoreData.Crepe.eState.COMPLETE, plate.cook_crepe.state );
		}
	}

	[Fact]
	public void Baking_skips_paused_time_and_counts_a_second_per_catch_up_tick()
	{
		Scene( () => { } );
		Data.StoreData town = data.store_data[ (int)TOWN ];
		Data.StoreData.Crepe crepe = town.plates[ 0 ].cook_crepe;
		CrepeManager.Baking( crepe, 5 );
		// After ResumeNotify(10), 6 s of running still leaves the 5 s bake unfinished.
		m.parttime_mg.ResumeNotify( 10 );
		Run( 6f );
		CrepeManager.Monitoring( town );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKING, crepe.state );

		// With the static restart flag set, each Monitoring call counts as one second, and 9 of
		// them finish the bake; the flag is cleared at once because later code reads it too.
		Manager.restart = true;
		for( int i = 0; i < 9; ++i ) CrepeManager.Monitoring( town );
		Manager.restart = false;
		Assert.Equal( Data.StoreData.Crepe.eState.BAKED, crepe.state );
	}

	[Fact]
	public void A_crepe_saved_ahead_of_the_wall_clock_bakes_on_after_a_restart()
	{
		// As a run stepped faster than the wall clock leaves it.
		Scene( () => { } );
		CrepeManager.Baking( data.store_data[ 0 ].plates[ 0 ].cook_crepe, 5 );
		// The start time is moved 60 s ahead of the wall clock; after the restart and 8 s of
		// running the crepe must still reach BAKED.
		data.store_data[ 0 ].plates[ 0 ].cook_crepe.start_time += 60 * TimeSpan.TicksPerSecond;
		data.Save();
		Host.Reset();
		FreshProcess();
		StartWagon( 8f );
		Assert.Equal( Data.StoreData.Crepe.eState.BAKED, Data.Init().store_data[ 0 ].plates[ 0 ].cook_crepe.state );
	}

	[Fact]
	public void With_the_fridge_empty_the_cook_harvests_and_fills_the_fridge_on_return()
	{
		Scene( () => Hire( HARVEST, 1, 0, 0 ) );
		Customer( HARVEST, Data.eFoodType.BANANA, -1 );
		var fridge = data.store_data[ 0 ].fridge;
		bool farmed = false;
		// Polls every 0.5 s for up to 120 s until dish 0 holds something, noting whether the
		// worker was ever in FARM_BANANA.
		for( int i = 0; i < 240 && fridge.dishes[ 0 ].count == 0; ++i )
		{
			Run( 0.5f );
			farmed |= data.worker[ 1 ].state == ParttimeManager.eState.FARM_BANANA;
		}

		Assert.True( farmed );
		Assert.Equal( Data.eFoodType.BANANA, fridge.dishes[ 0 ].type );
		// The whole harvest goes into the fridge: dish 0 holds GetWorkerHarvestMax(1) bananas and
		// the worker's harvest list is left empty.
		Assert.Equal( ParttimeManager.GetWorkerHarvestMax( 1 ), fridge.dishes[ 0 ].count );
		Assert.Empty( data.worker[ 1 ].harvest );
	}

	[Theory]
	[InlineData( 0, ParttimeManager.eState.EATING, Target.Purpose.Lunch )]
	[InlineData( 1, ParttimeManager.eState.SLEEPING, Target.Purpose.Sleep )]
	[InlineData( 2, ParttimeManager.eState.SHOWER, Target.Purpose.Shower )]
	public void A_worker_with_an_empty_status_rests_and_comes_back( int status, ParttimeManager.eState rest, Target.Purpose place )
	{
		Scene( () => Hire( HARVEST, 1, 0, 0 ) );
		data.worker[ 1 ].status[ status ] = 0;
		Character dog = m._getCharacter( Character.Type.Dog, 1 );
		bool rested = false, went = false;
		// Stops once the worker has been seen resting and has left that state, or after 60 s; the
		// emptied status must then be back at 100.
		for( int i = 0; i < 120 && !( rested && data.worker[ 1 ].state != rest ); ++i )
		{
			Run( 0.5f );
			rested |= data.worker[ 1 ].state == rest;
			went |= dog.GetPurpose() == place;
		}

		Assert.True( rested );
		Assert.True( went );
		Assert.Equal( 100, data.worker[ 1 ].status[ status ] );
	}

	/// <summary>
	/// One tick for worker 1 at TOWN (off screen), idle beside worker 2 in state other, with orders
	/// customers ordering, waits waiting for grapes and stock strawberries in the fridge.
	/// </summary>
	[Theory]
	[InlineData( 1, 0, ParttimeManager.eState.FLYER, 10, ParttimeManager.eState.GO_COOKING )]
	[InlineData( 0, 0, ParttimeManager.eState.COOKING, 10, ParttimeManager.eState.GO_FLYER )]
	[InlineData( 0, 2, ParttimeManager.eState.FLYER, 4, ParttimeManager.eState.GO_FARM_GRAPE )]
	[InlineData( 1, 2, ParttimeManager.eState.COOKING, 10, ParttimeManager.eState.GO_FLYER )]
	[InlineData( 2, 2, ParttimeManager.eState.COOKING, 10, ParttimeManager.eState.GO_COOKING )]
	public void An_idle_worker_chooses_cooking_harvest_or_flyers_by_orders_waits_and_stock( int orders, int waits, ParttimeManager.eState other, int stock, ParttimeManager.eState chosen )
	{
		// Example rows: with no orders, two grape waits, worker 2 on flyers and 4 strawberries,
		// worker 1 goes to farm grapes; with one order and worker 2 on flyers, it goes to cook.
		Scene( () => { Hire( TOWN, 1, 0, stock ); Hire( TOWN, 2, 0, stock ); } );
		data.worker[ 1 ].state = ParttimeManager.eState.NONE;
		data.worker[ 2 ].state = other;
		// All plates are freed first so that only a GO_COOKING choice can claim one with use_chara
		// 1.
		Array.ForEach( data.store_data[ (int)TOWN ].plates, p => p.use_chara = -1 );
		for( int i = 0; i < orders; ++i ) Customer( TOWN, STRAWBERRY, i );
		for( int i = 0; i < waits; ++i ) Customer( TOWN, Data.eFoodType.GRAPE, -1 );
		m.parttime_mg.CheckParttimerReg();
		Assert.Equal( chosen, data.worker[ 1 ].state );
		Assert.Equal( chosen == ParttimeManager.eState.GO_COOKING, Array.Exists( data.store_data[ (int)TOWN ].plates, p => p.use_chara == 1 ) );
	}

	[Fact]
	public void The_scene_shows_ordering_customers_at_their_plates_and_drops_served_ones()
	{
		Scene( () => { } );
		int ordering = Customer( HARVEST, STRAWBERRY, 1 );
		int served = Customer( HARVEST, STRAWBERRY, -1 );
		// The served customer is set FIXED and taken out of the wait line, so reloading the scene
		// must discard it.
		data.SetState( HARVEST, served, Data.StoreData.Customer.eState.FIXED );
		data.store_data[ 0 ].wait_customer.Clear();
		Host.LoadScene( WagonScene.Name );
		m = Manager.GetSceneManager();

		Character c = Assert.Single( m.customers );
		Assert.Equal( ordering, c.customer_id );
		// The customer ordering at plate index 1 gets CrepeBuy_2, since the purposes are numbered
		// from 1.
		Assert.Equal( Target.Purpose.CrepeBuy_2, c.GetPurpose() );
		Assert.Equal( Character.State.CrepeBuy, c.state );
		Assert.Null( CustomerManager.GetCustomer( HARVEST, served ) );
	}

	[Fact]
	public void A_crepe_goes_to_the_customer_who_wants_it_at_its_price_else_to_another_for_5()
	{
		Scene( () => Hire( TOWN, 1, 0, 0 ) );
		int banana = Customer( TOWN, Data.eFoodType.BANANA, 0 );
		int grape = Customer( TOWN, Data.eFoodType.GRAPE, 1 );
		int served;

		// FixCrepe returns the price and gives the served id through out. A grape crepe goes to
		// the grape customer at full price and frees plate 1. A fish crepe that nobody wants goes
		// to the remaining customer for DISLIKE_PRICE. With no customers left, it returns −1.
		Assert.Equal( Price.BuyCrepe( Data.eFoodType.GRAPE ), m.customer_mg.FixCrepe( TOWN, Data.eFoodType.GRAPE, out served ) );
		Assert.Equal( grape, served );
		Assert.Equal( -1, data.store_data[ (int)TOWN ].plates[ 1 ].wait_chara );
		Assert.Equal( CustomerManager.DISLIKE_PRICE, m.customer_mg.FixCrepe( TOWN, Data.eFoodType.FISH, out served ) );
		Assert.Equal( banana, served );
		Assert.Equal( -1, m.customer_mg.FixCrepe( TOWN, Data.eFoodType.FISH, out served ) );
		Assert.Empty( data.store_data[ (int)TOWN ].customers );
	}
}
