using System;
using UnityEngine;

/// <summary>
/// The customers of each store, kept in the save data: flyers bring them in, they wait, order at a
/// plate, receive a crepe, pay and leave. Lives on the object "CustomerManager".
/// </summary>
public class CustomerManager : MonoBehaviour
{
	/// <summary>
	/// Flyers bring no more customers once this many wait.
	/// </summary>
	public const int WAIT_CUSTOMER_MAX = 20;

	private static CustomerManager instance;
	private Manager m;
	private Data data;

	/// <summary>
	/// Builds the singleton on first call; later calls only swap the Manager.
	/// </summary>
	public static CustomerManager Init(Manager m)
	{
		if (instance == null)
		{
			var obj = new GameObject("CustomerManager");
			instance = obj.AddComponent<CustomerManager>();
			instance.data = GameObject.Find("Data").GetComponent<Data>();
			DontDestroyOnLoad(obj);
		}
		instance.m = m;
		return instance;
	}

	private static Data.StoreData Store(Data.AreaData.eArea area_id)
	{
		return instance.data.store_data[(int)area_id];
	}

	/// <summary>
	/// Customers of the store: waiting and ordering.
	/// </summary>
	public static int CountCustomer(Data.AreaData.eArea area_id)
	{
		return CountWaitCustomer(area_id) + CountOrderCustomer(area_id);
	}

	public static int CountWaitCustomer(Data.AreaData.eArea area_id)
	{
		return Store(area_id).wait_customer.Count;
	}

	public static int CountOrderCustomer(Data.AreaData.eArea area_id)
	{
		return Store(area_id).order_customer.Count;
	}

	public static bool IsOrderCustomer(Data.AreaData.eArea area_id)
	{
		return CountOrderCustomer(area_id) > 0;
	}

	public static bool CheckWaitCustomerMax(Data.AreaData.eArea area_id)
	{
		return CountWaitCustomer(area_id) >= WAIT_CUSTOMER_MAX;
	}

	/// <summary>
	/// The place a customer buys at plate plate_id (0..2); None for any other id.
	/// </summary>
	public static Target.Purpose GetPurposeFromPlateID(int plate_id)
	{
		if (plate_id == 0)
		{
			return Target.Purpose.CrepeBuy_1;
		}
		else if (plate_id == 1)
		{
			return Target.Purpose.CrepeBuy_2;
		}
		else if (plate_id == 2)
		{
			return Target.Purpose.CrepeBuy_3;
		}
		return Target.Purpose.None;
	}

	public static Data.StoreData.Customer GetCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		return Store(area_id).GetCustomer(customer_id);
	}

	/// <summary>
	/// The plate (0..2) the customer goes to or waits at to buy, or -1.
	/// </summary>
	public static int GetCustomerWaitKitchenId(Data.AreaData.eArea area_id, int customer_id)
	{
		var state = GetCustomer(area_id, customer_id).state;
		if (Common.IsOrder1(state))
		{
			return 0;
		}
		else if (Common.IsOrder2(state))
		{
			return 1;
		}
		else if (Common.IsOrder3(state))
		{
			return 2;
		}
		return -1;
	}

	/// <summary>
	/// The food the store's customers ask for most.
	/// </summary>
	public static Data.eFoodType GetPopularFood(Data.AreaData.eArea area_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// A new customer id unique in the store.
	/// </summary>
	public static int CreateCustomerId(Data.AreaData.eArea area_id)
	{
		throw new NotImplementedException();
	}

	public static void CreateCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Puts a created customer in the store's wait queue.
	/// </summary>
	public void AddCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Creates a customer held for a worker's flyer run.
	/// </summary>
	public void ReservedCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// The ordering customer who gets a crepe of food_type, or -1 when none waits for it.
	/// </summary>
	public int ChooseCustomer(Data.AreaData.eArea area_id, Data.eFoodType food_type)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Sells a crepe with topping to an ordering customer (customer_index, or the first that
	/// fits when -1). Returns the coins paid, or -1 when no sale can be made; customer_id is the
	/// customer served.
	/// </summary>
	public int FixCrepe(Data.AreaData.eArea area_id, Data.eFoodType topping, out int customer_id, int customer_index = -1)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Sells a crepe with topping to the given customer; returns the coins paid.
	/// </summary>
	public int FixCrepeConfirmCustomer(Data.AreaData.eArea area_id, Data.eFoodType topping, int customer_id)
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// One registration tick: customers move on for every registered store.
	/// </summary>
	public void CheckCusotmerReg()
	{
		throw new NotImplementedException();
	}

	/// <summary>
	/// Places the current store's customers back in the scene from the saved lists.
	/// </summary>
	public void RestoreCustomerFromList()
	{
		throw new NotImplementedException();
	}
}
