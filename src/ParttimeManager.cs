/*
 * Runs the simulated part-time workers of every hired store as a singleton MonoBehaviour that Init
 * creates and keeps across scene loads. Every static method reads through that instance, so Init
 * must run first. About once a second, Update walks each hired area's visiting workers. For each
 * worker it checks needs, advances the worker's saved eState by counting down turn_count, and,
 * when the worker is idle, picks kitchen, flyer or farm work from the customer counts, plate
 * states and fridge stock. Kitchen plates record their cook in use_chara, crepes move through the
 * plate states, and sales go straight into coins for the main area or are held per store and
 * collected every STOCK_TIME seconds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParttimeManager : MonoBehaviour
{
    /// <summary>
    /// The ACTION_* values are turn counts loaded into a worker's turn_count by
    /// ResetCharacterActionCount. Each one-second tick that reaches the matching CharaState* method
    /// lowers the count by one. For example, ACTION_GO_FARM = 10 keeps a worker on the way to the
    /// farm for ten ticks before harvesting starts.
    /// </summary>
    public const int ACTION_GO_BED = 3;
    public const int ACTION_GO_SHOWER = 3;
    public const int ACTION_CATERING = 8;
    public const int ACTION_GO_FARM = 10;
    public const int ACTION_FARMING = 3;
    public const int ACTION_RETRUN_FARM = 10;
    public const int ACTION_GO_COOKING = 5;
    public const int ACTION_GO_FLYER = 10;
    public const int ACTION_FLYER = 10;

    /// <summary>
    /// Compared with the Time.deltaTime total in Update. Once more than 300 seconds have built up,
    /// CheckStockSales collects the sales held by the other stores.
    /// </summary>
    public const float STOCK_TIME = 300;//5分
    /// <summary>
    /// Minimum usable fridge stock. CountFoodStock below this makes IsFoodStockLimit true, which
    /// sends an idle worker farming instead of handing out flyers.
    /// </summary>
    public const int LIMIT_FOOD_STOCK = 5;
    
    /// <summary>
    /// Customer threshold used against CountCustomer. Above 3, CheckFlyerWork sends the worker to
    /// the kitchen. Below 3 while two or more plates are occupied, CharaStateCooking lets a spare
    /// cook leave.
    /// </summary>
    public const int LIMIT_WAIT_CUSTOMER = 3;
    public const int EAT_OK = 2;

    private Manager m;
    private CustomerManager cm;
    private Data data;
    /// <summary>
    /// Singleton created on the first Init call and marked DontDestroyOnLoad. Static members
    /// dereference it directly, so any call before Init fails.
    /// </summary>
    private static ParttimeManager instance;
    /// <summary>
    /// Seconds built up toward the next worker tick. It is reset to zero, not reduced by one, so
    /// each tick gap is slightly longer than a second.
    /// </summary>
    private float update_count = 0;
    /// <summary>
    /// Seconds built up toward the next collection of held sales. It runs independently of
    /// update_count.
    /// </summary>
    private float stock_count = 0;
    /// <summary>
    /// Set in Init to data.worker itself. Because it is a list reference, instance.worker[i] and
    /// data.worker[i] are the same entries.
    /// </summary>
    private List<Data.Worker> worker;

    /// <summary>
    /// Indexed by the flyer skill level (skill[1]). A successful flyer round tries to create this
    /// many customers, so level 0 creates none even when the roll passes.
    /// </summary>
    public static readonly int[] tFLYER_GET_CUSTOMER = new int[] { 0, 1, 1, 1, 1, 1 };
    /// <summary>
    /// Baking time per cooking skill level (skill[0]), passed to CrepeManager.Baking. For example,
    /// a level 3 cook bakes with 7.
    /// </summary>
    public static readonly int[] tBAKED_TIME = new int[] { 10, 10, 8, 7, 6, 5 };
    /// <summary>
    /// Basket limits. Row 0 is for the main character and row 1 for every other worker, and the
    /// column is the harvest skill level (skill[2]). For example, a worker at level 2 holds 2
    /// items.
    /// </summary>
    public static readonly int[,] tHARVEST_MAX = new int[,] { { 3, 4, 5, 6, 7, 8 }, { 1, 1, 2, 3, 4, 5 } };

    public enum eWork
    {
        COOK,
        FARM,
        FLYER,
        MAX
    }

    /// <summary>
    /// Several checks depend on this order. CheckStatus treats SLEEPING through FILTHY as need
    /// states, the GO_FARM_* and FARM_* blocks are tested as ranges, and SetFarming pairs them by
    /// position in its branches. Inserting or moving values breaks those comparisons.
    /// </summary>
    public enum eState
    {
        INACTIVITY = -1,
        NONE = 0,
        SLEEPING,
        EATING,
        SHOWER,
        SLEEPY,
        HUNGRY,
        WAIT_CATERING,
        FILTHY,
        GO_COOKING,
        COOKING,
        GO_FLYER,
        FLYER,
        GO_FARM_STRAWBERRY,
        GO_FARM_BANANA,
        GO_FARM_GRAPE,
        GO_FARM_FISH,
        GO_FARM_MUSHROOM,
        FARM_STRAWBERRY,
        FARM_BANANA,
        FARM_GRAPE,
        FARM_FISH,
        FARM_MUSHROOM,
        TRASH,
        GO_VILLA,
        VILLA,
        CREPE_EATING,
        GIFT_CREPE,
        MAX
    }

    public enum eParameter
    {
        MOTIVATION,
        CLEANESS,
        HUNGRY,
        SLEEPINESS,
        MAX
    }

    /// <summary>
    /// On the first call this loads and instantiates the prefab, finds the CustomerManager and Data
    /// objects by name, shares the worker list and registers the resume callback. Later calls skip
    /// all of that.
    /// </summary>
    public static ParttimeManager Init(Manager m)
    {
        if(instance == null)
        {
            var original = (GameObject)Resources.Load("Prefab/Data/ParttimeManager");
            instance = Instantiate(original).GetComponent<ParttimeManager>();
            instance.name = original.name;
            instance.cm = GameObject.Find("CustomerManager").GetComponent<CustomerManager>();
            instance.data = GameObject.Find("Data").GetComponent<Data>();
            instance.worker = instance.data.worker;
            Manager.AddResumeCallback(instance.ResumeNotify);
            DontDestroyOnLoad(instance.gameObject);
        }
        // Runs on every call, not just the first, so the latest Manager argument replaces the
        // previous one.
        instance.m = m;
        // Called on every Init, so plate assignments held by workers who no longer visit that
        // store are cleared before any tick uses them.
        ComparisonVisitAndKitchen();
        return instance;
    }

    void Update()
    {
        // Both timers stop while the game is not running or a puzzle is open. Wagon appearance and
        // loading pause only the worker tick; the held-sales timer keeps counting.
        if(Manager.IsRunning() && !PuzzleManager.IsPuzzleMode())
        {
            if (!Manager.IsWagonAppearance() && Loading.state == Loading.State.None)
            {
                update_count += Time.deltaTime;
                if (CheckUpdateCount(update_count))
                {
                    update_count = 0;
                    // One pass over all hired areas. All of the turn counting in this class
                    // advances by one step per call.
                    CheckParttimerReg();
                }
            }

            stock_count += Time.deltaTime;
            if (CheckStockCount(stock_count))
            {
                stock_count = 0;
                // Collection for every area except the main one, which gets its coins immediately
                // in SetCrepeSales.
                CheckStockSales();
            }
        }
    }

    private bool CheckUpdateCount(float count)
    {
        if(count > 1)
        {
            return true;
        }
        return false;
    }

    private bool CheckStockCount(float count)
    {
        if (count > STOCK_TIME)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes NONE straight into data.worker for every worker visiting the area. This bypasses
    /// SetState, so the main character is reset too if it is listed.
    /// </summary>
    public void SetAllWorkerStateNone(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < data.store_data[(int)area_id].visit_parttimer.Count; i++)
        {
            var chara_id = data.store_data[(int)area_id].visit_parttimer[i];
            data.worker[chara_id].state = ParttimeManager.eState.NONE;
        }
    }

    /// <summary>
    /// Frees all Data.PlateMax plates of the area by setting use_chara to -1. It does not change
    /// any worker's state.
    /// </summary>
    public void RemoveKitchenAllWorker(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            data.SetUseKitchen((int)area_id, i, -1);
        }
    }

    /// <summary>
    /// Rebuilds the main area's visible workers from their saved states. Plates are cleared first,
    /// so in AddWorker each cook finds no held plate and takes the first free one. With two cooks
    /// listed, the first in visit_parttimer gets plate 0 and the second gets plate 1.
    /// </summary>
    public void RestoreWorkerFromState()
    {
        var store = data.store_data[(int)data.main_area];
        RemoveKitchenAllWorker(data.main_area);
        for (int i = 0;i < store.visit_parttimer.Count;i++)
        {
            var id = store.visit_parttimer[i];
            AddWorker(data.main_area, id);
        }
    }

    //--------------------------------------
    //パートタイマーのステートを復元する
    //--------------------------------------
    private void AddWorker(Data.AreaData.eArea area_id, int id)
    {

        // Maps the saved eState to a scene pose and target. Sleeping and sleepy workers head for
        // bed. Flyer and harvest workers get their item and are disabled as if away. Cooks are
        // placed at a plate, and any other state is reset to NONE.
        Data.Worker worker = data.worker[id];
        Character chara = Manager.GetCharacter(Character.Type.Dog, id);
        if (worker.state == eState.SLEEPING || worker.state == eState.SLEEPY)
        {
            // When SetPurpose returns false, the worker is forced into SLEEPING and plays the
            // sleep pose where it stands.
            bool result = chara.SetPurpose(Target.Purpose.Sleep);
            if (false == result)
            {
                data.SetState(id, eState.SLEEPING);
                chara.NextBehavior(Target.Purpose.Sleep, CharacterParts.Pose.Sleep_1, chara.dir);
            }
        }
        else if (Common.IsFlyer(worker.state))
        {
            data.SetState(id, eState.FLYER);
            chara.SetPurposePos(Target.Purpose.Flyers);
            chara.AddItem(Item.Type.Flyers);
            chara.SetEnabled(false);
        }
        else if (Common.IsHarvest(worker.state))
        {
            // A worker saved on the way to a farm is restored as already farming the same crop.
            // For example, GO_FARM_GRAPE becomes FARM_GRAPE, so it does not walk again after the
            // restart.
            if(worker.state >= eState.GO_FARM_STRAWBERRY && worker.state <= eState.GO_FARM_MUSHROOM)
            {
                data.SetState(id, SetFarming(worker.state));
            }
            chara.SetPurposePos(changePurpose(area_id, worker.state, id));
            chara.AddItem(Item.Type.Basket);
            chara.SetEnabled(false);
        }
        else if (Common.IsCooking(worker.state))
        {
            data.SetState(id, eState.COOKING);
            //再起動で料理人が4人になることがあるのをホンボー対策
            int kitchen_id = GetUseKitchenID(area_id, id);
            if (kitchen_id == -1)
            {
                kitchen_id = GetFreeKitchenID(area_id);
                data.SetUseKitchen((int)area_id, kitchen_id, id);
            }
            // The Wagon purpose is set before the plate purpose; keep both calls in this order.
            chara.SetPurposePos(Target.Purpose.Wagon);
            //  しごとばにいないキャラが、厨房に直接ワープした時にバグをはく
            chara.SetPurposePos(GetPurposeFromKitchenId(kitchen_id));
            // Cooks face down in the HARBOR area and left everywhere else.
            if (data.main_area == Data.AreaData.eArea.HARBOR)
            {
                chara.SetDir(Entity.Dir.Down);
            }
            else
            {
                chara.SetDir(Entity.Dir.Left);
            }
            chara.SetPose(CharacterParts.Pose.Stay_1);
            chara.SetState(Character.State.Cooking);
            chara.AddItem(Item.Type.CookingBeater);
        }
        else
        {
            // Any state not covered above becomes NONE, so the next tick runs the decision flow
            // again.
            worker.state = eState.NONE;
        }

        // Called after every branch, so the pose and items set above are drawn.
        chara.SetGraphics();
    }

    //-------------------------------------
    // 仕事場にいるパートタイマーを確認する
    //-------------------------------------
    public void CheckParttimerReg()
    {
        for (int i = 0;i < Data.AreaMax;i++)
        {
            //  雇用されていなかったら無視
            if (data.store_data[i].reg != 1)
            {
                continue;
            }

            // While furniture makeover is active, the store of the current wagon is left alone for
            // this tick.
            if(FurnitureController.IsMakeover() && Manager.IsCurrentWagon((Data.AreaData.eArea)i))
            {
                continue;
            }

            CrepeManager.Monitoring(data.store_data[i]);
            var count = data.store_data[i].visit_parttimer.Count;
            for (int j = 0;j < count;j++)
            {
                var chara_id = data.store_data[i].visit_parttimer[j];
                // Workers flagged preparing get no tick, so their turn counters and states stay
                // frozen until the flag clears.
                if(data.worker[chara_id].preparing)
                {
                    continue;
                }
                SetParttimerBehavior((Data.AreaData.eArea)i, chara_id);
            }
        }
    }

    //------------------------------------
    // パートタイマーの行動を決定する
    //------------------------------------
    private void SetParttimerBehavior(Data.AreaData.eArea area_id, int worker_id)
    {
        //  他店
        if (area_id != data.main_area || Manager.IsRestart())
        {
            // 仕事場行動 舞台上の人
            SetParttimerAction(area_id, worker_id);
        }
        else if(Manager.IsCurrent(area_id, worker_id))
        {
            // This branch is for a worker shown on stage in the main area. SetParttimerAction is
            // not called here. The state only sets the character's target, and only when the
            // character has no purpose.
            var character = instance.m._getCharacter(Character.Type.Dog, worker_id);
            if (character != null)
            {
                if (Target.Purpose.None == character.GetPurpose())
                {
                    SetParttimerPurpose(area_id, character);
                }
            }
        }
        else
        {
            // This branch is for a main-area worker who is not on stage. Villa workers regain
            // motivation first. Workers not inside an open field are simulated and given a target.
            // Workers in the cooking field are simulated only while COOKING and not carrying
            // anything. Other stores, or a restart, take the simulation-only path above.
            if (data.worker[worker_id].place == Data.ePlace.VILLA_AREA)
            {
                UpdataParameterVilla(worker_id);
            }
            var field = UI.GetField() as FieldCooking;
            if (!IsStayField(worker_id))
            {
                // 仕事場行動 舞台上の人
                SetParttimerAction(area_id, worker_id);
                SetWorkerPurpose(area_id, worker_id);
            }
            else
            {
                var character = Manager.GetCharacter(Character.Type.Dog, worker_id);
                if (
                       null != field
                    && data.worker[worker_id].state == ParttimeManager.eState.COOKING
                    && character.state != Character.State.Carry
               )
                {
                    SetParttimerAction(area_id, worker_id);
                    SetWorkerPurpose(area_id, worker_id);
                }
            }
        }
    }

    private void SetParttimerPurpose(Data.AreaData.eArea area_id,Character character)
    {
        // The target comes from the saved state through changePurpose. This can itself switch
        // WAIT_CATERING to EATING.
        Target.Purpose purpose = changePurpose(area_id, worker[character.id].state, character.id);
        Character.State chara_state = Character.PurposeToState(purpose);

        // The purpose is re-issued only when the target state is None or Move or differs from the
        // character's current state. Repeated ticks therefore do not restart an action that is
        // already running.
        if (Character.State.None == chara_state || Character.State.Move == chara_state || chara_state != character.state)
        {
            bool result = character.SetPurpose(purpose);
            // A failed Sleep purpose falls back to the Wagon. A successful flyer or harvest
            // purpose in the Store scene adds the going-out speech.
            if (!result && Target.Purpose.Sleep == purpose)
            {
                character.SetPurpose(Target.Purpose.Wagon);
            }
            else if (result && Manager.SceneType.Store == character.GetManager().scene_type)
            {
                if (Target.Purpose.Flyers == purpose || Target.IsHarvest(purpose))
                {
                    character.SetGoOutSpeech();
                }
            }
        }
    }

    /// <summary>
    /// The main character (main_id) is skipped. The needs check runs first and may replace the
    /// state. GetParttimerState then advances any state it handles. Only an unhandled state, with
    /// the worker at the visit area, enters the work decision.
    /// </summary>
    public static void SetParttimerAction(Data.AreaData.eArea area_id, int chara_id)
    {
        if (chara_id != instance.data.main_id)
        {
            CheckParttimerParameter(area_id, chara_id);
            var get_state = GetParttimerState(area_id, chara_id);
            if (!get_state && instance.worker[chara_id].place == Data.ePlace.VISIT_AREA)
            {
                SetParttimerStateFlow(area_id, chara_id);
            }
        }
    }

    /// <summary>
    /// Applies a target only when the worker is not inside an open field and is in the scene
    /// matching its place. While the jobs field is open, the character is looked up through the
    /// instance's manager instead of the static lookup.
    /// </summary>
    public static void SetWorkerPurpose(Data.AreaData.eArea area_id, int chara_id)
    {
        if (false == IsStayField(chara_id) && IsStayScene(chara_id))
        {
            Character character = null;
            if (UI.IsOpenJobsField())
            {
                character = instance.m._getCharacter(Character.Type.Dog, chara_id);
            }
            else
            {
                character = Manager.GetCharacter(Character.Type.Dog, chara_id);
            }

            if (null != character)
            {
                instance.SetParttimerPurpose(area_id, character);
            }
        }
    }

    /// <summary>
    /// True only when an open field other than Jobs lists a dog with this id. With no field open,
    /// the result is false.
    /// </summary>
    public static bool IsStayField(int chara_id)
    {
        var field = UI.GetField();
        if (null != field && field.type != Field.Type.Jobs)
        {
            for (int i = 0; i < field.dogs.Count; i++)
            {
                if (field.dogs[i].id == chara_id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Store scenes accept workers at VISIT_AREA and Villa scenes accept workers at VILLA_AREA.
    /// Every other combination is false.
    /// </summary>
    private static bool IsStayScene(int chara_id)
    {
        if (Manager.SceneType.Store == instance.m.scene_type && Data.ePlace.VISIT_AREA == instance.worker[chara_id].place)
        {
            return true;
        }
        if (Manager.SceneType.Villa == instance.m.scene_type && Data.ePlace.VILLA_AREA == instance.worker[chara_id].place)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Choice of work for an idle worker. When customers are ordering and nobody is in a kitchen
    /// state yet, this worker cooks; otherwise CheckFlyerWork weighs the options. With no orders
    /// and stock under LIMIT_FOOD_STOCK while a flyer is already out, it farms; in every other case
    /// it hands out flyers.
    /// </summary>
    private static void SetParttimerStateFlow(Data.AreaData.eArea area_id, int chara_id)
    {
        if(CustomerManager.IsOrderCustomer(area_id))
        {
            if(IsKitchenParttimer(area_id))
            {
                CheckFlyerWork(area_id, chara_id);
            }
            else
            {
                SetKitchenWork(area_id, chara_id);
            }
        }
        else
        {
            if(IsFlyerParttimer(area_id))
            {
                if (IsFoodStockLimit(area_id))
                {
                    SetGoingFarm(area_id, chara_id);
                }
                else
                {
                    SetFlyerWork(area_id, chara_id);
                }
            }
            else
            {
                SetFlyerWork(area_id, chara_id);
            }
        }
    }

    /// <summary>
    /// With a flyer already out: more than 3 customers sends this worker to cook, otherwise low
    /// stock sends it to farm, otherwise it also hands out flyers. Without a flyer out: a full
    /// waiting queue or more than 3 customers sends it to cook, otherwise it goes out with flyers.
    /// For example, a flyer out, 2 customers and 6 dishes leads to SetFlyerWork.
    /// </summary>
    private static void CheckFlyerWork(Data.AreaData.eArea area_id, int chara_id)
    {
        if (IsFlyerParttimer(area_id))
        {
            if(CustomerManager.CountCustomer(area_id) > LIMIT_WAIT_CUSTOMER)
            {
                SetKitchenWork(area_id, chara_id);
            }
            else if (IsFoodStockLimit(area_id))
            {
                SetGoingFarm(area_id, chara_id);
            }
            else
            {
                SetFlyerWork(area_id, chara_id);
            }
        }
        else
        {
            if (CustomerManager.CheckWaitCustomerMax(area_id))
            {
                SetKitchenWork(area_id, chara_id);
            }
            else if(CustomerManager.CountCustomer(area_id) > LIMIT_WAIT_CUSTOMER)
            {
                SetKitchenWork(area_id, chara_id);
            }
            else
            {
                SetFlyerWork(area_id, chara_id);
            }
        }
    }

    //-------------------------------------
    // 在庫管理スタッフ
    //	在庫いっぱいなら人員配置を見直す
    //	在庫が沢山いるなら料理人を減らす
    //-------------------------------------
    private static void CheckFoodStock(Data.AreaData.eArea area_id, int chara_id)
    {
        // 最小在庫限度を決める
        if (CountFoodStock(area_id) < LIMIT_FOOD_STOCK)
        {
            SetGoingFarm(area_id, chara_id);
        }
        else
        {
            SetState(chara_id, eState.NONE);
        }
    }

    /// <summary>
    /// True when usable stock is under the limit. For example, 4 dishes gives true and 5 gives
    /// false.
    /// </summary>
    private static bool IsFoodStockLimit(Data.AreaData.eArea area_id)
    {
        return (LIMIT_FOOD_STOCK > CountFoodStock(area_id));
    }

    /// <summary>
    /// Reuses a plate this worker already holds, or else takes the first free one, then records the
    /// worker on it. The five-turn walk starts, and CharaStateGoingCooking spends the first turn at
    /// once, so 4 remain after this call.
    /// </summary>
    private static void SetKitchenWork(Data.AreaData.eArea area_id, int chara_id)
    {
        int kitchen_id = GetUseKitchenID(area_id, chara_id);
        if (kitchen_id == -1)
        {
            kitchen_id = GetFreeKitchenID(area_id);
        }
        instance.data.SetUseKitchen((int)area_id, kitchen_id, chara_id);
        SetState(chara_id, eState.GO_COOKING);
        instance.data.ResetCharacterActionCount(chara_id, ACTION_GO_COOKING);
        CharaStateGoingCooking(area_id, chara_id);
    }

    /// <summary>
    /// Same pattern for flyers. ACTION_GO_FLYER is loaded and one turn is spent immediately,
    /// leaving 9 before FLYER starts.
    /// </summary>
    private static void SetFlyerWork(Data.AreaData.eArea area_id, int chara_id)
    {
        SetState(chara_id, eState.GO_FLYER);
        instance.data.ResetCharacterActionCount(chara_id, ACTION_GO_FLYER);
        CharaStateGoingFlyer(area_id, chara_id);
    }

    //------------------------------------
    // 厨房に行った後の行動を管理
    //------------------------------------
    public static bool CharaStateCooking(Data.AreaData.eArea area_id, int chara_id)
    {
        // One cooking tick. Hunger is charged first, then plates are checked in priority order. A
        // burnt crepe is thrown out. A complete crepe is handed to the field, eaten, or given to a
        // customer. A baked crepe gets a topping. An empty plate starts baking. Low stock, when
        // nobody farms, turns the cook into a farmer. Returns true when a plate in a checked state
        // was found, even if no action followed.
        var plate_id = -1;
        var order = instance.data.store_data[(int)area_id].order_customer.Count;
        UpdataParameterWork(area_id, chara_id, instance.data.worker[chara_id].state);

        var field = UI.GetField() as FieldCooking;

        // Burnt crepes come first, so a failed crepe frees its plate before anything else is
        // considered.
        if (CheckCrepeState(Data.StoreData.Crepe.eState.BURNT, area_id, chara_id, out plate_id))
        {
            TrashCrepe(area_id, plate_id, chara_id);
            return true;
        }
        if (CheckCrepeState(Data.StoreData.Crepe.eState.COMPLETE, area_id, chara_id, out plate_id))
        {
            if (null != field && IsStayField(chara_id))
            {
                field.TakeCompleteCrepe(chara_id, plate_id);
                return true;
            }
            else if (0 == order)
            {
                if (IsEatOK(area_id))
                {
                    EatCrepe(area_id, plate_id, chara_id);
                    return true;
                }
                else
                {
                    SetState(chara_id, eState.NONE);
                    RemoveKitchenParttimer(area_id, chara_id);
                    return true;
                }
            }
            // Reached only while orders exist. The crepe goes to a customer through FixCrepe.
            GiftCrepe(area_id, plate_id, chara_id);
            return true;
        }
        else if (CheckCrepeState(Data.StoreData.Crepe.eState.BAKED, area_id, chara_id, out plate_id) && 0 != order)
        {
            if (0 < CountFoodStock(area_id))
            {
                SetTopping(area_id, chara_id, plate_id);
                return true;
            }
            else if (false == IsFarmParttimer(area_id))
            {
                SetGoingFarm(area_id, chara_id);
                RemoveKitchenParttimer(area_id, chara_id);
                return true;
            }
        }
        // A crepe is still baking but the fridge is empty and nobody farms, so the cook leaves for
        // the farm rather than wait.
        if (CheckCrepeState(Data.StoreData.Crepe.eState.BAKING, area_id, chara_id, out plate_id) && 0 == CountFoodStock(area_id)
            && false == IsFarmParttimer(area_id))
        {
            SetGoingFarm(area_id, chara_id);
            RemoveKitchenParttimer(area_id, chara_id);
            return true;
        }
        // Empty plate. With no orders, the cook leaves. When crepes in progress already cover the
        // orders, the cook either leaves for the farm (no stock and no farmer) or steps out if
        // fewer than 3 customers remain and at least 2 plates are occupied. Otherwise it bakes
        // while any stock exists and farms when none does.
        if (CheckCrepeState(Data.StoreData.Crepe.eState.NONE, area_id, chara_id, out plate_id))
        {
            if (0 == order)
            {
                SetState(chara_id, eState.NONE);
                RemoveKitchenParttimer(area_id, chara_id);
            }
            else if (CompareOrderCrepe(area_id))
            {
                if (0 == CountFoodStock(area_id))
                {
                    if (false == IsFarmParttimer(area_id))
                    {
                        SetGoingFarm(area_id, chara_id);
                        RemoveKitchenParttimer(area_id, chara_id);
                    }
                }
                else
                {
                    if (CustomerManager.CountCustomer(area_id) < LIMIT_WAIT_CUSTOMER &&
                        2 <= CountKitchenParttimer(area_id))
                    {
                        SetState(chara_id, eState.NONE);
                        RemoveKitchenParttimer(area_id, chara_id);
                    }
                }
            }
            else if (CompareFoodStock(area_id))
            {
                StartCooking(area_id, chara_id, plate_id);
            }
            else if(0 < CountFoodStock(area_id))
            {
                StartCooking(area_id, chara_id, plate_id);
            }
            else
            {
                SetGoingFarm(area_id, chara_id);
                RemoveKitchenParttimer(area_id, chara_id);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds the first plate in the given state whose crepe is not being dragged. While the cooking
    /// field is open, the field must also confirm the state for this worker, or the search moves
    /// on. plate_id is -1 when nothing matches.
    /// </summary>
    public static bool CheckCrepeState(Data.StoreData.Crepe.eState crepe_state,Data.AreaData.eArea area_id,int worker_id,out int plate_id)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            if (instance.data.store_data[(int)area_id].plates[i].cook_crepe.state == crepe_state
                && false == Crepe.IsProtectDragCrepe(i)
                )
            {
                var field = UI.GetField() as FieldCooking;
                if (null != field)
                {
                    if (field.CrepeStateInField(crepe_state, worker_id, i))
                    {
                        plate_id = i;
                        return true;
                    }
                }
                else
                {
                    plate_id = i;
                    return true;
                }

            }
        }
        plate_id = -1;
        return false;
    }

    /// <summary>
    /// Like CheckCrepeState but without the field check or a worker. Returns the first matching
    /// undragged plate, or -1.
    /// </summary>
    public static int GetPlateId(Data.StoreData.Crepe.eState crepe_state, Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            if (instance.data.store_data[(int)area_id].plates[i].cook_crepe.state == crepe_state
                && false == Crepe.IsProtectDragCrepe(i)
                )
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// True when any undragged plate is in one of the mid-baking states JUST_BEFORE, SET_CREPE,
    /// TOP_HALF or FLIP.
    /// </summary>
    private static bool IsBakingCrepe(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            var plate = instance.data.store_data[(int)area_id].plates[i];
            if ((
                Data.StoreData.Crepe.eState.JUST_BEFORE == plate.cook_crepe.state ||
                Data.StoreData.Crepe.eState.SET_CREPE == plate.cook_crepe.state ||
                Data.StoreData.Crepe.eState.TOP_HALF == plate.cook_crepe.state ||
                Data.StoreData.Crepe.eState.FLIP == plate.cook_crepe.state
                ) && false == Crepe.IsProtectDragCrepe(i))
            {
                return true;
            }
        }
        return false;
    }

    //------------------------------
    // 厨房パートタイマーをカウント
    //------------------------------
    private static int CountKitchenParttimer(Data.AreaData.eArea area_id)
    {
        // Counts occupied plates (use_chara other than -1), not worker states, so a worker still
        // walking to a plate it holds already counts.
        var count = 0;
        for(int i = 0;i < Data.PlateMax;i++)
        {
            if(instance.data.store_data[(int)area_id].plates[i].use_chara != -1)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// True when usable stock is positive and at least the waiting plus ordering customers. For
    /// example, stock 4 with 2 waiting and 1 ordering gives true, and stock 0 always gives false.
    /// </summary>
    private static bool CompareFoodStock(Data.AreaData.eArea area_id)
    {
        var store = instance.data.store_data[(int)area_id];
        var customer = store.wait_customer.Count + store.order_customer.Count;
        var stock = CountFoodStock(area_id);
        return (0 < stock && stock >= customer);
    }

    /// <summary>
    /// True when the undragged plates holding a COMPLETE, BAKED or BAKING crepe number at least the
    /// ordering customers. With no orders, it is always true.
    /// </summary>
    private static bool CompareOrderCrepe(Data.AreaData.eArea area_id)
    {
        var store = instance.data.store_data[(int)area_id];
        var order_customer = store.order_customer.Count;
        var count = 0;
        for (int i = 0; i < Data.PlateMax; i++)
        {
            if (store.plates[i].cook_crepe.state == Data.StoreData.Crepe.eState.COMPLETE ||
                store.plates[i].cook_crepe.state == Data.StoreData.Crepe.eState.BAKED ||
                store.plates[i].cook_crepe.state == Data.StoreData.Crepe.eState.BAKING)
            {
                if (false == Crepe.IsProtectDragCrepe(i))
                {
                    count++;
                }
            }
        }
        return (order_customer <= count);
    }

    /// <summary>
    /// Adds up every fridge slot's count and subtracts one for each slot whose food is being
    /// dragged. For example, slots of 3 and 2 with the second dragged give 4.
    /// </summary>
    private static int CountFoodStock(Data.AreaData.eArea area_id)
    {
        var count = 0;
        for (int i = 0;i < instance.data.store_data[(int)area_id].fridge.dishes.Count;i++)
        {
            count += instance.data.store_data[(int)area_id].fridge.dishes[i].count;
            if (Food.IsProtectDragFood(i))
            {
                count--;
            }
        }
        return count;
    }

    //--------------------
    // 失敗したクレープを捨てる
    //--------------------
    private static void TrashCrepe(Data.AreaData.eArea area_id,int plate_id,int chara_id)
    {
        // Inside an open cooking field, the worker enters TRASH and the field handles disposal.
        // Otherwise the plate is reset to NONE at once.
        var field = UI.GetField() as FieldCooking;
        if (null != field && IsStayField(chara_id))
        {
            instance.data.worker[chara_id].state = eState.TRASH;
            field.TrashCrepe(chara_id, plate_id);
        }
        else
        {
            instance.data.SetCrepeState((int)area_id, plate_id, Data.StoreData.Crepe.eState.NONE);
        }
    }

    //-----------------------------
    // クレープを食べる（満足度上げる）
    //-----------------------------
    private static void EatCrepe(Data.AreaData.eArea area_id,int plate_id,int chara_id)
    {
        // The topping is read before the plate is cleared, because the eating animation needs it.
        var topping = instance.data.store_data[(int)area_id].plates[plate_id].cook_crepe.food_type;
        var character = Manager.GetCharacter(Character.Type.Dog, chara_id);
        if (null != character)
        {
            character.SetState(Character.State.CrepeEating);
        }
        // For a worker on stage, the plate is cleared, the state becomes CREPE_EATING, the plate
        // is released and eating starts right away. For a worker in the cooking field, the field
        // moves the worker to the crepe instead. When neither applies, only the character state
        // set above changes.
        if (Manager.IsCurrent(area_id, chara_id))
        {
            character.SetEatingCrepe(topping);
            instance.data.SetCrepeState((int)area_id, plate_id, Data.StoreData.Crepe.eState.NONE);
            instance.data.SetState(chara_id, eState.CREPE_EATING);
            RemoveKitchenParttimer(area_id, chara_id);
            character.EatCrepeWorker();
        }
        else
        {
            var field = UI.GetField() as FieldCooking;
            if(null != field && IsStayField(chara_id))
            {
                instance.data.SetState(chara_id, eState.CREPE_EATING);
                RemoveKitchenParttimer(area_id, chara_id);
                field.MoveWorkerForCrepe(character, plate_id);
            }
        }
    }

    public static void GiftCrepe(Data.AreaData.eArea area_id, int plate_id, int chara_id, Data.eFoodType topping = Data.eFoodType.NONE)
    {
        // Callers without a topping get the one stored on the plate.
        if (topping == Data.eFoodType.NONE)
        {
            topping = instance.data.store_data[(int)area_id].plates[plate_id].cook_crepe.food_type;
        }
        var get_gold = 0;

        int customer_id;
        get_gold = instance.cm.FixCrepe(area_id, topping, out customer_id);
        // A return of -1 from FixCrepe leaves coins, plate and save untouched. Any other value is
        // booked through SetCrepeSales, after which the plate is emptied and saved.
        if (-1 != get_gold)
        {
            SetCrepeSales(area_id, customer_id, get_gold);
            instance.data.SetCrepeState((int)area_id, plate_id, Data.StoreData.Crepe.eState.NONE);
            instance.data.SetCrepeTopping((int)area_id, plate_id, Data.eFoodType.NONE);
            instance.data.Save();
            var field = UI.GetField();
            // Only the cooking field shows the service speech, and only for a worker present in
            // that field.
            if (null != field && Field.Type.Cooking == field.type)
            {
                var character = field._getCharacter(Character.Type.Dog, chara_id);
                if(null != character)
                {
                    character.SetCustomerServiceSpeech();
                }
            }
        }
    }

    public static void GiftCrepeConfirmCustomer(Data.AreaData.eArea area_id, int plate_id, int worker_id, int customer_id, Data.eFoodType topping)
    {
        var get_gold = 0;

        // Used when the customer is already chosen. The returned gold is booked as given, and only
        // the plate's topping is cleared here, not its state.
        get_gold = instance.cm.FixCrepeConfirmCustomer(area_id, topping, customer_id);
        SetCrepeSales(area_id, customer_id, get_gold);
        instance.data.SetCrepeTopping((int)area_id, plate_id, Data.eFoodType.NONE);
        instance.data.Save();
        
        var field = UI.GetField();
        if (null != field && Field.Type.Cooking == field.type)
        {
            var character = field._getCharacter(Character.Type.Dog, worker_id);
            if (null != character)
            {
                character.SetCustomerServiceSpeech();
            }
        }
    }

    /// <summary>
    /// Serving from the main flow with a chosen customer index. Coins are credited directly,
    /// without the held-sales path or the coin effect, and then the plate is cleared and saved.
    /// </summary>
    public static void GiftCrepeMain(Data.AreaData.eArea area_id, int plate_id, int customer_index)
    {
        var topping = instance.data.store_data[(int)area_id].plates[plate_id].cook_crepe.food_type;
        var get_gold = 0;

        int customer_id;
        get_gold = instance.cm.FixCrepe(area_id, topping, out customer_id, customer_index);

        if (-1 != get_gold)
        {
            instance.data.SetCoinCount(instance.data.coin + get_gold);
            SetTotalCoin(get_gold);
            instance.data.SetCrepeState((int)area_id, plate_id, Data.StoreData.Crepe.eState.NONE);
            instance.data.SetCrepeTopping((int)area_id, plate_id, Data.eFoodType.NONE);
            instance.data.Save();
        }
    }

    private static void SetCrepeSales(Data.AreaData.eArea area_id,int customer_id , int money)
    {
        // Sales in the main area outside a restart go straight into coins, and any held amount for
        // this area is reset to 0. The flying coin effect is played only when the cooking field is
        // closed.
        if (area_id == instance.data.main_area && !Manager.IsRestart())
        {
            instance.data.SetCoinCount(instance.data.coin + money);
            SetTotalCoin(money);
            instance.data.SetStockSales(area_id, 0);
            var field = UI.GetField() as FieldCooking;
            if (null == field )
            {
                var character = instance.m._getCharacter(customer_id);
                var effect = Effect.Coin(money, 1, instance.m.transform.InverseTransformPoint(character.transform.position), UI.GetUICoin(), Color.white);
                effect.SetLayer(LayerMask.NameToLayer("Default"));
                effect.SetOrderInLayer(instance.m.last_order_in_layer);
                effect.AddFinishCallback(() => UICoin.FinishedEffectCoin(money));
            }
        }
        else
        {
            //  他のお店に納品しているときはストック
            int sales = instance.data.store_data[(int)area_id].stock_sales;
            // Other stores build up their sales. For example, 30 held plus a 12-coin sale stores
            // 42 until GetStockSales collects it.
            sales += money;
            instance.data.SetStockSales(area_id, sales);
        }
        instance.data.Save();
    }
    
    public static void GetStockSales(Data.AreaData.eArea area_id)
    {
        int sales = instance.data.store_data[(int)area_id].stock_sales;
        // Nothing happens for zero or negative amounts. Otherwise the amount moves into coins, the
        // held value is zeroed and saved, and the payment notice is shown.
        if (0 < sales)
        {
            instance.data.SetCoinCount(instance.data.coin + sales);
            SetTotalCoin(sales);
            instance.data.SetStockSales(area_id, 0);
            instance.data.Save();
            //  他のお店でお金をもらいました通知

            UI.SetPayment(area_id, sales);
        }
    }

    private void CheckStockSales()
    {
        for (int i = 0;i < Data.AreaMax;i++)
        {
            // The main area is skipped because its sales never build up here.
            if ((int)data.main_area != i)
            {
                GetStockSales((Data.AreaData.eArea)i);
            }
        }
    }

    //--------------------
    // トッピングを決定
    //--------------------
    private static void SetTopping(Data.AreaData.eArea area_id,int chara_id, int plate_id)
    {
        // The crepe is marked COMPLETE in the same step as the topping, so the next cooking tick
        // sees it as ready to serve.
        var topping = PickTopping(area_id, chara_id);
        instance.data.SetCrepeTopping((int)area_id, plate_id, topping);
        instance.data.SetCrepeState((int)area_id, plate_id, Data.StoreData.Crepe.eState.COMPLETE);
    }

    /// <summary>
    /// Chooses which fridge food tops a baked crepe and removes one of it from the fridge. Orders
    /// already covered by finished crepes, including those held by field workers, are left aside.
    /// The first remaining order whose food has usable stock is taken. If none qualifies, the slot
    /// with the highest usable count wins, with the lowest index on ties.
    /// </summary>
    private static Data.eFoodType PickTopping(Data.AreaData.eArea area_id,int chara_id)
    {
        var pick_food = Data.eFoodType.NONE;
        var store = instance.data.store_data[(int)area_id];

        var fridge_count = new int[Data.DishMax];
        var order_crepe_list = new List<Data.eFoodType>();

        for (int i = 0; i < store.order_customer.Count; i++)
        {
            var customer_id = store.order_customer[i];
            var food = CustomerManager.GetCustomer(area_id, customer_id).request_food;
            order_crepe_list.Add(food);
        }

        var complete_list = new List<Data.eFoodType>(instance.CompleteCrepeList(area_id));
        var order_list = new List<Data.eFoodType>();
        //  今ある料理済みクレープからオーダーと合致するものを抜く
        for (int i = 0; i < order_crepe_list.Count; i++)
        {
            // Remove drops a single occurrence. Two STRAWBERRY orders with one finished STRAWBERRY
            // crepe therefore leave one STRAWBERRY in order_list.
            if (complete_list.Contains(order_crepe_list[i]))
            {
                complete_list.Remove(order_crepe_list[i]);
            }
            else
            {
                order_list.Add(order_crepe_list[i]);
            }
        }

        for (int fridge_id = 0; fridge_id < Data.DishMax; fridge_id++)
        {
            fridge_count[fridge_id] = store.fridge.dishes[fridge_id].count;
            if (Food.IsProtectDragFood(fridge_id))
            {
                //  掴んでいるものは省く
                fridge_count[fridge_id]--;
            }
        }

        //  出来上がっているクレープ以外のオーダーが入ってきてしまったら
        for (int i = 0; i < order_list.Count; i++)
        {
            for (int fridge_id = 0; fridge_id < Data.DishMax; fridge_id++)
            {
                // Example: order_list [BANANA] with a BANANA slot holding 1 undragged item removes
                // that item and returns BANANA. Fridge.UpdateFlow plays only in the main area.
                if (store.fridge.dishes[fridge_id].type == order_list[i] &&
                   fridge_count[fridge_id] > 0)
                {
                    store.fridge.Del(area_id, fridge_id);
                    if (area_id == instance.data.main_area)
                    {
                        var type = new List<Data.eFoodType> { order_list[i] };
                        var id = new List<int> { fridge_id };
                        Fridge.UpdateFlow(chara_id, id, type);
                    }
                    return order_list[i];
                }
            }
        }

        // その他の料理
        var max = Mathf.Max(fridge_count);
        for (int i = 0; i < Data.DishMax; i++)
        {
            if (max == fridge_count[i])
            {
                pick_food = store.fridge.dishes[i].type;
                store.fridge.Del(area_id, i);
                if (area_id == instance.data.main_area)
                {
                    var type = new List<Data.eFoodType> { pick_food };
                    var id = new List<int> { i };
                    Fridge.UpdateFlow(chara_id, id, type);
                }
                break;
            }
        }
        return pick_food;
    }

    /// <summary>
    /// Collects the toppings of all COMPLETE plates, plus the crepe food carried by each cooking
    /// field worker. Duplicates are kept.
    /// </summary>
    private List<Data.eFoodType> CompleteCrepeList(Data.AreaData.eArea area_id)
    {
        var store = instance.data.store_data[(int)area_id];
        var complete = new List<Data.eFoodType>();
        for (int j = 0; j < Data.PlateMax; j++)
        {
            if (store.plates[j].cook_crepe.state == Data.StoreData.Crepe.eState.COMPLETE)
            {
                complete.Add(store.plates[j].cook_crepe.food_type);
            }
        }

        var field = UI.GetField() as FieldCooking;
        if (null != field)
        {
            for (int i = 0;i < field.workers.Count; i++)
            {
                if (Data.eFoodType.NONE != field.workers[i].crepe_food)
                {
                    complete.Add(field.workers[i].crepe_food);
                }
            }
        }

        return complete;
    }

    /// <summary>
    /// True when no plate carries this food type and the cooking field is not holding a crepe of
    /// it.
    /// </summary>
    private static bool IsUnOrderTopping(Data.AreaData.eArea area_id, Data.eFoodType food)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            Data.StoreData store = instance.data.store_data[(int)area_id];
            if (store.plates[i].cook_crepe.food_type == food)
            {
                return false;
            }
        }

        var field = UI.GetField() as FieldCooking;
        if (null != field && field.IsCrepeHolding(food))
        {
            return false;
        }

        return true;
    }

    //--------------------
    // 調理開始
    //--------------------
    private static void StartCooking(Data.AreaData.eArea area_id,int chara_id,int plate_id)
    {
        // Baking time comes from the worker's cooking skill level through tBAKED_TIME.
        int min = tBAKED_TIME[instance.worker[chara_id].skill[0].level];
        Data.StoreData.Crepe crepe = instance.data.store_data[(int)area_id].plates[plate_id].cook_crepe;
        if (-1 != plate_id)
        {
            CrepeManager.Baking(crepe, min);
        }
        else
        {
            SetState(chara_id, eState.NONE);
            RemoveKitchenParttimer(area_id, chara_id);
        }
    }

    /// <summary>
    /// Returns the first plate whose crepe state is NONE, or -1 when all are busy. Unlike
    /// GetFreeKitchenID, it ignores use_chara.
    /// </summary>
    private static int GetEmptyPlate(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < Data.PlateMax; i++)
        {
            Data.StoreData store = instance.data.store_data[(int)area_id];
            if (store.plates[i].cook_crepe.state == Data.StoreData.Crepe.eState.NONE)
            {
                return i;
            }
        }
        return -1;
    }

    //----------------
    // 仕事場パートタイマー
    //----------------
    private static bool IsKitchenParttimer(Data.AreaData.eArea area_id)
    {
        // True when any visiting worker is in GO_COOKING, COOKING, TRASH, GIFT_CREPE or
        // CREPE_EATING.
        for (int i = 0; i < instance.data.store_data[(int)area_id].visit_parttimer.Count; i++)
        {
            int worker_id = instance.data.store_data[(int)area_id].visit_parttimer[i];
            if (ParttimeManager.eState.GO_COOKING == instance.worker[worker_id].state ||
                ParttimeManager.eState.COOKING == instance.worker[worker_id].state ||
                ParttimeManager.eState.TRASH == instance.worker[worker_id].state ||
                ParttimeManager.eState.GIFT_CREPE == instance.worker[worker_id].state ||
                ParttimeManager.eState.CREPE_EATING == instance.worker[worker_id].state)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any visiting worker is in GO_FLYER or FLYER.
    /// </summary>
    private static bool IsFlyerParttimer(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < instance.data.store_data[(int)area_id].visit_parttimer.Count; i++)
        {
            int worker_id = instance.data.store_data[(int)area_id].visit_parttimer[i];
            if (ParttimeManager.eState.GO_FLYER == instance.worker[worker_id].state ||
                ParttimeManager.eState.FLYER == instance.worker[worker_id].state)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A worker counts as farming while in a harvest state or while still carrying anything in the
    /// basket.
    /// </summary>
    private static bool IsFarmParttimer(Data.AreaData.eArea area_id)
    {
        for (int i = 0; i < instance.data.store_data[(int)area_id].visit_parttimer.Count; i++)
        {
            int worker_id = instance.data.store_data[(int)area_id].visit_parttimer[i];
            if (Common.IsHarvest(instance.worker[worker_id].state))
            {
                return true;
            }
            if(IsFoodStockWorker(worker_id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when any basket entry is not NONE.
    /// </summary>
    private static bool IsFoodStockWorker(int chara_id)
    {
        for (int i = 0; i < instance.data.worker[chara_id].harvest.Count; i++)
        {
            if (Data.eFoodType.NONE != instance.data.worker[chara_id].harvest[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same rule as IsFarmParttimer, but it counts every matching worker instead of stopping at the
    /// first.
    /// </summary>
    private static int CountFarmParttimer(Data.AreaData.eArea area_id)
    {
        var count = 0;
        for (int i = 0; i < instance.data.store_data[(int)area_id].visit_parttimer.Count; i++)
        {
            int worker_id = instance.data.store_data[(int)area_id].visit_parttimer[i];
            if (Common.IsHarvest(instance.worker[worker_id].state))
            {
                count++;
            }
            else if(IsFoodStockWorker(worker_id))
            {
                count++;
            }
        }
        return count;
    }

    //--------------------
    // 満足度と体力の確認
    //--------------------
    private static void CheckParttimerParameter(Data.AreaData.eArea area_id,int chara_id)
    {
        // An INACTIVITY worker is treated as NONE here and written back as NONE, so it enters the
        // decision flow on this same tick.
        eState old_state = instance.worker[chara_id].state;
        eState state = old_state;
        if(eState.INACTIVITY == state)
        {
            state = ParttimeManager.eState.NONE;
        }
        // A worker already in SLEEPING through FILTHY keeps that state, so an empty stat does not
        // restart the countdown.
        var is_status = CheckStatus(state);
        if(false == is_status)
        {
            // Status slots follow the Add* helpers used below: [0] hunger, [1] sleepiness, [2]
            // cleanliness. Cleanliness is checked first, then sleepiness, then hunger. For
            // example, [2] = 0 and [0] = 0 gives FILTHY.
            if (0 == instance.worker[chara_id].status[2]) //汚い
            {
                state = eState.FILTHY;
                instance.data.ResetCharacterActionCount(chara_id, ACTION_GO_SHOWER);
            }
            else if (0 == instance.worker[chara_id].status[1])
            {
                state = eState.SLEEPY;
                instance.data.ResetCharacterActionCount(chara_id, ACTION_GO_BED);
            }
            else if (0 == instance.worker[chara_id].status[0])
            {
                state = eState.HUNGRY;
                instance.data.ResetCharacterActionCount(chara_id, ACTION_CATERING);
            }
        }
        // Any change of state releases the worker's plate, so a cook who gets hungry frees the
        // kitchen.
        if(state != old_state)
        {
            RemoveKitchenParttimer(area_id, chara_id);
        }
        SetState(chara_id, state);
    }

    private static bool CheckStatus(eState chara_state)
    {
        if(ParttimeManager.eState.SLEEPING <= chara_state && ParttimeManager.eState.FILTHY >= chara_state)
        {
            return true;
        }
        return false;
    }

    //--------------------
    // パートタイマーのステート確認
    //--------------------
    private static bool GetParttimerState(Data.AreaData.eArea area_id,int chara_id)
    {
        // Dispatches to the handler of the current state and returns true when it was handled.
        // INACTIVITY and CREPE_EATING are held unchanged. NONE, WAIT_CATERING, GO_VILLA, VILLA and
        // GIFT_CREPE return false, which lets SetParttimerAction run the work decision.
        if (ParttimeManager.eState.INACTIVITY == instance.worker[chara_id].state)
        {
            return true;
        }
        else if (ParttimeManager.eState.SLEEPING == instance.worker[chara_id].state)
        {
            CharaStateSleeping(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.EATING == instance.worker[chara_id].state)
        {
            CharaStateEating(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.SHOWER == instance.worker[chara_id].state)
        {
            CharaStateShower(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.SLEEPY == instance.worker[chara_id].state)
        {
            CharaStateSleepy(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.HUNGRY == instance.worker[chara_id].state)
        {
            CharaStateHungry(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.FILTHY == instance.worker[chara_id].state)
        {
            CharaStateFilthy(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.GO_COOKING == instance.worker[chara_id].state)
        {
            CharaStateGoingCooking(area_id, chara_id);
            return true;
        }
        else if (ParttimeManager.eState.COOKING == instance.worker[chara_id].state)
        {
            CharaStateCooking(area_id, chara_id);
            return true;
        }
        else if (
            ParttimeManager.eState.GO_FARM_STRAWBERRY <= instance.worker[chara_id].state &&
            ParttimeManager.eState.GO_FARM_MUSHROOM >= instance.worker[chara_id].state)
        {
            CharaStateGoingFarm(area_id, chara_id);
            return true;
        }
        else if (
            ParttimeManager.eState.FARM_STRAWBERRY <= instance.worker[chara_id].state &&
            ParttimeManager.eState.FARM_MUSHROOM >= instance.worker[chara_id].state)
        {
            CharaStateFarming(area_id, chara_id);
            return true;
        }
        else if (ParttimeManager.eState.GO_FLYER == instance.worker[chara_id].state)
        {
            CharaStateGoingFlyer(area_id, chara_id);
            return true;
        }
        else if (ParttimeManager.eState.FLYER == instance.worker[chara_id].state)
        {
            CharaStateFlyer(area_id, chara_id);
            return true;
        }
        else if (ParttimeManager.eState.TRASH == instance.worker[chara_id].state)
        {
            CharaStateTrash(chara_id);
            return true;
        }
        else if (ParttimeManager.eState.CREPE_EATING == instance.worker[chara_id].state)
        {
            return true;
        }
        return false;
    }

    //--------------------
    // 厨房の使用人数を減らす
    //--------------------
    public static void RemoveKitchenParttimer(Data.AreaData.eArea area_id,int chara_id)
    {
        // Releases this worker from the kitchen in one of three ways. For a worker on stage, its
        // plates are cleared and its purpose reset. For a worker in an open field, the field
        // removes it. With no field open, its plates are cleared in the data. In every case the
        // beater is taken from the character when one exists.
        var field = UI.GetField() as FieldCooking;
        var character = Manager.GetCharacter(Character.Type.Dog, chara_id);
        if (Manager.IsCurrent(area_id, chara_id))
        {

            for (int i = 0; i < Data.PlateMax; i++)
            {
                if (instance.data.store_data[(int)area_id].plates[i].use_chara == chara_id)
                {
                    instance.data.SetUseKitchen((int)area_id, i, -1);
                }
            }
            character.SetPurpose(Target.Purpose.None);
        }
        else if (null != field && IsStayField(chara_id))
        {
            field.RemoveKitchen(character);
        }
        else if (null == field)
        {
            for (int i = 0; i < Data.PlateMax; i++)
            {
                if (instance.data.store_data[(int)area_id].plates[i].use_chara == chara_id)
                {
                    instance.data.SetUseKitchen((int)area_id, i, -1);
                }
            }
        }

        if (null != character)
        {
            character.ReleaseItem(Item.Type.CookingBeater);
        }
    }

    private static void CharaStateSleeping(int chara_id)
    {
        // Restores 20 sleepiness points per tick. Once the value reaches StatusMax, the worker
        // returns to NONE.
        instance.data.AddCharacterSleepiness(chara_id, 20);
        if (Data.StatusMax <= instance.worker[chara_id].status[1])
        {
            instance.worker[chara_id].status[1] = Data.StatusMax;
            instance.data.AddCharacterSleepiness(chara_id, instance.worker[chara_id].status[1]);
            SetState(chara_id, ParttimeManager.eState.NONE);
        }
    }

    private static void CharaStateEating(int chara_id)
    {
        // Restores 20 hunger points per tick, the same pattern as sleeping.
        instance.data.AddCharacterHunger(chara_id, 20);
        if (Data.StatusMax <= instance.worker[chara_id].status[0])
        {
            instance.worker[chara_id].status[0] = Data.StatusMax;
            instance.data.AddCharacterHunger(chara_id, instance.worker[chara_id].status[0]);
            SetState(chara_id, ParttimeManager.eState.NONE);
        }
    }

    private static void CharaStateShower(int chara_id)
    {
        // Restores 20 cleanliness points per tick, the same pattern as sleeping.
        instance.data.AddCharacterCleanliness(chara_id, 20);
        if (Data.StatusMax <= instance.worker[chara_id].status[2])
        {
            instance.worker[chara_id].status[2] = Data.StatusMax;
            instance.data.AddCharacterCleanliness(chara_id, instance.worker[chara_id].status[2]);
            SetState(chara_id, ParttimeManager.eState.NONE);
        }
    }

    private static void CharaStateSleepy(int chara_id)
    {
        // Counts down the ACTION_GO_BED turns. On the last one, the worker starts sleeping and the
        // first +20 is applied in the same tick.
        instance.data.DecreaseCharacterActionCount(chara_id);
        if (0 >= instance.worker[chara_id].turn_count)
        {
            SetState(chara_id, ParttimeManager.eState.SLEEPING);
            CharaStateSleeping(chara_id);
        }
    }

    private static void CharaStateHungry(int chara_id)
    {
        // Counts down the ACTION_CATERING turns, then switches to EATING and applies the first
        // meal tick at once.
        instance.data.DecreaseCharacterActionCount(chara_id);
        if (0 >= instance.worker[chara_id].turn_count)
        {
            SetState(chara_id, ParttimeManager.eState.EATING);
            CharaStateEating(chara_id);
        }
    }

    private static void CharaStateFilthy(int chara_id)
    {
        // Counts down the ACTION_GO_SHOWER turns, then switches to SHOWER and applies the first
        // wash tick at once.
        instance.data.DecreaseCharacterActionCount(chara_id);
        if (0 >= instance.worker[chara_id].turn_count)
        {
            SetState(chara_id, ParttimeManager.eState.SHOWER);
            CharaStateShower(chara_id);
        }
    }

    private static void CharaStateTrash(int chara_id)
    {
        // Reasserts TRASH, so a worker stays there until other code changes its state.
        SetState(chara_id, ParttimeManager.eState.TRASH);
    }

    private static void CharaStateGoingCooking(Data.AreaData.eArea area_id, int chara_id)
    {
        // When the walk's turns run out, the state becomes COOKING and CharaStateCooking takes
        // over from the next tick.
        instance.data.DecreaseCharacterActionCount(chara_id);
        if (0 >= instance.worker[chara_id].turn_count)
        {
            SetState(chara_id, ParttimeManager.eState.COOKING);
        }
    }

    //---------------------
    // workerが使用中のplateを返す
    // 見つからなかったら-1
    //---------------------
    public static int GetUseKitchenID(Data.AreaData.eArea area_id, int chara_id)
    {
        // Returns the first plate whose use_chara is this worker, or -1 when it holds none.
        Data.StoreData store = instance.data.store_data[(int)area_id];
        for (int i = 0; i < Data.PlateMax; i++)
        {
            if (store.plates[i].use_chara == chara_id)
            {
                return i;
            }
        }
        return -1;
    }

    public static bool IsUsedKitchen(Data.AreaData.eArea area_id, int kitchen_id)
    {
        // True when the plate has a cook recorded. The plate index must be valid.
        return (-1 != instance.data.store_data[(int)area_id].plates[kitchen_id].use_chara);
    }

    //----------------------
    // 農場へいく
    //----------------------
    private static void SetGoingFarm(Data.AreaData.eArea area_id, int chara_id)
    {
        // The crop follows the area's most popular food. On stage, a worker without a scene
        // character is added to the harvest field, and an existing one gets the farm target,
        // speech and basket when SetPurpose succeeds. Off stage and outside a field, the ten-turn
        // walk starts with one turn spent immediately.
        SetState(chara_id, FarmDecision(area_id));
        if (Manager.IsCurrent(area_id, chara_id))
        {
            Character chara = Manager.GetCharacter(Character.Type.Dog, chara_id);
            if (null == chara)
            {
                SetFarming(instance.data.worker[chara_id].state);
                FieldHarvest field = UI.GetField() as FieldHarvest;
                if (null != field)
                {
                    field._addCharacter(Character.Type.Dog, chara_id, changePurpose(area_id, instance.data.worker[chara_id].state, chara_id));
                }
            }
            else
            {
                if (chara.SetPurpose(changePurpose(area_id, instance.data.worker[chara_id].state, chara_id)))
                {
                    chara.SetGoOutSpeech();
                    chara.AddItem(Item.Type.Basket);
                }
            }
        }
        else if(!IsStayField(chara_id))
        {
            instance.data.ResetCharacterActionCount(chara_id, ACTION_GO_FARM);
            CharaStateGoingFarm(area_id, chara_id);
        }
    }

    private static eState FarmDecision(Data.AreaData.eArea area_id)
    {
        // Maps the popular food to its GO_FARM_* state. Any other food type yields NONE.
        var food_type = CustomerManager.GetPopularFood(area_id);
        var state = eState.NONE;
        if (Data.eFoodType.STRAWBERRY == food_type)
        {
            state = eState.GO_FARM_STRAWBERRY;
        }
        else if (Data.eFoodType.BANANA == food_type)
        {
            state = eState.GO_FARM_BANANA;
        }
        else if (Data.eFoodType.GRAPE == food_type)
        {
            state = eState.GO_FARM_GRAPE;
        }
        else if (Data.eFoodType.FISH == food_type)
        {
            state = eState.GO_FARM_FISH;
        }
        else if (Data.eFoodType.MUSHROOM == food_type)
        {
            state = eState.GO_FARM_MUSHROOM;
        }
        return state;
    }

    //-------------------------
    // 配置を調べて使用されていないKitchen
    // 見つかなかったら-1
    //-------------------------
    public static int GetFreeKitchenID(Data.AreaData.eArea area_id)
    {
        // Returns the first plate with no cook recorded, or -1 when every plate has one.
        var ret = -1;
        for (int i = 0; i < Data.PlateMax; i++)
        {
            if (instance.data.store_data[(int)area_id].plates[i].use_chara == -1)
            {
                ret = i;
                return ret;
            }
        }
        return ret;
    }

    public static Target.Purpose GetPurposeFromKitchenId(int kitchen_id)
    {
        Target.Purpose purpose = Target.Purpose.None;
        // Plates 0 to 2 map to Plate_1 to Plate_3. Every other value, including -1, gives None.
        if (0 == kitchen_id)
        {
            purpose = Target.Purpose.Plate_1;
        }
        else if (1 == kitchen_id)
        {
            purpose = Target.Purpose.Plate_2;
        }
        else if (2 == kitchen_id)
        {
            purpose = Target.Purpose.Plate_3;
        }
        return purpose;
    }

    //-------------------------
    // 農場に行ってから
    // 収穫する
    //-------------------------
    private static void CharaStateGoingFarm(Data.AreaData.eArea area_id, int chara_id)
    {
        // Runs only for workers not on stage. When the walk's turns run out, GO_FARM_X becomes
        // FARM_X and ACTION_FARMING turns are loaded for the first harvest.
        if (false == Manager.IsCurrent(area_id, chara_id))
        {
            instance.data.DecreaseCharacterActionCount(chara_id);
            if (0 >= instance.worker[chara_id].turn_count)
            {
                eState state = instance.worker[chara_id].state;
                instance.worker[chara_id].state = SetFarming(state);
                instance.data.ResetCharacterActionCount(chara_id, ACTION_FARMING);
                SetState(chara_id, instance.worker[chara_id].state);
            }
        }
    }

    private static eState SetFarming(eState go_state)
    {
        eState state = eState.NONE;
        if (eState.GO_FARM_STRAWBERRY == go_state)
        {
            state = eState.FARM_STRAWBERRY;
        }
        else if (eState.GO_FARM_BANANA == go_state)
        {
            state = eState.FARM_BANANA;
        }
        else if (eState.GO_FARM_GRAPE == go_state)
        {
            state = eState.FARM_GRAPE;
        }
        else if (eState.GO_FARM_FISH == go_state)
        {
            state = eState.FARM_FISH;
        }
        else if (eState.GO_FARM_MUSHROOM == go_state)
        {
            state = eState.FARM_MUSHROOM;
        }
        return state;
    }

    private static void CharaStateFarming(Data.AreaData.eArea area_id, int chara_id)
    {
        // Workers on stage or inside a field are skipped. The others lose cleanliness every tick
        // and harvest once each time the turn count reaches zero.
        if (false == Manager.IsCurrent(area_id, chara_id)
             && false == IsStayField(chara_id)
        )
        {
            instance.data.DecreaseCharacterActionCount(chara_id);
            if (0 >= instance.worker[chara_id].turn_count)
            {
                GetHarvest(area_id, chara_id);
            }
            UpdataParameterWork(area_id, chara_id, instance.data.worker[chara_id].state);
        }
    }

    private static void GetHarvest(Data.AreaData.eArea area_id, int chara_id)
    {
        // Adds one item of the current crop to the basket and one point of farming experience,
        // then refreshes the basket UI.
        Data.eFoodType harvest = Common.StateToFoodType(instance.worker[chara_id].state);
        instance.data.SetFarmingExp(chara_id, 1);
        instance.data.AddBasket(chara_id, harvest);
        instance.ChangeBasket(chara_id);
        bool has_room = CheckHarvestList(chara_id);
        // While there is room, the worker gets ACTION_FARMING turns and a fresh GO_FARM_* state
        // for the current popular food. It walks those 3 turns, then farms another 3, and may
        // switch crops.
        if (has_room)
        {
            // パートタイマー　収穫　繰り返し
            instance.data.ResetCharacterActionCount(chara_id, ACTION_FARMING);
            SetState(chara_id, FarmDecision(area_id));
        }
        else
        {
            // With a full basket, workers of other stores put the harvest into their store's
            // fridge. In the main area the basket stays as it is here. Either way the worker
            // becomes NONE.
            if (area_id != instance.data.main_area)
            {
                HarvestPassRefrigerator(area_id, chara_id);
            }
            SetState(chara_id, eState.NONE);
        }
    }

    /// <summary>
    /// Returns true while the basket is below its limit, which comes from tHARVEST_MAX by role and
    /// harvest level.
    /// </summary>
    public static bool CheckHarvestList(int chara_id)
    {
        var has_room = true;
        var count = 0;
        for (int i = 0; i < instance.worker[chara_id].harvest.Count; i++)
        {
            if (Data.eFoodType.NONE != instance.worker[chara_id].harvest[i])
            {
                count++;
            }
        }
        var lev = instance.worker[chara_id].skill[2].level;
        var pos = (chara_id == instance.m.data.main_id) ? 0 : 1;
        if (count >= tHARVEST_MAX[pos, lev])
        {
            has_room = false;
        }
        return has_room;
    }

    public static int GetMainHarvestMax()
    {
        // Row 0 of tHARVEST_MAX, at the main character's harvest skill level.
        return tHARVEST_MAX[0, instance.worker[instance.m.data.main_id].skill[2].level];
    }

    public static int GetMainHarvestLevel()
    {
        return instance.worker[instance.m.data.main_id].skill[2].level;
    }

    public static int GetWorkerHarvestMax(int dog_id)
    {
        // Row 1 of tHARVEST_MAX, used for any worker other than the main character.
        return tHARVEST_MAX[1, instance.worker[dog_id].skill[2].level];
    }
    public static int GetWorkerHarvestLevel(int dog_id)
    {
        return instance.worker[dog_id].skill[2].level;
    }

    private static Data.eFoodType SetHarvestType(ParttimeManager.eState state)
    {
        if (ParttimeManager.eState.FARM_STRAWBERRY == state)
        {
            return Data.eFoodType.STRAWBERRY;
        }
        else if (ParttimeManager.eState.FARM_BANANA == state)
        {
            return Data.eFoodType.BANANA;
        }
        else if (ParttimeManager.eState.FARM_GRAPE == state)
        {
            return Data.eFoodType.GRAPE;
        }
        else if (ParttimeManager.eState.FARM_FISH == state)
        {
            return Data.eFoodType.FISH;
        }
        else if (ParttimeManager.eState.FARM_MUSHROOM == state)
        {
            return Data.eFoodType.MUSHROOM;
        }
        return Data.eFoodType.NONE;
    }

    //--------------------------
    // 対象フードを冷蔵庫に入れる
    //--------------------------
    public static void HarvestPassRefrigerator(Data.AreaData.eArea area_id, int chara_id)
    {
        // Each filled basket entry is added to a fridge slot reserved for its food. Items without
        // a reserved slot are not added, and the basket is cleared in both cases. The fridge stock
        // animation runs only for the main area and only when something was added.
        var add_list = new List<int>();
        var food_list = new List<Data.eFoodType>();
        for (int i = 0; i < instance.worker[chara_id].harvest.Count; i++)
        {
            Data.eFoodType food = instance.worker[chara_id].harvest[i];
            if (Data.eFoodType.NONE == food)
            {
                continue;
            }
            int fridge_id = AddFridge(food, area_id, chara_id);
            if (-1 != fridge_id)
            {
                add_list.Add(fridge_id);
                food_list.Add(food);
            }
        }
        if (area_id == instance.data.main_area && 0 < food_list.Count)
        {
            Fridge.UpdateStock(chara_id, add_list, food_list);
        }
        instance.data.ClearBasket(chara_id);
        instance.ChangeBasket(chara_id);
    }

    private void ChangeBasket(int chara_id)
    {
        // Only workers other than the main character get their basket redrawn in the bottom UI,
        // and only when that UI exists.
        var ui = UI.GetUIBottomContents();
        if (null != ui && chara_id != data.main_id)
        {
            ui.CreateWorkerBasket(chara_id);

        }
    }

    private static int AddFridge(Data.eFoodType food_type, Data.AreaData.eArea area_id, int chara_id)
    {
        Data.StoreData store = instance.data.store_data[(int)area_id];
        // Reserved picks the slot, and -1 means no slot. Add is called only for a real slot, and
        // that same slot id is returned.
        var fridge_id = store.fridge.Reserved(food_type);
        if (-1 != fridge_id)
        {
            store.fridge.Add(area_id, food_type, fridge_id);
        }
        return fridge_id;
    }

    //-------------------------
    // チラシ配る人
    //-------------------------

    private static void CharaStateGoingFlyer(Data.AreaData.eArea area_id, int chara_id)
    {
        // When the walk's turns run out, the worker starts FLYER with ACTION_FLYER turns.
        instance.data.DecreaseCharacterActionCount(chara_id);
        if (0 >= instance.worker[chara_id].turn_count)
        {
            instance.data.ResetCharacterActionCount(chara_id, ACTION_FLYER);
            SetState(chara_id, eState.FLYER);
        }
    }

    private static void CharaStateFlyer(Data.AreaData.eArea area_id, int chara_id)
    {
        var field = UI.GetField();
        // The flyer countdown runs when the worker is on stage, when no field is open, or when the
        // open field is not the flyers field. Sleepiness is charged on each counted tick.
        if (Manager.IsCurrent(area_id, chara_id) || null == field || Field.Type.Flyers != field.type)
        {
            instance.data.DecreaseCharacterActionCount(chara_id);
            if (0 >= instance.worker[chara_id].turn_count)
            {
                CheckFlyer(area_id, chara_id);
            }
            UpdataParameterWork(area_id, chara_id, instance.data.worker[chara_id].state);
        }
    }

    public static void CheckFlyer(Data.AreaData.eArea area_id, int chara_id)
    {
        // Experience is granted before the success roll, so failed rounds also train the flyer
        // skill.
        instance.data.SetFlyerExp(chara_id, 1);
        if (SuccessFlyer(chara_id))
        {
            var lev = instance.worker[chara_id].skill[1].level;
            // Customers are created only while the waiting queue is below WAIT_CUSTOMER_MAX, so a
            // level with 1 customer per round stops adding once the queue is full.
            for (int i = 0; i < ParttimeManager.tFLYER_GET_CUSTOMER[lev]; i++)
            {
                if (CustomerManager.CountWaitCustomer(area_id) < CustomerManager.WAIT_CUSTOMER_MAX)
                {
                    var customer_id = CustomerManager.CreateCustomerId(area_id);
                    CustomerManager.CreateCustomer(area_id, customer_id);
                    instance.cm.AddCustomer(area_id, customer_id);
                }
            }
        }
        SetNextFlyerAction(area_id, chara_id);
    }

    private static bool SuccessFlyer(int chara_id)
    {
        // Index 0 counts as success. Level 0 passes weights {50, 50} and level 1 passes {80, 20}.
        // Higher levels always succeed.
        if (0 == instance.worker[chara_id].skill[1].level)
        {
            return (0 == Utils.GetRandomIndex(new int[] { 50, 50 }));
        }
        else if (1 == instance.worker[chara_id].skill[1].level)
        {
            return (0 == Utils.GetRandomIndex(new int[] { 80, 20 }));
        }
        return true;
    }

    private static void SetNextFlyerAction(Data.AreaData.eArea area_id, int chara_id)
    {
        // Continuing reloads the turn count with ACTION_RETRUN_FARM and keeps the FLYER state.
        // Stopping writes NONE through data.SetState directly.
        if (IsContinuedFlyers(area_id))
        {
            instance.data.ResetCharacterActionCount(chara_id, ACTION_RETRUN_FARM);
        }
        else
        {
            instance.data.SetState(chara_id, eState.NONE);
        }
    }

    //----------------------
    // 仕事をすると疲れる・空腹になる
    //----------------------
    private static void UpdataParameterWork(Data.AreaData.eArea area_id, int chara_id, eState state)
    {
        // Work costs differ by job and store. In the main area, cooking costs 1 hunger with
        // exactly three visiting workers and 2 otherwise; elsewhere it costs 4. Flyers lose 2
        // sleepiness in the main area and 4 elsewhere. Farming costs 4 cleanliness in the main
        // area and 2 elsewhere.
        if (eState.COOKING == state)
        {
            int value = 0;
            if (3 == instance.data.store_data[(int)area_id].visit_parttimer.Count)
            {
                value = -1;
            }
            else
            {
                value = -2;
            }

            instance.data.AddCharacterHunger(chara_id, (area_id == instance.data.main_area) ? value : -4);

        }
        else if (eState.FLYER == state)
        {
            instance.data.AddCharacterSleepiness(chara_id, (area_id == instance.data.main_area) ? -2 : -4);
        }
        else if (ParttimeManager.eState.FARM_STRAWBERRY <= state && ParttimeManager.eState.FARM_MUSHROOM >= state)
        {
            instance.data.AddCharacterCleanliness(chara_id, (area_id == instance.data.main_area) ? -4 : -2);
        }
    }

    public static void UpdataParameterVilla(int chara_id)
    {
        // Villa stays add 20 motivation per tick, and the Data helper is called again once the
        // value reaches MotivationMax.
        instance.data.AddCharacterMotivation(chara_id, 20);
        if (instance.worker[chara_id].motivation >= Data.MotivationMax)
        {
            instance.worker[chara_id].motivation = Data.MotivationMax;
            instance.data.AddCharacterMotivation(chara_id, instance.worker[chara_id].motivation);
        }
    }

    public static void SetState(int chara_id, eState state)
    {
        // The main character's state is never written through this helper.
        if (chara_id != instance.data.main_id)
        {
            instance.data.SetState(chara_id, state);
        }
    }

    //--------------------
    // ステートから目的地を設定する
    //--------------------
    public static Target.Purpose changePurpose(Data.AreaData.eArea area_id, eState state, int chara_id)
    {
        // NONE maps to the Wagon only for workers at the visit area; NONE elsewhere falls through
        // to None. WAIT_CATERING for an off-stage worker also changes the saved state to EATING,
        // so this lookup has a side effect.
        if (eState.NONE == state && Data.ePlace.VISIT_AREA == instance.data.worker[chara_id].place)
        {
            return Target.Purpose.Wagon;
        }//とりあえず出勤中の分岐
        else if (eState.GO_FLYER == state || eState.FLYER == state)
        {
            return Target.Purpose.Flyers;
        }
        else if (eState.SHOWER == state || eState.FILTHY == state)
        {
            return Target.Purpose.Shower;
        }
        else if (eState.HUNGRY == state)
        {
            return Target.Purpose.Wagon;
        }
        else if (eState.WAIT_CATERING == state && !Manager.IsCurrent(area_id, chara_id))
        {
            SetState(chara_id, eState.EATING);
            return Target.Purpose.Lunch;
        }
        else if (eState.EATING == state)
        {
            return Target.Purpose.Lunch;
        }
        else if (eState.SLEEPING == state || eState.SLEEPY == state)
        {
            return Target.Purpose.Sleep;
        }
        else if (eState.GO_FARM_STRAWBERRY == state || eState.FARM_STRAWBERRY == state)
        {
            return Target.Purpose.HarvestStrawberry;
        }
        else if (eState.GO_FARM_BANANA == state || eState.FARM_BANANA == state)
        {
            return Target.Purpose.HarvestBanana;
        }
        else if (eState.GO_FARM_GRAPE == state || eState.FARM_GRAPE == state)
        {
            return Target.Purpose.HarvestGrape;
        }
        else if (eState.GO_FARM_FISH == state || eState.FARM_FISH == state)
        {
            return Target.Purpose.HarvestFish;
        }
        else if (eState.GO_FARM_MUSHROOM == state || eState.FARM_MUSHROOM == state)
        {
            return Target.Purpose.HarvestMushroom;
        }
        else if (eState.GO_COOKING == state)
        {
            return GetPurposePlateFromWorkerID(area_id, chara_id);
        }
        else if (eState.COOKING == state)
        {
            return GetPurposePlateFromWorkerID(area_id, chara_id);
        }
        else if (eState.TRASH == state)
        {
            return Target.Purpose.Trash;
        }
        else if (eState.GO_VILLA == state)
        {
            return Target.Purpose.Villa;
        }
        else if (eState.CREPE_EATING == state)
        {
            return Target.Purpose.Lunch;
        }
        return Target.Purpose.None;
    }

    //----------------------
    // ワーカーが入っているキッチンの場所を返す
    //----------------------
    public static Target.Purpose GetPurposePlateFromWorkerID(Data.AreaData.eArea area_id, int chara_id)
    {
        // A worker holding no plate gets None through the -1 kitchen id.
        int kitchen_id = GetUseKitchenID(area_id, chara_id);
        return GetPurposeFromKitchenId(kitchen_id);
    }

    //----------------------
    // 他の国で働いているなら場所を返す
    // なければ今いる場所
    //----------------------
    public static Data.AreaData.eArea GetWorkerArea(int chara_id)
    {
        // Returns the first area whose visit list contains the worker, or NONE when no list does.
        for (int i = 0; i < Data.AreaMax; i++)
        {
            for (int j = 0; j < instance.data.store_data[i].visit_parttimer.Count; j++)
            {
                int id = instance.data.store_data[i].visit_parttimer[j];
                if (id == chara_id)
                {
                    return (Data.AreaData.eArea)i;
                }
            }
        }
        return Data.AreaData.eArea.NONE;
    }

    /// <summary>
    /// True when motivation or any of the three status values is zero.
    /// </summary>
    public static bool IsWorkeStatusEmpty(int worker_id)
    {
        var wt = instance.data.worker[worker_id];
        if (0 == wt.motivation || 0 == wt.status[0] ||
            0 == wt.status[1] || 0 == wt.status[2])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reserves a new customer id while the waiting queue has space, otherwise returns -1.
    /// </summary>
    public static int ReservedCustomer(Data.AreaData.eArea area_id, int worker_id)
    {
        if (CustomerManager.CountWaitCustomer(area_id) < CustomerManager.WAIT_CUSTOMER_MAX)
        {
            var customer_id = CustomerManager.CreateCustomerId(area_id);
            instance.cm.ReservedCustomer(area_id, customer_id);
            return customer_id;
        }
        return -1;
    }

    public static bool IsContinuedFlyers(Data.AreaData.eArea area_id)
    {
        // Flyers stop when the waiting queue is full. They also stop when customers are ordering
        // while nobody cooks, nobody farms and no visiting worker is idle. That flyer then becomes
        // NONE and is free for the next decision.
        if (CustomerManager.CountWaitCustomer(area_id) >= CustomerManager.WAIT_CUSTOMER_MAX)
        {
            return false;
        }
        else if (0 < CustomerManager.CountOrderCustomer(area_id) && false == IsKitchenParttimer(area_id) &&
             false == IsFarmParttimer(area_id) && false == IsVisitFreeWorker(area_id))
        {
            return false;
        }
        return true;
    }

    public static bool IsVisitFreeWorker(Data.AreaData.eArea area_id)
    {
        var ret = false;
        // Scans the whole list without stopping early, and is true if any visiting worker is NONE
        // at the visit area.
        for (int i = 0, cnt = instance.data.store_data[(int)area_id].visit_parttimer.Count; i < cnt; i++)
        {
            var worker_id = instance.data.store_data[(int)area_id].visit_parttimer[i];
            if (eState.NONE == instance.worker[worker_id].state &&
                Data.ePlace.VISIT_AREA == instance.worker[worker_id].place)
            {
                ret = true;
            }
        }
        return ret;
    }

    public static Target.Purpose GetNextFarmPurpose(Data.AreaData.eArea area_id, int chara_id)
    {
        // Goes straight to the FARM_* state of the popular crop and writes it through
        // data.SetState, which also applies to the main character, then returns that crop's
        // harvest target.
        var state = FarmDecision(area_id);
        var f_state = SetFarming(state);
        instance.data.SetState(chara_id, f_state);
        return changePurpose(area_id, f_state, chara_id);
    }

    public void ResumeNotify(int pause_time)
    {
        // Passes the paused duration to CrepeManager.UpdataBakingTime.
        CrepeManager.UpdataBakingTime(pause_time);
    }
    //------------------
    // コインの量をセットする
    //------------------
    private static void SetTotalCoin(int coin)
    {
        // Adds to the lifetime total and saves it before the mission thresholds of 100, 300 and
        // 1000000 are checked. When a SetMissionAchieved call returns true, the method returns, so
        // higher thresholds wait for the next coin update.
        instance.data.SetTotalCoin(coin);
        instance.data.Save();
        if (instance.data.total_coin >= 100)
        {
            if (Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.Earnings, Data.MissionData.UID.Earnings_1))
            {
                return;
            }
        }
        if (instance.data.total_coin >= 300)
        {
            if (Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.Earnings, Data.MissionData.UID.Earnings_2))
            {
                return;
            }
        }
        if (instance.data.total_coin >= 1000000)
        {
            if (Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.Earnings, Data.MissionData.UID.Earnings_3))
            {
                return;
            }
        }
    }

    //---------------------------------------
    // 調理者一覧と料理ナンバーのuse_charaをあわせる
    //---------------------------------------
    public static void ComparisonVisitAndKitchen()
    {
        // Frees every plate whose recorded cook is no longer in that area's visit list, so stale
        // cooks from saved data do not block GetFreeKitchenID.
        for (int area = 0; area < Data.AreaMax; area++)
        {
            for (int kitchen_id = 0; kitchen_id < Data.PlateMax; kitchen_id++)
            {
                if (instance.data.store_data[area].plates[kitchen_id].use_chara != -1)
                {
                    int worker_id = instance.data.store_data[area].plates[kitchen_id].use_chara;
                    if (false == instance.data.store_data[area].visit_parttimer.Contains(worker_id))
                    {
                        instance.data.SetUseKitchen(area, kitchen_id, -1);
                    }
                }
            }
        }
    }

    public static int GetWorkerCount()
    {
        // Adds up the visit lists of all areas. A worker listed in two areas is counted twice.
        int count = 0;
        for (int area = 0; area < Data.AreaMax; area++)
        {
            count += instance.data.store_data[area].visit_parttimer.Count;
        }
        return count;
    }

    public static bool IsEatOK(Data.AreaData.eArea area_id)
    {
        // Random.Range with int bounds excludes the upper bound, and only a result of 1 passes.
        // That gives a 1 in 4 chance with three visiting workers, 1 in 3 with two, and 1 in 2
        // otherwise.
        var worker_count = instance.data.store_data[(int)area_id].visit_parttimer.Count;
        var percent = 0;
        if (worker_count == 3)
        {
            percent = Random.Range(0, 4);
        }
        else if (worker_count == 2)
        {
            percent = Random.Range(0, 3);
        }
        else
        {
            percent = Random.Range(0, 2);
        }

        if (1 == percent)
        {
            return true;
        }
        return false;
    }
}
