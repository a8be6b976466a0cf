/*
 * Spawns a dog character under a FieldJobsPlus and shares that field's data. It keeps its z
 * position at -30 when created through CorrectZPos and while carried. A touch is passed to the
 * field's TouchDogs.
 */
using UnityEngine;

public class CharacterJobsPlus : Character {

    public Territory prev;

    FieldJobsPlus field;

    public static CharacterJobsPlus CreateJobsPlus (FieldJobsPlus _field, Character.Type type, int id) {
        GameObject obj = Instantiate(PrefabData.GetCharacter(), _field.transform, false);
        CharacterJobsPlus sc = obj.AddComponent<CharacterJobsPlus>();
        sc.data = _field.data;
        sc.name = Converter.CharacterStr(type)+"_"+id;
        sc.usage = Entity.Usage.Character;
        sc.Init(_field, type, id, -1, -1, -1, false);
        sc.field = _field;

        return sc;
    }

    public void CorrectZPos() {
        Utils.SetPosition(transform, new Vector3(transform.localPosition.x, transform.localPosition.y, -30f));
    }


    protected override void OnCarry(TouchEvent touch) {
        base.OnCarry(touch);
        // Runs after base.OnCarry so the carried character keeps z at -30 whatever the base step
        // sets.
        Utils.SetPosition(transform, new Vector3(transform.localPosition.x, transform.localPosition.y, -30f));
    }


    protected override void OnTouch(TouchEvent touch) {
        field.TouchDogs(this);
    }
}
