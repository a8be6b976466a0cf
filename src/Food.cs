/*
 * Base behaviour for food items, which Crepe also extends. Init sets an item up either as a world
 * object that only takes taps or, when ui is true, as a UI item that can be dragged onto the
 * fridge, a status area, the trash or one of the plates registered with SetPlate. Drop areas are
 * stored as corners in the parent's local space, so the Set* calls depend on the item's current
 * parent. A drag that lands nowhere starts a slide back to default_pos, which BackTo advances each
 * frame and which ends by calling OnDragEnd with a null touch.
 */
using UnityEngine;

public class Food : MonoBehaviour
{
    public Data.eFoodType type = Data.eFoodType.NONE;
    protected SpriteRenderer sr = null;
    protected TouchEvent touch = null;
    public int id = -1;
    /// <summary>
    /// Id of the food currently being dragged, shared by every food; -1 means none.
    /// </summary>
    public static int protect_id = -1;
    protected RectTransform rect = null;
    /// <summary>
    /// One slot per plate, indexed by the plate id given to SetPlate.
    /// </summary>
    private Crepe[] crepes = new Crepe[Data.PlateMax];
    private Utils.Corner fridge_corner = null;
    private Utils.Corner status_corner = null;
    protected Utils.Corner trash_corner = null;
    /// <summary>
    /// Scratch corner reused by the overlap checks.
    /// </summary>
    private Utils.Corner chk_corner = new Utils.Corner();
    protected Vector2 default_pos = Vector2.zero;
    protected bool isBack = false;

    /// <summary>
    /// While true, OnDrag ignores movement.
    /// </summary>
    public static bool tutorial_protect = false;

    /// <summary>
    /// default_pos is taken from the current localPosition, so the item must be positioned before
    /// this call.
    /// </summary>
    public void Init(Data.eFoodType type, int id, int order_in_layer, bool ui = false)
    {
        this.type = type;
        this.id = id;
        this.default_pos = this.transform.localPosition;
        this.rect = GetComponent<RectTransform>();
        this.sr = GetComponent<SpriteRenderer>();
        this.sr.sortingOrder = order_in_layer;
        this.touch = GetComponent<TouchEvent>();
        if (ui == false)
        {
            this.gameObject.layer = LayerMask.NameToLayer("Default");
            this.sr.sprite = SpriteCommon.GetFood(type);
            MaterialData.SetMaterial(MaterialData.Type.Character, this.sr);
            this.touch.ClickUp.AddListener(() =>
            {
                OnTouch(this.touch);
            });
        }
        else
        {
            this.gameObject.layer = LayerMask.NameToLayer("UI");
            this.sr.sprite = SpriteCommon.GetFoodUI(type);
            MaterialData.SetMaterial(MaterialData.Type.UI, this.sr);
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
        }
    }

    public void SetColor(Color color)
    {
        this.sr.color = color;
    }

    public void SetFridge(RectTransform fridge)
    {
        this.fridge_corner = GetCorner(fridge);
    }

    public void SetStatus(RectTransform status)
    {
        this.status_corner = GetCorner(status);
    }

    public void SetTrash(RectTransform trash)
    {
        this.trash_corner = GetCorner(trash);
    }

    public void SetPlate(Crepe crepe, int id)
    {
        this.crepes[id] = crepe;
    }

    public void SetEnabled(bool enabled)
    {
        this.touch.SetEnabled(enabled);
    }

    /// <summary>
    /// With immediate set, the item snaps back and any slide is cancelled; otherwise BackTo moves
    /// it on the following frames.
    /// </summary>
    public void BackToDefaultPos(bool immediate = false)
    {
        if (immediate)
        {
            this.isBack = false;
            Utils.SetPosition(this.transform, default_pos);
        }
        else
        {
            this.isBack = true;
        }
    }
    /// <summary>
    /// Maps the rect into this object's parent space, which is the same space as localPosition in
    /// the overlap checks; a null rect gives null, and the checks skip it.
    /// </summary>
    protected Utils.Corner GetCorner(RectTransform rt)
    {
        return rt != null ? new Utils.Corner(transform.parent.InverseTransformPoint(rt.position), rt.pivot, rt.rect.size) : null;
    }

    private void Update()
    {
        BackTo();
    }

    /// <summary>
    /// Moves at most 0.5 units per frame; from 1.2 away the distance goes 0.7, 0.2, then 0 and
    /// snaps. OnDragEnd runs before isBack is cleared, so a BackToDefaultPos it calls at the spot
    /// is cancelled.
    /// </summary>
    protected void BackTo()
    {
        if (this.isBack)
        {
            Vector2 pos = Vector2.MoveTowards(this.transform.localPosition, default_pos, 0.5f);
            Utils.SetPosition(this.transform, pos);

            if (Vector2.Distance(pos, default_pos) < 0.01f)
            {
                Utils.SetPosition(this.transform, default_pos);
                OnDragEnd(null);
                this.isBack = false;
            }
        }
    }
    /// <summary>
    /// The result depends on one point, the local position plus half the rect size. Example: a
    /// position of (1,2) and a size of (0.4,0.6) test the point (1.2,2.3).
    /// </summary>
    protected bool IsOverlapPoint(Utils.Corner target)
    {
        this.chk_corner.Clear();
        this.chk_corner.Set(this.rect.localPosition, this.rect.pivot, this.rect.rect.size);
        Vector2 point = new Vector2(this.transform.localPosition.x + this.rect.rect.size.x / 2, this.transform.localPosition.y + this.rect.rect.size.y / 2);
        return target.OverlapPoint(point);
    }

    public virtual void OnTouch(TouchEvent touch)
    {
    }

    public virtual void OnDragStart(TouchEvent touch)
    {
        MaterialData.SetMaterial(MaterialData.Type.UIOutline, this.sr);
        UI.FoodCarry(this);
        Sound.PlaySe(Sound.SeType.CatchFood);
        protect_id = id;
    }

    /// <summary>
    /// Ignored until the MakeCrepe tutorial is achieved or while tutorial_protect is set. The
    /// fridge, status, trash and plates are checked in that order, and the first hit wins; plates
    /// take the whole rect through Crepe.IsOverlap.
    /// </summary>
    public virtual void OnDrag(TouchEvent touch)
	{
        if (Tutorial.IsAchieved(Data.MissionData.CategoryType.MakeCrepe) == false || tutorial_protect)
        {
            return;
        }

        this.isBack = false;
        Vector2 pos = this.transform.parent.InverseTransformPoint(touch.param.pos);
        pos = new Vector2(pos.x - rect.rect.size.x / 2f, pos.y + rect.rect.size.y * 1.0f);
        Utils.SetPosition(this.transform, pos);

        if (this.fridge_corner != null && IsOverlapPoint(fridge_corner))
        {
            UI.FoodFitInFridge(this);
            return;
        }
        else if (this.status_corner != null && IsOverlapPoint(status_corner))
        {
            UI.FoodFitInStatus(this);
            return;
        }
        else if (this.trash_corner != null && IsOverlapPoint(trash_corner))
        {
            UI.FoodFitInTrash(this);
            return;
        }
        chk_corner.Clear();
        chk_corner.Set(this.rect.localPosition, this.rect.pivot, this.rect.rect.size);
        for (int c = 0; c < this.crepes.Length; ++c)
        {
            if (this.crepes[c] != null && this.crepes[c].IsOverlap(transform.parent, chk_corner))
            {
                UI.FoodFitInPlate(this, c);
                return;
            }
        }

        UI.FoodOutOfArea(this);
    }

    /// <summary>
    /// A fridge drop returns only if the UI accepts it; otherwise the item slides back. A plate
    /// drop tells the UI and then passes the food type to that crepe's SetFood.
    /// </summary>
    public virtual void OnDragEnd(TouchEvent touch)
	{
        if (IsProtectDragFood(id))
        {
            ClearProtectId();
        }
        MaterialData.SetMaterial(MaterialData.Type.UI, this.sr);

        if (fridge_corner != null && IsOverlapPoint(fridge_corner))
        {
            if (UI.FixFoodFitInFridge(this))
            {
                return;
            }
        }
        else if (status_corner != null && IsOverlapPoint(status_corner))
        {
            UI.FixFoodFitInStatus(this);
            return;
        }
        else if (trash_corner != null && IsOverlapPoint(trash_corner))
        {
            UI.FixFoodFitInTrash(this);
            return;
        }
        else
        {
            chk_corner.Clear();
            chk_corner.Set(this.rect.localPosition, this.rect.pivot, this.rect.rect.size);
            for (int c = 0; c < this.crepes.Length; ++c)
            {
                if (this.crepes[c] != null && this.crepes[c].IsOverlap(transform.parent, chk_corner))
                {
                    UI.FixFoodFitInPlate(this, c);
                    this.crepes[c].SetFood(this.type);
                    return;
                }
            }
        }
        BackToDefaultPos();
    }

    public static bool IsProtectDragFood(int dish_id)
    {
        return dish_id == protect_id;
    }
    public static void ClearProtectId()
    {
        protect_id = -1;
    }
    public void SetTouchEnabled(bool enabled)
    {
        this.touch.SetEnabled(enabled);
    }
    public void DisableTrash()
    {
        this.trash_corner = null;
    }
}
