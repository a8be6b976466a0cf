/*
 * Runs the crepe-cooking field over the wagon territory. It spawns field copies of part-time
 * workers and ordering customers from the saved store data, and hides their main-map copies while
 * the field is open. Update polls worker state every frame. Arrival callbacks such as
 * ArriveAtPlate, ArriveTrash, ArriveAtCooking and ArriveAtcustomerExit move each character on once
 * it reaches a node. A worker's path is: pick up a completed crepe, carry it to a waiting
 * customer, hand it over through an animated effect, or carry a burnt crepe to the trash. The
 * workers and guests lists pair each field character with its bookkeeping, while the persisted
 * worker and customer states in data pick the branch each step takes. Close sets cooking_close and
 * puts every main-map character back in a place that fits its final state before calling the base
 * close.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.Events;

//+---------------------------------------------------------------------------
//  @brief  FieldCooking
//--------------------------------------------------------------------------

public class FieldCooking : Field
{
	/// <summary>
	/// Cooking wagon territory, assigned in Post; GetCrepes, GetTrash and GetCustomers read its
	/// arrays, so calling them before Post throws a null reference.
	/// </summary>
	TerritoryWagon wagon;

	/// <summary>
	/// Offsets for MakeFeel: FeelPos for the smile and bitter-smile reactions, FeelHarvestPos for
	/// the food-request balloon.
	/// </summary>
	static readonly Vector2 FeelPos = new Vector2(0.1f, 0.25f);
	static readonly Vector2 FeelHarvestPos = new Vector2(0.03f, 0.25f);

	/// <summary>
	/// One WorkerInfo per field copy of a part-time worker; added by the type/id/purpose
	/// _addCharacter overload, removed in ArriveAtCooking, and found through SearchWorker, which
	/// returns null when no entry matches.
	/// </summary>
	public List<WorkerInfo> workers = new List<WorkerInfo>();
	/// <summary>
	/// One CustomerInfo per field customer; added by the customer _addCharacter overload and
	/// removed in ArriveAtcustomerExit.
	/// </summary>
	public List<CustomerInfo> guests = new List<CustomerInfo>();
	/// <summary>
	/// Most recent gift-crepe effect created by GiftCrepeAnim; each new handover overwrites the
	/// reference.
	/// </summary>
	GameObject crepe_obj;

	const int MAIN = 0;

	/// <summary>
	/// PriceBoard button on the frame territory; disabled in Post, enabled by CompletedOpen only
	/// under the reg check, and disabled again in Close.
	/// </summary>
	ButtonObject price_board;

	/// <summary>
	/// True while the trash can's TrashJump animation plays; Update skips the burnt-plate scan
	/// while it is set, so the jump is not restarted every frame until _endTrashAnim clears it.
	/// </summary>
	bool trash_jump;
	/// <summary>
	/// Set once at the start of Close; from then on Update does nothing and ArriveAtPlate returns
	/// at once.
	/// </summary>
	bool cooking_close;

	/// <summary>
	/// Instance created by PushedPriceBoard; null means the detail board is not shown.
	/// </summary>
	GameObject detail_price_board;

	/// <summary>
	/// Resting local x and y of the trash parts sprite, captured in Post so TrashJumpStop can put
	/// the sprite back after a jump moved it.
	/// </summary>
	Vector2 trash_pos = new Vector2();

	// ---------
	//  初期化
	// ---------
	public override void Init(Manager m)
	{
		// After the base setup, a touch outside the work area cancels the Cooking work button
		// through the UI.
		base.Init( m );
		SetCancelTouchEvent( () =>
		{
			UI.CancelWorkButton( UIBottomContents.WorkType.Cooking );
		} );

		main_dog.FieldCookingMask();

		// Switches to this field's BGM; Close restores the area BGM through m.area.
		Sound.PlayBgm( type, true );
		Sound.SetBgmNormal();

		// Ads are shown while the field is open and removed in Close through m.RemoveNativeAds.
		m.ShowNativeAds();
	}

	protected override void Post()
	{
		// The main dog is bound to the wagon territory, placed at the Cooking purpose and handed a
		// beater, and SetGraphics then redraws it with the new item.
		main_dog.SetTerritory( GetDefaultTerritory() );
		main_dog.SetPurposePos( Target.Purpose.Cooking, Route.SpecificID.None );

		Item item = main_dog.AddItem( Item.Type.CookingBeater );
		item.FieldCookingMask();
		main_dog.SetGraphics();

		// Every later use of wagon depends on this lookup returning the cooking wagon.
		wagon = GetTerritory( Territory.Type.WagonCooking ) as TerritoryWagon;

		wagon.trash.Init( 10000,false );

		// ２人目のワーカー
		MakeWorker( Target.Purpose.Cooking );
		// Workers are spawned before customers, and each spawn hides the main-map copy of the same
		// character.
		MakeCustomer();

		ChangeColor();

		Crepe.ClearProtectCrepeId();

		//値段表ボタン解除
		price_board = GetTerritory( Territory.Type.Frame ).transform.Find( "PriceBoard" ).GetComponent<ButtonObject>();
		// The board stays disabled until CompletedOpen checks the reg flag.
		ButtonDisabled( price_board, 0f, true );

		SpriteRenderer trash_parts = transform.Find( "Wagon/Bg/FieldBg/trash/parts" ).GetComponent<SpriteRenderer>();
		// Only x and y are kept; TrashJumpStop writes this Vector2 back as the local position, so
		// z becomes 0 there.
		trash_pos = new Vector2( trash_parts.transform.localPosition.x, trash_parts.transform.localPosition.y );
	}

	/// <summary>
	/// Paints the wagon floor with colour entry 0 and the inner part with entry 1 of the current
	/// area's store colours, so that colour list needs at least two entries.
	/// </summary>
	void ChangeColor()
	{
        ((TerritoryWagon)GetTerritory( Territory.Type.WagonCooking ) ).SetColor( Data.StoreData.WagonColorParts.Floor, data.store_data[(int)( area )].color[ 0 ] );
		((TerritoryWagon)GetTerritory( Territory.Type.WagonCooking ) ).SetColor( Data.StoreData.WagonColorParts.Inner, data.store_data[(int)( area )].color[ 1 ] );
	}

	/// <summary>
	/// Post uses this to bind the main dog's territory.
	/// </summary>
	public override Territory GetDefaultTerritory()
	{
		return GetTerritory( Territory.Type.WagonCooking );
	}

	// -------------------------
	//  処理の終わり（仮実装）
	// -------------------------
	protected override void CompletedOpen( bool first_time )
	{
		// Reads the reg flag of store entry 1; any value other than 1 leaves the board disabled
		// from Post.
		if ( data.store_data[ 1 ].reg == 1 )
		{
			ButtonEnabled( price_board );
		}
	}

	// ---------
	//  更新仮
	// ---------
	void Update()
	{
		// After Close has run, neither the field nor the workers update.
		if ( !cooking_close )
		{
			FieldUpdate();

			// Re-routes workers that are between delivery steps; it runs before the burnt check in
			// the same frame.
			FieldWorkerUpdate();

			//焦げている間ジャンプ
			if ( !trash_jump )
			{
				// CheckCrepeBurnt starts the trash can jump when a plate is burnt, and trash_jump
				// then blocks re-entry until the animation reports its end.
				CheckCrepeBurnt();
			}
		}

	}

	// --------------------
	//  クレープ情報取得
	// --------------------
	public Crepe[] GetCrepes()
	{
		// Exposes the wagon's arrays directly, so callers share the same instances that the wagon
		// holds.
		return wagon.crepes;
	}


	// --------------------
	//  ゴミ箱取得
	// --------------------
	public Trash GetTrash()
	{
		return wagon.trash;
	}


	// --------------------
	//  客情報取得
	// --------------------
	public RectTransform[] GetCustomers()
	{
		return wagon.customers;
	}

	// --------------------
	//  店員→お客様へクレープを渡す
	// --------------------
	public void CrepeForCustomers( Crepe crepe, int customer )
	{
		// 情報本体
		Data.StoreData.Crepe data_crepe = data.store_data[(int)( area )].plates[ crepe.id ].cook_crepe;

		if ( data_crepe.state == Data.StoreData.Crepe.eState.COMPLETE )
		{
		}
		else if ( data_crepe.state == Data.StoreData.Crepe.eState.BURNT )
		{
		}
	}

	// --------------------
	//  処理仮：お客様へクレープを渡す
	// --------------------
	public bool FixCrepeForCustomers( Crepe crepe, int customer )
	{
		// 情報本体
		Data.StoreData.Crepe data_crepe = data.store_data[(int)( area )].plates[ crepe.id ].cook_crepe;
		
		// The customer argument is a plate index: the waiting character id is read from that
		// plate's wait_chara, then looked up among the field guests.
		int chara_id = data.store_data[(int)( area )].plates[ customer ].wait_chara;
		CustomerInfo info = SearchCustomer( chara_id );

		// Refuses when no field guest matches or a handover to that guest is already running,
		// because GiftCrepeAnim sets reserve.
		if (info == null || info.reserve)
		{
			return false;
		}

		// Only a COMPLETE crepe is handed over; any other state returns false and changes nothing.
		if ( data_crepe.state == Data.StoreData.Crepe.eState.COMPLETE )
		{
			Utils.Log( "" + data_crepe.state + " " + data_crepe.food_type + " customer=" + customer );

			main_dog.SetCustomerServiceSpeech();

			// The delivery itself goes to ParttimeManager.GiftCrepeMain with the main area, the
			// crepe's plate id and the customer plate.
			ParttimeManager.GiftCrepeMain( data.main_area, crepe.id, customer );

			// Data is saved only when SetMissionAchievement reports true for the SalesCrepe
			// mission.
			if ( data.SetMissionAchievement( Data.MissionData.CategoryType.SalesCrepe, 0 ) )
			{
				data.Save();
			}

			return true;
		}

		return false;
	}

	// --------------------
	//  終了フェードアウト
	// --------------------
	public void RemoveKitchen( Character character )
	{
		// Scans every worker whose dog id matches; a worker already in EXIT is left alone. The
		// item added first reflects what the character carries out: a crepe when its saved state
		// is CREPE_EATING, a basket when it is heading to harvest.
		for ( int i = 0; i < workers.Count; i++ )
		{
			if ( workers[i].dog.id == character.id && workers[i].state != WorkerInfo.eState.EXIT )
			{
				if ( data.worker[ character.id ].state == ParttimeManager.eState.CREPE_EATING )
				{
					Item item = workers[i].dog.AddItem( Item.Type.Crepe );
					item.SetCrepeType( character.eating_crepe);
					item.FieldCookingMask();
				}
				else if ( Common.IsGoHarvest( data.worker[ character.id ].state ) )
				{
					Item item = workers[i].dog.AddItem( Item.Type.Basket );
					item.FieldCookingMask();
				}
				else if ( data.worker[ character.id ].state == ParttimeManager.eState.NONE )
				{

				}
				else if ( ParttimeManager.IsWorkeStatusEmpty( character.id ) )
				{

				}

				// Workers in TRASH, GIFT_CREPE or CREPE_EATING keep their WorkerInfo state. All
				// others become EXIT and head to the Cooking purpose, where ArriveAtCooking
				// removes them.
				if (
				data.worker[ character.id ].state != ParttimeManager.eState.TRASH &&
				data.worker[ character.id ].state != ParttimeManager.eState.GIFT_CREPE &&
				data.worker[ character.id ].state != ParttimeManager.eState.CREPE_EATING
				)
				{
					workers[ i ].state = WorkerInfo.eState.EXIT;
					workers[ i ].dog.SetPurpose( Target.Purpose.Cooking );
				}
				// The redraw happens for every matched worker, so newly added items show even when
				// the worker is not set to EXIT.
				workers[ i ].dog.SetGraphics();
			}
		}
	}


	// --------------------
	//  接客
	// --------------------
	public void TakeCompleteCrepe( int worker_id, int plate_id )
	{
		// worker_id must belong to a field worker; SearchWorker returns null otherwise, and the
		// next line dereferences the result.
		WorkerInfo info = SearchWorker( worker_id );

		ClearWorkerInfo( info );

		// Clearing first leaves target_customer at -1 and crepe_food at NONE. Together with
		// GIFT_CREPE and purpose None below, this makes FieldWorkerUpdate send the worker to this
		// plate on its next pass.
		info.target_crepe = plate_id;

		info.dog.ReleaseItem();

		data.worker[ info.dog.id ].state = ParttimeManager.eState.GIFT_CREPE;

		// Purpose None is what IsStateFree requires; the actual routing is left to
		// FieldWorkerUpdate.
		info.dog.SetPurpose( Target.Purpose.None );
	}

	// -----------------------------------
	//  Field ワーカー関係
	// -----------------------------------
	void FieldWorkerUpdate()
	{
		WorkerInfo info = null;

		// A worker counts as free only while GIFT_CREPE and purposeless. Setting a purpose ends
		// that, so each free worker is re-aimed once per idle spell and not chased every frame.
		for ( int i = 0; i < workers.Count; i++ )
		{
			info = workers[ i ];

			// 遷移なしのワーカー向けのフロー
			if ( IsStateFree( info ) )
			{
				// Empty-handed means the worker still has to collect: it is routed to the kitchen
				// of target_crepe, and ArriveAtPlate takes over on arrival.
				if ( info.crepe_food == Data.eFoodType.NONE )
				{
					// クレープを持ってない
					info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( info.target_crepe ) );
				}
				else
				{
					// クレープを持ってる時
					if ( info.target_customer == -1 )
					{
						// 相手がまだ未定
						SetTargetCustomer( info );
					}
					else
					{
						// 相手が有効化しているか確認
						int target_plate = CustomerManager.GetCustomerWaitKitchenId( data.main_area, info.target_customer );
						// -1 means the chosen customer no longer waits at any plate, so a new
						// customer is drawn for the crepe already in hand.
						if ( target_plate == -1 )
						{
							// 遷移のスレ違いで、無効化していたら再抽選
							SetTargetCustomer( info );
						}
						else
						{
							info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( target_plate ) );
						}
					}
				}
			}
			// 作業キャラの挙動
			else if ( data.worker[ info.dog.id ].state == ParttimeManager.eState.GO_COOKING && info.dog.GetPurpose() == Target.Purpose.None )
			{
				// A GO_COOKING worker left with no destination falls back to Plate_2.
				info.dog.SetPurpose( Target.Purpose.Plate_2 );
			}
		}
	}

	// ---------------
	//  キッチン到着
	// ---------------
	public void ArriveAtPlate( Character character )
	{
		// Arrivals after Close are ignored, because Close has already placed the main-map copies.
		if ( cooking_close )
		{
			return;
		}

		// The arriving character must be a registered field worker; info is used without a null
		// check.
		WorkerInfo info = SearchWorker( character );

		// 通常の処理で来た時
		if ( info.crepe_food == Data.eFoodType.NONE )
		{
			// 対象到着確認
			if ( IsTargetFront( info, info.target_crepe ) )
			{
				// プレート判定
				if ( data.store_data[ (int)( data.main_area ) ].plates[ info.target_crepe ].cook_crepe.state == Data.StoreData.Crepe.eState.COMPLETE && ! Crepe.IsProtectDragCrepe( info.target_crepe ) )
				{
					// Example: a worker targets plate 1 and stands on WorkerPoint_2; plate 1 is
					// COMPLETE and unprotected, and no customer is counted. If the area does not
					// allow eating, the worker is cleared, set to NONE and sent out by
					// RemoveKitchen. If it does allow eating, the worker takes the crepe and later
					// eats it in SetTargetCustomer.
					if ( CustomerManager.CountCustomer( data.main_area ) == 0 )
					{
						// 注文者が居ない
						if ( ParttimeManager.IsEatOK( area ) )
						{
							// 自分で処理しても良い(食べられる条件下)
							GetCompleteCrepe( info );
						}
						else
						{
							// 食事できない
							ClearWorkerInfo( info );
							data.worker[ character.id ].state = ParttimeManager.eState.NONE;
							RemoveKitchen( character );
						}
					}
					else
					{
						//待機客が居る
						GetCompleteCrepe( info );
					}
				}
				else
				{
					// 焼き焦げかもしくは相手がいる
					data.SetState( info.dog.id, ParttimeManager.eState.COOKING );
					// The worker drops back to COOKING with no targets, so it returns to ordinary
					// cooking.
					ClearWorkerInfo( info );
				}
			}
			else
			{
				// Not yet on the plate's worker point, so the route to the same plate is issued
				// again.
				info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( info.target_crepe ) );
			}
		}
		else
		{
			// クレープ提供

			// キッチンID
			int target_plate = CustomerManager.GetCustomerWaitKitchenId( data.main_area, info.target_customer );

			// The plate is looked up again on every arrival because the customer may have moved or
			// left since SetTargetCustomer picked them.
			if ( target_plate == -1 )
			{
				// 対象客が取りやめた
				SetTargetCustomer( info );
			}
			else if ( IsTargetFront( info, target_plate ) )
			{
				// 到着済みなので、受け渡しをさせます
				CustomerInfo customer = SearchCustomer( info.target_customer );

				// The target customer must have a field CustomerInfo here; GiftCrepeAnim uses it
				// without a null check.
				GiftCrepeAnim( info, customer );
			}
			else
			{
				info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( target_plate ) );
			}
		}
	}


	// ---------------
	//  次の客を選択
	// ---------------
	private void SetTargetCustomer( WorkerInfo worker )
	{
		// -1 from ChooseCustomer means no ordering customer is free to take it; with nobody waiting
		// at all the worker eats the crepe, otherwise it waits at the entrance until one is.
		int target_customer = m.customer_mg.ChooseCustomer( data.main_area, worker.crepe_food );

		if ( target_customer == -1 )
		{
			// もう待機客が居ない
			if ( CustomerManager.CountCustomer( data.main_area ) == 0 )
			{
				// もうエンドなので食事する
				worker.dog.EatCrepeWorker();
				ClearWorkerInfo( worker );
			}
			else
			{
				// 次の客が来るまで入口で待機
				worker.dog.SetPurpose( Target.Purpose.None );
			}
		}
		else
		{
			// The plate is stored only as a route. ArriveAtPlate and FieldWorkerUpdate read the
			// customer's current plate again before acting.
			int target_plate = CustomerManager.GetCustomerWaitKitchenId( data.main_area, target_customer );
			worker.target_customer = target_customer;

			worker.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( target_plate ) );
		}
	}


	// ---------------
	//  遷移のないワーカー判定
	// ---------------
	private bool IsStateFree( WorkerInfo worker )
	{
		// Any saved state other than GIFT_CREPE, or a worker that still has a purpose, counts as
		// not free.
		if ( data.worker[ worker.dog.id ].state == ParttimeManager.eState.GIFT_CREPE )
		{
			// 未受渡し
			if ( worker.dog.GetPurpose() == Target.Purpose.None )
			{
				return true;
			}
		}

		return false;
	}


	// ---------------
	//  ターゲットの座標が適正かどうか（ワーカー向け）
	// ---------------
	private bool IsTargetFront( WorkerInfo worker, int target_id )
	{
		// Arrival is judged by the name of the node the worker stands on: plate 0 needs
		// WorkerPoint_1, plate 1 WorkerPoint_2 and plate 2 WorkerPoint_3. Having no node, or any
		// other plate id, gives false.
		if ( worker.dog.node == null )
		{
			// ターゲット取得なし
			return false;
		}

		// ターゲット毎の座標の名前をチェックして一致しているか確認

		if ( target_id == 0 )
		{
			return worker.dog.node.name == "WorkerPoint_1";
		}
		else if ( target_id == 1 )
		{
			return worker.dog.node.name == "WorkerPoint_2";
		}
		else if ( target_id == 2 )
		{
			return worker.dog.node.name == "WorkerPoint_3";
		}

		return false;
	}


	// ------------
	//  空きプレート判定
	// ------------
	public bool IsFreeCrepe( int worker_id, int plate_id )
	{
		// 対象のクレープを目的に指定している人が居ない
		for ( int i = 0; i < workers.Count; i++ )
		{
			// Any worker targeting the plate blocks it, the asking worker included.
			if ( workers[i].target_crepe == plate_id )
			{
				return false;
			}
		}

		// Example: plate 2 has use_chara 7 and no worker targets it; worker 7 gets true, worker 5
		// gets false, and any worker gets true when use_chara is -1.
		if ( ( data.store_data[ (int)( data.main_area ) ].plates[ plate_id ].use_chara != -1 && data.store_data[ (int)( data.main_area ) ].plates[ plate_id ].use_chara != worker_id ) )
		{
			return false;
		}

		return true;
	}


	// ------------
	//  クレープ状態判定
	// ------------
	public bool CrepeStateInField( Data.StoreData.Crepe.eState crepe_state, int worker_id, int plate_id )
	{
		// Only BURNT and COMPLETE plates need the free check; every other crepe state passes.
		if ( crepe_state == Data.StoreData.Crepe.eState.BURNT || crepe_state == Data.StoreData.Crepe.eState.COMPLETE)
		{
			if ( ! IsFreeCrepe( worker_id, plate_id ) )
			{

				return false;
			}
		}

		return true;
	}


	// ----------------
	//  完成したクレープを手に持つ
	// ---------------
	private void GetCompleteCrepe( WorkerInfo worker )
	{
		worker.dog.SetDir( Character.Dir.Up );

		// The food type is copied to the worker first, because the plate is then cleaned and its
		// topping reset to NONE.
		Data.StoreData.Crepe crepe = data.store_data[ (int)( data.main_area ) ].plates[ worker.target_crepe ].cook_crepe;

		worker.crepe_food = crepe.food_type;

		CrepeManager.Clean( crepe );
		data.SetCrepeTopping( (int)( data.main_area ), worker.target_crepe, Data.eFoodType.NONE );

		Item item = worker.dog.AddItem( Item.Type.Crepe );
		item.SetCrepeType( worker.crepe_food );
		item.FieldCookingMask();
		worker.dog.SetGraphics();

		// The worker now carries crepe_food, which is what FieldWorkerUpdate and ArriveAtPlate
		// test to switch into the delivery branch.
		Sound.PlaySe( Sound.SeType.CatchFood );
	}


	// ---------------
	//  クレーププレゼントアニメーション開始
	// ---------------
	private void GiftCrepeAnim( WorkerInfo worker,  CustomerInfo customer )
	{
		// The crepe item leaves the worker's hands; the separate gift-crepe effect shows the crepe
		// travelling.
		worker.dog.ReleaseItem();

		worker.dog.SetDir( Character.Dir.Up );
		worker.dog.SetPose( CharacterParts.Pose.Stay_2 );
		worker.dog.SetGraphics();

		// reserve makes FixCrepeForCustomers refuse this customer while the animation runs.
		customer.reserve = true;

		customer.guest.SetPose( CharacterParts.Pose.Stay_2 );
		customer.guest.SetGraphics();

		// The effect path is offset from both characters. Example: a worker at (1.00, 0.50) starts
		// it at (0.92, 0.74), and a customer at (1.20, 0.60) ends it at (1.14, 0.60).
		Vector2 crepe_giver_pos = new Vector2( worker.dog.transform.position.x - 0.08f, worker.dog.transform.position.y + 0.24f );
		Vector2 crepe_taker_pos = new Vector2( customer.guest.transform.position.x - 0.06f, customer.guest.transform.position.y );

		crepe_obj = Instantiate( PrefabData.GetGiftCrepe(), transform, false );

		// EffectCooking is given the worker, and its completion callback runs GiftCrepeAnimEnd for
		// that same worker.
		crepe_obj.GetComponent<EffectCooking>().Init(
		crepe_giver_pos, crepe_taker_pos,
		worker,
		() =>
			{
				GiftCrepeAnimEnd( worker );
			}
		);

		Sound.PlaySe( Sound.SeType.Gift );
	}


	// ---------------
	//  クレーププレゼントアニメーション終了
	// ---------------
	private void GiftCrepeAnimEnd( WorkerInfo worker )
	{
		// Confirms the sale with plate, worker, customer and food before clearing the targets,
		// because ClearWorkerInfo resets the very fields passed here.
		if ( worker != null )
		{
			// 提供処理
			ParttimeManager.GiftCrepeConfirmCustomer( data.main_area, worker.target_crepe, worker.dog.id, worker.target_customer, worker.crepe_food );

			ClearWorkerInfo( worker );

			//提供状態は次のフロー中に解除
			data.SetState( worker.dog.id, ParttimeManager.eState.COOKING );
		}
	}


	// ------------
	//  空き客判定
	// ------------
	public bool IsFreeCustomer( int customer_id )
	{
		// Passing -1 returns false whenever any worker has no customer, since unassigned workers
		// hold -1.
		for ( int i = 0; i < workers.Count; i++ )
		{
			if ( workers[i].target_customer == customer_id )
			{
				return false;
			}
		}

		return true;
	}

	// ------------
	//  Worker管理情報の初期化
	// ------------
	private void ClearWorkerInfo( WorkerInfo worker )
	{
		// Only the three fields that routing branches on are reset; state and dog are kept.
		worker.target_crepe = -1;
		worker.target_customer = -1;
		worker.crepe_food = Data.eFoodType.NONE;
	}

	// ---------
	//  watier
	// ---------
	private void MakeWorker( Target.Purpose _purpose )
	{
		// Spawns a field copy for each visiting part-timer that is in a cooking state and has none
		// yet. COOKING workers start at their assigned plate's purpose, others at the Cooking
		// purpose.
		for ( int i = 0; i < data.store_data[(int)( area )].visit_parttimer.Count; i++ )
		{
			int chara_id = data.store_data[(int)( area )].visit_parttimer[ i ];

			Data.Worker data_worker = data.worker[chara_id];

			if ( Common.IsCooking( data_worker.state ) && SearchWorker( chara_id ) == null )
			{
				int plate_id = ParttimeManager.GetUseKitchenID( data.main_area, chara_id );

				if ( data_worker.state == ParttimeManager.eState.COOKING )
				{
					_addCharacter( Character.Type.Dog, chara_id, ParttimeManager.GetPurposeFromKitchenId( plate_id ) );
				}
				else
				{
					_addCharacter( Character.Type.Dog, chara_id, Target.Purpose.Cooking );
				}
			}
		}
	}

	// ----------------
	//  キャラクター追加
	// ----------------
	public override Character _addCharacter( Character.Type type, int id, Target.Purpose purpose )
	{
		// The remaining setup runs only the first time a worker id is seen; a repeat call just
		// returns the character.
		Character character = base._addCharacter( type, id, purpose );

		Utils.CheckAdd(dogs, character);

		// 未登録のワーカー
		if ( SearchWorker( character.id ) == null )
		{
			// The field copy is dressed from the saved worker clothes, masked for this field and
			// given a beater before its WorkerInfo is created in WORK state.
			Data.Worker worker = data.worker[id];

			character.SetDir( Character.Dir.Up );
			character.AddClothesHead( worker.clothes.head );
			character.AddClothesTops( worker.clothes.tops );
			character.AddClothesBottoms( worker.clothes.bottoms );

			character.FieldCookingMask();

			Item item = character.AddItem( Item.Type.CookingBeater );
			item.FieldCookingMask();

			character.SetGraphics();

			// クレープ作成ワーカー
			workers.Add( new WorkerInfo( character ) );

			WorkerInfo w_info = SearchWorker( character );

			w_info.state = WorkerInfo.eState.WORK;

			// 移動処理の上書きの必要がある
			w_info.dog.RegistCarryEnd( () =>
			{
				// When the character finishes a carry move, ReCreateRoute gives it a new
				// destination if it is left with none.
				ReCreateRoute( w_info );
			} );

			// The main-map copy of the same worker drops its item, is disabled and releases its
			// route node, so only the field copy moves while the field is open.
			Character main_character = m._getCharacter( Character.Type.Dog, character.id );
			main_character.ReleaseItem();
			main_character.SetEnabled( false );
			if ( main_character.node != null )
			{
				main_character.node.Release( main_character );
			}

			// クレープに居ても使ってないのでエラーが出るので、対策する
			int kitchen_id = ParttimeManager.GetUseKitchenID( data.main_area, character.id );
			// A plate still recorded for this worker is released by setting its user to -1.
			if ( kitchen_id != -1 )
			{
				data.SetUseKitchen( (int)( data.main_area ), kitchen_id, -1 );
			}

			Data.StoreData data_store = data.store_data[ (int)( data.main_area ) ];

			// ずれ込み対策
			if ( data.worker[ id ].state == ParttimeManager.eState.GO_COOKING )
			{
				// GO_COOKING workers go to Plate_2. COOKING workers go to Plate_1 or Plate_2 when
				// plates[0] or plates[1] lists them as use_chara, and to Plate_3 otherwise.
				character.SetPurpose( Target.Purpose.Plate_2 );
			}
			else if ( data.worker[ id ].state == ParttimeManager.eState.COOKING )
			{
				if ( id == data_store.plates[ 0 ].use_chara )
				{
					character.SetPurpose( Target.Purpose.Plate_1 );
				}
				else if ( id == data_store.plates[ 1 ].use_chara )
				{
					character.SetPurpose( Target.Purpose.Plate_2 );
				}
				else
				{
					character.SetPurpose( Target.Purpose.Plate_3 );
				}
			}
		}

		return character;
	}


	// --------------
	//  キッチン到着後判定
	// --------------
	public void ArriveAtCooking( Character character )
	{
		// Only workers marked EXIT act here. The field copy is removed from the field and from
		// workers, and the main copy is re-enabled with what its saved state calls for.
		WorkerInfo info = SearchWorker( character );

		// 退場予定ならフィールドから退場
		if ( info.state == WorkerInfo.eState.EXIT )
		{
			RemoveCharacter( info.dog.id );

			// Territoryに帰還させる
			Character character_parttimer = m._getCharacter( Character.Type.Dog, info.dog.id );

			// ワーカー情報から削除
			workers.Remove(info);
			info.dog = null;

			character_parttimer.ReleaseItem();
			character_parttimer.SetEnabled( true );

			if ( Common.IsGoHarvest( data.worker[ character_parttimer.id ].state ) )
			{
				// A harvest-bound worker gets its harvest purpose from
				// ParttimeManager.changePurpose and a basket; an eating worker gets a crepe of the
				// type the field copy was eating.
				character_parttimer.SetPurpose( ParttimeManager.changePurpose( data.main_area,data.worker[ character_parttimer.id ].state, character_parttimer.id ) );
				character_parttimer.AddItem( Item.Type.Basket );
			}
			else if ( data.worker[ character_parttimer.id ].state == ParttimeManager.eState.CREPE_EATING )
			{
				Item item = character_parttimer.AddItem( Item.Type.Crepe );
				item.SetCrepeType( character.eating_crepe);
			}
			else
			{
				// Any other state sends the worker back to the Wagon and resets its saved state to
				// NONE.
				character_parttimer.SetPurpose( Target.Purpose.Wagon );
				data.SetState( character.id, ParttimeManager.eState.NONE );
			}
		}
	}

	// -----
	//  客
	// -----
	private void MakeCustomer()
	{
		// Each ordering customer without a field copy is spawned at CrepeBuy_1, _2 or _3 to match
		// its order slot; a state that matches none of the three is skipped.
		for ( int i = 0; i < data.store_data[(int)( area )].order_customer.Count; i++ )
		{
			int chara_id = data.store_data[(int)( area )].order_customer[ i ];

			Data.StoreData.Customer info_customer = CustomerManager.GetCustomer( data.main_area, chara_id );

			// 注文はそれぞれ1,2,3で分かれてる
			if ( Common.IsOrder1( info_customer.state ) && SearchCustomer( chara_id ) == null )
			{
				AddCustomer( chara_id, Target.Purpose.CrepeBuy_1 );
			}
			else if ( Common.IsOrder2( info_customer.state ) && SearchCustomer( chara_id ) == null )
			{
				AddCustomer( chara_id, Target.Purpose.CrepeBuy_2 );
			}
			else if ( Common.IsOrder3( info_customer.state ) && SearchCustomer( chara_id ) == null )
			{
				AddCustomer( chara_id, Target.Purpose.CrepeBuy_3 );
			}
		}
	}


	// ----------
	//  客追加
	// ----------
	private void AddCustomer( int customer_id, Target.Purpose purpose )
	{
		Data.StoreData.Customer info = CustomerManager.GetCustomer( data.main_area, customer_id );

		// The field copy is sent to the order purpose and put in CrepeBuy state; the node it
		// reaches is then locked for it.
		Character customer = _addCharacter( customer_id, info.type, info.id, info.clothes, purpose );
		customer.SetPurpose( purpose );

		customer.state = Character.State.CrepeBuy;

		//最初はお客様が使うのでロック状態のまま
		customer.node.Use( customer );

		// The main-map copy stays hidden until ArriveAtcustomerExit or Close enables it again.
		Character main_customer = m._getCharacter( customer_id );
		main_customer.SetEnabled(false);
	}

	// ----------------
	//  キャラクター追加
	// ----------------
	public override Character _addCharacter( int customer_id, Character.Type type, int id, Clothes.Set clothes, Target.Purpose purpose )
	{
		Character character = base._addCharacter( customer_id, type, id, clothes, purpose );

		Utils.CheckAdd(customers, character);

		// 客へ
		if ( SearchCustomer( customer_id ) == null )
		{
			// First registration only: the copy faces down, wears the saved clothes, is masked,
			// gets a WAIT CustomerInfo and shows its food-request balloon.
			Data.StoreData.Customer info = CustomerManager.GetCustomer( data.main_area, customer_id );

			character.SetDir( Character.Dir.Down );
			character.AddClothesHead( info.clothes.head );
			character.AddClothesTops( info.clothes.tops );
			character.AddClothesBottoms( info.clothes.bottoms );

			character.FieldMask();

			character.SetGraphics();

			// クレープ客
			guests.Add( new CustomerInfo( character ) );

			CustomerInfo c_info = SearchCustomer( character );

			c_info.state = CustomerInfo.eState.WAIT;

			SetFeelLikeFood( character );
		}

		return character;
	}

	// ----------------
	//  食べたい物の吹き出し
	// ----------------
	private void SetFeelLikeFood( Character character )
	{
		Data.eFoodType food_type = CustomerManager.GetCustomer( data.main_area, character.customer_id ).request_food;

		// A customer with no request is given the area's popular food, and that choice is saved
		// through SetRequestFood so later balloons show the same food.
		if ( food_type == Data.eFoodType.NONE )
		{
			food_type = CustomerManager.GetPopularFood( data.main_area );
			data.SetRequestFood( data.main_area, character.customer_id, food_type );
		}

		// Foods outside the five mapped ones become Feels.Type.None, which MakeFeel still hands to
		// SetHarvest.
		Feels.Type type = GetFellsHarvest( food_type );

		MakeFeel( type, character );
	}


	// ----------------
	//  注文場所へ移動
	// ----------------
	public void GoOrder( int chara_id )
	{
		// 注文待機中に変更
		ChangeStateOrderGoWait( chara_id );

		// 移動先を指定
		Target.Purpose purpose = ChangeStateToPurpose( chara_id );

		// キャラクター生成
		Data.StoreData.Customer info = CustomerManager.GetCustomer( data.main_area, chara_id );
		// ChangeStateOrderGoWait has to run before ChangeStateToPurpose, which reads the WAIT
		// state it writes. Example: GO_PURCHASE_2 becomes WAIT_PURCHASE_2 and yields CrepeBuy_2;
		// the field copy enters at CustomerEnter and is then sent there.
		Character character = _addCharacter( chara_id, info.type, info.id, info.clothes, Target.Purpose.CustomerEnter );
		character.SetPurpose( purpose );

		// Removes the request balloon from the field copy; the lookup expects a child named feels.
		Feels feels = character.transform.Find("feels").GetComponent<Feels>();
		if ( feels != null )
		{
			Destroy( feels.gameObject );
			feels = null;
		}

		// The main copy is placed directly on the order node, with route and node set to it,
		// target cleared and gateway dropped. It is then hidden, so it is already in place when
		// enabled again.
		Character main_character = m._getCharacter( chara_id );
		main_character.SetPurpose( purpose );
		main_character.SetDir( Character.Dir.Right );//左ハンド

		//箱の中から出し移動

		Utils.SetPosition( main_character.transform, main_character.GetNodePos( purpose ) );

		main_character.node = main_character.GetPurposePos( purpose );
		main_character.route = main_character.node;
		main_character.target.Clear();
		main_character.gateway = null;
		main_character.SetEnabled(false);
	}


	// ---------
	//  終了時
	// ---------
	public void CatchCrepe( int customer_id, bool like_food )
	{
		// The customer must have a field entry. Both copies give up the order node so the next
		// customer can use it.
		CustomerInfo customer = SearchCustomer( customer_id );

		RouteNode exit_node = customer.guest.node;
		exit_node.Release( customer.guest );

		Character main_character = m._getCharacter( customer_id );
		main_character.ReleaseNode();

		Item item = customer.guest.AddItem( Item.Type.Crepe );
		item.SetCrepeType( customer.guest.eating_crepe);
		item.FieldCookingMask();

		// Marked EXIT and sent to CustomerEnter; ArriveAtcustomerExit removes the guest when it
		// gets there.
		customer.guest.SetPurpose( Target.Purpose.CustomerEnter );

		customer.state = CustomerInfo.eState.EXIT;

		Transform transform_feels = customer.guest.transform.Find("feels");
		if ( transform_feels != null )
		{
			Feels feels = transform_feels.GetComponent<Feels>();
			if ( feels != null )
			{
				Destroy( feels.gameObject );
				feels = null;
			}
		}

		// A liked crepe pays Price.BuyCrepe for the eaten crepe plus 5 experience; a disliked one
		// pays CustomerManager.DISLIKE_PRICE plus 2 experience.
		int bonus_coin = Price.BuyCrepe( customer.guest.eating_crepe );

		int bonus_experience = 5;
		if ( like_food == true )
		{
			MakeFeel( Feels.Type.Smile, customer.guest );
		}
		else
		{
			MakeFeel( Feels.Type.BitterSmile, customer.guest );
			bonus_coin = CustomerManager.DISLIKE_PRICE;
			bonus_experience = 2;
		}

		// The main copy receives a crepe of the same type, so it still carries one once it is
		// shown again.
		item = main_character.AddItem( Item.Type.Crepe );
		item.SetCrepeType( customer.guest.eating_crepe);

		// The coin effect starts 0.08 above the guest in m's space, is drawn on the Field layer at
		// m.last_order_in_layer, and tells UICoin the amount when it finishes.
		Vector2 t_pos = new Vector2( customer.guest.transform.position.x, customer.guest.transform.position.y + 0.08f );
		{
		Effect effect = Effect.Coin( bonus_coin, bonus_experience, m.transform.InverseTransformDirection( t_pos ), UI.GetUICoin(), Color.white );
		effect.SetLayer( LayerMask.NameToLayer( "Field" ) );
		effect.SetOrderInLayer( m.last_order_in_layer );

		// エフェクト終了時
		effect.AddFinishCallback(
			() =>
			{
				UICoin.FinishedEffectCoin( bonus_coin );
			}
			);
		}
	}


	// ---------
	//  退場先
	// ---------
	public void ArriveAtcustomerExit( Character character )
	{
		CustomerInfo info = SearchCustomer( character );

		// Only guests that CatchCrepe marked EXIT are removed; the main copy is enabled and
		// continues with CatchCrepe(false).
		if ( info.state == CustomerInfo.eState.EXIT )
		{
			//maskで被せ中
			Character char_customer = m._getCharacter( info.guest.customer_id );

			guests.Remove( info );
			RemoveCustomer( info.guest.customer_id );
			info.guest = null;

			char_customer.SetEnabled( true );

			char_customer.CatchCrepe( false );
		}
	}

	// ---------
	//  閉じる
	// ---------
	public override void Close( bool immediate = false )
	{
		// Set first so that Update and ArriveAtPlate stop reacting while the characters are being
		// moved.
		cooking_close = true;

		m.RemoveNativeAds();

		// Character状態イレギュラー修正
		for ( int i = 0; i < workers.Count; i++ )
		{
			WorkerInfo w_info = workers[i];
			Character main = m._getCharacter( Character.Type.Dog, w_info.dog.id );
			// Exiting workers are sent back the way ArriveAtCooking does it, except that the main
			// copy's node is also released when it returns to the Wagon.
			if ( w_info.state == WorkerInfo.eState.EXIT )
			{
				// Territoryに帰還させる

				if ( Common.IsGoHarvest( data.worker[ main.id ].state ) )
				{
					main.SetPurpose( ParttimeManager.changePurpose( data.main_area,data.worker[ main.id ].state, main.id ) );
					main.AddItem( Item.Type.Basket );
				}
				else
				{
					main.SetState( Character.State.None );
					data.SetState( main.id, ParttimeManager.eState.NONE );
					main.SetPurpose( Target.Purpose.Wagon );
					if ( main.node != null )
					{
						main.node.Release( main );
					}
				}

				main.SetEnabled( true );
			}
			else
			{
				// ワーカーで作業中

				// クレープに居ても使ってないのでエラーが出るので、対策する
				int plate_id = -1;
				// The worker's list index is tried as its plate: plate i is used when it has no
				// user, otherwise GetFreeKitchenID picks one. Example: the second worker (i = 1)
				// with plate 1 unused gets plate 1.
				if ( data.store_data[ (int)( data.main_area ) ].plates[ i ].use_chara == -1 )
				{
					plate_id = i;
				}
				else
				{
					plate_id = ParttimeManager.GetFreeKitchenID( data.main_area );
				}


				// The main copy is recorded as that plate's user, placed on it in COOKING state
				// with a beater, and faces the plate in the HARVEST, TOWN and HARBOR areas.
				data.SetUseKitchen( (int)( data.main_area ), plate_id, main.id );

				// 配置はクレープの上
				main.SetPurposePos( ParttimeManager.GetPurposeFromKitchenId( plate_id ) );
				data.SetState( main.id, ParttimeManager.eState.COOKING );
				main.AddItem( Item.Type.CookingBeater );


				//クレーク面にしゃがみ
				if ( data.main_area == Data.AreaData.eArea.HARVEST || data.main_area == Data.AreaData.eArea.TOWN )
				{
					//桟橋、ライスバーガー屋から
					main.SetDir( Character.Dir.Left );
				}
				else if ( data.main_area == Data.AreaData.eArea.HARBOR )
				{
					//港から
					main.SetDir( Character.Dir.Down );
				}
				//エンドロールは向きを気にしなくても良い
				main.SetPose( CharacterParts.Pose.Stay_1 );
				main.SetEnabled( true );
				main.SetState( Character.State.Cooking );
				main.SetGraphics();
			}
		}


		// クレープの客が注文場所に居る
		for ( int i = 0; i < guests.Count; i++ )
		{
			CustomerInfo c_info = guests[i];

			Character main = m._getCharacter( c_info.guest.customer_id );

			// Guests whose main copy cannot be found are skipped.
			if ( main != null )
			{
				// Leaving guests finish eating on the main map; waiting guests are enabled at
				// their plate's order node through CheckCustomerNode.
				if ( c_info.state == CustomerInfo.eState.EXIT )
				{
					main.SetEnabled( true );
					main.CatchCrepe( false );
				}
				else
				{
					// 注文待機場所まで移動させる

					int plate_id = CustomerManager.GetCustomerWaitKitchenId( data.main_area,  c_info.guest.customer_id );

					CheckCustomerNode( main, plate_id );

					// 配置はクレープの上
					main.SetEnabled( true );
					main.target.Clear();
					main.state = Character.State.CrepeBuy;

					//クレープ面にいるのでしゃがみ
					if ( data.main_area == Data.AreaData.eArea.HARVEST || data.main_area == Data.AreaData.eArea.TOWN )
					{
						main.SetDir( Character.Dir.Right );		//振り返り対策
					}
					else if ( data.main_area == Data.AreaData.eArea.HARBOR )
					{
						main.SetDir( Character.Dir.Up );		//振り返り対策
					}
					main.SetPose( CharacterParts.Pose.Stay_1 );
					main.SetGraphics();
				}
			}
		}

		// Restores the area BGM that Init replaced.
		Sound.PlayBgm( m.area, true );

		// The detail board is destroyed too, so no instance outlives the field.
		ButtonDisabled( price_board, 0, false );
		if(detail_price_board!=null)
		{
			Destroy( detail_price_board );
			detail_price_board = null;
		}

		base.Close( immediate );
	}


	// -------------
	//  予約状況チェック（ワーカー）
	// -------------
	private void CheckWorkerNode( Character character, int plate_id )
	{
		// Only a character with no node gets the plate purpose, and it claims that node only when
		// the node is not occupied.
		if ( character.node == null )
		{
			Target.Purpose purpose = ParttimeManager.GetPurposeFromKitchenId( plate_id );

			character.SetPurpose( purpose );

			// チェック後に設定されるので一時位置を取得
			RouteNode temp_node = character.GetPurposePos( purpose );

			if ( ! temp_node.IsOccupied( null ) )
			{
				character.node = temp_node;
				character.node.Use( character );
			}
		}
	}


	// -------------
	//  予約状況チェック（客）
	// -------------
	private void CheckCustomerNode( Character character, int plate_id )
	{
		// Keeps an existing node or takes the plate's order node. That node is recorded either
		// way, but it is locked with Use only when it is not already occupied.
		RouteNode temp_node = null;

		if ( character.node == null )
		{
			Target.Purpose purpose = CustomerManager.GetPurposeFromPlateID( plate_id );
			character.SetPurpose( purpose );

			temp_node = character.GetPurposePos( purpose );

			character.node = temp_node;
		}
		else
		{
			temp_node = character.node;
		}

		// 見えない話者から指定された位置が予約済みの場合がある
		if ( ! temp_node.IsOccupied( null ) )
		{
			character.node.Use( character );
		}
	}

	private void ChangeStateOrderGoWait( int customer_id )
	{
		// GO_PURCHASE_n becomes WAIT_PURCHASE_n for n from 1 to 3; any other state is left
		// unchanged.
		if ( CustomerManager.GetCustomer( data.main_area, customer_id ).state == Data.StoreData.Customer.eState.GO_PURCHASE_1 )
		{
			data.SetState( data.main_area, customer_id, Data.StoreData.Customer.eState.WAIT_PURCHASE_1 );
		}
		else if ( CustomerManager.GetCustomer( data.main_area, customer_id ).state == Data.StoreData.Customer.eState.GO_PURCHASE_2 )
		{
			data.SetState( data.main_area, customer_id, Data.StoreData.Customer.eState.WAIT_PURCHASE_2 );
		}
		else if ( CustomerManager.GetCustomer( data.main_area, customer_id ).state == Data.StoreData.Customer.eState.GO_PURCHASE_3 )
		{
			data.SetState( data.main_area, customer_id, Data.StoreData.Customer.eState.WAIT_PURCHASE_3 );
		}
	}

	private Target.Purpose ChangeStateToPurpose( int chara_id )
	{
		// WAIT_PURCHASE_1 and _2 map to CrepeBuy_1 and _2; every other state falls through to
		// CrepeBuy_3.
		if ( CustomerManager.GetCustomer( data.main_area, chara_id ).state == Data.StoreData.Customer.eState.WAIT_PURCHASE_1 )
		{
			return Target.Purpose.CrepeBuy_1;
		}
		else if ( CustomerManager.GetCustomer( data.main_area, chara_id ).state == Data.StoreData.Customer.eState.WAIT_PURCHASE_2 )
		{
			return Target.Purpose.CrepeBuy_2;
		}

		return Target.Purpose.CrepeBuy_3;
	}

	private int GetPurposeToKitchen( Target.Purpose purpose )
	{
		// CrepeBuy_1 gives plate 0 and CrepeBuy_2 plate 1; any other purpose gives 2.
		if ( purpose == Target.Purpose.CrepeBuy_1 )
		{
			return 0;
		}
		else if ( purpose == Target.Purpose.CrepeBuy_2 )
		{
			return 1;
		}

		return 2;
	}

	// -----
	//  吹き出し作成
	// -----
	public void MakeFeel( Feels.Type type, Character owner )
	{
		// Smile and BitterSmile use the reaction offset; every other type is drawn as a simple
		// food balloon at FeelHarvestPos.
		Feels feels = Feels.Create( m, owner );
		feels.FieldMask();

		if ( type == Feels.Type.Smile )
		{
			feels.SetSmile();
			feels.SetPosition( FeelPos );
		}
		else if ( type == Feels.Type.BitterSmile )
		{
			feels.SetBitterSmile();
			feels.SetPosition( FeelPos );
		}
		else
		{
			feels.SetHarvest( type );
			feels.SetBalloon( Feels.BalloonType.Simple );
			feels.SetPosition( FeelHarvestPos );
		}
	}

	// -------------
	//  要求クレープ種別　→　食べ物の種別へ自動変換
	// -------------
	public Feels.Type GetFellsHarvest( Data.eFoodType food_type )
	{
		// Five foods map to their own Feels type; anything else, NONE included, stays
		// Feels.Type.None.
		Feels.Type type = Feels.Type.None;

		if ( food_type == Data.eFoodType.STRAWBERRY )
		{
			type = Feels.Type.Strawberry;
		}
		else if ( food_type == Data.eFoodType.BANANA )
		{
			type = Feels.Type.Banana;
		}
		else if ( food_type == Data.eFoodType.GRAPE )
		{
			type = Feels.Type.Grape;
		}
		else if ( food_type == Data.eFoodType.FISH )
		{
			type = Feels.Type.Fish;
		}
		else if ( food_type == Data.eFoodType.MUSHROOM )
		{
			type = Feels.Type.Mushroom;
		}

		return type;
	}



	// ------------
	//  クレープを捨てる
	// ------------
	public void TrashCrepe( int chara_id, int plate_id )
	{
		// The plate is read from the main area, and chara_id must be a registered field worker.
		Data.StoreData.Crepe data_crepe = data.store_data[ (int)( data.main_area ) ].plates[ plate_id ].cook_crepe;

		WorkerInfo info = SearchWorker( chara_id );

		//今のキャラが占有してるはずだから解除
		if ( info.dog.node != null )
		{
			// The worker's node is released first whichever branch runs below.
			info.dog.node.Release( info.dog );
		}

		if ( IsTargetFront( info, plate_id ) )
		{
			// A burnt, unprotected crepe is cleaned, the beater is swapped for a burnt-crepe item,
			// and the worker heads to Trash, where ArriveTrash takes over.
			if ( data_crepe.state == Data.StoreData.Crepe.eState.BURNT && ! Crepe.IsProtectDragCrepe( plate_id ) )
			{
				CrepeManager.Clean( data_crepe );

				info.dog.ReleaseItem( Item.Type.CookingBeater );
				Item item = info.dog.AddItem( Item.Type.BurntedCrepe );
				item.FieldCookingMask();

				info.dog.SetPurpose( Target.Purpose.Trash );

				info.dog.SetFlopSpeech();
			}
			else
			{
				// At the plate but nothing to throw away: the worker returns to COOKING with a
				// beater and no targets.
				data.SetState( chara_id, ParttimeManager.eState.COOKING );

				Item item = info.dog.AddItem( Item.Type.CookingBeater );
				item.FieldCookingMask();
				ClearWorkerInfo( info );
			}
		}
		else
		{
			// Not at the plate yet: the plate is recorded, the worker walks there in GO_COOKING,
			// and the same decision is made on the next call.
			info.target_crepe = plate_id;
			info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( plate_id ) );
			data.SetState( chara_id, ParttimeManager.eState.GO_COOKING );

			Item item = info.dog.AddItem( Item.Type.CookingBeater );
			item.FieldCookingMask();
		}

		info.dog.SetGraphics();
	}

	public void TrashAnimPlay()
	{
		// Plays TrashGrowing from the start with the trash sound; ArriveTrash calls this right
		// after stopping the jump.
		Animation anim = transform.Find( "Wagon/Bg/FieldBg/trash" ).GetComponent<Animation>();
		Utils.Play( anim, "TrashGrowing", 1f, 0f );

		Sound.PlaySe( Sound.SeType.Trash );
	}

	// アニメーション終了時に呼ばれるコール
	public void _endTrashAnim()
	{
		// Clearing the flag lets CheckCrepeBurnt start a new jump on the next Update.
		trash_jump = false;
	}

	public void TrashJumpStop()
	{
		// Puts the parts sprite back at the resting position captured in Post, whatever the jump
		// left it at.
		SpriteRenderer trash_parts = transform.Find( "Wagon/Bg/FieldBg/trash/parts" ).GetComponent<SpriteRenderer>();

		trash_parts.transform.localPosition = trash_pos;
	}

	private void TrashJumpPlay()
	{
		// The flag is set before playing so that Update stops rescanning at once.
		trash_jump = true;

		Animation anim = transform.Find( "Wagon/Bg/FieldBg/trash" ).GetComponent<Animation>();
		Utils.Play( anim, "TrashJump", 1f, 0f );
	}

	// -----------
	//  ゴミ箱到着に呼ばれる
	// -----------
	public void ArriveTrash( Character character )
	{
		// The jump stops and the lid animation plays before the worker drops the burnt crepe.
		TrashJumpStop();

		TrashAnimPlay();

		WorkerInfo info = SearchWorker( character );

		info.dog.ReleaseItem();

		// もう一度焦げてるクレープを探す
		int plate_id = CheckBurntPlate();

		// With no other burnt plate that is free, the worker returns to plate 1 in GO_COOKING with
		// a beater.
		if ( plate_id == -1 )
		{
			plate_id = 1;
		}

		info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( plate_id ) );
		data.SetState( character.id, ParttimeManager.eState.GO_COOKING );

		Item item = info.dog.AddItem( Item.Type.CookingBeater );
		item.FieldCookingMask();
	}

	// ---------------------
	//  現状空のクレープで最小プレート番をリターン
	// ---------------------
	private int CheckBurntPlate()
	{
		// Returns the lowest burnt plate that is unprotected and not in use, else -1. Example:
		// plate 0 COMPLETE, plate 1 BURNT but used, plate 2 BURNT and free gives 2.
		for ( int i = 0; i < Data.PlateMax; i++ )
		{
			// 焼きすぎて、誰も使っていない割当を優先
			if ( data.store_data[ (int)( data.main_area ) ].plates[ i ].cook_crepe.state == Data.StoreData.Crepe.eState.BURNT && ( ! Crepe.IsProtectDragCrepe( i ) ) && ( ! ParttimeManager.IsUsedKitchen( data.main_area, i ) ) )
			{
				return i;
			}
		}

		return -1;
	}

	// ---------------------
	//  現状空のクレープで最小プレート番をリターン
	// ---------------------
	private int CheckCompletePlate()
	{
		// Same scan as CheckBurntPlate, but looking for COMPLETE plates.
		for ( int i = 0; i < Data.PlateMax; i++ )
		{
			// 焼けたて、誰も使っていない割当を優先
			if ( data.store_data[ (int)( data.main_area ) ].plates[ i ].cook_crepe.state == Data.StoreData.Crepe.eState.COMPLETE && ( ! Crepe.IsProtectDragCrepe( i ) ) && ( ! ParttimeManager.IsUsedKitchen( data.main_area, i ) ) )
			{
				return i;
			}
		}

		return -1;
	}

	// ------------
	//  クレープを作る準備
	// ------------
	public void MoveWorkerForCrepe( Character character, int plate_id )
	{
		WorkerInfo info = SearchWorker( character );

		// When the requested plate is the worker's own kitchen, it takes the crepe and eats it
		// straight away; otherwise it walks there and ArriveAtPlate decides.
		int kitchen_id = ParttimeManager.GetUseKitchenID( data.main_area, info.dog.id );
		info.target_crepe = plate_id;
		if ( kitchen_id == plate_id )
		{
			// 店番と同じなので、自命令して良い
			GetCompleteCrepe( info );
			info.dog.EatCrepeWorker();
		}
		else
		{
			info.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( plate_id ) );
		}
	}

	// -------------
	//  クレープを食べ終わる
	// -------------
	public void EndCrepeEating( Character character )
	{
		// With customers still ordering, the worker goes back to Plate_2 in GO_COOKING with a
		// beater; otherwise it is set to NONE and RemoveKitchen sends it out. The targets are
		// cleared in both cases.
		WorkerInfo info = SearchWorker( character );

		// 食べ終えた後
		if ( CustomerManager.IsOrderCustomer( data.main_area ) )
		{
			// 他に客がいるので戻る
			character.SetPurpose( Target.Purpose.Plate_2 );
			data.SetState( character.id, ParttimeManager.eState.GO_COOKING );
			Item item = character.AddItem( Item.Type.CookingBeater );
			item.FieldCookingMask();
		}
		else
		{
			// もう客がきていないなら店番へ
			data.worker[ character.id ].state = ParttimeManager.eState.NONE;
			RemoveKitchen( character );
		}

		ClearWorkerInfo( info );
	}

	// -----------
	//  食べる挙動を追加したい
	// -----------
	private void EatOrWork()
	{
		// 注意したいこととして、残っているクレーププレートを食べ足りない人が2人以上出ないように注意する
		if ( ParttimeManager.IsEatOK( area ) )
		{
		}
	}

	// ------------
	//  クレープ作り場所が不明な時のフォロー
	// ------------
	private void ReCreateRoute( WorkerInfo worker )
	{
		// Only a worker left with no purpose is sent on again; states between GO_FARM_STRAWBERRY and
		// FARM_MUSHROOM are treated as harvest work and leave the kitchen.
		if ( worker.dog.GetPurpose() == Target.Purpose.None )
		{
			// クレープ作り
			if ( data.worker[ worker.dog.id ].state == ParttimeManager.eState.COOKING )
			{
				// 経路不明ではないので、クレープ割当を再度処理する
				int plate_id = ParttimeManager.GetUseKitchenID( data.main_area, worker.dog.id );
				// The worker is re-routed to the kitchen it is assigned to, and GO_COOKING marks
				// it as on its way.
				worker.dog.SetPurpose( ParttimeManager.GetPurposeFromKitchenId( plate_id ) );

				data.SetState( worker.dog.id, ParttimeManager.eState.GO_COOKING );
			}
			else if ( data.worker[ worker.dog.id ].state >= ParttimeManager.eState.GO_FARM_STRAWBERRY && data.worker[ worker.dog.id ].state <= ParttimeManager.eState.FARM_MUSHROOM )
			{
				RemoveKitchen( worker.dog );
			}
			else if ( data.worker[ worker.dog.id ].state == ParttimeManager.eState.TRASH )
			{
				// The worker gets its burnt-crepe item back and heads to the trash again.
				Item item = worker.dog.AddItem( Item.Type.BurntedCrepe );
				item.FieldCookingMask();

				worker.dog.SetPurpose( Target.Purpose.Trash );
			}
		}

		// Redraws even when the worker already had a purpose and nothing above changed.
		worker.dog.SetGraphics();
	}


	// ------------------
	//  ワーカー検索
	// ------------------
	private WorkerInfo SearchWorker( int _id )
	{
		// Linear search that dereferences each entry's dog, so entries must keep a character while
		// they are in the list; null is returned when nothing matches.
		return workers.Find( w => w.dog.id == _id );
	}

	// ------------------
	//  ワーカー検索
	// ------------------
	private WorkerInfo SearchWorker( Character worker )
	{
		// Matches by reference, so only the field copy is found, never the main-map copy.
		return workers.Find( w => w.dog == worker );
	}


	// ------------------
	//  客検索
	// ------------------
	private CustomerInfo SearchCustomer( int _id )
	{
		// Matches on customer_id, which is also what the main-map lookup m._getCharacter uses.
		return guests.Find( w => w.guest.customer_id == _id );
	}

	// ------------------
	//  客検索
	// ------------------
	public CustomerInfo SearchCustomer( Character customer )
	{
		// Reference match on the field copy; returns null for characters that are not field
		// guests.
		return guests.Find( w => w.guest == customer );
	}

	// --------------
	//  クレープ値段表示を更新
	// --------------
	public bool PushedPriceBoard()
	{
		// Toggles the board: returns true when it creates the board and false when it destroys it.
		if ( detail_price_board == null )
		{
			detail_price_board = Utils.Load( "Prefab/UI/detail_price_board", GetTerritory( Territory.Type.Frame ).transform );

			return true;
		}
		else
		{
			Destroy( detail_price_board );
			detail_price_board = null;
		}

		return false;
	}

	private void CheckCrepeBurnt()
	{
		// Every burnt plate found in the scan calls TrashJumpPlay.
		for ( int i = 0; i < Data.PlateMax; i++ )
		{
			if ( data.store_data[ (int)( data.main_area ) ].plates[ i ].cook_crepe.state == Data.StoreData.Crepe.eState.BURNT )
			{
				TrashJumpPlay();
			}
		}
	}

	// クレープ所持判定
	public bool IsCrepeHolding( Data.eFoodType _food )
	{
		// Passing NONE returns true when any worker is empty-handed.
		for ( int i = 0; i < workers.Count; i++ )
		{
			if ( workers[i].crepe_food == _food )
			{
				return true;
			}
		}

		return false;
	}


    /// <summary>
    /// Field-side record for a customer: NEWTRAL when created, WAIT once registered, EXIT after
    /// CatchCrepe. reserve marks a handover that is in progress.
    /// </summary>
    [System.Serializable]
    public class CustomerInfo
    {
        public enum eState
        {
            NEWTRAL,
            WAIT,
            EXIT,
        }

		public eState state;
		public Character guest;
		public RouteNode target_node;
		public bool reserve;

		public CustomerInfo( Character guest )
		{
			this.guest = guest;
			state = eState.NEWTRAL;
			reserve = false;
		}

	}
    /// <summary>
    /// Field-side record for a worker: WORK on registration and EXIT when RemoveKitchen sends it
    /// out. target_crepe and target_customer hold -1 when unset, and crepe_food holds NONE when the
    /// worker is empty-handed.
    /// </summary>
    [System.Serializable]
    public class WorkerInfo
	{
		public enum eState
		{
			NEWTRAL,
			WORK,
			WAIT,
			EXIT,
		}

		public eState state;
		public Character dog;
		public RouteNode target_node;
		public float worktime;
		public int target_crepe = -1;
		public int target_customer = -1;
		public Data.eFoodType crepe_food;

		public WorkerInfo( Character dog )
		{
			this.dog = dog;
			state = eState.NEWTRAL;
			target_crepe = -1;
			crepe_food = Data.eFoodType.NONE;
			target_customer = -1;
		}
	}

}
