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
	/// <summary>
	/// Coins a crepe of a food the customer did not ask for pays.
	/// </summary>
	public const int DISLIKE_PRICE = 5;
	/// <summary>
	/// Dog looks a customer is drawn from (Character ids 0..CUSTOMER_LOOKS-1).
	/// </summary>
	public const int CUSTOMER_LOOKS = 10;
	private const int FOOD_KINDS = 5;
	/// <summary>
	/// WAIT_PURCHASE_n - GO_PURCHASE_n.
	/// </summary>
	private const int PURCHASE_STEP = 3;

	private static CustomerManager instance;
	private Data data;
	private float update_count = 0;

	/// <summary>
	/// Builds the singleton on first call.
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
	/// The food the store's customers ask for most (the first food on a tie or with no requests).
	/// </summary>
	public static Data.eFoodType GetPopularFood(Data.AreaData.eArea area_id)
	{
		var count = new int[FOOD_KINDS];
		foreach (var customer in Store(area_id).customers)
		{
			if (customer.request_food != Data.eFoodType.NONE)
			{
				count[(int)customer.request_food]++;
			}
		}
		int popular = 0;
		for (int i = 1; i < FOOD_KINDS; i++)
		{
			if (count[i] > count[popular])
			{
				popular = i;
			}
		}
		return (Data.eFoodType)popular;
	}

	/// <summary>
	/// A new customer id unique in the store: the smallest one no customer holds.
	/// </summary>
	public static int CreateCustomerId(Data.AreaData.eArea area_id)
	{
		var store = Store(area_id);
		int id = 0;
		while (store.GetCustomer(id) != null)
		{
			id++;
		}
		return id;
	}

	/// <summary>
	/// Registers a customer (a dog of a random look wanting a random food), not yet in line.
	/// </summary>
	public static void CreateCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		var customer = new Data.StoreData.Customer();
		customer.customer_id = customer_id;
		customer.type = Character.Type.Dog;
		customer.id = UnityEngine.Random.Range(0, CUSTOMER_LOOKS);
		customer.request_food = (Data.eFoodType)UnityEngine.Random.Range(0, FOOD_KINDS);
		customer.state = Data.StoreData.Customer.eState.NONE;
		Store(area_id).customers.Add(customer);
	}

	/// <summary>
	/// Puts a created customer in the store's wait queue.
	/// </summary>
	public void AddCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		data.SetState(area_id, customer_id, Data.StoreData.Customer.eState.WAITING);
		Store(area_id).wait_customer.Add(customer_id);
	}

	/// <summary>
	/// Creates a customer held for a worker's flyer run; AddCustomer puts it in line later.
	/// </summary>
	public void ReservedCustomer(Data.AreaData.eArea area_id, int customer_id)
	{
		CreateCustomer(area_id, customer_id);
	}

	/// <summary>
	/// The ordering customer who gets a crepe of food_type: the first who wants it, or else the
	/// first (as FixCrepe does); -1 when none waits. In the cooking field a customer another worker
	/// already serves is passed over.
	/// </summary>
	public int ChooseCustomer(Data.AreaData.eArea area_id, Data.eFoodType food_type)
	{
		var field = UI.GetField() as FieldCooking;
		int chosen = -1;
		foreach (int customer_id in Store(area_id).order_customer)
		{
			var customer = GetCustomer(area_id, customer_id);
			if ((chosen == -1 || customer.request_food == food_type) && GetCustomerWaitKitchenId(area_id, customer_id) != -1
				&& (field == null || field.IsFreeCustomer(customer_id)))
			{
				chosen = customer_id;
				if (customer.request_food == food_type)
				{
					break;
				}
			}
		}
		return chosen;
	}

	/// <summary>
	/// Sells a crepe with topping to a customer at a plate: the one at plate customer_index, or
	/// else the first whose order it meets, or else the first. Returns the coins paid, or -1 when
	/// no customer can take it; customer_id is the customer served.
	/// </summary>
	public int FixCrepe(Data.AreaData.eArea area_id, Data.eFoodType topping, out int customer_id, int customer_index = -1)
	{
		var store = Store(area_id);
		customer_id = -1;
		if (customer_index != -1)
		{
			customer_id = store.plates[customer_index].wait_chara;
		}
		else
		{
			foreach (int id in store.order_customer)
			{
				var customer = GetCustomer(area_id, id);
				if (customer.state >= Data.StoreData.Customer.eState.WAIT_PURCHASE_1 && customer.state <= Data.StoreData.Customer.eState.WAIT_PURCHASE_3)
				{
					if (customer_id == -1 || customer.request_food == topping)
					{
						customer_id = id;
					}
					if (customer.request_food == topping)
					{
						break;
					}
				}
			}
		}
		if (customer_id == -1)
		{
			return -1;
		}
		return FixCrepeConfirmCustomer(area_id, topping, customer_id);
	}

	/// <summary>
	/// Sells a crepe with topping to the given customer; returns the coins paid (its price when
	/// the customer wanted that food, else DISLIKE_PRICE). The customer frees its plate and
	/// leaves: in the scene it takes the crepe and walks out, elsewhere it is removed at once.
	/// </summary>
	public int FixCrepeConfirmCustomer(Data.AreaData.eArea area_id, Data.eFoodType topping, int customer_id)
	{
		var store = Store(area_id);
		var customer = GetCustomer(area_id, customer_id);
		bool like_food = customer.request_food == topping;
		int plate_id = GetCustomerWaitKitchenId(area_id, customer_id);
		if (plate_id != -1)
		{
			store.plates[plate_id].wait_chara = -1;
		}
		store.order_customer.Remove(customer_id);
		data.SetState(area_id, customer_id, Data.StoreData.Customer.eState.FIXED);
		CrepeManager.served_customer = customer_id;

		Character main = IsScene(area_id) ? Manager.GetSceneManager()._getCharacter(customer_id) : null;
		if (main == null)
		{
			store.customers.Remove(customer);
		}
		else
		{
			main.SetEatingCrepe(topping);
			var field = UI.GetField() as FieldCooking;
			Character guest = (field != null) ? field._getCharacter(customer_id) : null;
			if (guest != null)
			{
				guest.SetEatingCrepe(topping);
				field.CatchCrepe(customer_id, like_food);
			}
			else
			{
				main.CatchCrepe(like_food);
			}
		}
		return like_food ? Price.BuyCrepe(topping) : DISLIKE_PRICE;
	}

	/// <summary>
	/// One registration tick: in every registered store, customers walking off screen reach
	/// their plate, and the first in line goes to a free plate.
	/// </summary>
	public void CheckCusotmerReg()
	{
		for (int i = 0; i < data.store_data.Length; i++)
		{
			if (data.store_data[i].reg == 1)
			{
				CheckCustomer((Data.AreaData.eArea)i);
			}
		}
	}

	private void CheckCustomer(Data.AreaData.eArea area_id)
	{
		var store = Store(area_id);
		if (!IsScene(area_id))
		{
			foreach (int customer_id in store.order_customer)
			{
				ArriveAtPlate(area_id, customer_id);
			}
		}
		if (store.wait_customer.Count > 0)
		{
			int plate_id = Array.FindIndex(store.plates, p => p.wait_chara == -1);
			if (plate_id != -1)
			{
				GoPurchase(area_id, store.wait_customer[0], plate_id);
			}
		}
	}

	/// <summary>
	/// The customer leaves the line for plate plate_id; in the scene it walks in to order there
	/// (in the open cooking field through FieldCooking.GoOrder).
	/// </summary>
	private void GoPurchase(Data.AreaData.eArea area_id, int customer_id, int plate_id)
	{
		var store = Store(area_id);
		store.wait_customer.Remove(customer_id);
		store.order_customer.Add(customer_id);
		store.plates[plate_id].wait_chara = customer_id;
		data.SetState(area_id, customer_id, Data.StoreData.Customer.eState.GO_PURCHASE_1 + plate_id);
		if (IsScene(area_id))
		{
			var customer = GetCustomer(area_id, customer_id);
			Character character = Manager.AddCharacter(customer_id, customer.type, customer.id, customer.clothes, Target.Purpose.CustomerEnter);
			var field = UI.GetField() as FieldCooking;
			if (field != null)
			{
				field.GoOrder(customer_id);
			}
			else
			{
				character.SetPurpose(GetPurposeFromPlateID(plate_id));
			}
		}
	}

	/// <summary>
	/// A customer going to buy (GO_PURCHASE_n) now waits at its plate (WAIT_PURCHASE_n).
	/// </summary>
	private void ArriveAtPlate(Data.AreaData.eArea area_id, int customer_id)
	{
		var customer = GetCustomer(area_id, customer_id);
		if (customer.state >= Data.StoreData.Customer.eState.GO_PURCHASE_1 && customer.state <= Data.StoreData.Customer.eState.GO_PURCHASE_3)
		{
			data.SetState(area_id, customer_id, customer.state + PURCHASE_STEP);
		}
	}

	/// <summary>
	/// A customer character of the scene reached its target: at its plate it waits to buy; a
	/// served one at the entrance leaves the store.
	/// </summary>
	public static void Arrived(Character character)
	{
		var area_id = instance.data.main_area;
		var customer = GetCustomer(area_id, character.customer_id);
		if (customer == null)
		{
			return;
		}
		if (customer.state == Data.StoreData.Customer.eState.FIXED)
		{
			Store(area_id).customers.Remove(customer);
			character.GetManager().RemoveCustomer(character.customer_id);
		}
		else
		{
			instance.ArriveAtPlate(area_id, character.customer_id);
			character.SetState(Character.State.CrepeBuy);
		}
	}

	/// <summary>
	/// The scene shows the store's ordering customers at their plates; customers served before
	/// the scene closed are gone.
	/// </summary>
	public void RestoreCustomerFromList()
	{
		var area_id = data.main_area;
		var store = Store(area_id);
		store.customers.RemoveAll(c => c.state == Data.StoreData.Customer.eState.FIXED);
		foreach (int customer_id in store.order_customer)
		{
			var customer = GetCustomer(area_id, customer_id);
			int plate_id = GetCustomerWaitKitchenId(area_id, customer_id);
			ArriveAtPlate(area_id, customer_id);
			Character character = Manager.AddCharacter(customer_id, customer.type, customer.id, customer.clothes, GetPurposeFromPlateID(plate_id));
			character.SetState(Character.State.CrepeBuy);
		}
	}

	/// <summary>
	/// The store is the wagon scene on show (not while the time away is simulated).
	/// </summary>
	private static bool IsScene(Data.AreaData.eArea area_id)
	{
		Manager m = Manager.GetSceneManager();
		return m != null && m.scene_type == Manager.SceneType.Store && m.area == area_id && !Manager.IsRestart();
	}

	void Update()
	{
		if (Manager.IsRunning() && !PuzzleManager.IsPuzzleMode() && !Manager.IsWagonAppearance() && Loading.state == Loading.State.None)
		{
			update_count += Time.deltaTime;
			if (update_count > 1)
			{
				update_count = 0;
				CheckCusotmerReg();
			}
		}
	}
}
