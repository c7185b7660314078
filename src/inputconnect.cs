/*
 * Turns an input value between 0 and 1 into commands for a rotating door, a sliding door and
 * headlight states. Each frame the value can be rebuilt from watched usables and part slots, then
 * overridden by a turn switch. Doors and headlights follow it only while the optional car's engine
 * runs, and door movement makes that engine consume extra.
 */
using System.Collections.Generic;
using UnityEngine;

public class inputconnect : MonoBehaviour {

    public enum turnOverrideType
    {
        control, forceOn, forceOff
    }

    public carscript OnlyIfCarRunning;
    public float OnlyIfCarRunningConsumeMore;
    public float value;
    public bool value1or0;
    public usablescript turnOverride;
    public List<turnOverrideType> turnOverrideT;
    public List<usablescript> IUsableV0To1;
    public List<partslotscript> ISlotUsableV0To1;
    public bool ISlotUsableV0To1NoPartInSlotIsSame;
    public bool includeUsablesChild0To1;
    public float iUsableV0To1Limit;
    public List<usablescript> IUsableV1To1;
    public List<partslotscript> ISlotUsableV1To1;
    public bool ISlotUsableV1To1NoPartInSlotIsSame;
    public bool includeUsablesChild1To1;
    public float iUsableV1To1Limit;
    public door_rot Sdoor_rot;
    public door_move Sdoor_move;
    public List<headlightscript> headLightState1_If0;
    public List<headlightscript> headLightState1_If1;
    public bool isMoving;

    private bool canMove;
    /// <summary>
    /// value1or0 is the value thresholded at 0.5 and drives the headlight switches.
    /// </summary>
    public void Upd(float f)
    {
        value = f;
        value1or0 = value > 0.5f;
    }
    public void CheckIUsables()
    {
        // With nothing watched, the last value passed to Upd is kept; otherwise the value is
        // rebuilt from 0 each frame.
        if (IUsableV0To1.Count == 0 && IUsableV1To1.Count == 0 && ISlotUsableV0To1.Count == 0 && ISlotUsableV1To1.Count == 0)
        {
            return;
        }
        Upd(0);
        // The value becomes 1 if any listed usable is below its limit here, or above its limit in
        // the next list; break only ends the current list.
        foreach (usablescript uu in IUsableV0To1)
        {
            if(uu != null)
            {
                if(uu.GetValue(includeUsablesChild0To1) < iUsableV0To1Limit)
                {
                    Upd(1);
                    break;
                }
            }
        }
        foreach (usablescript uu in IUsableV1To1)
        {
            if(uu != null)
            {
                if(uu.GetValue(includeUsablesChild1To1) > iUsableV1To1Limit)
                {
                    Upd(1);
                    break;
                }
            }
        }
        foreach (partslotscript uu in ISlotUsableV0To1)
        {
            if(uu != null)
            {
                // An empty slot, or a part without a usable, counts as a match when the matching
                // NoPartInSlotIsSame flag is set.
                if (uu.part != null && uu.part.p.usable != null)
                {
                    if (uu.part.p.usable.GetValue(includeUsablesChild0To1) < iUsableV0To1Limit)
                    {
                        Upd(1);
                        break;
                    }
                }else if (ISlotUsableV0To1NoPartInSlotIsSame)
                {
                    Upd(1);
                    break;
                }
            }
        }
        foreach (partslotscript uu in ISlotUsableV1To1)
        {
            if(uu != null)
            {
                if (uu.part != null && uu.part.p.usable != null)
                {
                    if (uu.part.p.usable.GetValue(includeUsablesChild1To1) > iUsableV1To1Limit)
                    {
                        Upd(1);
                        break;
                    }
                }else if (ISlotUsableV1To1NoPartInSlotIsSame)
                {
                    Upd(1);
                    break;
                }
            }
        }
    }
    public void TurnOverride()
    {
        if(turnOverride != null)
        {
            // turnOverrideT is indexed by the switch's current turn state: forceOff and forceOn
            // pin the value to 0 or 1, and control leaves it alone. Running after CheckIUsables
            // lets it win.
            if(turnOverrideT[turnOverride.currentTurnState] == turnOverrideType.forceOff)
            {
                Upd(0);
            }else if(turnOverrideT[turnOverride.currentTurnState] == turnOverrideType.forceOn)
            {
                Upd(1);
            }
        }
    }

    void Update()
    {
        CheckIUsables();
        TurnOverride();

        canMove = true;
        // This uses Unity's object truth test, so a missing or destroyed car skips the engine
        // check.
        if (OnlyIfCarRunning)
        {
            if (OnlyIfCarRunning.Engine == null)
            {
                canMove = false;
            }
            else if (!OnlyIfCarRunning.Engine.running)
            {
                canMove = false;
            }
            else if (isMoving)
            {
                // isMoving still holds last frame's door state here because it is recomputed at
                // the end of Update; the extra consumption is added every frame the doors move.
                OnlyIfCarRunning.Engine.ConsumeMore += OnlyIfCarRunningConsumeMore;
            }
        }

        if (canMove)
        {
            if (Sdoor_rot)
                Sdoor_rot.input = value;
            if (Sdoor_move)
                Sdoor_move.input = value;

            if(headLightState1_If0 != null)
            {
                if(headLightState1_If0.Count > 0)
                {
                    foreach(headlightscript hh in headLightState1_If0)
                    {
                        // The two lists are opposites: with value 0, If0 fixtures go to state 1
                        // and If1 fixtures go to state 0.
                        hh.SwitchState(value1or0?0:1);
                    }
                }
            }
            if(headLightState1_If1 != null)
            {
                if(headLightState1_If1.Count > 0)
                {
                    foreach(headlightscript hh in headLightState1_If1)
                    {
                        hh.SwitchState(value1or0?1:0);
                    }
                }
            }
        }
        else
        {
            // Without a running engine, each door's input is set to its own state value instead of
            // the commanded value.
            if (Sdoor_rot)
                Sdoor_rot.input = Sdoor_rot.state;
            if (Sdoor_move)
                Sdoor_move.input = Sdoor_move.state;
        }

        // Moving if either door reports movement; the engine check uses this next frame.
        isMoving = false;
        if (Sdoor_rot)
            isMoving = isMoving || Sdoor_rot.isMoving;
        if (Sdoor_move)
            isMoving = isMoving || Sdoor_move.isMoving;
    }
}
