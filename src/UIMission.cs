/*
 * Shows one mission panel at a time and keeps it in the static instance. The static factories
 * create the panel: Open, Pickup, Condition, Completed and TutorialFinished. Open refuses when a
 * panel already exists, and each of the others first destroys the panel it replaces. Each factory
 * then calls a matching Init method, which sets the type, the stage time limits and the starting
 * state. Update hands each frame to a per-type state machine, which moves through Show, Open,
 * Running and Close using clip completion and IsTimePassed. Close starts the closing clip and
 * restores pause, music and touch mode, and the Close stage later destroys the panel.
 * MissionCategory and MissionItem wrap the sprites and send item taps back to SetCurrent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static Data;
using static Common;

/// <summary>
/// The static instance is the only live panel. IsOpen and MissionType read it, and MissionType must
/// only be called after IsOpen returns true.
/// </summary>
public class UIMission : MonoBehaviour
{
    /// <summary>
    /// The type picks which Init method ran and which Update method runs. None leaves Update doing
    /// nothing.
    /// </summary>
    public enum Type
    {
        None = -1,

        List,
        Condition,
        Pickup,
        Completed,
        TutorialFinished,

        Max
    }

    /// <summary>
    /// Each type uses a subset of these stages. Show is used only by Pickup, Completed and
    /// TutorialFinished, and Hide only by Completed.
    /// </summary>
    public enum State
    {
        None = -1,

        Show,
        Open,
        Running,
        Close,
        Hide,

        Max
    }

    /// <summary>
    /// This field hides the inherited enabled property. SetEnabled writes base.enabled, so
    /// assigning this field does not stop Update.
    /// </summary>
    public bool enabled;
    private Manager m;
    private Data data;
    public Type type = Type.None;
    public State state = State.None;
    /// <summary>
    /// This field and worker_type record which bottom control opened a Condition panel. A second
    /// call from the same control then closes the panel instead of rebuilding it.
    /// </summary>
    public UIBottomContents.ControllerType controller_type = UIBottomContents.ControllerType.None;
    public UIBottomContents.WorkType worker_type = UIBottomContents.WorkType.None;
    private static UIMission instance;
    private TouchManager tm;
    private TouchEvent touch;
    private Animation anim;
    private ButtonObject close_button;
    private Scroller scroller;
    private const string OpenAnim = "UIMissionOpen";
    private const string PickupAnim = "UIMissionPickup";
    private const string ConditionAnim = "UIMissionCondition";
    private const string BlinkAnim = "UIMissionCheckmarkBlink";
    private const string ItemBlinkAnim = "UIMissionItemBlink";
    private const string CompleteAnim = "UIMissionComplete";
    private const string CloseCompleteAnim = "UIMissionCompleteClose";
	private const string FinishedTutorialAnim = "UIMissionFinishedTutorial";

    /// <summary>
    /// One counter is shared by every timed stage. IsTimePassed resets it to zero whenever a limit
    /// fires.
    /// </summary>
    private float elapsed_time;
    /// <summary>
    /// A limit of -1 means the stage is off or already done. Each Running branch sets its limit to
    /// -1 after firing, so the next else-if in the chain takes over on later frames.
    /// </summary>
    private float ShowLimit = -1.0f;
    private float PreActionLimit = -1.0f;
    private float ActionLimit = -1.0f;
    private float PostActionLimit = -1.0f;
    /// <summary>
    /// For List this holds one entry per category, in enum order. The other types hold a single
    /// one-row entry at index 0.
    /// </summary>
    private List<MissionCategory> categories = new List<MissionCategory>();
    private Transform arrow;
    /// <summary>
    /// These are the mission ids the panel was opened for. They are passed to closed_callback and,
    /// for Completed, to PendingUnlock.
    /// </summary>
    private MissionData.CategoryType category_id;
    private int item_id;
    private UnityAction<MissionData.CategoryType, int> closed_callback;
    /// <summary>
    /// This field and current_item hold the selected row. None and -1 mean nothing is selected.
    /// </summary>
    private MissionData.CategoryType current_category = MissionData.CategoryType.None;
    private int current_item = -1;
    /// <summary>
    /// This is the target y of the Hide slide. InitCompleted overwrites the initial value.
    /// </summary>
    private float CompleteStartY = -5.1f;
    /// <summary>
    /// The character popup created by PopupTimeout. _close removes it, so it never outlives the
    /// panel's closing.
    /// </summary>
    private Common.CharacterArea popup;

    /// <summary>
    /// Returns null and creates nothing when any panel is already open. It switches the manager's
    /// touch mode to OccupiedMode before building the list.
    /// </summary>
    public static UIMission Open(Manager m)
    {
        if (instance == null)
        {
            m.tm.SetMode(TouchManager.OccupiedMode);

            GameObject prefab = PrefabData.UIMission();
            instance = Instantiate(prefab, UI.GetUICamera().transform, false).GetComponent<UIMission>();
            instance.name = prefab.name;
            instance.Init(m);

            Sound.PlaySe(Sound.SeType.FieldOpen);
            return instance;
        }
        return null;
    }

    /// <summary>
    /// Unlike Open, this always replaces an existing panel. It pauses the manager, and the Pickup
    /// branch of _close resumes it.
    /// </summary>
    public static UIMission Pickup(Manager m, MissionData.CategoryType category_id, int item_id, UnityAction<MissionData.CategoryType, int> callback)
    {
        if (instance != null) { Destroy(instance.gameObject); }

        // Only the MakeCrepe item with id 2 clears Food.tutorial_protect when it is picked up.
        if (category_id == MissionData.CategoryType.MakeCrepe && item_id == 2)
        {
            Food.tutorial_protect = false;
        }
        GameObject prefab = PrefabData.UIMissionPickup();
        instance = Instantiate(prefab, UI.GetUICamera().transform, false).GetComponent<UIMission>();
        instance.name = prefab.name;
        instance.InitPickup(m, category_id, item_id, callback);

        Sound.SetBgmSmall();
        Sound.PlaySe(0.2f, Sound.SeType.PopUp, Sound.SeType.Mission_Pickup);
        Manager.Pause();
        return instance;
    }

    /// <summary>
    /// This overload and the WorkType one act as toggles. When the open panel came from the same
    /// control, the call only closes it and returns null.
    /// </summary>
    public static UIMission Condition(UIBottomContents.ControllerType type, Manager m, MissionData.CategoryType category_id, int item_id)
    {
        if (instance != null && instance.controller_type == type)
        {
            Close();
            return null;
        }

        // The base Condition replaces any other panel first. controller_type is set only
        // afterwards, so the next call from this control is the one that closes it.
        UIMission mission = Condition(m, category_id, item_id);
        if (mission != null)
        {
            mission.controller_type = type;
            return mission;
        }
        return null;
    }

    public static UIMission Condition(UIBottomContents.WorkType type, Manager m, MissionData.CategoryType category_id, int item_id)
    {
        if (instance != null && instance.worker_type == type)
        {
            Close();
            return null;
        }

        UIMission mission = Condition(m, category_id, item_id);
        if (mission != null)
        {
            mission.worker_type = type;
            return mission;
        }
        return null;
    }

    /// <summary>
    /// The old panel is destroyed before the bottom-contents lookup. A null result therefore still
    /// removes whatever was shown.
    /// </summary>
    public static UIMission Condition(Manager m, MissionData.CategoryType category_id, int item_id)
    {
        if (instance != null) { Destroy(instance.gameObject); }

        UIBottomContents bc = UI.GetUIBottomContents();
        if (bc != null)
        {
            GameObject prefab = PrefabData.UIMissionCondition();
            instance = Instantiate(prefab, bc.transform, false).GetComponent<UIMission>();
            instance.name = prefab.name;
            instance.InitCondition(m, category_id, item_id);

            Sound.PlaySe(Sound.SeType.FieldOpen);
            return instance;
        }
        return null;
    }

    public static UIMission Completed(Manager m, MissionData.CategoryType category_id, int item_id, UnityAction<MissionData.CategoryType, int> callback)
    {
        if (instance != null) { Destroy(instance.gameObject); }

        // This panel is loaded by path and parented to the main camera rather than the UI camera,
        // and so is the TutorialFinished panel.
        instance = Utils.Load("Prefab/UI/UIMissionComplete", Camera.main.transform).GetComponent<UIMission>();
        instance.InitCompleted(m, category_id, item_id, callback);
        return instance;
    }

    public static UIMission TutorialFinished(Manager m, UnityAction<MissionData.CategoryType, int> callback)
    {
        if (instance != null) { Destroy(instance.gameObject); }

        instance = Utils.Load("Prefab/UI/UIMissionTutorialFinished", Camera.main.transform).GetComponent<UIMission>();
        instance.InitTutorialFinished(m, callback);
        return instance;
    }

    /// <summary>
    /// These are the y positions of the category groups in the scroller. The array's 10 entries set
    /// how many categories Init builds, so MissionData.ItemMax must have at least 10 counts.
    /// </summary>
    readonly static float[] CategoryY =
    {
        0.51f,
        0.25f,
        -0.33f,
        -0.59f,
        -1.17f,
        -1.9f,
        -2.62f,
        -3.03f,
        -3.44f,
        -3.85f
    };

    /// <summary>
    /// Builds the scrolling list of every category, with check marks read from
    /// data.MissionAchievement. The scroller and the close button stay disabled until UpdateList
    /// sees the opening clip end.
    /// </summary>
    private void Init(Manager m)
    {
        type = Type.List;
        this.m = m;
        this.data = m.data;
        tm = GetComponent<TouchManager>();
        tm.Init();
        tm.SetTargetCamera(Camera.main);

        close_button = transform.Find("outline_bottom/close_button").GetComponent<ButtonObject>();
        close_button.Init();
        close_button.GetComponent<TouchEvent>().ClickUp.AddListener(Close);
        close_button.SetEnabled(false);

        scroller = transform.Find("scroller").GetComponent<Scroller>();
        scroller.Init(MissionData.ItemMax, "category_", "item_");
        // Category i is found under the child "category_" + (i + 1), so index 0 maps to
        // category_1. Its enum value is the cast of i.
        for (int i = 0; i < CategoryY.Length; i++)
        {
            MissionData.CategoryType type = (MissionData.CategoryType)i;
            MissionCategory mc = new MissionCategory(this, scroller.root.Find("category_" + (i + 1)), type, MissionData.ItemMax[i]);
            mc.SetText(data.Lang());
            for (int j = 0; j < MissionData.ItemMax[i]; j++)
            {
                mc.SetCheckMark(j, data.MissionAchievement(type, j));
            }
            categories.Add(mc);
        }

        // Each category becomes a group at its CategoryY height, with one entry per item whose id
        // is the item index. contents_total counts items across all groups; for example, groups of
        // 3 and 2 items give 5.
        ScrollData d = new ScrollData();
        for (int i = 0; i < CategoryY.Length; i++)
        {
            ScrollData.Group group = new ScrollData.Group();
            group.y = CategoryY[i];
            d.groups.Add(group);
            for (int j = 0; j < MissionData.ItemMax[i]; j++)
            {
                ScrollData.Contents contents = new ScrollData.Contents();
                contents.id = j;
                contents.x = 0.0f;
                group.contents.Add(contents);
                d.contents_total++;
            }
        }
        scroller.SetContents(d);

        anim = gameObject.GetComponent<Animation>();
        Utils.Play(anim, OpenAnim);
        state = State.Open;
    }

    /// <summary>
    /// Builds a one-row category whose single row shows item_id's text and check state. Sets the
    /// Running timings to 0.2, 0.3 and 0.5, which follow a 1 second Show wait.
    /// </summary>
    private void InitPickup(Manager m, MissionData.CategoryType category_id, int item_id, UnityAction<MissionData.CategoryType, int> callback)
    {
        this.m = m;
        this.data = m.data;
        this.category_id = category_id;
        this.item_id = item_id;
        closed_callback = callback;
        type = Type.Pickup;

        close_button = transform.Find("outline_bottom/close_button").GetComponent<ButtonObject>();
        close_button.Init();
        close_button.GetComponent<TouchEvent>().ClickUp.AddListener(Close);
        close_button.SetEnabled(false);

        MissionCategory mc = new MissionCategory(this, transform.Find("category_1"), category_id, 1);
        mc.SetCategoryText(data.Lang());
        mc.SetItemText(data.Lang(), item_id);
        mc.SetCheckMark(0, data.MissionAchievement(category_id, item_id));
        categories.Add(mc);

        anim = gameObject.GetComponent<Animation>();
        Utils.Play(anim, PickupAnim);
        ShowLimit = 1;
        PreActionLimit = 0.2f;
        ActionLimit = 0.3f;
        PostActionLimit = 0.5f;

        // Pickup has already assigned instance before this call, so instance is this panel.
        // SetAvatarIcon is called with false here and with true when the Pickup panel closes.
        instance.SetAvatarIcon(false);

        state = State.Show;
    }

    /// <summary>
    /// Condition starts directly in Open with no Show wait. The 0.2 limit starts the blink, and the
    /// 3.0 limit then closes the panel automatically.
    /// </summary>
    private void InitCondition(Manager m, MissionData.CategoryType category_id, int item_id)
    {
        this.m = m;
        this.data = m.data;
        this.category_id = category_id;
        this.item_id = item_id;
        type = Type.Condition;

        // touch is assigned at init because the Condition branch of _close disables it. Its tap
        // listener is added only after the opening clip ends.
        instance.touch = instance.transform.GetComponent<TouchEvent>();

        arrow = transform.Find("outline/arrow");

        MissionCategory mc = new MissionCategory(this, transform.Find("category_1"), category_id, 1);
        mc.SetCategoryText(data.Lang());
        mc.SetItemText(data.Lang(), item_id);
        mc.SetCheckMark(0, data.MissionAchievement(category_id, item_id));
        categories.Add(mc);

        anim = gameObject.GetComponent<Animation>();
        Utils.Play(anim, ConditionAnim);
        PreActionLimit = 0.2f;
        ActionLimit = 3.0f;

        state = State.Open;
    }

    /// <summary>
    /// The check mark starts at 0. UpdateCompleted switches it to 1 during the second Running
    /// stage, so the player sees it tick.
    /// </summary>
    private void InitCompleted(Manager m, MissionData.CategoryType category_id, int item_id, UnityAction<MissionData.CategoryType, int> callback)
    {
        this.m = m;
        this.data = m.data;
        this.category_id = category_id;
        this.item_id = item_id;
        closed_callback = callback;
        type = Type.Completed;

        MissionCategory mc = new MissionCategory(this, transform.Find("category_1"), category_id, 1);
        mc.SetCategoryText(data.Lang());
        mc.SetItemText(data.Lang(), item_id);
        mc.SetCheckMark(0, 0);
        categories.Add(mc);

        anim = gameObject.GetComponent<Animation>();
        Utils.Play(anim, CompleteAnim, 0);
        ShowLimit = 1;
        PreActionLimit = 1.0f;
        ActionLimit = 1.0f;
        PostActionLimit = 1.0f;

        // The screen point (0, 1), near the bottom-left pixel, is converted to world space by the
        // main camera. It is then taken into the manager's local space and lowered by 2.0, giving
        // the y that the Hide stage slides toward.
        CompleteStartY = m.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(new Vector2(0, 1))).y - 2.0f;

        state = State.Show;
    }

	/// <summary>
	/// There are no categories here. category_id and item_id are set to None and -1, so the
	/// callback receives those values.
	/// </summary>
	private void InitTutorialFinished(Manager m, UnityAction<MissionData.CategoryType, int> callback)
	{
		this.m = m;
		this.data = m.data;
		this.category_id = MissionData.CategoryType.None;
		this.item_id = -1;
		closed_callback = callback;
		type = Type.TutorialFinished;

		instance.touch = instance.transform.GetComponent<TouchEvent>();

		anim = gameObject.GetComponent<Animation>();
		Utils.Play(anim, FinishedTutorialAnim, 0);
		ShowLimit = 1;
		PreActionLimit = 2.0f;

		state = State.Show;
	}

    /// <summary>
    /// Does nothing when no panel exists. It is also the ClickUp handler for close buttons and tap
    /// areas.
    /// </summary>
    public static void Close()
    {
        if (instance != null)
        {
            instance._close();
        }
    }

    /// <summary>
    /// Starts closing without destroying anything. The type's Update method destroys the panel once
    /// the closing clip stops.
    /// </summary>
    private void _close()
    {
        Sound.PlaySe(Sound.SeType.FieldClose);
        // The popup is removed before the clip plays, so its speech bubble does not stay on screen
        // during the closing animation.
        if (popup != null)
        {
            popup.character.RemoveSpeech();
            popup.Remove();
            popup = null;
        }

        if (close_button != null) { close_button.SetEnabled(false); }

        // The List branch plays OpenAnim with extra arguments, disables scrolling and returns the
        // manager's touch mode to MainMode.
        if (type == Type.List)
        {
            scroller.SetEnabled(false);
            Utils.Play(anim, OpenAnim, -1, 1);
            m.tm.SetMode(TouchManager.MainMode);
            if (closed_callback != null)
            {
                closed_callback(category_id, item_id);
            }
        }
        else if (type == Type.Pickup)
        {
            // This undoes Pickup's Manager.Pause and SetBgmSmall.
            Manager.Resume();
            Sound.SetBgmNormal();
            Utils.Play(anim, PickupAnim, -1, 1);
            instance.SetAvatarIcon(true);
            if (closed_callback != null)
            {
                closed_callback(category_id, item_id);
            }
        }
        else if (type == Type.Condition)
        {
            // The tap area is disabled so further taps do not call Close again while the panel is
            // closing.
            touch.SetEnabled(false);
            Utils.Play(anim, ConditionAnim, -1, 1);
            if (closed_callback != null)
            {
                closed_callback(category_id, item_id);
            }
        }
        else if (type == Type.Completed)
        {
            touch.SetEnabled(false);
            Manager.Resume();
            // This branch assumes touch was assigned. That happens only in the last Running stage
            // of UpdateCompleted. closed_callback runs once the banner has slid away.
            Utils.Play(anim, CloseCompleteAnim, 1.0f, 0);
        }

        // Completed and TutorialFinished pause the music. TutorialFinished has no branch above, so
        // closing it only plays the sound, unpauses the music and sets the state.
        if (!Sound.IsPlayBgm())
        {
            Sound.UnPauseBgm();
        }
        state = State.Close;
    }

    /// <summary>
    /// Creates an AvatarMissionIcon at the mission icon position with duration 1.5. No reference is
    /// kept.
    /// </summary>
    private void SetAvatarIcon(bool rewind)
    {
        new AvatarMissionIcon(Camera.main.transform, UI.GetMissionIconPos(Camera.main.transform), 1.5f, rewind);
    }

    /// <summary>
    /// Toggling base.enabled starts or stops Unity's calls to Update, and so freezes or resumes the
    /// state machine.
    /// </summary>
    public void SetEnabled(bool _enabled)
    {
        base.enabled = _enabled;
    }

    /// <summary>
    /// Indexed by (int)ControllerType. CondArrowControllerX holds the matching arrow x, and both
    /// arrays need as many entries as the enum has values used here.
    /// </summary>
    public readonly static float[] CondControllerX =
    {
        0.63f,
        0.63f,
        0.72f,
        0,
        1.30f,
        1.30f,
        0
    };

    public readonly static float[] CondArrowControllerX =
    {
        0.13f,
        0.36f,
        0.54f,
        0,
        0.54f,
        0.79f,
        0
    };

    public const float CondControllerY = 0.27f;

    /// <summary>
    /// Needs arrow, which only InitCondition sets. Example: a ControllerType whose int value is 2
    /// places the panel at (0.72, 0.27) and the arrow at x 0.54, keeping the arrow's current y.
    /// </summary>
    public void SetPosition(UIBottomContents.ControllerType type)
    {
        Utils.SetPosition(transform, new Vector2(CondControllerX[(int)type], CondControllerY));
        Utils.SetPosition(arrow, new Vector2(CondArrowControllerX[(int)type], arrow.transform.localPosition.y));
    }

    public readonly static float[] CondWorkX =
    {
        0.74f,
        0,
        1.20f,
        1.28f
    };

    public readonly static float[] CondArrowWorkX =
    {
        0.54f,
        0,
        0.76f,
        1.02f
    };

    public const float CondWorkY = 0.49f;

    /// <summary>
    /// Indexed by (int)WorkType over four entries. The arrow keeps its y and takes the x from
    /// CondArrowWorkX.
    /// </summary>
    public void SetPosition(UIBottomContents.WorkType type)
    {
        Utils.SetPosition(transform, new Vector2(CondWorkX[(int)type], CondWorkY));
        Utils.SetPosition(arrow, new Vector2(CondArrowWorkX[(int)type], arrow.transform.localPosition.y));
    }

    public readonly static float CondShopX = 0.64f;
    public readonly static float CondArrowShopX = 0.36f;
    public const float CondShopY = 1.4f;

    public readonly static float CondPuzzleX = 1.28f;
    public readonly static float CondArrowPuzzleX = 1.02f;
    public const float CondPuzzleY = 0.21f;

    /// <summary>
    /// Only Shop and Puzzle move the panel. Any other lock type leaves it where it is.
    /// </summary>
    public void SetPosition(Lock.Types type)
    {
        if (type == Lock.Types.Shop)
        {
            Utils.SetPosition(transform, new Vector2(CondShopX, CondShopY));
            Utils.SetPosition(arrow, new Vector2(CondArrowShopX, arrow.transform.localPosition.y));
        }
        else if (type == Lock.Types.Puzzle)
        {
            Utils.SetPosition(transform, new Vector2(CondPuzzleX, CondPuzzleY));
            Utils.SetPosition(arrow, new Vector2(CondArrowPuzzleX, arrow.transform.localPosition.y));
        }
    }

    public readonly static float[] CondAreaY =
    {
        0.0f,
        0.0f,
        1.9f,
        1.2f,
        1.28f
    };

    public readonly static float[] CondAreaX =
    {
        0.0f,
        0.0f,
        1.16f,
        1.2f,
        1.28f
    };

    public readonly static float[] CondArrowAreaX =
    {
        0.0f,
        0.0f,
        0.54f,
        0.76f,
        1.02f
    };

    /// <summary>
    /// Indexed by (int)eArea. Indices 0 and 1 put both the panel and the arrow at x 0, and the
    /// panel at y 0.
    /// </summary>
    public void SetPosition(Data.AreaData.eArea area)
    {
        Utils.SetPosition(transform, new Vector2(CondAreaX[(int)area], CondAreaY[(int)area]));
        Utils.SetPosition(arrow, new Vector2(CondArrowAreaX[(int)area], arrow.transform.localPosition.y));
    }

    /// <summary>
    /// Passes the frame to the type's state machine. Type None does nothing.
    /// </summary>
    void Update()
    {
        if (type == Type.List)
        {
            UpdateList();
        }
        else if (type == Type.Pickup)
        {
            UpdatePickup();
        }
        else if (type == Type.Condition)
        {
            UpdateCondition();
        }
        else if (type == Type.Completed)
        {
            UpdateCompleted();
        }
        else if (type == Type.TutorialFinished)
        {
            UpdateTutorialFinished();
        }
    }

    /// <summary>
    /// Running has no work because the scroller and the close button handle interaction. Close
    /// waits for the reversed clip before Cleanup.
    /// </summary>
    private void UpdateList()
    {
        if (state == State.Open)
        {
            if (!anim.isPlaying)
            {
                scroller.SetEnabled(true);
                close_button.SetEnabled(true);

                // Sets the mode again after opening.
                m.tm.SetMode(TouchManager.OccupiedMode);
                state = State.Running;
            }
        }
        else if (state == State.Running)
        {

        }
        else if (state == State.Close)
        {
            if (!anim.isPlaying)
            {
                Cleanup();
            }
        }
    }

    /// <summary>
    /// Show waits 1 second, and Open waits for PickupAnim, which InitPickup started. Running then
    /// highlights the row, then blinks it, shows the popup and enables closing, and then restores
    /// normal music.
    /// </summary>
    private void UpdatePickup()
    {
        if (state == State.Show)
        {
            if (IsTimePassed(ShowLimit))
            {
                ShowLimit = -1;
                state = State.Open;
            }
        }
        else if (state == State.Open)
        {
            if (!anim.isPlaying)
            {
                state = State.Running;
            }
        }
        else if (state == State.Running)
        {
            if (IsTimePassed(PreActionLimit))
            {
                PreActionLimit = -1;
                categories[0].SetPickupColor(true);
            }
            else if (IsTimePassed(ActionLimit))
            {
                ActionLimit = -1;
                Utils.Play(anim, ItemBlinkAnim);
                PopupTimeout();
                close_button.SetEnabled(true);

                m.tm.SetMode(TouchManager.OccupiedMode);
            }
            else if (IsTimePassed(PostActionLimit))
            {
                PostActionLimit = -1;
				Sound.SetBgmNormal();
			}
        }
        else if (state == State.Close)
        {
            if (!anim.isPlaying)
            {
                Cleanup();
            }
        }
    }

    /// <summary>
    /// Open waits for the clip and then attaches Close to the tap area, so taps during the opening
    /// clip do nothing.
    /// </summary>
    private void UpdateCondition()
    {
        if (state == State.Open)
        {
            if (!anim.isPlaying)
            {
                instance.touch.ClickUp.AddListener(Close);

                state = State.Running;
            }
        }
        else if (state == State.Running)
        {
            if (IsTimePassed(PreActionLimit))
            {
                PreActionLimit = -1;
                Utils.Play(anim, BlinkAnim);
            }
            else if (IsTimePassed(ActionLimit))
            {
                ActionLimit = -1;
                // _close sets state to Close. The next frames therefore wait for the clip and then
                // call Cleanup.
                _close();
            }
        }
        else if (state == State.Close)
        {
            if (!anim.isPlaying)
            {
                Cleanup();
            }
        }
    }

    /// <summary>
    /// After a 1 second Show wait, the music and the manager pause and CompleteAnim plays again.
    /// Running then shows the popup and resumes the music, ticks the check mark, and finally queues
    /// the unlock and enables tap-to-close. Close and Hide run after a tap.
    /// </summary>
    private void UpdateCompleted()
    {
        if (state == State.Show)
        {
            if (IsTimePassed(ShowLimit))
            {
                ShowLimit = -1;
                Sound.PauseBgm();
                Manager.Pause();
                Sound.PlaySe(Sound.SeType.Mission_Complete);
                Utils.Play(anim, CompleteAnim);
                state = State.Open;
            }
        }
        else if (state == State.Open)
        {
            if (!anim.isPlaying)
            {
                state = State.Running;
            }
        }
        else if (state == State.Running)
        {
            if (IsTimePassed(PreActionLimit))
            {
                PreActionLimit = -1;
                PopupTimeout();
                Sound.UnPauseBgm();
            }
            else if (IsTimePassed(ActionLimit))
            {
                ActionLimit = -1;
                SetCheckMarkSimple(1);
                Sound.PlaySe(Sound.SeType.Check);
            }
            else if (IsTimePassed(PostActionLimit))
            {
                PostActionLimit = -1;
                // The unlock is queued only when this last stage fires, just before the banner
                // starts accepting the tap that closes it.
                UI.GetUIBottomContents().PendingUnlock(category_id, item_id);
                instance.touch = instance.transform.GetComponent<TouchEvent>();
                instance.touch.ClickUp.AddListener(Close);

                m.tm.SetMode(TouchManager.OccupiedMode);
            }
        }
        else if (state == State.Close)
        {
            if (!anim.isPlaying)
            {
                state = State.Hide;
                Sound.PlaySe(Sound.SeType.SwingUp);
            }
        }
        else if (state == State.Hide)
        {
            // Moves the banner 0.1 per call toward CompleteStartY. The panel is cleaned up once
            // Utils.MoveTowards returns true.
            if (Utils.MoveTowards(transform, new Vector2(transform.localPosition.x, CompleteStartY), 0.1f))
            {
                Cleanup();
                // Cleanup clears instance before the callback runs. An Open call made from the
                // callback is therefore not refused, and Unity defers the actual Destroy until the
                // end of the frame.
                if (closed_callback != null)
                {
                    closed_callback(category_id, item_id);
                }
            }
        }
    }

	/// <summary>
	/// Running waits 2 seconds and then switches to Close by itself, without _close. Close destroys
	/// the object directly rather than through Cleanup, and only once the clip has stopped and a
	/// callback was given.
	/// </summary>
	private void UpdateTutorialFinished()
	{
		if (state == State.Show)
		{
			if (IsTimePassed(ShowLimit))
			{
				ShowLimit = -1;
				Sound.PauseBgm();
				Manager.Pause();
				Sound.PlaySe(Sound.SeType.Mission_Complete);
				Utils.Play(anim, FinishedTutorialAnim);
				state = State.Open;
			}
		}
		else if (state == State.Open)
		{
			if (!anim.isPlaying)
			{
				Sound.UnPauseBgm();
				state = State.Running;
			}
		}
		else if (state == State.Running)
		{
			if (IsTimePassed(PreActionLimit))
			{
				PreActionLimit = -1;
				state = State.Close;
			}
		}
		else if (state == State.Close)
		{
			if (!anim.isPlaying && closed_callback != null)
			{
				closed_callback(category_id, item_id);
				GameObject.Destroy(gameObject);
				state = State.None;
			}
		}
	}

	/// <summary>
	/// A negative limit returns false without counting. Later checks in one else-if chain also add
	/// Time.deltaTime while an earlier limit is pending. Example: with deltaTime 0.05 and
	/// Condition's 0.2 then 3.0, frame one leaves the counter at 0.05 then 0.10, and frame two at
	/// 0.15 then 0.20. Frame three's first check reaches 0.25 and fires.
	/// </summary>
	private bool IsTimePassed(float Limit)
    {
        if (Limit >= 0)
        {
            elapsed_time += Time.deltaTime;
            if (elapsed_time >= Limit)
            {
                elapsed_time = 0;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clearing instance lets the next factory call start fresh and makes IsOpen return false.
    /// </summary>
    private void Cleanup()
    {
        Destroy(gameObject);
        state = State.None;
        instance = null;
    }

    /// <summary>
    /// Only Pickup and Completed call this. The popup shows the main worker as a dog character in
    /// their current clothes, with a speech and position that depend on the type.
    /// </summary>
    private void PopupTimeout()
    {
        Sound.PlaySe(type == Type.Completed ? Sound.SeType.Ex_Popup : Sound.SeType.PopUp);
        popup = new CharacterArea(CharacterArea.Type.Popup, m, transform, Character.Type.Dog, m.data.main_id, m.data.worker[m.data.main_id].clothes, CharacterUI.UIType.Status);
        if (type == Type.Pickup)
        {
            popup.character.SetTrySpeech(20000);
            popup.SetPosition(new Vector2(0.55f, 0.03f));
        }
        else if (type == Type.Completed)
        {
            popup.character.SetCompletedSpeech(20000);
            popup.SetPosition(new Vector2(0.58f, CondControllerY));
        }
        popup.character.SetSpeechOpposite(-0.05f);
        popup.character.SetSpeechMask(LayerMask.NameToLayer("UI"));
        // The speech and the popup are given their own layers and sort orders so they draw above
        // the mission panel.
        popup.character.SetSpeechSortingLayer(SortingLayer.NameToID("CharacterArea"));
        popup.SetOrderInLayer(15000);
        popup.SetCustomRange(16000);
        popup.SetCustomSortingLayer("MissionArea");
    }

    /// <summary>
    /// Wraps one category root: its title sprite and one MissionItem per child named "item_1"
    /// onward. Each row's tap is routed to the owning panel's SetCurrent.
    /// </summary>
    public class MissionCategory
    {
        private UIMission mission;
        private MissionData.CategoryType category_id;
        public SpriteRenderer title;
        public List<MissionItem> items = new List<MissionItem>();
        private float defualt_item_pos_x;
        private const float TextBgDefaultSize = 0.79f;
        private static readonly Color TextbgColor = new Color(0.93f, 0.77f, 0.47f);
        private static readonly Color TextbgPickupColor = new Color(1.0f, 0.89f, 0.69f);
        private Coroutine coroutine;

        public MissionCategory(UIMission _mission, Transform root, MissionData.CategoryType category_id, int item_max)
        {
            mission = _mission;
            this.category_id = category_id;
            title = root.Find("title/text").GetComponent<SpriteRenderer>();
            for (int i = 0; i < item_max; i++)
            {
                MissionItem item = new MissionItem(root.Find("item_" + (i + 1)));
                TouchEvent touch = item.bg.GetComponent<TouchEvent>();
                // The row index is stored on the TouchEvent and read back in OnItemTouch. touch is
                // declared inside the loop, so each lambda refers to its own row.
                touch.param.value1 = i;
                touch.ClickUp.AddListener(() =>
                {
                    OnItemTouch(touch);
                });
                items.Add(item);
            }
            // The first row's x is used to reset every row. item_max must be at least 1, or
            // items[0] throws.
            defualt_item_pos_x = items[0].bg.transform.localPosition.x;
        }

        public void SetCheckMark(int item_id, int onoff)
        {
            items[item_id].check_mark.sprite = SpriteCommon.GetMissionCheckMark(onoff);
        }

        public void SetText(Data.eLang lang)
        {
            SetCategoryText(lang);
            for (int i = 0; i < items.Count; i++)
            {
                _setText(items[i], lang, i);
            }
        }

        public void SetCategoryText(Data.eLang lang)
        {
            title.sprite = SpriteCommon.GetMissionCategoryText(lang, category_id);
        }

        public void SetItemText(Data.eLang lang, int item_id)
        {
            _setText(items[0], lang, item_id);
        }

        /// <summary>
        /// The text background is sized to the text sprite's width plus 0.06. Only the excess over
        /// 0.79 is added to the row background. Example: text 0.9 wide gives a text_bg of 0.96, and
        /// the bg grows by 0.17.
        /// </summary>
        private void _setText(MissionItem item, Data.eLang lang, int item_id)
        {
            item.text.sprite = SpriteCommon.GetMissionItemText(lang, category_id, item_id);
            item.text_bg.size = new Vector2(item.text.sprite.bounds.size.x + 0.06f, item.text_bg.size.y);
            if (item.text_bg.size.x > TextBgDefaultSize)
            {
                item.bg.size = new Vector2(item.bg.size.x + (item.text_bg.size.x - TextBgDefaultSize), item.bg.size.y);
            }
        }

        public void SetPickupColor(bool enabled)
        {
            items[0].text_bg.color = enabled ? TextbgPickupColor : TextbgColor;
            items[0].bg.sprite = SpriteCommon.GetMissionItemBg(enabled);
        }

        private void OnItemTouch(TouchEvent touch)
        {
            int item = touch.param.value1;
            mission.SetCurrent(category_id, item);
        }

        /// <summary>
        /// Selecting a row whose text is wider than the default starts a left scroll. Deselecting
        /// stops that scroll and puts the row back at the default x. Only one coroutine handle is
        /// kept per category.
        /// </summary>
        public void SetSelect(bool selected, int item_id)
        {
            MissionItem item = items[item_id];
            item.bg.sprite = SpriteCommon.GetMissionItemBg(selected);
            if (selected)
            {
                if (item.text_bg.size.x > TextBgDefaultSize)
                {
                    coroutine = mission.StartCoroutine(ItemMove(items[item_id]));
                }
            }
            else
            {
                if (coroutine != null)
                {
                    mission.StopCoroutine(coroutine);
                    coroutine = null;
                }
                Utils.SetPosition(items[item_id].bg.transform, new Vector2(defualt_item_pos_x, items[item_id].bg.transform.localPosition.y));
            }
        }

        /// <summary>
        /// Steps 0.01 left every 0.05 seconds until the row has moved by the text's excess width,
        /// then snaps to the exact stop. Example: an excess of 0.17 takes about 17 steps, roughly
        /// 0.85 seconds.
        /// </summary>
        IEnumerator ItemMove(MissionItem item)
        {
            float x = defualt_item_pos_x - (item.text_bg.size.x - TextBgDefaultSize);
            while (true)
            {
                yield return new WaitForSeconds(0.05f);
                Utils.SetPosition(item.bg.transform, new Vector2(item.bg.transform.localPosition.x - 0.01f, item.bg.transform.localPosition.y));
                if (item.bg.transform.localPosition.x <= x)
                {
                    Utils.SetPosition(item.bg.transform, new Vector2(x, item.bg.transform.localPosition.y));
                    break;
                }
            }
        }
    }

    public class MissionItem
    {
        public SpriteRenderer check_mark;
        public SpriteRenderer text;
        public SpriteRenderer text_bg;
        public SpriteRenderer bg;

        public MissionItem(Transform root)
        {
            bg = root.GetComponent<SpriteRenderer>();
            check_mark = root.Find("check_mark").GetComponent<SpriteRenderer>();
            text = root.Find("text").GetComponent<SpriteRenderer>();
            text_bg = root.Find("bg").GetComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// category_id here is an index into categories, not the enum. For every type but List, only 0
    /// is valid.
    /// </summary>
    public void SetCheckMark(int category_id, int item_id, int onoff)
    {
        categories[category_id].SetCheckMark(item_id, onoff);
    }

    public void SetCheckMarkSimple(int onoff)
    {
        SetCheckMark(0, 0, onoff);
    }

    public static bool IsCompleteRemove()
    {
        // Pickup with a close button and not already closing, or a Completed banner that is idle
        // and waiting for a tap, gets closed. Any other open mission only reports that it is open.
        if (IsOpen() && MissionType() == Type.Pickup && instance.close_button != null && instance.state != State.Close)
        {
            Close();
            return true;
        }
        else if (IsOpen() && MissionType() == Type.Completed && instance.touch != null && !instance.anim.isPlaying && instance.state == State.Running)
        {
            Close();
            return true;
        }
        else if (IsOpen())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always clears the old highlight first. Tapping the selected row again leaves nothing
    /// selected, while tapping another row selects it. For types other than List, it indexes
    /// categories with the int value of AttractCustomers.
    /// </summary>
    private void SetCurrent(MissionData.CategoryType category_id, int item_id)
    {
        if (current_category != MissionData.CategoryType.None)
        {
            categories[(int)(type == Type.List ? current_category : MissionData.CategoryType.AttractCustomers)].SetSelect(false, current_item);
        }
        if (current_category != category_id || current_item != item_id)
        {
            categories[(int)(type == Type.List ? category_id : MissionData.CategoryType.AttractCustomers)].SetSelect(true, item_id);
            current_category = category_id;
            current_item = item_id;
        }
        else
        {
            current_category = MissionData.CategoryType.None;
            current_item = -1;
        }
    }

    public static bool IsOpen() { return instance != null; }
    /// <summary>
    /// Reads instance without a null check, so it must follow a true IsOpen.
    /// </summary>
    public static Type MissionType() { return instance.type; }
}
