/*
 * Drives a handheld cleaning or repair tool through objSlideOnColliderScript. Equipped and Use
 * each cast a ray from ghead up to slide.distance. Use first tries to wash a washtriggerscript,
 * either on the hit object or within washRadius of the hit point. Otherwise it finds a
 * partconditionscript through a part slot, the hit object's parents, or a partconditionforward,
 * and repairs it by cleaningType. The amount is scaled by repairModifier,
 * mainscript.s.repairValueIncrease and frame time. When Repair returns true, Romlas wears the
 * tool's own condition.
 */
using UnityEngine;

public class drotkefescript : MonoBehaviour
{
    /// <summary>
    /// Passed to Wash, CanRepair and Repair. Type 1 also calls Repair on targets that CanRepair
    /// rejects.
    /// </summary>
    public int cleaningType;
    public bool canRuin;
    public ls.w text;
    public objSlideOnColliderScript slide;
    public partconditionscript ownCondition;
    public GameObject drot;
    RaycastHit hit;
    partconditionscript condition;
    partconditionscript lastcondition;
    partconditionforward partconforward;
    public float minForce;
    partslotscript slot;
    washtriggerscript wash;
    Collider[] cols;
    public float washRadius;
    public LayerMask washMask;
    public bool showtext;
    public bool dontshowtext;
    public float repairModifier;

    void Start()
    {
        // showtext starts as the inverse of dontshowtext, and Disable clears it later.
        showtext = !dontshowtext;
    }

    public void Equipped(Transform ghead, Transform head, Transform gyro){
        slide.Equipped();
        if(Physics.Raycast(ghead.position, ghead.forward, out hit, slide.distance, slide.LM)){
            condition = hit.collider.GetComponentInParent<partconditionscript>();
        }else{
            condition = null;
        }
    }

    /// <summary>
    /// Runs only when canRuin and ownCondition are set. Each call raises the state by one while it
    /// is below 4; a call at 4 or more sets it to 5 and disables the slide. Starting at 2,
    /// successive calls give 3, 4, then 5.
    /// </summary>
    public void Romlas(){
        if(canRuin && ownCondition != null){
            if(ownCondition.state < 4){
                ownCondition.state += 1;
            }else{
                ownCondition.state = 5;
                slide.Disable();
            }
            ownCondition.Refresh(true);
        }
    }

    public void Use(Transform ghead, Transform head, Transform gyro){
        // doingWork is cleared on every use. It is set again below only when Wash reports work or
        // the target passes CanRepair.
        slide.doingWork = false;
        slide.Use(ghead, head, gyro);
        if(Physics.Raycast(ghead.position, ghead.forward, out hit, slide.distance, slide.LM)){
            // Washing is tried when the tool has no condition of its own or its slide is still
            // enabled. A worn-out tool goes straight to the repair lookup.
            if(ownCondition == null || !slide.disabled){
                wash = hit.collider.GetComponentInParent<washtriggerscript>();
                if(wash == null){
                    // When the hit collider has no wash trigger, triggers within washRadius of the
                    // hit point are searched, and the first one found is used.
                    cols = Physics.OverlapSphere(hit.point, washRadius, washMask, (QueryTriggerInteraction.Collide));
                    for(int i = 0; i < cols.Length; i++){
                        wash = cols[i].GetComponentInParent<washtriggerscript>();
                        if(wash != null){
                            break;
                        }
                    }
                }
                if(wash != null && slide.force > minForce){
                    if(wash.Wash(cleaningType, repairModifier * mainscript.s.repairValueIncrease * Time.deltaTime, this)){
                        slide.doingWork = true;
                    }
                    // After a wash attempt that met minForce, the method returns whether or not
                    // Wash reported work, so no repair is tried in the same frame.
                    return;
                }
            }
            // A slotted part is used only if it can be repaired with this cleaningType. Otherwise
            // the lookup falls back to the hit object's parents, then to a partconditionforward.
            slot = hit.collider.GetComponentInParent<partslotscript>();
            if(slot != null){
                if(slot.part != null){
                    condition = slot.part.GetComponent<partconditionscript>();
                    if(condition != null){
                        if(!condition.CanRepair(cleaningType)){
                            condition = null;
                        }
                    }
                }else{
                    condition = null;
                }
            }else{
                condition = null;
            }
            if(condition == null){
                condition = hit.collider.GetComponentInParent<partconditionscript>();
            }
            if(condition == null){
                partconforward = hit.collider.GetComponentInParent<partconditionforward>();
                if(partconforward != null){
                    condition = partconforward.condition;
                }
            }
            if(condition != null){
                // Both repair paths need slide.force above minForce. Each Repair that returns true
                // wears the tool once.
                if(slide.force > minForce){
                    if(condition.CanRepair(cleaningType)){
                        slide.doingWork = true;
                        if(condition.Repair(cleaningType, repairModifier * mainscript.s.repairValueIncrease * Time.deltaTime)){
                            Romlas();
                        }
                    }else{
                        // Type 1 still repairs targets that CanRepair refuses, but this path does
                        // not set doingWork.
                        if(cleaningType == 1){
                            if(condition.Repair(cleaningType, repairModifier * mainscript.s.repairValueIncrease * Time.deltaTime)){
                                Romlas();
                            }
                        }
                    }
                }
            }
        }else{
            condition = null;
        }
        // Holds this frame's target, which is null when the ray hit nothing.
        lastcondition = condition;
    }

    public void Disable()
    {
        if(drot != null){
            drot.SetActive(false);
        }
        // With repairModifier at zero, Wash and Repair are still called but every amount passed to
        // them is 0.
        repairModifier = 0;
        showtext = false;
    }
}
