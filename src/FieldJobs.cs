/*
 * Runs the part-time jobs screen: one territory per area, a CharacterJobs for each worker listed
 * in a registered store's visit_parttimer, and dragging of workers between areas. The characters
 * drive Enter, Leave and Add, which keep save_parttimers in step with territory contents. They
 * outline an area red past three workers and compare each area with the sorted snapshot in
 * originals to switch fix_button. FixParttimer writes save_parttimers back and takes a new
 * snapshot, and FixAddParttimer commits a hire made in FieldJobsPlus. Post must run first, since
 * it builds territory_units, the lists and the buttons that the rest read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FieldJobs : Field {
    /// <summary>
    /// Offset of the busy icon inside fix_button's local space.
    /// </summary>
    private static readonly Vector2 BusyPos = new Vector2(0.05f, 0.03f);
    /// <summary>
    /// Offset from a territory's origin where its over icon sits. SetOverIcon carries it through
    /// world space into the outside background's space.
    /// </summary>
    private static readonly Vector2 OverPos = new Vector2(0.33f, -0.06f);
    /// <summary>
    /// Background color fix_button shows while disabled.
    /// </summary>
    private static readonly Color FixButtonIgnoreColor = new Color(0.98f, 0.77f, 0.20f);

    /// <summary>
    /// View state for one area, held in territory_units at the same index as the area. sr and mark
    /// receive the outline materials, and over holds the over icon while it is shown.
    /// </summary>
    public class TerritoryUnit {
        public Territory      territory;
        public SpriteRenderer sr;
        public SpriteRenderer mark;
        public GameObject     over;
    }
    
    /// <summary>
    /// Sorted copy of one area's visit_parttimer taken by SetOriginal. Add compares a territory's
    /// current members with it.
    /// </summary>
    public class Original {
        public List<int> visit_parttimer;
        public Original() {
            visit_parttimer = new List<int>();
        }
    }
    
    private List<TerritoryUnit> territory_units = new List<TerritoryUnit>();
    private Original[]          originals       = new Original[Data.AreaMax];

    private ButtonObject  fix_button;
    private ButtonObject  plus_button;
    private ButtonObject  main_changer_button;
    private GameObject    busy;
    private TerritoryUnit enter_unit;

    public FieldJobsPlus    jobs_plus;
    public FieldMainChange  main_change;

    /// <summary>
    /// Worker ids below GetCandicateMax that are neither main_id nor listed in any store.
    /// FieldJobsPlus gets a copy, and hires remove from it.
    /// </summary>
    private List<int> unused;

    /// <summary>
    /// Working member ids per area, kept sorted. Edits from Add, Leave, hires and main changes land
    /// here and reach data only through data.SaveParttimer.
    /// </summary>
    private List<int>[] save_parttimers = new List<int>[Data.AreaMax];

    /// <summary>
    /// Hires placed in this field's area during a Store scene. Close turns them into scene
    /// characters.
    /// </summary>
    private List<CharacterJobs> add_parttimers = new List<CharacterJobs>();
    /// <summary>
    /// Scene characters created for the current area. Close resets those that are still idle.
    /// </summary>
    private List<Character>     newcomers      = new List<Character>();


    public override void Init(Manager m) {
        base.Init(m);

        SetCancelTouchEvent(()=> {
            UI.CancelControllerButton(UIBottomContents.ControllerType.Jobs);

        });

        main_dog.FieldCookingMask();
        
        Sound.PlayBgm(type, true);
        Sound.SetBgmSmall();
        
        ShowNative(type);
    }
    
    
    protected override void Post() {
        
        // The main dog is placed on the outside territory before any area is built.
        main_dog.SetTerritory(GetDefaultTerritory());
        main_dog.SetGraphics();
        Utils.SetPosition(main_dog.transform, main_dog.GetTerritory().transform.localPosition);
        
        if (m.scene_type == Manager.SceneType.Villa) {
            Item item = main_dog.AddItem(Item.Type.Wine);
            item.FieldCookingMask();
        }
        
        // Each area's unit comes from its Area_i child, so territory_units index i matches
        // store_data index i, which Enter, Add and Leave rely on. Areas above index 2 get the
        // development overlay. Areas 0 to 2 get a wagon when registered and the lock overlay
        // otherwise.
        for (int i=0; i<Data.AreaMax; i++) {
            Territory territory = transform.Find("Area_"+i).GetComponent<Territory>();
            var bg = territory.transform.Find("Bg");
            TerritoryUnit unit = new TerritoryUnit();
            unit.sr       = bg.transform.Find("bg").GetComponent<SpriteRenderer>();
            unit.mark       = bg.transform.Find("mark").GetComponent<SpriteRenderer>();

            unit.territory = territory;
            territory_units.Add(unit);

            if (i > 2) {
                SetAreaDisabled((Data.AreaData.eArea)i, territory, true);
            } else {
                if (data.store_data[i].reg == 1) {
                    SetUIWagon((Data.AreaData.eArea)i, territory);
                } else {
                    SetAreaDisabled((Data.AreaData.eArea)i, territory, false);
                }
            }
            
            Animator ani = territory.GetBg().transform.Find("map").GetComponent<Animator>();
            Utils.Play(ani, ("MapArea_"+i), 1f);
        }

        // Spawns each listed worker of a registered area and copies its id into save_parttimers.
        // Unregistered areas keep an empty list, so later index lookups below store_data.Length
        // find a list, not null.
        for (int i=0; i<data.store_data.Length; i++) {

            save_parttimers[i] = new List<int>();
            if (data.store_data[i].reg == 1) {
                for (int j=0; j<data.store_data[i].visit_parttimer.Count; j++) {
                    int id = data.store_data[i].visit_parttimer[j];
                    AddParttime(data.store_data[i].visit_parttimer[j], (Data.AreaData.eArea)i);
                    save_parttimers[i].Add(id);
                }
            }
        }
        // The snapshot is taken after loading, so the untouched layout compares equal and
        // fix_button starts off.
        SetOriginal();

        main_changer_button = transform.Find("main_change_button").GetComponent<ButtonObject>();
        main_changer_button.Init();

        plus_button = transform.Find("Background/Bg/plus_button").GetComponent<ButtonObject>();
        plus_button.Init();

        fix_button = transform.Find("Background/Bg/fix_button").GetComponent<ButtonObject>();
        fix_button.Init();
        // Must follow the three button lookups, because SetFixEnabled calls SetPlusEnabled, which
        // touches plus_button and main_changer_button.
        SetFixEnabled(false);

        // Overrides what SetPlusEnabled just set. CompletedOpen enables the change button later,
        // and only when ParttimeManager reports at least one worker.
        ButtonDisabled(main_changer_button, false);

        // Built after the spawn loop, from the store lists as loaded.
        unused = GetDogsList();

        Furniture furniture = transform.Find("office_table").GetComponent<Furniture>();
        SetFurniture(furniture, false, true, GetTerritory(Territory.Type.FieldOutside), true);
        furniture = transform.Find("office_white_board").GetComponent<Furniture>();
        SetFurniture(furniture, false, true, GetTerritory(Territory.Type.FieldOutside), true);
    }


    protected override void CompletedOpen(bool first_time) {
        if (ParttimeManager.GetWorkerCount() > 0) {
            ButtonEnabled(main_changer_button);
        }
    }


    public override Territory GetDefaultTerritory() {
        return GetTerritory(Territory.Type.FieldOutside);
    }


    /// <summary>
    /// Puts the wagon furniture on a registered area's background and picks its body sprite for
    /// that area.
    /// </summary>
    private void SetUIWagon(Data.AreaData.eArea area, Territory territory) {
        Transform parent = territory.GetBg().transform;
        GameObject prefab = PrefabData.GetUIWagon();
        Furniture obj = Instantiate(prefab, parent, false).GetComponent<Furniture>();
        obj.name = prefab.name;

        SetFurniture(obj, false, true, territory, true);
        SpriteRenderer sr = obj.transform.Find("body").GetComponent<SpriteRenderer>();
        sr.sprite = SpriteCommon.GetUIWagon(area);
    }


    /// <summary>
    /// Covers an area with the ui_jobs_ignore overlay. development true shows the development icon
    /// nudged 0.01 down, and false shows the lock icon. Both renderers move to the Field layer and
    /// join the territory's backgrounds.
    /// </summary>
    private void SetAreaDisabled(Data.AreaData.eArea area, Territory territory, bool development) {
        GameObject prefab = Resources.Load("Prefab/UI/ui_jobs_ignore") as GameObject;
        GameObject obj = Instantiate(prefab, territory.GetBg().transform, false);
        SpriteRenderer sr = obj.transform.Find("icon").GetComponent<SpriteRenderer>();

        obj.name = prefab.name;

        if(development) {
            sr.sprite = SpriteCommon.GetDevelepmentIcon();
            Vector2 local_pos = sr.transform.localPosition;
            Utils.SetPosition(sr.transform, new Vector2(local_pos.x, local_pos.y - 0.01f));
        } else {
            sr.sprite = SpriteCommon.GetLockIcon();
        }
        obj.gameObject.layer = LayerMask.NameToLayer("Field");
        sr.gameObject.layer = LayerMask.NameToLayer("Field");
        territory.AddBg(obj.GetComponent<SpriteRenderer>());
        territory.AddBg(sr);
    }


    /// <summary>
    /// Closes any open sub field, disables the buttons, spawns pending hires, clears preparing
    /// flags and resets idle newcomers. It then saves and restores the normal BGM, with base.Close
    /// last.
    /// </summary>
    public override void Close(bool immediate = false) {
        m.RemoveNativeAds();
        
        if (jobs_plus != null) {
            jobs_plus.Close(false);
        }
        
        if (main_change != null) {
            main_change.Close(false);
        }

        plus_button.SetEnabled(false);
        fix_button.SetEnabled(false);
        
        main_changer_button.SetEnabled(false);
        ButtonDisabled(main_changer_button, false);

        Data.StoreData store = data.store_data[(int)m.area];

        // In a Store scene, a hire in the current area becomes a scene character only if its id is
        // now in that store's visit_parttimer.
        if (m.scene_type == Manager.SceneType.Store) {
            for (int i=0; i<add_parttimers.Count; i++) {
                if (store.visit_parttimer.FindIndex(a => a == add_parttimers[i].id) != -1) {
                    AddCurrentParttimer(add_parttimers[i].id);
                }
            }
        }

        // Clears the preparing flag of every listed worker in every store, including the ones
        // AddCurrentParttimer has just set.
        for (int i=0; i<data.store_data.Length; i++) {
            for (int j = 0; j<data.store_data[i].visit_parttimer.Count; j++) {
                data.SetPreparing(data.store_data[i].visit_parttimer[j], false);
            }
        }

        // Newcomers still in state NONE with no purpose get their part-timer action reset before
        // the save.
        for (int i = 0; i < newcomers.Count; i++) {
            if (data.worker[newcomers[i].id].state == ParttimeManager.eState.NONE && newcomers[i].GetPurpose() == Target.Purpose.None) {
                newcomers[i].ResetParttimerAction(newcomers[i].id);
            }
        }
        data.Save();

        Sound.SetBgmNormal();
        Sound.PlayBgm(m.area, true);

        base.Close(immediate);
    }
    
    
    /// <summary>
    /// Spawns a worker in the manager's scene with purpose CateringArrive and dresses it from
    /// data.worker, then switches the purpose to Wagon. It adds 100 motivation, marks the worker
    /// preparing with state NONE and appends it to m.dogs. FixParttimer keeps the returned
    /// character as a newcomer.
    /// </summary>
    private Character AddCurrentParttimer(int id) {
        Character d = m._addCharacter(Character.Type.Dog, id, Target.Purpose.CateringArrive);

        d.AddClothesHead(data.worker[id].clothes.head);
        d.AddClothesTops(data.worker[id].clothes.tops);
        d.AddClothesBottoms(data.worker[id].clothes.bottoms);
        d.SetPurpose(Target.Purpose.Wagon);
        data.AddCharacterMotivation(d.id, 100);
        data.SetPreparing(d.id, true);
        data.SetState(d.id, ParttimeManager.eState.NONE);
        m.dogs.Add(d);

        return d;
    }


    private void Update() {
        FieldUpdate();

        // Busy icon tracking runs only while the field is Running.
        if (state == State.Running) {
            SetFixButton();
        }
    }


    /// <summary>
    /// Replaces every snapshot with a sorted copy of the store lists. It runs after loading, after
    /// FixParttimer and after SetNewMainDog, so Add compares with the saved layout.
    /// </summary>
    private void SetOriginal() {
        for (int i=0; i<data.store_data.Length; i++) {
            originals[i] = new Original();
            for (int j=0; j<data.store_data[i].visit_parttimer.Count; j++) {
                originals[i].visit_parttimer.Add(data.store_data[i].visit_parttimer[j]);
            }
            originals[i].visit_parttimer.Sort();
        }
    }


    /// <summary>
    /// Shows the busy icon on fix_button while any territory holds more than three characters and
    /// removes it once none does. Branching on busy means the icon is created or destroyed only
    /// when that state flips.
    /// </summary>
    private void SetFixButton() {
        if (busy == null) {
            for (int i=0; i<territory_units.Count; i++) {
                if (territory_units[i].territory.characters.Count > 3) {
                    SetBusyIcon();
                    return;
                }
            }
        } else {
            for (int i=0; i<territory_units.Count; i++) {
                if (territory_units[i].territory.characters.Count > 3) {
                    return;
                }
            }
            ReleaseBusyIcon();
        }
    }


    /// <summary>
    /// Creates a worker in the territory named Area_ plus the area index, at a safety point,
    /// dressed from data.worker. A worker going to or staying at the villa, or listed in the villa
    /// visit_list, carries wine.
    /// </summary>
    private void AddParttime(int id, Data.AreaData.eArea area) {
        CharacterJobs c = CharacterJobs.CreateJobs(this, Character.Type.Dog, id);
        Territory t = territories.Find((Territory a) => {
            return a.name.Equals("Area_"+(int)area);
        });
        c.SetTerritory(t);
        
        Utils.SetPosition(c.transform, c.GetSafetyPoint(10));
        
        Clothes.Set clothes = data.worker[id].clothes;
        c.AddClothesHead(clothes.head);
        c.AddClothesTops(clothes.tops);
        c.AddClothesBottoms(clothes.bottoms);
        c.FieldCookingMask();

        if (data.worker[id].state == ParttimeManager.eState.GO_VILLA ||
            data.worker[id].state == ParttimeManager.eState.VILLA  ||
            data.villa_data.visit_list.FindIndex(a => a == id) != -1) {
            Item item = c.AddItem(Item.Type.Wine);
            item.FieldCookingMask();
        }

        c.SetGraphics();
        
        dogs.Add(c);
    }


    /// <summary>
    /// Judges the territory's character count plus member against a limit of three. Over the limit,
    /// both renderers get UIOutlineRed and it returns false; otherwise they get safe_material_type
    /// and it returns true. A null unit returns false. Example: 3 characters with member 1 make 4,
    /// which is red; 4 characters with member -1 make 3, which is safe.
    /// </summary>
    private bool SetOutline(TerritoryUnit unit, int member, MaterialData.Type safe_material_type) {
        if (unit != null) {
            if (unit.territory.characters.Count + member > 3) {
                MaterialData.SetMaterial(MaterialData.Type.UIOutlineRed, unit.sr);
                MaterialData.SetMaterial(MaterialData.Type.UIOutlineRed, unit.mark);
                return false;
            } else {
                MaterialData.SetMaterial(safe_material_type, unit.sr);
                MaterialData.SetMaterial(safe_material_type, unit.mark);
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// With member -1 a count of 4 is judged as 3, so the over icon goes as soon as the area is
    /// back within the limit. The id then leaves save_parttimers at the unit's index; Remove does
    /// nothing if the id is absent.
    /// </summary>
    public void Leave(Territory territory, Character character) {
        TerritoryUnit unit = territory_units.Find(a => a.territory.id == territory.id);

        if (unit != null) {
            if (SetOutline(unit, -1, MaterialData.Type.UI) == true) {
                RemoveOverIcon(unit);
            }
            
            int i = territory_units.IndexOf(unit);
            save_parttimers[i].Remove(character.id);
            save_parttimers[i].Sort();
        }
    }


    /// <summary>
    /// Highlights the first registered area whose territory takes the character at its corner with
    /// no furniture overlapping its region. Member 1 counts the dragged character, so an area
    /// already holding 3 turns red. A different area highlighted before is reset to UI, and if no
    /// area qualifies the highlight is cleared.
    /// </summary>
    public void Enter(Character character) {
        int unit_index = -1;
        for(int i=0; i<territory_units.Count; i++) {
            if(data.store_data[i].reg == 1) {
                if(territory_units[i].territory.IsAvailable(character, character.Corner())) {
                    if (territory_units[i].territory.OverlapFurniture(character.GetRegionCorner()) == null) {
                        unit_index = i;

                        if(enter_unit != null && enter_unit != territory_units[i]) {
                            SetOutline(enter_unit, 0, MaterialData.Type.UI);
                        }

                        enter_unit = territory_units[i];
                        SetOutline(territory_units[i], 1, MaterialData.Type.UIOutline);

                        return;
                    }
                }
            }
        }

        if(unit_index == -1) {
            if (enter_unit != null) {
                SetOutline(enter_unit, 0, MaterialData.Type.UI);
                enter_unit = null;
            }
        }
    }


    /// <summary>
    /// Handles a drop. The matching registered unit records the id in save_parttimers. A drop
    /// matching no registered unit sends the character back to prev_territory at a safety point,
    /// stops it and clears its target.
    /// </summary>
    public void Add(Territory territory, CharacterJobs character) {
        int index = 0;
        TerritoryUnit unit = null;
        for (int i=0; i<territory_units.Count && unit == null; i++) {
            if (data.store_data[i].reg == 1 && territory_units[i].territory.id == territory.id) {
                unit = territory_units[i];
                index = i;
                save_parttimers[i].Add(character.id);
                save_parttimers[i].Sort();
            }
        }

        if(unit != null) {
            // Still over the limit after the drop, so the over icon appears.
            if (SetOutline(unit, 0, MaterialData.Type.UI) == false) {
                SetOverIcon(unit);
            }

            Original original = originals[index];

            // Compares the territory's member ids, sorted, with the snapshot. A count difference
            // or any mismatch enables fix_button, and only an equal set leaves it off. Example:
            // snapshot {1,4} and members {4,1} sort to the same list, so it stays off.
            List<int> parttimers = new List<int>();
            for (int i=0; i<territory.characters.Count; i++) {
                parttimers.Add(territory.characters[i].id);
            }

            if (parttimers.Count != original.visit_parttimer.Count) {
                SetFixEnabled(true);
                return;
            }

            SetFixEnabled(false);
            
            parttimers.Sort();
            for (int i=0; i<original.visit_parttimer.Count; i++) {
                if (parttimers[i] != original.visit_parttimer[i]) {
                    SetFixEnabled(true);
                    return;
                }
            }
            SetFixEnabled(false);
        } else {
            character.SetTerritory(character.prev_territory);
            Utils.SetPosition(character.transform, character.GetSafetyPoint(10));
            character.SetState(Character.State.Stay);
            character.target.Clear();
        }
    }


    /// <summary>
    /// Enabled shows plain white. Disabled dims the button to alpha 0.32, hides the mark and uses
    /// FixButtonIgnoreColor. Either way the plus and change buttons are re-evaluated.
    /// </summary>
    private void SetFixEnabled(bool enabled) {
        if (enabled == true) {
            fix_button.SetButtonColor(Color.white);
            fix_button.SetMarkColor(Color.white);
            fix_button.SetBgColor(Color.white);
            fix_button.SetEnabled(true);
        } else {
            fix_button.SetButtonColor(new Color(1f, 1f, 1f, 0.32f));
            fix_button.SetMarkColor(new Color(1f, 1f, 1f, 0f));
            fix_button.SetBgColor(FixButtonIgnoreColor);
            fix_button.SetEnabled(false);
        }
        SetPlusEnabled();
    }


    /// <summary>
    /// Capacity is three per registered area. Example: two registered areas with 5 listed workers
    /// give 5 against 6, so plus and change are enabled, unless fix_button's BoxCollider2D is
    /// enabled. At or over capacity both are disabled.
    /// </summary>
    private void SetPlusEnabled() {
        int num_max = 0;
        int num = 0;
        for (int i=0; i<data.store_data.Length; i++) {
            if (data.store_data[i].reg == 1) {
                num += data.store_data[i].visit_parttimer.Count;
                num_max += 3;
            }
        }
        if (num >= num_max) {
            ButtonDisabled(plus_button, 0.4f, false);
            SetChangeEnabled(false);
        } else {
            BoxCollider2D collider = fix_button.GetComponent<BoxCollider2D>();
            if (collider.enabled == true) {
                ButtonDisabled(plus_button, 0.4f, false);
                SetChangeEnabled(false);
            } else {
                ButtonEnabled(plus_button);
                SetChangeEnabled(true);
            }
        }
    }


    public void SetChangeEnabled(bool enabled) {
        if (enabled == true) {
            ButtonEnabled(main_changer_button);
        }
        else{
            ButtonDisabled(main_changer_button, 0.4f, false);
        }
    }


    private void SetBusyIcon() {
        // もし開かれている場合は追加しない
        if (busy == null) {
            GameObject prefab = PrefabData.GetBusy();
            busy = Instantiate(PrefabData.GetBusy(), fix_button.transform, false);

            busy.name = prefab.name;
            
            Utils.SetPosition(busy.transform, BusyPos);
            // Drawn one sorting order above fix_button.
            busy.GetComponent<SpriteRenderer>().sortingOrder = fix_button.GetOrderInLayer()+1;
            busy.layer = LayerMask.NameToLayer("Field");
            SetMask(busy);
        }
    }


    private void ReleaseBusyIcon() {
        if (busy != null) {
            Destroy(busy);
            busy = null;
        }
    }


    /// <summary>
    /// Gathers the root SpriteRenderer plus whatever Utils.SetList adds from the object's
    /// transform. It sets each to VisibleInsideMask so it shows only inside a sprite mask.
    /// </summary>
    private void SetMask(GameObject obj) {
        List<SpriteRenderer> list = new List<SpriteRenderer>();
        SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
        if (sprite != null) {
            list.Add(sprite);
        }
        Utils.SetList(obj.transform, list, true);
        foreach(SpriteRenderer s in list) {
            s.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
        }
    }


    /// <summary>
    /// At most one over icon per unit. It is parented to the outside background rather than the
    /// territory, and OverPos goes from territory space to world to background space so it still
    /// lands at that offset.
    /// </summary>
    private void SetOverIcon(TerritoryUnit unit) {
        if (unit.over == null) {
            GameObject prefab = PrefabData.GetOverText();
            Transform bg = GetTerritory(Territory.Type.FieldOutside).GetBg().transform;
            unit.over = Instantiate(prefab, bg, false);
            unit.over.name = prefab.name;

            Vector2 global_pos = unit.territory.transform.TransformPoint(OverPos);
            Utils.SetPosition(unit.over.transform, bg.InverseTransformPoint(global_pos));
            SetMask(unit.over);
        }
    }


    private void RemoveOverIcon(TerritoryUnit unit) {
        if (unit.over != null) {
            Destroy(unit.over);
            unit.over = null;
        }
    }


    /// <summary>
    /// Example: with a maximum of 7, main_id 2 and workers {0,5} listed in stores, the result is
    /// {1,3,4,6}.
    /// </summary>
    private List<int> GetDogsList() {
        List<int> list = new List<int>();

        for (int i=0; i<GetCandicateMax(); i++) {
            if (i != data.main_id) {
                list.Add(i);
            }
        }

        for (int i=0; i<data.store_data.Length; i++) {
            for (int j=0; j<data.store_data[i].visit_parttimer.Count; j++) {
                list.Remove(data.store_data[i].visit_parttimer[j]);
            }
        }
        return list;
    }


    /// <summary>
    /// Returns 10 when store_data[2] is registered and 7 otherwise. GetDogsList uses it as the
    /// exclusive upper bound of worker ids.
    /// </summary>
    public int GetCandicateMax() {
        int num = 0;
        if (data.store_data[2].reg == 1) {
            num = 10;
        } else {
            num = 7;
        }
        return num;
    }


    /// <summary>
    /// Opens FieldJobsPlus beside this field with a copy of unused, so its edits do not change the
    /// list here. It always returns true.
    /// </summary>
    public bool PushedAddParttimer() {
        jobs_plus = SetJobsPlus();
        Sound.PlaySe(Sound.SeType.Door);
        jobs_plus.Init(m, new List<int>(unused), this);
        return true;
    }


    /// <summary>
    /// Returns false and does nothing while any territory holds more than three characters.
    /// </summary>
    public bool FixParttimer() {
        foreach(TerritoryUnit unit in territory_units) {
            if(unit.territory.characters.Count > 3) {
                return false;
            }
        }

        // In a Store scene, saved ids missing from the current store spawn as newcomers, and any
        // m.dogs member not in the saved list leaves the scene. The loop runs backwards so
        // removals do not shift the indexes still to visit.
        if(m.scene_type == Manager.SceneType.Store) {
            Data.StoreData store = data.store_data[(int)m.area];
            List<int> parttimers = save_parttimers[(int)m.area];
            for(int i=0; i<parttimers.Count; i++) {
                if(store.visit_parttimer.FindIndex(a => a == parttimers[i]) == -1) {
                    Character character = AddCurrentParttimer(parttimers[i]);
                    newcomers.Add(character);
                }
            }

            for(int i = m.dogs.Count-1; i>= 0; i--) {
                if(parttimers.FindIndex(a => a == m.dogs[i].id) == -1) {
                    newcomers.Remove(m.dogs[i]);
                    m.RemoveCharacter(m.dogs[i].id);
                }
            }
        }

        // Writes the layout, runs the ParttimeManager comparison and saves. It then turns
        // fix_button off and takes a new snapshot, so the next edit compares with what was saved.
        data.SaveParttimer(save_parttimers);
        ParttimeManager.ComparisonVisitAndKitchen();
        data.Save();
        SetFixEnabled(false);
        SetOriginal();
        
        main_dog.SetDesignedSpeech(Speech.TextPattern.DELIVERY, -1f, null);

        return true;
    }


    private FieldJobsPlus SetJobsPlus() {
        GameObject prefab = (GameObject)Resources.Load("Prefab/Field/FieldJobsPlus");
        FieldJobsPlus f = Instantiate(prefab, transform.parent, false).GetComponent<FieldJobsPlus>();
        f.name = prefab.name;
        
        return f;
    }


    public void CancelJobsPlus() {
        if (jobs_plus != null) {
            jobs_plus.Close(false);
            jobs_plus = null;
        }
    }


    /// <summary>
    /// Commits the dog chosen in jobs_plus to the first registered area with fewer than three
    /// listed workers. The new CharacterJobs starts in that area's AreaAdd_ territory and walks in
    /// along the AnonymousEnter and AnonymousExit routes.
    /// </summary>
    public void FixAddParttimer() {
        CharacterJobsPlus c = jobs_plus.current_dog;

        Data.AreaData.eArea target_area = Data.AreaData.eArea.NONE;
        for(int i=0; i<Data.AreaMax && target_area==Data.AreaData.eArea.NONE; i++) {
            if(data.store_data[i].reg == 1 && data.store_data[i].visit_parttimer.Count < 3) {
                target_area = (Data.AreaData.eArea)i;
            }
        }

        CharacterJobs d = CharacterJobs.CreateJobs(this, Character.Type.Dog, c.id);
        Territory t = GetAddTerritory(target_area);
        d.SetTerritory(t);

        d.SetPurposePos(Target.Purpose.AnonymousEnter, (Route.SpecificID)target_area);
        d.SetPurpose(Target.Purpose.AnonymousExit, (Route.SpecificID)target_area);
        d.SetGraphics();
        d.FieldCookingMask();
        
        dogs.Add(d);

        if(m.area == target_area) {
            newcomers.Add(d);
        }

        data.SetPreparing(d.id, true);

        // The id goes into both save_parttimers and originals, so the hire alone does not enable
        // fix_button.
        save_parttimers[(int)target_area].Add(d.id);
        save_parttimers[(int)target_area].Sort();
        originals[(int)target_area].visit_parttimer.Add(d.id);
        originals[(int)target_area].visit_parttimer.Sort();
        
        data.SetWorkPlace(d.id, Data.ePlace.WORK_AREA);
        data.AddCharacterCleanliness(d.id, 100);
        data.AddCharacterHunger(d.id, 100);
        data.AddCharacterSleepiness(d.id, 100);
        
        data.SaveParttimer(save_parttimers);

        // The price depends on jobs_plus.current_worker_count and is taken from data.coin, with a
        // matching coin UI change.
        int cost = Price.BuyAddParttimer(jobs_plus.current_worker_count);
        data.SetCoinCount(data.coin - cost);
        UI.AddCoinUI(-cost);
        
        data.Save();

        SetPlusEnabled();

        StartCoroutine(ShowNote(d, 3f));
        
        // Store scene hires in this field's area wait in add_parttimers until Close.
        if(m.scene_type == Manager.SceneType.Store) {
            if(target_area == area) {
                add_parttimers.Add(d);
            }
        }

        // The hired id leaves unused, so the next FieldJobsPlus no longer offers it. This happens
        // before CancelJobsPlus clears jobs_plus.
        unused.Remove(c.id);
        
        CancelJobsPlus();
            
        // ミッション達成判定
        Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.Jobs, (int)Tutorial.PARTTIME_MISSION.ADD_MEMBER_EASY);
        // ADD_MEMBER_HARD needs six or more listed workers across registered areas, for example
        // two full areas of three.
        int total = 0;
        for (int i=0; i<Data.AreaMax; i++) {
            total += (data.store_data[i].reg == 1) ? data.store_data[i].visit_parttimer.Count : 0;
        }
        if (total >= 6) {
            Tutorial.SetMissionAchieved(Data.MissionData.CategoryType.Jobs, (int)Tutorial.PARTTIME_MISSION.ADD_MEMBER_HARD);
        }
    }


    /// <summary>
    /// Waits the given seconds, then shows the dog's greeting speech.
    /// </summary>
    private IEnumerator ShowNote(Character dog, float time) {
        yield return new WaitForSeconds(time);
        dog.SetGreetingSpeech(false);
    }


    /// <summary>
    /// The entry territory named AreaAdd_ plus the area index, where hires start.
    /// </summary>
    private Territory GetAddTerritory(Data.AreaData.eArea area) {
        return transform.Find("AreaAdd_"+(int)area).GetComponent<Territory>();
    }


    /// <summary>
    /// Gives the matching field dog a wine item and redraws it. An id with no dog on the field is
    /// ignored.
    /// </summary>
    public void NotifyStartHoliday(int dog_id) {
        Character character = dogs.Find(a => a.id == dog_id);
        if(character != null) {
            Item item = character.AddItem(Item.Type.Wine);
            item.FieldCookingMask();
            character.SetGraphics();
        }
    }


    /// <summary>
    /// Takes the wine item back and redraws. An id with no dog on the field is ignored.
    /// </summary>
    public void NotifyFinishedHoliday(int dog_id) {
        Character character = dogs.Find(a => a.id == dog_id);
        if(character != null) {
            character.ReleaseItem(Item.Type.Wine);
            character.SetGraphics();
        }
    }
    

    /// <summary>
    /// Swaps prev_worker for prev_main in every area's saved list, saves and takes a new snapshot.
    /// It then re-ids the dogs: this field's main dog and the manager's main dog become
    /// prev_worker, while this field's prev_worker dog and any scene dog with that id become
    /// prev_main.
    /// </summary>
    public void SetNewMainDog(Data.AreaData.eArea prev_area, int prev_main, int prev_worker) {
        for(int i=0; i<Data.AreaMax; i++) {
            if(save_parttimers[i].Contains(prev_worker)) {
                save_parttimers[i].Remove(prev_worker);
                save_parttimers[i].Add(prev_main);
                save_parttimers[i].Sort();
                data.SaveParttimer(save_parttimers);
            }
        }
        data.Save();
        SetOriginal();
        SetNewDog(main_dog, prev_worker);
        SetNewDog(dogs.Find(a => a.id == prev_worker), prev_main);
        SetNewDog(m.main_dog, prev_worker);
        Character scene_dog = m._getCharacter(Character.Type.Dog, prev_worker);
        if (scene_dog != null) {
            SetNewDog(scene_dog, prev_main);
        }
    }


    /// <summary>
    /// Reassigns the id, then redresses and redraws from data.worker for the new id.
    /// </summary>
    private void SetNewDog(Character dog, int new_id) {
        dog.id = new_id;
        dog.AddClothesHead(data.worker[new_id].clothes.head);
        dog.AddClothesTops(data.worker[new_id].clothes.tops);
        dog.AddClothesBottoms(data.worker[new_id].clothes.bottoms);
        dog.SetGraphics();
    }


    /// <summary>
    /// Opens FieldMainChange beside this field and disables the change button while it is open. It
    /// always returns true.
    /// </summary>
    public bool PushedMainChange() {
        
        main_change = SetMainChangeField();
        ButtonDisabled(main_changer_button, false);
        Sound.PlaySe(Sound.SeType.Door);
        main_change.Init(m, this);
        
        return true;
    }


    private FieldMainChange SetMainChangeField () {
        GameObject prefab = (GameObject)Resources.Load("Prefab/Field/FieldMainChange");
        FieldMainChange f = Instantiate(prefab, transform.parent, false).GetComponent<FieldMainChange>();
        f.name = prefab.name;
        return f;
    }


    /// <summary>
    /// Clears the preparing flag of every dog on this field.
    /// </summary>
    public void ClearAllPreparing() {
        for (int i=0; i<dogs.Count; i++) {
            int id = dogs[i].id;
            data.SetPreparing(id, false);
        }
    }
}
