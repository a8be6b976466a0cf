/*
 * Shows one crepe on a plate and keeps it in step with the stored Data.StoreData.Crepe record that
 * Init picks by the manager's main area and the plate id. When no delivery animation is running,
 * Update reads the record's state each frame and redraws the dough, the overlay sprite, steam and
 * a timer gauge to match; Restore does the same once during setup. In Cooking mode the crepe also
 * takes taps and drags: a tap can start baking, and a complete or burnt crepe can be dragged onto
 * the trash or a customer. MoveToTrash and MoveToCustomer slide it first to a worker and then to a
 * fixed target, while Store mode just clears. Update does nothing until Init has set running.
 */
using System;
using UnityEngine;

public class Crepe : Food
{
    /// <summary>
    /// Overlay offsets indexed by (int)mode, so entry 0 is Cooking and entry 1 is Store; Mode.Max
    /// has no entry.
    /// </summary>
    readonly static Vector2[] CrepeBurntPos = new Vector2[]
    {
        new Vector2(0.01f, 0.02f),
        new Vector2(0f, -0.01f)
    };
    /// <summary>
    /// Overlay offsets used once the finished crepe sprite is shown, indexed by mode in the same
    /// way.
    /// </summary>
    readonly static Vector2[] CrepeCompletePos = new Vector2[]
    {
        new Vector2(0.03f, 0.01f),
        new Vector2(0f, -0.01f)
    };
    /// <summary>
    /// Tint for a burnt crepe; Baked only raises the overlay's alpha and keeps its RGB.
    /// </summary>
    readonly static Color CrepeBurntColor = new Color(0.52f, 0.37f, 0.22f, 1);

    private Manager m = null;
    private bool running = false;
    /// <summary>
    /// Shared stored record; a change made through CrepeManager is picked up by Update on the next
    /// frame.
    /// </summary>
    private Data.StoreData.Crepe data = null;
    public enum Mode
    {
        Cooking,
        Store,
        /// <summary>
        /// Used only as a count; the per-mode arrays hold two entries.
        /// </summary>
        Max
    }
    public Mode mode = Mode.Cooking;
    private SpriteRenderer burnt = null;
    private Animation steam = null;
    /// <summary>
    /// Sorting order saved by OnDragStart for a burnt crepe and restored by OnDragEnd.
    /// </summary>
    private int default_order_in_layer = 0;
    private Gauge gauge = null;
    private SoundUnit sound = null;
    /// <summary>
    /// Three customer drop areas in the parent's local space, filled by SetCustomers; a null entry
    /// is skipped by the drag checks.
    /// </summary>
    private Utils.Corner[] customer_corners = new Utils.Corner[3];

    [HideInInspector]
    public bool dragging = false;

    /// <summary>
    /// While state is Worker, the crepe chases a worker body part; while it is Target, it heads to
    /// a fixed point; while it is None, Update draws from data instead.
    /// </summary>
    [System.Serializable]
    public class Moved
    {
        public Transform worker = null;
        public Vector2 target = Vector2.zero;
        public enum State
        {
            None = -1,
            Worker,
            Target
        }
        public State state = State.None;
    }
    public Moved moved = new Moved();

    /// <summary>
    /// Cooking mode moves the crepe to (0, -0.18) before default_pos is captured, so that spot
    /// becomes the drag return point. Clear runs before Restore so that visuals left from an
    /// earlier state are gone before the stored state is drawn.
    /// </summary>
    public void Init(Manager m, int id)
    {
        this.m = m;
        this.id = id;
        this.sr = transform.Find("dough").GetComponent<SpriteRenderer>();
        this.sound = GetComponent<SoundUnit>();
        this.burnt = transform.Find("burnt").GetComponent<SpriteRenderer>();
        // Keeps the overlay drawn on top of the dough.
        this.burnt.sortingOrder = this.sr.sortingOrder + 1;

        if(this.mode == Mode.Cooking)
        {
            this.rect = GetComponent<RectTransform>();
            this.touch = GetComponent<TouchEvent>();
            this.touch.ClickUp.AddListener(() =>
            {
                OnTouch(this.touch);
            });
            this.touch.DragStart.AddListener(() =>
            {
                OnDragStart(this.touch);
            });
            this.touch.Drag.AddListener(() =>
            {
                OnDrag(this.touch);
            });
            this.touch.DragEnd.AddListener(() =>
            {
                OnDragEnd(this.touch);
            });
            Utils.SetPosition(this.transform, new Vector2(0f, -0.18f));
        }
        this.default_pos = this.transform.localPosition;

        this.data = m.data.store_data[(int)m.data.main_area].plates[id].cook_crepe;

        Clear();
        Restore();

        this.running = true;
    }

    public void SetOrderInLayer(int order_in_layer)
    {
        sr.sortingOrder = order_in_layer;
        burnt.sortingOrder = order_in_layer + 1;
    }

    /// <summary>
    /// Draws the stored state once, without gauge progress or a return slide; the per-frame
    /// handlers in Update add those.
    /// </summary>
    public void Restore()
    {
        if(data.state == Data.StoreData.Crepe.eState.BAKING)
        {
            Baking();
        }
        else if(data.state == Data.StoreData.Crepe.eState.BAKED)
        {
            Baked(data.start_time);
        }
        else if (data.state == Data.StoreData.Crepe.eState.BURNT)
        {
            Burnt();
        }
        else if (data.state == Data.StoreData.Crepe.eState.COMPLETE)
        {
            Complete(data.food_type);
        }
        else // NONE
        {
            Clear();
        }
    }

    /// <summary>
    /// Hides the dough and overlay with alpha 0, resets the overlay to the burnt sprite at its mode
    /// offset, returns the crepe to default_pos and drops the steam. In Cooking mode it also turns
    /// dragging off, removes the gauge and cancels a delivery animation.
    /// </summary>
    public void Clear()
    {
        this.sr.color = Utils.Alpha(this.sr.color, 0f);
        this.burnt.sprite = SpriteCommon.GetCrepeBurnt(mode);
        Utils.SetPosition(this.burnt.transform, CrepeBurntPos[(int)mode]);
        this.burnt.color = new Color(1, 1, 1, 0f);
        Utils.SetPosition(this.transform, this.default_pos);
        RemoveSteam();

        if (this.mode == Mode.Cooking)
        {
            this.touch.SetUseDrag(false);
            RemoveGauge();
            this.moved.state = Moved.State.None;
        }
    }

    /// <summary>
    /// Id of the crepe whose drag OnDragStart has claimed, shared by every crepe; -1 means none.
    /// </summary>
    public static int crepe_protect_id = -1;
    public static void ClearProtectCrepeId()
    {
        crepe_protect_id = -1;
    }
    public static bool IsProtectDragCrepe(int crepe_id)
    {
        return crepe_id == crepe_protect_id;
    }

    /// <summary>
    /// Reads the first three entries of customers, so the array must hold at least that many; a
    /// null entry becomes a null corner.
    /// </summary>
    public void SetCustomers(RectTransform[] customers)
    {
        for (int i = 0; i < this.customer_corners.Length; ++i)
        {
            this.customer_corners[i] = GetCorner(customers[i]);
        }
    }

    /// <summary>
    /// In the delivery branch the crepe moves at most 0.2 units per frame. Example: from (0,0)
    /// toward (0.5,0) it passes 0.2 and 0.4, then reaches 0.5, is within 0.01 and snaps. Worker
    /// then switches to Target, and reaching the target calls Clear, which puts the crepe back at
    /// default_pos.
    /// </summary>
    private void Update()
    {
        if (this.running)
        {
            if (this.moved.state == Moved.State.None)
            {
                if (data.state == Data.StoreData.Crepe.eState.COMPLETE)
                {
                    OnComplete();
                }
                else if (data.state == Data.StoreData.Crepe.eState.BURNT)
                {
                    OnBurnt();
                }
                else if (data.state == Data.StoreData.Crepe.eState.BAKING)
                {
                    OnBaking();
                }
                else if (data.state == Data.StoreData.Crepe.eState.BAKED)
                {
                    OnBaked();
                }
                else // NONE
                {
                    OnNon();
                }
            }
            else
            {
                var target = this.moved.target;
                if(this.moved.state == Moved.State.Worker)
                {
                    // Converts the worker's world position into the parent's space so it can be
                    // compared with localPosition; it is recomputed every frame because the worker
                    // moves.
                    var pos = this.transform.parent.InverseTransformPoint(this.moved.worker.position);
                    target = new Vector2(pos.x - 0.2f, pos.y);
                }
                var dest = Utils.Ceil3rd(Vector2.MoveTowards(this.transform.localPosition, target, 0.2f));
                Utils.SetPosition(this.transform, dest);

                if (Vector2.Distance(dest, target) < 0.01f)
                {
                    Utils.SetPosition(this.transform, target);
                    if (this.moved.state == Moved.State.Worker)
                    {
                        this.moved.state = Moved.State.Target;
                    }
                    else if(this.moved.state == Moved.State.Target)
                    {
                        this.moved.state = Moved.State.None;
                        Clear();
                    }
                }
            }
        }
    }

    private void OnDestroy()
    {
    }

    /// <summary>
    /// BackTo moves the crepe a step along a return slide that BackToDefaultPos has started.
    /// </summary>
    private void OnBurnt()
    {
        Burnt();
        BackTo();
    }

    private void OnComplete()
    {
        Complete(data.food_type);
        BackTo();
    }

    /// <summary>
    /// Clears only while something is still shown, so an empty plate does not run Clear every
    /// frame.
    /// </summary>
    private void OnNon()
    {
        if (this.gauge != null || this.steam != null ||
            this.sr.color.a > 0f || this.burnt.color.a > 0f)
        {
            Clear();
        }
    }

    /// <summary>
    /// Elapsed and total times are in seconds derived from ticks. Example: start_time at 0, a limit
    /// of 10 s and a current time of 4 s give value 0.4, so the burnt overlay fades in to 40%
    /// alpha, and the gauge gets Per(4, 10).
    /// </summary>
    private void OnBaking()
    {
        Baking();

        if (this.mode == Mode.Cooking)
        {
            long limit = this.data.GetLimit();
            float current = (DateTime.Now.Ticks - this.data.start_time) / (float)TimeSpan.TicksPerSecond;
            float max = (limit - this.data.start_time) / (float)TimeSpan.TicksPerSecond;
            float value = current / max;
            this.burnt.color = Utils.Alpha(this.burnt.color, value);
            this.gauge.Set(Utils.Per(current, max), true);
        }
    }

    /// <summary>
    /// The gauge gets the share that is left. With max 10 and current 4 it gets Per(6, 10), so the
    /// bar drains as time passes.
    /// </summary>
    private void OnBaked()
    {
        Baked(data.start_time);

        if (this.mode == Mode.Cooking)
        {
            long limit = this.data.GetLimit();
            float current = (DateTime.Now.Ticks - this.data.start_time) / (float)TimeSpan.TicksPerSecond;
            float max = (limit - this.data.start_time) / (float)TimeSpan.TicksPerSecond;
            float percent = Utils.Per(max - current, max);
            this.gauge.Set(percent, true);
        }
    }

    /// <summary>
    /// The null check builds the gauge once per crepe, and only in Cooking mode. It is masked, set
    /// just under the crepe and given sorting order 10000 so it draws above the plate, and it
    /// starts at Per(current, max).
    /// </summary>
    private void SetGauge(float current, float max)
    {
        if (this.mode == Mode.Cooking && this.gauge == null)
        {
            var outline = PrefabData.GetGaugeOutline();
            this.gauge = Instantiate(outline, this.transform, false).GetComponent<Gauge>();
            this.gauge.name = outline.name;
            this.gauge.Init(0.18f);
            this.gauge.FieldCustom(SpriteMaskInteraction.VisibleInsideMask);
            Utils.SetPosition(this.gauge.transform, new Vector2(-0.01f, -0.08f));
            Utils.SetOrderInLayer(this.gauge.gameObject, 10000);
            this.gauge.Set(Utils.Per(current, max), false);
        }
    }

    private void RemoveGauge()
    {
        if (this.gauge != null)
        {
            Destroy(this.gauge.gameObject);
            this.gauge = null;
        }
    }

    /// <summary>
    /// Created once and sorted above the overlay so the steam shows over the crepe.
    /// </summary>
    private void SetSteam()
    {
        if (this.steam == null)
        {
            var prefab = PrefabData.GetCrepeSteam(mode);
            this.steam = Instantiate(prefab, this.transform, false).GetComponent<Animation>();
            this.steam.name = prefab.name;
            Utils.SetOrderInLayer(this.steam.gameObject, this.burnt.sortingOrder + 1);
        }
    }

    private void RemoveSteam()
    {
        if (this.steam != null)
        {
            Destroy(this.steam.gameObject);
            this.steam = null;
        }
    }

    /// <summary>
    /// OnBaking calls this every frame, so the looping plate sound starts only when it is not
    /// already playing.
    /// </summary>
    public void Baking(int timer = -1)
    {
        if(!sound.IsPlay())
        {
            sound.Play(Sound.SeType.Plate, true);
        }
        this.sr.color = Utils.Alpha(this.sr.color, 1f);
        SetSteam();

        if (this.mode == Mode.Cooking)
        {
            SetGauge(0, 1);
        }
    }

    /// <summary>
    /// A gauge is built here when the state is restored straight into BAKED; it is then locked to
    /// the full-bar sprite.
    /// </summary>
    public void Baked(long baked_time)
    {
        this.sr.color = Utils.Alpha(this.sr.color, 1f);
        this.burnt.color = Utils.Alpha(this.burnt.color, 1f);

        if (this.mode == Mode.Cooking)
        {
            if (this.gauge == null)
            {
                SetGauge(1, 1);
            }
            this.gauge.SetFixSprite(true);
            this.gauge.SetSprite(SpriteCommon.GetGaugeBar(SpriteCommon.GaugeBar.Full));
        }
        SetSteam();
    }

    /// <summary>
    /// Turns dragging on so a burnt crepe can be carried to the trash; the dough is forced opaque
    /// beneath the tinted overlay.
    /// </summary>
    public void Burnt()
    {
        sound.Stop();
        if (mode == Mode.Cooking)
        {
            if (!this.touch.use_drag)
            {
                this.touch.SetUseDrag(true);
            }
        }
        if(sr.color.a < 1f)
        {
            sr.color = Utils.Alpha(sr.color, 1f);
        }
        this.burnt.color = CrepeBurntColor;
        RemoveGauge();
        RemoveSteam();
    }

    /// <summary>
    /// The crepe sound plays only while the dough is still visible. Because the dough is then
    /// hidden, repeated per-frame calls from OnComplete play the sound once, at the change of
    /// state. The overlay is then swapped for the topped sprite of the given type and mode.
    /// </summary>
    public void Complete(Data.eFoodType type)
    {
        sound.Stop();
        if (this.sr.color.a > 0)
        {
            Sound.PlaySe(Sound.SeType.Crepe);
            this.sr.color = Utils.Alpha(this.sr.color, 0f);
        }
        this.burnt.color = Color.white;
        this.burnt.sprite = SpriteCommon.GetCrepe(type, mode);
        Utils.SetPosition(this.burnt.transform, CrepeCompletePos[(int)mode]);
        RemoveGauge();
        RemoveSteam();

        if(this.mode == Mode.Cooking)
        {
            if (!this.touch.use_drag)
            {
                this.touch.SetUseDrag(true);
            }
        }
    }

    /// <summary>
    /// A topping is accepted only on a BAKED crepe: the visuals change first, then the record
    /// through CrepeManager, then tutorial step 2 is marked.
    /// </summary>
    public void SetFood(Data.eFoodType type)
    {
        if(this.data.state == Data.StoreData.Crepe.eState.BAKED)
        {
            Complete(type);
            CrepeManager.Complete(this.data, type);
            Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.MakeCrepe, 2);
        }
    }

    /// <summary>
    /// In Cooking mode this casts m to FieldCooking, follows the worker's head and ends at (+0.4,
    /// +0.1) from the trash in the parent's space.
    /// </summary>
    public void MoveToTrash(Character worker)
    {
        if(this.mode == Mode.Cooking)
        {
            var field = this.m as FieldCooking;
            this.moved.state = Moved.State.Worker;
            this.moved.worker = worker.GetParts(CharacterParts.Parts.Head).transform;
            var pos = this.transform.parent.InverseTransformPoint(field.GetTrash().transform.position);
            this.moved.target = new Vector2(pos.x + 0.4f, pos.y + 0.1f);
        }
        else if(this.mode == Mode.Store)
        {
            Clear();
        }
    }

    /// <summary>
    /// Follows the worker's body and ends at (-0.1, +0.1) from the customer.
    /// </summary>
    public void MoveToCustomer(Character worker, Character customer)
    {
        if(this.mode == Mode.Cooking)
        {
            this.moved.state = Moved.State.Worker;
            this.moved.worker = worker.GetParts(CharacterParts.Parts.Body).transform;
            var pos = this.transform.parent.InverseTransformPoint(customer.transform.position);
            this.moved.target = new Vector2(pos.x - 0.1f, pos.y + 0.1f);
        }
        else if (this.mode == Mode.Store)
        {
            Clear();
        }
    }

    /// <summary>
    /// Only a BAKED crepe reports an overlap; its rect is mapped into root's space so both corners
    /// share the same space.
    /// </summary>
    public bool IsOverlap(Transform root, Utils.Corner target)
    {
        if(this.data.state == Data.StoreData.Crepe.eState.BAKED)
        {
            Utils.Corner chk_corner = new Utils.Corner(root.InverseTransformPoint(this.rect.position), this.rect.pivot, this.rect.rect.size);
            return chk_corner.Overlap(target);
        }
        return false;
    }

    /// <summary>
    /// Starts baking only on an empty plate and only when IsImpossibleWork returns true, then marks
    /// tutorial step 0.
    /// </summary>
    public override void OnTouch(TouchEvent touch)
	{
        var field = UI.GetField();
        if (field.IsImpossibleWork() && data.state == Data.StoreData.Crepe.eState.NONE)
        {
            Baking(5);
            CrepeManager.Baking(data, 5);
            Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.MakeCrepe, 0);
        }
	}

    /// <summary>
    /// For a COMPLETE crepe the overlay is outlined and raised to 20000. For a BURNT crepe the
    /// dough is outlined and set to 20000, and the overlay is set to 20001 so it stays on top. Both
    /// cases claim crepe_protect_id.
    /// </summary>
    public override void OnDragStart(TouchEvent touch)
    {
        var field = UI.GetField();
        if(field.IsImpossibleWork())
        {
            Sound.PlaySe(Sound.SeType.CatchFood);
            if (this.data.state == Data.StoreData.Crepe.eState.COMPLETE)
            {
                MaterialData.SetMaterial(MaterialData.Type.UIOutline, this.burnt);
                default_order_in_layer = burnt.sortingOrder;
                burnt.sortingOrder = 20000;
                crepe_protect_id = this.id;
            }
            else if (this.data.state == Data.StoreData.Crepe.eState.BURNT)
            {
                MaterialData.SetMaterial(MaterialData.Type.UIOutline, this.sr);
                default_order_in_layer = sr.sortingOrder;
                burnt.sortingOrder = 20001;
                sr.sortingOrder = 20000;
                crepe_protect_id = this.id;
            }
            this.dragging = true;
        }
    }

    /// <summary>
    /// Cancels any return slide and places the crepe at an offset from the pointer. The trash is
    /// checked before customers, the first hit wins, and otherwise the out-of-area hint is shown.
    /// </summary>
    public override void OnDrag(TouchEvent touch)
	{
        this.isBack = false;
        Vector2 pos = this.transform.parent.InverseTransformPoint(touch.param.pos);
        pos = new Vector2(pos.x - rect.rect.size.x / 2f, pos.y + rect.rect.size.y * 0.3f);
        Utils.SetPosition(this.transform, pos);

        if (this.trash_corner != null && IsOverlapPoint(trash_corner))
        {
            UI.CrepeFitInTrash();
            return;
        }

        for (int c = 0; c < this.customer_corners.Length; ++c)
        {
            if (this.customer_corners[c] != null && this.customer_corners != null && IsOverlapPoint(this.customer_corners[c]))
            {
                UI.CrepeFitInCustomers(this, c);
                return;
            }
        }

        UI.CrepeOutOfArea();
    }

    /// <summary>
    /// BackTo also calls this with a null touch when a return slide ends, and this method never
    /// reads touch. A COMPLETE crepe's overlay goes back to one above the dough, and a BURNT crepe
    /// gets its saved orders back.
    /// </summary>
    public override void OnDragEnd(TouchEvent touch)
	{
        dragging = false;
        if (IsProtectDragCrepe(this.id))
        {
            ClearProtectCrepeId();
        }

        if (data.state == Data.StoreData.Crepe.eState.COMPLETE)
        {
            MaterialData.SetMaterial(MaterialData.Type.CharacterNoLighting, this.burnt);
            this.burnt.sortingOrder = sr.sortingOrder + 1;
        }
        else if (data.state == Data.StoreData.Crepe.eState.BURNT)
        {
            MaterialData.SetMaterial(MaterialData.Type.CharacterNoLighting, this.sr);
            this.burnt.sortingOrder = default_order_in_layer + 1;
            this.sr.sortingOrder = default_order_in_layer;
        }
        MaterialData.SetMaterial(MaterialData.Type.UI, this.sr);

        // A drop on the trash wins over customers and resets both the visuals and the record.
        if (this.trash_corner != null && IsOverlapPoint(trash_corner))
        {
            UI.FixCrepeFitInTrash();
            Clear();
            CrepeManager.Clean(data);
            return;
        }

        // Only a COMPLETE crepe can be handed over. BackToDefaultPos runs first so that a refused
        // delivery slides back, while an accepted one is cleared and its record is reset.
        if (data.state == Data.StoreData.Crepe.eState.COMPLETE)
        {
            for (int c = 0; c < this.customer_corners.Length; ++c)
            {
                if (customer_corners[c] != null && customer_corners != null && IsOverlapPoint(customer_corners[c]))
                {
                    BackToDefaultPos();
                    if (UI.FixCrepeFitInCustomers(this, c))
                    {
                        Sound.PlaySe(Sound.SeType.Gift);
                        Clear();
                        CrepeManager.Clean(data);
                    }
                    return;
                }
            }
        }
        BackToDefaultPos();
    }
}
