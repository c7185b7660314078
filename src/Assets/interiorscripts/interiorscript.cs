/*
 * Registers this interior's collider in mainscript.s on Start and removes it on OnDestroy,
 * refreshing interior triggers whenever that list changes. GetValue turns the values of the listed
 * doors and door slots into a 0 to 1 result, adds the parent interior's value weighted by its
 * connecting door, and stores the result in lastValue. Start must run before GetValue, because it
 * sizes the arrays that GetValue writes.
 */
using UnityEngine;
using System.Collections.Generic;

public class interiorscript : MonoBehaviour
{
    public Collider col;
    public bool invert;
    public int minDoorToMax;
    public float maxAtengedes = 0;
    public interiorscript parent;
    public bool removableDoor = false;
    public bool useValue;
    public float value;
    public List<usablescript> doors;
    public List<partslotscript> doorSlots;
    public bool[] invertindividual;
    public bool[] invertindividual2;
    public float[] dvalues;
    public float[] dvalues2;
    public usablescript parentDoor;
    public partslotscript parentDoorSlot;
    /// <summary>
    /// Number of door shares counted by the last GetValue call; it becomes the divisor that scales
    /// the sum to 0..1.
    /// </summary>
    float allDoors;
    public float lastValue;

    private void Start()
    {
        if (col == null)
        {
            col = GetComponent<Collider>();
        }
        if (col != null)
        {
            // The Contains check keeps a collider from being added twice and triggers a refresh
            // only when the list really changes.
            if (!mainscript.s.interiorCols.Contains(col))
            {
                mainscript.s.interiorCols.Add(col);
                mainscript.s.UpdInteriorTriggers();
            }
        }

        if (removableDoor)
        {
            // Sized to match doorSlots so that GetValue can cache one value per slot.
            dvalues = new float[doorSlots.Count];
            // Inversion flags set in the inspector are kept; only a null or empty array is
            // replaced with all-false flags of matching length.
            if((invertindividual == null) || (invertindividual.Length < 1))
            {
                invertindividual = new bool[doorSlots.Count];
            }
        }

        if ((doors != null) && (doors.Count > 0))
        {
            dvalues2 = new float[doors.Count];
            if ((invertindividual2 == null) || (invertindividual2.Length < 1))
            {
                invertindividual2 = new bool[doors.Count];
            }
        }
    }

    public float GetValue()
    {
        return GetValue(true);
    }

    public float GetValue(interiorscript p)
    {
        // Parent recursion is skipped only when the caller is this interior's own parent, so two
        // interiors that name each other as parent stop after one step.
        if(p == parent)
        {
            return GetValue(false);
        }
        else
        {
            return GetValue(true);
        }
    }

    public float GetValue(bool useParent)
    {
        float _v = 0;
        // Reset on each call, because both door groups below add to it.
        allDoors = 0;

        if (removableDoor)
        {
            allDoors = doorSlots.Count;
            // Disabled slots add nothing but still count in allDoors; an empty slot, or a part
            // without a usable, adds the full 1.
            for (int v = 0; v < doorSlots.Count; v++)
            {
                if (doorSlots[v].enabled)
                {
                    if (doorSlots[v].part != null)
                    {
                        if (doorSlots[v].part.p.usable != null)
                        {
                            dvalues[v] = doorSlots[v].part.p.usable.GetValue();
                            if (invertindividual[v]) dvalues[v] = 1 - dvalues[v];
                            // Doubling and then clamping makes any door at 0.5 or more count
                            // fully: 0.25 gives 0.5, and 0.6 gives 1.
                            _v += Mathf.Clamp(dvalues[v] * 2,0,1);
                        }
                        else
                        {
                            _v += 1;
                        }
                    }
                    else
                    {
                        _v += 1;
                    }
                }
            }
        }


        if ((doors != null) && (doors.Count > 0))
        {
            allDoors += doors.Count;
            for (int v = 0; v < doors.Count; v++)
            {
                dvalues2[v] = doors[v].GetValue();
                if (invertindividual2[v]) dvalues2[v] = 1 - dvalues2[v];
                _v += Mathf.Clamp(dvalues2[v] * 2, 0, 1);
            }
        }


        if (useParent)
        {
            if (parent != null)
            {
                // Weights the parent's value by the door leading to it; with no such door it stays
                // 1 and passes the parent's value through unchanged.
                float extraV = 1;

                if (removableDoor)
                {
                    if(parentDoorSlot.part != null)
                    {
                        if (parentDoorSlot.part.p.usable != null)
                        {
                            extraV = Mathf.Clamp(parentDoorSlot.part.p.usable.GetValue() * 2, 0, 1);
                        }
                        else
                        {
                            extraV = 1;
                        }
                    }
                    else
                    {
                        extraV = 1;
                    }
                }
                else
                {
                    if (parentDoor != null)
                    {
                        extraV = Mathf.Clamp(parentDoor.GetValue() * 2, 0, 1);
                    }
                    else
                    {
                        extraV = 1;
                    }
                }


                // The parent adds to _v but not to allDoors: with 2 of 4 doors counting fully and
                // a parent value of 0.5, _v is 2.5 and the result is 0.625.
                _v += parent.GetValue(this) * extraV;
            }
        }

        // Once _v reaches minDoorToMax, the result jumps to 1, still capped by maxAtengedes; a
        // minDoorToMax of 0 disables this shortcut.
        if ((minDoorToMax != 0) && (_v >= minDoorToMax))
        {
            if(maxAtengedes != 0)
            {
                lastValue = 1 > maxAtengedes ? maxAtengedes : 1;
                return lastValue;
            }
            else
            {
                lastValue = 1;
                return lastValue;
            }
        }

        float tv = 0;

        // Clamping allDoors to at least 1 avoids a zero range when there are no doors; InverseLerp
        // also clamps to 1 when the parent share pushes _v above the door count.
        tv = Mathf.InverseLerp(0,Mathf.Clamp(allDoors,1,100),_v);
        // A nonzero maxAtengedes caps the result; 0 means no cap.
        if(maxAtengedes != 0)
        {
            lastValue = tv > maxAtengedes ? maxAtengedes : tv;
            return lastValue;
        }
        else
        {
            lastValue = tv;
            return lastValue;
        }
    }

    private void OnDestroy()
    {
        // Triggers are refreshed only when the collider was actually in the list.
        if (mainscript.s.interiorCols.Contains(col))
        {
            mainscript.s.interiorCols.Remove(col);
            mainscript.s.UpdInteriorTriggers();
        }
    }
}
