/*
 * Runs the player's per-frame handling of a held object, plus getting out of a seat and working a
 * grabbed control. Recenter and PickedUpForceAdd place the two target transforms TpickedUpParent
 * and TpickedUpParent2, and the held object's rigidbody is steered toward whichever one applies.
 * PickedUpForceAdd calls usePickedUpStuff with hand false for the object being carried;
 * usePickedUpStuff reads input and sets the prompt texts and flags (LMB, E, R, BLMB, noLMBUse and
 * others) that other code shows. CanGetOut searches for a free standing spot in front of the head,
 * and GetOut then moves the body there, unparents it and gives it a rigidbody. LookPointCalc casts
 * the view rays and places the 3D crosshair, and UseUsable drives the control in rotatings with
 * mouse and scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using Steamworks;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;

public partial class fpscontroller : MonoBehaviour {

    #region Recenter

    /// <summary>
    /// Places both target parents for the held object, measuring from the head, or from the first
    /// stereo camera when IStereo3D is not 0.
    /// </summary>
    void Recenter() {
        if (pickedUp != null) {
            if (settingsscript.s.S.IStereo3D == 0) {
                currentRecenterPos = Th.position;
            } else {
                currentRecenterPos = s3d.cR[0].transform.position;
            }
            // With a ScrollPos the object goes to recenterPos in TpickedUpPos's local space and
            // turns to face from the eye toward ScrollPos, keeping Th.up as up.
            if (pickedUp.ScrollPos != null) {
                TpickedUpParent.position =
                TpickedUpParent2.position =
                TpickedUpPos.TransformPoint(pickedUp.recenterPos);
                TpickedUpParent.rotation =
                TpickedUpParent2.rotation =
                    Quaternion.LookRotation(pickedUp.ScrollPos.position - currentRecenterPos, Th.up);
            } else {
                if (pickedUp.useRecenter) {
                    TpickedUpParent.position =
                    TpickedUpParent2.position =
                    TpickedUpPos.TransformPoint(pickedUp.recenterPos);
                } else {
                    // LerpUnclamped with t = recenterDist + 1 extends the eye-to-TpickedUpPos
                    // line. For example, recenterDist 0.5 gives t 1.5, a point 1.5 times that
                    // offset away from the eye. recenterDist 0 gives TpickedUpPos itself.
                    TpickedUpParent.position =
                    TpickedUpParent2.position =
                        Vector3.LerpUnclamped(currentRecenterPos, TpickedUpPos.position, pickedUp.recenterDist + 1);
                }
                TpickedUpParent.rotation =
                TpickedUpParent2.rotation =
                    TpickedUpPos.rotation;
                // Rotate uses local space by default, so recenterRot is applied as an Euler offset
                // on top of the rotation just copied from TpickedUpPos.
                if (pickedUp.useRecenterRot) {
                    TpickedUpParent.Rotate(pickedUp.recenterRot);
                    TpickedUpParent2.Rotate(pickedUp.recenterRot);
                }
            }
        }
    }
    #endregion

    #region PickupStuff

    /// <summary>
    /// Handles one object per call (hand is true for the item in hand, false for a carried one) and
    /// only while the cursor is locked. Each section that claims the left button sets noLMBUse and
    /// BLMB and writes its prompt into LMB, so when several apply, the later section's text wins.
    /// </summary>
    public void usePickedUpStuff(pickupable pP, bool hand) {
        if (mainscript.s.crsrLocked) {

            Transform obtp;
            // Items with noRot steer toward TpickedUpParent2. For rotating items, Parent2's
            // rotation is synced so it matches if the object switches parent.
            if (pP.noRot) {
                obtp = TpickedUpParent2;
            } else {
                obtp = TpickedUpParent;

                if (pP == pickedUp) {
                    TpickedUpParent2.rotation = TpickedUpParent.rotation;
                }
            }
            #region tavcso

            if (pP.tavcso != null) {
                // The non-short-circuit | admits the object when the left button is still
                // unclaimed or it is in hand. This branch is skipped in VR.
                if (!noLMBUse | hand) {
                    if (!mainscript.IsVR()) {
                        noLMBUse = true;
                        BLMB = true;
                        LMB = ls.l.g(ls.w.use);
                        // While the button is held, scroll focuses at a fifth of its rate and the
                        // IPD is taken from eyeDist. makeInvisible is added to
                        // wearedRenderer.parentScript only once, thanks to the Contains check. The
                        // object and its target are both aimed at a point 10 units ahead of the
                        // view.
                        if (input.lmb) {
                            pP.tavcso.V = 5;
                            BcanTune = true;
                            MMB = ls.l.g(ls.w.focus);
                            pP.tavcso.Focusing(scroll * 0.2f);
                            currentTavcso = pP.tavcso;
                            s3d.UpdOnlyIPD(currentTavcso.eyeDist);
                            if (!wearedRenderer.parentScript.Contains(currentTavcso.makeInvisible)) {
                                wearedRenderer.parentScript.Add(currentTavcso.makeInvisible);
                            }
                            Bbinoculars = true;
                            obtp.LookAt(CamParent.position + Th.forward * 10, Th.up);
                            TpickedUp.LookAt(CamParent.position + Th.forward * 10, Th.up);
                        }
                    }
                }
            }

            #endregion

            #region weapon

            if (pP.weapon != null) {
                if (hand) {
                    kWeapon = true;
                }
                // The normal crosshair color is shown only when the weapon can shoot and has both
                // ammo and power; otherwise the empty color is used.
                weaponIcon = pP.weapon.weaponCrossHairIcon;

                noLMBUse = true;
                if (pP.weapon.CanShoot()) {
                    BLMB = true;
                    LMB = ls.l.g(ls.w.fire);
                    if (pP.weapon.HasAmmo() && pP.weapon.HasPower()) {
                        weaponColor = pP.weapon.weaponCrossHairColor;
                    } else {
                        weaponColor = pP.weapon.weaponCrossHairColorEmpty;
                    }
                } else {
                    weaponColor = pP.weapon.weaponCrossHairColorEmpty;
                }

                if (input.lmb && mainscript.s.crsrLocked) {
                    pP.weapon.PullTrigger();
                }

                // Holding reload sets reloading, which PickedUpForceAdd checks to stop rotating
                // and moving the held object. Scroll turns the wheel at half rate.
                if (input.reload) {
                    reloading = true;
                    pP.weapon.RWheel(scroll * 0.5f);
                }

            }

            #endregion
            #region ammo

            // Reloading needs this ammo item to be non-empty and accepted by the weapon in hand.
            // It fires on releasing reload within holdButtonTime of pressing it, so a tap reloads
            // and a longer hold does not.
            if (!canReload) {
                if (pP.ammo != null && pP.ammo.GetAmmo() > 0 && inHandP != null && inHandP.weapon != null && inHandP.weapon.CanReload(pP.ammo)) {
                    canReload = true;

                    if (input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime) {
                        Reload(pP.ammo, inHandP.weapon);
                    }

                }
            }

            #endregion
            #region tank

            // Filling is offered only when this tank has content, the pointed cap's valve is open,
            // canFill is set, the cap belongs to a different tank, neither tank forbids the
            // transfer, and filled is not set.
            if (pP.tank != null) {
                if (pP.tank.F.GetAmount() > 0) {
                    if (pointedCap != null) {
                        if (pointedCap.valve > 0 && canFill) {
                            if (pP.tank != pointedCap.Tank) {
                                if (!pP.tank.noFillFrom && !pointedCap.Tank.noFillThis && !filled) {
                                    LMB = ls.l.g(ls.w.fill);
                                    selectedCap = pointedCap;
                                    drank = true;
                                    noLMBUse = true;
                                    BLMB = true;
                                }
                            }
                        }
                    }
                }
                // Drinking is offered only when no cap was selected above. It selects the drink
                // cap and sets filled, which keeps the fill option closed while that flag stays
                // set.
                if (selectedCap == null && !pP.tank.noDrink && !drank) {
                    canDrink = true;
                    LMB = ls.l.g(ls.w.drink);
                    selectedCap = drink;
                    filled = true;
                    noLMBUse = true;
                    BLMB = true;
                }
            }

            #endregion

            #region spray

            if (pP.spray != null) {
                if (hand) {
                    // The paint prompt needs the spray in hand and aimed where it can paint. Fire
                    // still runs whenever the left button is held.
                    if (pP.spray.Equipped_CanPaint(Th)) {
                        LMB = ls.l.g(pP.spray.text);
                        noLMBUse = true;
                        BLMB = true;
                    }
                }
                if (input.lmb && mainscript.s.crsrLocked) {
                    pP.spray.Fire(Th);
                }
            }

            #endregion
            #region 3Ddrotkefe

            // Uses inHandP rather than pP, so it runs only for the hand call. pressedScrubbingTime
            // records t only on the first frame of a press, when lastScrubbing was false.
            if (hand && inHandP.drotkefe != null) {
                inHandP.drotkefe.Equipped(ghostHead, Th, gyro);
                if (inHandP.drotkefe.showtext) {
                    LMB = ls.l.g(inHandP.drotkefe.text);
                    BLMB = true;
                }
                noLMBUse = true;
                Mouse = true;

                if (input.lmb && mainscript.s.crsrLocked) {
                    inHandP.drotkefe.Use(ghostHead, Th, gyro);
                    if (!lastScrubbing) {
                        pressedScrubbingTime = t;
                    }
                    scrubbing = true;
                }
            }

            #endregion
            #region Spruica

            if (pP.spricni != null) {
                if (hand) {
                    LMB = ls.l.g(pP.spricni.text);
                    noLMBUse = true;
                    BLMB = true;
                }
                if (input.lmb && mainscript.s.crsrLocked) {
                    pP.spricni.Pressing(Th, hand);
                }
            }

            #endregion
            #region computer

            // Use toggles the connection. Connecting needs a display to be looked at, and
            // disconnecting does not.
            if (pP.computer != null) {
                if (pP.computer.connected) {
                    BcanUse = true; E = ls.l.g(ls.w.disconnect);
                    if (input.useDown) {
                        pP.computer.Disconnect();
                    }
                } else {
                    if (lookedAtDisplay != null) {
                        BcanUse = true; E = ls.l.g(ls.w.connect);
                        if (input.useDown) {
                            pP.computer.Connect(lookedAtDisplay);
                        }
                    }
                }
            }

            #endregion
            #region wear

            if (pP.wear != null) {
                // Wearing is offered only when the slot indexed by tipus is empty and is triggered
                // by a quick recenter tap. b keeps the reference across Drop so that Wear still
                // receives the item.
                if (weared[(int)pP.wear.tipus] == null) {
                    canTab = true; TabText = ls.l.g(ls.w.puton);
                    if (input.recenterUp && Time.time - pressedRecenter <= mainscript.holdButtonTime) {
                        var b = pP;
                        Drop();
                        Wear(b);
                    }
                }
            }

            #endregion
            #region eat

            if (pP.edible != null) {
                // Eating is allowed for smoke, or while shit plus toShit stays below maxShit. For
                // example, 60 + 30 < 100 allows it, but 70 + 30 does not.
                if (pP.edible.isSmoke || (survival.shit + survival.toShit < survival.maxShit)) {

                    LMB = ls.l.g(pP.edible.text);
                    noLMBUse = true;
                    BLMB = true;
                    // Continuous edibles are eaten every frame the button is held; others are
                    // eaten once per press. Eat returns the main value and fills the three out
                    // values, and all of them are passed to survival.Eat.
                    if (pP.edible.continous) {
                        if (input.lmb) {
                            survival.Eat(
                                        pP.edible.Eat(
                                        out tempShitValue,
                                        out tempHpValue,
                                        out tempWaterValue,
                                        true,
                                        false),
                                        tempShitValue,
                                        tempHpValue,
                                        tempWaterValue);
                            if (!pP.edible.dontShowStats) {
                                statsShowTime = Time.time;
                            }
                            if (pP.edible.isSmoke) {
                                // Smoking only charges particles while the edible still has hp,
                                // adding deltaTime × smokeParticleChargeSpeed each frame.
                                if (pP.edible.hp > 0) {
                                    isSmoking = true;
                                    smokeCharged += Time.deltaTime * smokeParticleChargeSpeed;
                                }
                                
                            }
                        }
                    
                    } else {
                        if (input.lmbDown) {
                            survival.Eat(
                                        pP.edible.Eat(
                                        out tempShitValue,
                                        out tempHpValue,
                                        out tempWaterValue,
                                        true,
                                        false),
                                        tempShitValue,
                                        tempHpValue,
                                        tempWaterValue);
                            if (!pP.edible.dontShowStats) {
                                statsShowTime = Time.time;
                            }
                            
                        }
                    }
                }
            }

            #endregion

            #region cigi

            // Reads pP.ammo as the pack's count. Taking one lowers it by 1 as an int, spawns the
            // prefab at the pack's pose, runs FStart, and puts it on at once if its wear slot is
            // empty.
            if (pP.cigi != null) {
                if (pP.ammo.GetAmmo() > 0) {
                    BcanUse = true; E = ls.l.g(ls.w.takeone);

                    if (input.useDown) {
                        pP.ammo.SetIntAmmo((int)pP.ammo.GetAmmo() - 1);
                        var cigiTmp = (Instantiate(pP.cigi.prefab, pP.transform.position, pP.transform.rotation)).GetComponent<tosaveitemscript>();
                        cigiTmp.FStart();

                        if (cigiTmp.wear != null) {
                            if (weared[(int)cigiTmp.P.wear.tipus] == null) {
                                Wear(cigiTmp.P);
                            }
                        }
                    }
                }
            }
            #endregion

            #region usable
            // A turnable usable claims the left button, and each press calls Turn once.
            if (pP.usable != null && pP.usable.turnable) {
                noLMBUse = true;
                BLMB = true;
                LMB = pP.usable.GetTurnText();

                if (input.lmbDown) {
                    pP.usable.Turn();
                }
            }
            #endregion

            // Applies only to a carried attachable, not one in hand. R without run toggles the
            // collider flag, and SetCollider reapplies it every frame.
            if (!hand && pP.attach != null) {
                R = ls.l.g(ls.w.togglecollision) + ": " + (!attachableColliderDisableToggle?ls.l.g(ls.w.on): ls.l.g(ls.w.off));

                canR = true;
                if (!input.run)
                    if (input.reloadDown) {
                        attachableColliderDisableToggle = !attachableColliderDisableToggle;
                    }
                pP.attach.SetCollider(!attachableColliderDisableToggle,true);

                // Run plus R switches between attaching at the origin and at the closest point,
                // but only for parts that parent at attach or use a collider attach point.
                if (pP.attach.parentAtAttach || pP.attach.useColliderAttachPoint) {
                    shiftR = ls.l.g(ls.w.toggleattachmode) + ": " + (attachableOriginToggle?ls.l.g(ls.w.origin): ls.l.g(ls.w.closestPoint));
                    canShiftR = true;


                    if (input.run)
                        if (input.reloadDown) {

                            attachableOriginToggle = !attachableOriginToggle;
                        }
                }
            }

        }
    }
    #endregion

    #region Overlap

    /// <summary>
    /// Tests a vertical capsule centred on point, with its end points oh above and below and radius
    /// r. It returns true if any collider on getOutLayer touches it.
    /// </summary>
    public bool overlap(Vector3 point, float oh, float r) {
        return Physics.OverlapCapsule(point + Vector3.up * oh, point + Vector3.down * oh, r, getOutLayer).Length != 0;
    }

    /// <summary>
    /// Searches a grid in front of the head for a spot where a standing body fits. The capsule has
    /// half-height 0.568 and radius hr - 0.05 = 0.25. On failure hpoint is set to the head
    /// position.
    /// </summary>
    public bool CanGetOut(out Vector3 hpoint) {
       

        var hh = 0.568f;
        var hr = 0.3f;
        var cr = hr + 0.05f;

            // A seat with a nonzero minGetUpAnlge refuses while the camera faces within that angle
            // of the seat's forward. A value of 0 disables the check.
            if (seat!=null && seat.minGetUpAnlge!=0 && Vector3.Angle(mainCam.transform.forward, seat.transform.forward) < seat.minGetUpAnlge) {
            hpoint = Vector3.zero;
            return false;
        }

        RaycastHit th;
        float getOutDistCalc = 0f;
        // The forward search stops at the hit point pushed out 0.35 along the surface normal,
        // measured flat. For example, a wall hit head-on 1.0 ahead limits the search to 0.65.
        if (Physics.Raycast(Th.position, Th.forward, out th, CanGetOutDist, useLayer)) {
            getOutDistCalc = Vector3.ProjectOnPlane(th.point + th.normal * cr - Th.position, Vector3.up).magnitude;
        } else {
            getOutDistCalc = CanGetOutDist;
        }

        float cToTH = 0;
        float height = 0;

        // Outer steps move forward and inner steps move up, and the first free capsule wins. With
        // GetOutStepH 0.25 and a limit of 0.65, columns at 0, 0.25 and 0.5 are tried, and the loop
        // breaks at 0.75.
        for (int i = 0; i < GetOutStepTimesH; i++) {
            if (cToTH >= getOutDistCalc) {
                break;
            }
            height = 0;
            for (int j = 0; j < GetOutStepTimesV; j++) {
                hpoint = Th.position + Vector3.up * height + Th.forward * cToTH;
                if (!overlap(hpoint, hh, hr - 0.05f)) {
                    return true;
                }
                height += GetOutStepV;
            }
            cToTH += GetOutStepH;
        }
        hpoint = Th.position;
        return false;
    }
    #endregion

    #region LookPointCalc

    public void LookPointCalc() {
        
        RaycastHit hhit;
        // Two rays are cast: from the head, giving HlookPoint, and from the main camera, giving
        // lookPoint and its distance.
        if (Physics.Raycast(Th.position, Th.forward, out hhit, FrayRange, useLayer)) {
            HlookPoint = hhit.point;
        } else {
            HlookPoint = Th.position+Th.forward * FrayRange;
        }

        RaycastHit hit;
        if (Physics.Raycast(mainCam.transform.position, mainCam.transform.forward, out hit, FrayRange, useLayer)) {
            lookPoint = hit.point;
            look3DDist = hit.distance;
            // A camera hit on layer 23 hides the 3D crosshair. On a miss the point lies FrayRange
            // along CamParent.forward and the crosshair is hidden.
            if (hit.collider.gameObject.layer == 23) {
                dontShow3Dcrosshair = true;
            }else {
                dontShow3Dcrosshair = false;
            }
        } else {
            lookPoint = mainCam.transform.position + CamParent.forward * FrayRange;
            look3DDist = FrayRange;
            dontShow3Dcrosshair = true;
        }

        

        if (mainscript.s.show3Dcrosshair) {
            look3DDist += lookObj3Doffset;
            lookObj3D.position = lookPoint;
            lookObj3D.rotation = CamParent.rotation;
            // Scale grows from the minimum to the maximum size with the offset distance as a
            // fraction of FrayRange, clamped by InverseLerp. For example, a distance of 5 out of
            // 10 gives the halfway size.
            lookObj3D.localScale = Vector3.one * settingsscript.s.S.FCrosshairScale * Mathf.Lerp(lookObj3DminSize, lookObj3DmaxSize, Mathf.InverseLerp(0, FrayRange, look3DDist));
        }

    }
    #endregion

    #region GetOut
    /// <summary>
    /// Marks canGetOut on every call but only acts on a use press or when forced.
    /// </summary>
    public void GetOut(Vector3 pos, bool forced = false) {
        canGetOut = true;
        if (input.useDown | forced) {
            Car = null; Bsitting = false;
            if (seat != null) {
                seat.GetOut();
            }

            sat = true;
            // The eye position is captured before the body moves so that THeadLean can keep the
            // view at the same world point. The yaw moves onto BodyRot, and Th and CamParent keep
            // only their pitch.
            Vector3 eyePos = CamParent.position;
            transform.position = pos;
            BodyRot.eulerAngles = new Vector3(0, CamParent.eulerAngles.y, 0);
            Th.localEulerAngles = new Vector3(Th.localEulerAngles.x, 0, 0);
            CamParent.localEulerAngles = new Vector3(CamParent.localEulerAngles.x, 0, 0);

            THeadLean.position = eyePos;
            if (mainscript.IsVR()) {
                THeadLean.localRotation = Quaternion.Euler(0, 0, 0);
                FxRot =
                lastFxRot = 0;
            }
            Vector3 jumpForce = Vector3.zero;
            // Takes 30% of the root rigidbody's velocity. It must be read before unparenting,
            // because transform.root changes afterward.
            if (transform.root.GetComponent<Rigidbody>() != null) {
                jumpForce = 0.3f * transform.root.GetComponent<Rigidbody>().velocity;
            }
            transform.parent = null;
            foreach (Collider c in C) {
                c.gameObject.layer = 12;
            }
            AddRB();
            // The inherited velocity is applied to the new rigidbody as a VelocityChange. The
            // seat's mass is updated before seat is cleared.
            RB.AddForce(jumpForce, ForceMode.VelocityChange);
            lastVelocity = RB.velocity.magnitude;
            if (seat != null) {
                seat.UpdMass();
            }
            seat = null;
        }
    }

    #endregion

    #region PickupUpdateStuff

    /// <summary>
    /// Runs each frame. With nothing picked up, the middle button, or recenter when not seated,
    /// releases the right-hand item unless it was just equipped.
    /// </summary>
    public void PickedUpForceAdd() {
        if (input.mmb || (!Bsitting && input.recenterDown)) {
            if (pickedUp == null && inHandP != null && !EquippedNow) {
                RightHandRelease();
            }
        }

        if (pickedUp == null) {
            return;
        }

        if (pickedUp.RB == null) {
            Drop();
        } else {
            // -1 in ammoSelected means no count is held yet, so the carried ammo's count is stored
            // only once.
            if (pickedUp.ammo != null && inHandP == null && ammoSelected == -1 && !pickedUp.ammo.hideLookAtCountInInventory) {
                ammoSelected = pickedUp.ammo.GetAmmo();
            }
            Transform ObjParent;
            if (pickedUp.noRot) {
                ObjParent = TpickedUpParent2;
            } else {
                ObjParent = TpickedUpParent;
                TpickedUpParent2.rotation = TpickedUpParent.rotation;
            }
            // Parent2 always follows Parent's position, and follows its rotation only for rotating
            // items.
            TpickedUpParent2.position = TpickedUpParent.position;

            // The object may be dropped inside usePickedUpStuff, for example when worn, so
            // pickedUp is checked again.
            usePickedUpStuff(pickedUp, false);
            if (pickedUp == null) {
                return;
            }

            // weightM goes from 1 at minWeight to 0 at maxWeight, and weightM2 spans twice the
            // range. For example, with min 1, max 21 and mass 11, weightM is 0.5 and weightM2 is
            // 0.75.
            weightM = Mathf.InverseLerp(maxWeight, minWeight, pickedUp.mass.Mass());

            weightM2 = Mathf.InverseLerp(maxWeight * 2, minWeight, pickedUp.mass.Mass());

            pickupDist = Vector3.Distance(ObjParent.position, TpickedUp.position);


            if (pickupDist >= dropDist) {
                Drop();
            } else {
                pickupDir = (ObjParent.position - TpickedUp.position).normalized;
                // The target rotation moves from the object's current rotation toward the parent
                // by weightM2 × dt × 10. Angular velocity is set only when time advances.
                targetRotRot = Quaternion.Lerp(TpickedUp.rotation, ObjParent.rotation, weightM2 * dt * 10);
                if (Time.deltaTime>0) {
                    pickedUp.RB.angularVelocity = ang(pickedUp.transform.rotation, targetRotRot) * 2f;
                }
                // Speed is proportional to distance times pickupForceM and clamped to
                // maxPickupForce × weightM. The player's velocity scaled by weightM is then added,
                // or the root rigidbody's velocity unscaled when the player has no rigidbody.
                pickedUp.RB.velocity = pickupDir * pickupDist * pickupForceM;
                pickedUp.RB.velocity = Vector3.ClampMagnitude(pickedUp.RB.velocity, maxPickupForce * weightM) 
                    + (RB!=null? RB.velocity * weightM: transform.root.GetComponent<Rigidbody>()!=null?transform.root.GetComponent<Rigidbody>().velocity:Vector3.zero);

                // Whether mx or my is set depends on border. For example, with border 0.9, mx is
                // set when the object sits in the left 10% of the screen and the look moves left,
                // or in the right 10% and the look moves right. A set mx or my blocks orbiting on
                // that axis.
                if (pickedUp.moveWithRot) {
                    Vector2 objScreenPos = Cam.WorldToScreenPoint(TpickedUpParent.position);
                    mx = (objScreenPos.x < Cam.pixelWidth * (1 - border) && LOOKX < 0) || (objScreenPos.x > Cam.pixelWidth * border && LOOKX > 0);
                    my = (objScreenPos.y < Cam.pixelHeight * (1 - border) && LOOKY < 0) || (objScreenPos.y > Cam.pixelHeight * border && LOOKY > 0);
                }
                if (!otherView()) {
                    if (!reloading) {
                        // The middle button rotates the object. Adding the right button rolls it
                        // about the view or ScrollPos axis; otherwise it yaws about Th.up, and it
                        // pitches about Th.right unless it is a moveWithRot item with the right
                        // button held.
                        if (input.mmb) {
                            BProtating = true; 
                            if (input.rmb) {
                                
                                if (pickedUp.moveWithRot) {
                                    if (pickedUp.ScrollPos != null) {
                                        ObjParent.RotateAround(pickedUp.ScrollPos.position, -(pickedUp.ScrollPos.position - Th.position), LOOKX * dt * 10 * objRotSens * weightM2 * Sight());
                                    } else {
                                        ObjParent.RotateAround(ObjParent.position, -TpickedUpParent.forward, LOOKX * dt * 10 * objRotSens * weightM2 * Sight());
                                    }
                                } else {
                                    ObjParent.RotateAround(ObjParent.position, -Th.forward, LOOKX * dt * 10 * objRotSens * weightM2 * Sight());
                                }
                            } else {
                                ObjParent.RotateAround(ObjParent.position, Th.up, -LOOKX * dt * 10 * objRotSens * weightM2 * Sight());
                            }
                            if (!pickedUp.moveWithRot || (pickedUp.moveWithRot && !input.rmb)) {
                                ObjParent.RotateAround(ObjParent.position, Th.right, LOOKY * dt * 10 * objRotSens * weightM2 * Sight());
                            }

                        }else 
                        if (input.rmb) {
                            BProtating = true; 
                            if (pickedUp.moveWithRot) {
                                if (!mx) {
                                    TpickedUpParent.RotateAround(Th.position, Th.up, LOOKX * dt * 20 * objMoveSens * Sight());
                                }
                                if (!my) {
                                    TpickedUpParent.RotateAround(Th.position, Vector3.Cross(Th.position - TpickedUpParent.position, Th.up), -LOOKY * dt * 20 * objMoveSens * Sight());
                                }
                            } else {
                                TpickedUpParent.position += Th.right * LOOKX * dt * 0.25F * objMoveSens * Sight()
                                    + Th.up * LOOKY * dt * 0.25F * objMoveSens * Sight();
                            }
                        }
                        // Scroll pushes or pulls the target along the head-to-ScrollPos or
                        // head-to-object direction, or along Th.forward. It is skipped while
                        // tuning or looking without the right button.
                        if (!((BcanTune || Blooking) && !input.rmb)) {
                            if (mainscript.s.crsrLocked && !reloading && !input.mmb) {
                                if (pickedUp.moveWithRot) {
                                    if (pickedUp.ScrollPos != null) {
                                        TpickedUpParent.position += (pickedUp.ScrollPos.position - Th.position).normalized * scroll * 0.5f * objMoveSens;
                                    } else {
                                        TpickedUpParent.position += (TpickedUpParent.position - Th.position).normalized * scroll * 0.5f * objMoveSens;
                                    }
                                } else {
                                    TpickedUpParent.position += Th.forward * scroll * 0.5f * objMoveSens;
                                }
                                
                            }
                        }
                    }
                }

                Quaternion tmpRot = TpickedUpParent.rotation;
                // Keeps the target within maxPickupDist of TpickedUpPos.
                TpickedUpParent.position = TpickedUpPos.position + Vector3.ClampMagnitude(TpickedUpParent.position - TpickedUpPos.position, maxPickupDist);
                if (pickedUp.moveWithRot) {
                    TpickedUpParent.rotation = tmpRot;
                }
            }
        }
    }

    #endregion

    #region UsableStuff
    /// <summary>
    /// Rotation and sliding map the mouse through CalcUsableAxis, and sliding also takes scroll ×
    /// 10. For tuning, scroll takes precedence. Otherwise, holding use or an unclaimed left button
    /// tunes by vertical mouse × dt and stamps lastETuned. capString mirrors tuneValue on every
    /// call.
    /// </summary>
    public void UseUsable() {
        if (rotatings.rotateAble) {
            float xAxis;
            float yAxis;
            CalcUsableAxis(rotatings, LOOKX, LOOKY, out xAxis, out yAxis);
            rotatings.Rot(xAxis, yAxis);
            Mouse = true;
            MovedUsingHandObj();
        }
        if (rotatings.slideAble) {
            float xAxis;
            float yAxis;
            CalcUsableAxis(rotatings, LOOKX, LOOKY, out xAxis, out yAxis);
            rotatings.Slide(xAxis, yAxis, scroll * 10, true);
            Mouse = true;
            MovedUsingHandObj();
        }

        if (rotatings.tuneAble) {
            if (scroll != 0) {
                rotatings.Tuned(scroll, true);
                MovedUsingHandObj();
            } else if (input.use || (!noLMBUse && input.lmb)) {
                    used = true; Etuning = true;
                if (LOOKY != 0) {
                    lastETuned = Time.time;
                    rotatings.Tuned(LOOKY * dt, true);
                }
                MovedUsingHandObj();
            }
            capString = rotatings.tuneValue;

        }
    }
        #endregion

}
