/*
 * Runs the player's per-frame look-and-interact logic. It casts rays from the camera against
 * separate layers in a fixed order: first a sorted attach pass, then a use ray for parts, usables,
 * seats, driving triggers, tank caps, computers and dev tools, then a pickup ray for items and
 * ammo, then push rays, and finally the pointing gesture. Each pass sets prompt flags and strings
 * such as BcanUse, E and StringMountDismount, and acts on input edges. Later passes read flags set
 * by earlier ones, so reordering the passes changes which prompt wins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;
using UnityEngine.Rendering;

public partial class fpscontroller : MonoBehaviour {
public void RayStuff() {
		// Leaning, another view, an unlocked cursor, an unfinished load, or an active computer
		// session (set below when a computer is clicked) all suppress interaction for the frame.
		if(Bleaning || otherView() || !mainscript.s.crsrLocked || !loadedmove || input.usingComputer) return;
		// A usable grabbed on an earlier frame keeps being driven while the hand stays close and
		// input is held. doorRelaseDist is compared with a squared distance, so a value of 4
		// releases the grip beyond 2 units. The return skips every ray below.
		if(rotatings != null) {
			if((usingHand.position - transform.position).sqrMagnitude < doorRelaseDist) {
				if(input.use || (input.lmb && !noLMBUse) || scroll != 0 && rotatings.slideWithScrollWithoutUse) {
					if(!sat) {
						canRotate = true;
						UseUsable();
						rotating = true;
						return;
					}
				}
			}
		}
		// Reaching here releases any grabbed usable; it is only reassigned below when use is
		// pressed again this frame.
		rotatings = null;
		canusetube = false;
		RaycastHit hit;
		bool usedThing = false;
		// RaycastAll returns hits in no guaranteed order, so they are sorted nearest-first to let
		// the closest solid collider end the loop.
		attachHits = Physics.RaycastAll(Cam.transform.position, Cam.transform.forward, FrayRange, attachLayer).OrderBy(x => x.distance).ToArray();
		foreach(RaycastHit piht in attachHits) { 
			attachTargetscript at = piht.collider.GetComponent<attachTargetscript>();
			// hitslot is overwritten on every processed hit, so it ends up holding the last hit
			// examined before the loop stops.
			hitslot = piht.collider.GetComponent<partslotscript>();
			//REMOVE ATTACHES
			if(!pickedUp && !BAttach && at != null && !at.dontRemoveAttachedWhenLookingAtThis && at.attachs != null) {
				if(at.attachs.Count > 0) {
					pickupable p = at.attachs[0].GetComponentInChildren<pickupable>();
					if(p != null) {
						BcanDetach = true;
						StringMountDismount = ls.l.g(ls.w.detach);
						if(input.mountDown) {
							Pickup(p, piht.point);
							break;
						}
					}
				}

			}

			// Colliders belonging to the held item are skipped, so the item can never be attached
			// to itself; such hits fall through without breaking the loop.
			if(!pickedUp || (pickedUp && !piht.collider.transform.IsChildOf(pickedUp.transform))) {
				//ATTACHING
					if(!BnowPickedUp && !pushgripping) {
					if(pickedUp != null) {
						if(pickedUp.attach != null) {
							bool att = piht.collider.GetComponent<attachTargetscript>() != null && piht.collider.GetComponent<attachTargetscript>().CanAttach(pickedUp.attach); 
							// onlyToPoint items attach only to a target whose CanAttach accepts
							// them, on release of the mount button.
							if(pickedUp.attach.onlyToPoint) {
								if(att) {
									StringMountDismount = ls.l.g(ls.w.attach);
									BCanAttach = true;
									if(input.mountUp) {
										BAttach = true;
										// temp keeps the item for the Attach call that follows
										// Drop().
										pickupable temp = pickedUp;
										Drop();
										temp.attach.Attach(piht.collider.GetComponent<attachTargetscript>());
										break;
									}
								}
							}
							else {
								attachTargetscript ata = piht.collider.GetComponent<attachTargetscript>();
								// A free attach onto a target builds a child anchor at the
								// target's own pose. When mount rather than glue is used,
								// tempDisableColliderAttachPoint stays set across Drop and Attach
								// and is cleared afterwards.
								if(!pickedUp.attach.ignorePoints && ata != null) {
									StringMountDismount = ls.l.g(ls.w.attach);
									BCanAttach = true;
									G = ls.l.g(ls.w.attach);
									BCanAttachGlue = true;
									if(input.mountUp || input.glueUp) {
										pickupable temp = pickedUp;
										if(input.mountUp)
											temp.attach.tempDisableColliderAttachPoint = true;
										Drop();
										BAttach = true;
										Transform t = new GameObject().transform;
										t.gameObject.name = "attachPoint";
										t.parent = ata.target;
										t.position = ata.target.position;
										t.rotation = ata.target.rotation;
										temp.attach.Attach(t, piht, ata);
										temp.attach.tempDisableColliderAttachPoint = false;
										break;
									}
								}
								else {
									// With no usable target, glue can stick the item anywhere on
									// the hit surface.
									G = ls.l.g(ls.w.attach);
									BCanAttachGlue = true;
									if(input.glueDown) {
										pickupable temp = pickedUp;
										Drop();
										BAttach = true;
										Transform t = new GameObject().transform;
										t.gameObject.name = "attachPoint";
										t.parent = piht.collider.transform;
										// The anchor sits offsetback along the surface normal and
										// faces along it; for example an offset of 0.01 lifts it 1
										// cm off the surface.
										t.position = piht.point + piht.normal * temp.attach.offsetback;
										t.forward = piht.normal;
										temp.attach.Attach(t, piht);
										break;
									}
								}
							}
						}
					}
				}
				// Trigger colliders do not block the ray, so the loop moves on to the next farther
				// hit; the first solid hit stops it.
				if(piht.collider.isTrigger) {
					continue;
				}
				break;
			}
		}

		// The use ray: everything below reacts to the single nearest hit on useLayer.
		if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out hit, FrayRange, useLayer)) {  
			//USABLE/Part/Cig
			if(!pushgripping  && hit.collider.GetComponent<partslotscript>() != null && !BAttach ) {
				partslotscript ps1 = hit.collider.GetComponent<partslotscript>();
				// Mounting needs an empty, craftable slot whose pickupable is not currently held.
				// The held part must also pass CanCraft, and a charged throw (throwForce at or
				// above minThrowForce) or a just-picked-up item blocks it.
				if(ps1.part == null && !ps1.cantCraft && (ps1.pick == null || (ps1.pick != null && ! ps1.pick.pickedUp))) {
					if(pickedUp != null && pickedUp.part != null && throwForce < minThrowForce && !BnowPickedUp && ps1.CanCraft(pickedUp.part)) {
						usedThing = MountFunc(ps1);
					}
				}
				else if(!BcanDetach && ps1.part != null) { 
					if(pickedUp == null) { 
						if(!ps1.cantUnCraft && CanPickupSit(ps1.part.p) ) { 
							if(ps1.part.p.CanPickup() && !ps1.part.p.cantPickupWhileMount) {
								if(ps1.part.cover_CantCraftIfCovered == null || (ps1.part.cover_CantCraftIfCovered != null && ps1.part.cover_CantCraftIfCovered.part == null)) {
									StringMountDismount = ls.l.g(ls.w.dismount);
									BcanMount = true;
									if(input.mountDown) {
										// The part is read before UnCraft(true) and is only picked
										// up if UnCraft reports success.
										partscript removedPart = ps1.part;
											if(ps1.UnCraft(true)) {
											Pickup(removedPart.p, hit.point);
											usedThing = true;
										}
									}
								}
							}
						}
					}
				}
				 
				}

			// Looking at a mounted part's layer collider offers the same dismount through that
			// part's slot, but only if nothing was used or attached earlier this frame.
			if(!BcanDetach && !pushgripping && hit.collider.GetComponent<layerScript>() != null && pickedUp == null && !usedThing && !BAttach && hit.collider.GetComponent<layerScript>().p != null) { 
				partscript ps2 = hit.collider.GetComponent<layerScript>().p.part;
					if(ps2 != null) {
					if(ps2.slot != null && !ps2.slot.cantCraft ) {
						if(CanPickupSit(ps2.p) ) {
							if(ps2.slot.part.p.CanPickup() && !ps2.slot.part.p.cantPickupWhileMount) {
								if(ps2.slot.part.cover_CantCraftIfCovered == null || (ps2.slot.part.cover_CantCraftIfCovered != null && ps2.slot.part.cover_CantCraftIfCovered.part == null)) {
									StringMountDismount = ls.l.g(ls.w.dismount);
									BcanMount = true;
									if(input.mountDown) {
										if(ps2.slot.UnCraft(true)) {
											Pickup(ps2.p, hit.point);
											usedThing = true;
										}
									}
								}
							}
						}
					}
				}
			}
			//helptext
			chelptext = hit.collider.GetComponentInParent<helptextscript>();
			if(chelptext != null && chelptext.enabled) {
				// Help texts are refreshed only on the frame the help text first becomes visible.
				if(!BhelpText) {
					mainscript.s.RefreshHelpTexts();
				}
				BhelpText = true;
				ShelpText = chelptext.Text;
				showhelpTextdisabled = chelptext.showifmenudisabledtoo;
			}
			// While seated only the collider itself is searched for a usable; standing, parent
			// objects are searched too.
			usablescript UU = hit.collider.GetComponent<usablescript>();
			if(!sat && UU == null) {
				UU = hit.collider.GetComponentInParent<usablescript>();
			}
			if(UU != null && !sat && !UU.disable) {
					// A rotatable usable only starts here; on following frames the early block at
					// the top keeps it moving.
					if(UU.rotateAble) {
						lookedUsable = UU;
						canRotate = true;
						E = UU.GetRotateText();
						Mouse = true;
						if(!noLMBUse) {
							BLMB = true;
							LMB = UU.GetRotateText();
						}
						if(input.use || (input.lmb && !noLMBUse)) {
							used = true;
							rotatings = UU;
							pressedUseuse = UU;
							MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);

						}
					}
				else if(UU.slideAble) {
					// A slideable usable needs at least one enabled axis to be offered.
					if((UU.slideX || UU.slideY || UU.slideXi || UU.slideYi)) {
						lookedUsable = UU;
						canRotate = true;
						E = UU.GetSlideText();
						Mouse = true;
						if(!noLMBUse) {
							LMB = UU.GetSlideText();
							BLMB = true;
						}
						// With slideWithScrollWithoutUse, scrolling alone starts a slide without
						// pressing use.
						if(input.use || (input.lmb && !noLMBUse) || (scroll != 0 && UU.slideWithScrollWithoutUse)) {
							used = true;
							rotatings = UU;
							UseUsable();
							pressedUseuse = UU;
							MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);
						}
					}
				}
				if(UU.turnable) {
					lookedUsable = UU;
					BcanTurn = true;
					E = UU.GetTurnText();
					if(!noLMBUse) {
						BLMB = true;
						LMB = UU.GetTurnText();
					}
					// Holdable usables get a fresh timestamp on every frame the button is held.
					if(UU.holdable) {
						if(input.use || (input.lmb && !noLMBUse)) {
							UU.lastHoldTime = Time.time;
						}
					}
					// Slide-turnables turn once per usable while held; alreadySlideTurnedUsables
					// stops repeats, and this method never removes entries from it.
					if(UU.slideTurnable) {
						if((input.use || (input.lmb && !noLMBUse)) && ! alreadySlideTurnedUsables.Contains(UU)) {
							used = true;
							UU.Turn();
							alreadySlideTurnedUsables.Add(UU);
							MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);
						}
					}
					else if(input.useDown || (input.lmbDown && !noLMBUse)) {
						used = true;
						UU.Turn();
						MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);
					}
				}
				if(UU.tuneAble) {
					lookedUsable = UU;
					MMB = UU.GetTuneText();
					E = UU.GetTuneText();
					BcanTune = true;
					BcanUse = true;
					Mouse = true;
					capString = UU.tuneValue;
					// Scrolling tunes directly. Holding use enters E-tuning, but the value only
					// changes on frames where LOOKY is non-zero.
					if(scroll != 0f) {
						rotatings = UU;
						UseUsable();
						MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);
					}
					else if(input.use || (!noLMBUse && input.lmb)) {
						used = true;
						Etuning = true;
						rotatings = UU;
						MovedUsingHandObj(hit.point, -hit.normal, hit.collider.transform, UU);
						if(LOOKY != 0f) {
							lastETuned = Time.time;
							UseUsable();
						}
					}
				}
			}
			//SIT
			if(!used && hit.collider.GetComponent<seatscript>() != null ) {
				seatscript SITSEA = hit.collider.GetComponent<seatscript>();

				// Secondary seat colliders redirect to their main seat.
				if(SITSEA.mainseat != null) {
					SITSEA = SITSEA.mainseat;
				}
				// The player cannot sit on the item they are holding unless it allows picking
				// itself up.
				if(pickedUp == null || (pickedUp != null && (pickedUp.canPickupItself || pickedUp != SITSEA.GetComponentInParent<pickupable>()))) {
					if(SITSEA.FreeCanSit() && !sat) {
						// Tilted seats are refused: with FcantSitAngle 45, a seat tilted 60
						// degrees from vertical cannot be sat on.
						if(!SITSEA.BcantSitAngle || (SITSEA.BcantSitAngle && Vector3.Angle(SITSEA.transform.up, Vector3.up) < SITSEA.FcantSitAngle)) {
							BCanSit = true;
							BcanUse = true;
							E = ls.l.g(ls.w.sit);
							seatUse = hit.collider.GetComponentInParent<usablescript>();
							// Sitting happens on release of use, either after a tap shorter than
							// 0.2 s or when the seat has no usable. The usable pressed must be the
							// same one; with no seat usable, pressedUseuse must also be null.
							if(canSit && input.useUp) {
								if(Time.time - usePressedTime < 0.2f || seatUse == null) {
										if(seatUse == pressedUseuse) {
									GetIn(SITSEA);
									}
								}
							}
						}
					}
				}
			}
			//DRIVING TRIGGER
			if(hit.collider.GetComponent<drivetriggerscript>() != null ) {
				drivetriggerscript d = hit.collider.GetComponent<drivetriggerscript>();
				if(!Bdriving) {
					canDrive = true;
					// Pressing use records the trigger's car as both the current and the last car.
					if(input.useDown) {
						lastCar = Car = d.Car;
					}
				}
			}
			//TANK CAP
			lookedCap = hit.collider.GetComponent<tankcapscript>();
			if(lookedCap != null ) {
				capString = lookedCap.GetCapString();
				// Filling is offered when no cap is selected and the hands are empty or hold a
				// tank that allows filling from it.
				if(selectedCap == null) {
					if(pickedUp == null || (pickedUp != null && pickedUp.tank != null && !pickedUp.tank.noFillFrom)) {
							canFill = true;
							pointedCap = lookedCap;
						}
				}
				// A held tube can be connected to a cap that accepts tubes, has no tube yet, and
				// has a valve above zero.
				if(!BnowPickedUp && pickedUp != null && pickedUp.tube != null && !lookedCap.canttube && !lookedCap.tube && lookedCap.valve > 0) {
					canusetube = true;
					if(input.mountUp) {
						pickupable tubeItem = pickedUp;
						Drop();
						tubeItem.tube.TryAttach(lookedCap);
					}

				}
			}
			//COMPUTER
			lookedAtDisplay = hit.transform.GetComponentInParent<displayscript>();
			lookedAtComputer = hit.transform.GetComponentInParent<computerscript>();
			if(lookedAtComputer != null ) {
				if(lookedAtComputer.ON) {
					R = ls.l.g(ls.w.turnoff);
					LMB = ls.l.g(ls.w.use);
					BLMB = true;
					// Clicking a running computer hands input to it and sets usingComputer, which
					// makes the early return skip this method on later frames.
					if(input.lmbDown) {
						lookedAtComputer.Use(input);
						input.usingComputer = true;
					}
				}
				else {
					R = ls.l.g(ls.w.turnon);
				}
				canR = true;
				// The reload key toggles the computer's power whether it is on or off.
				if(input.reloadDown) { 
					lookedAtComputer.Turn();
				}
			}
			// Dev mode only, and only while no input field is focused and the object is not part
			// of the player: X deletes, and U lowers the object 0.25 units and buries it.
			if(settingsscript.s.S.BDevMode) {
				if(!mainscript.s.SomeInputSelected()) {
					chted = hit.collider.transform.GetComponentInParent<cheatedStuff>();
					if(chted != null && transform.root != hit.transform.root) {
						if(Input.GetKeyDown(KeyCode.X)) {
							chted.Delete();
						}
						if(Input.GetKeyDown(KeyCode.U)) {
							tosaveitemscript ts = chted.GetComponent<tosaveitemscript>();
							if(ts != null) {
								ts.transform.position += Vector3.down * 0.25f;
								ts.Bury();
							}
						}
					}
				}
			}
		}

		// The pickup ray ignores push-grip handles so they are handled by the push pass instead.
		if(!pushgripping && Physics.Raycast(Cam.transform.position, Cam.transform.forward, out hit, FrayRange, pickupLayer) && hit.collider.GetComponent<pushgripable>() == null) {  
		pickupable pp = hit.collider.GetComponentInParent<pickupable>();
			// Everything up to the end of this block, including ammo handling, needs a pickupable,
			// no pending tube connection, and no mount.
			if(pp !=null && !canusetube && !nowMounted) {
			if(!Bpickedup && !BcanMount && !BAttach && CanPickupSit(pp)) {
					// Parts sitting in a slot are excluded; those go through dismount above.
					if(pp.part == null || (pp.part != null && pp.part.slot == null)) {
							if(pp.CanPickup() && !pp.cantPickupWhileMount) {
								// Unattached items are picked up with the pickup input. Items
								// whose attach is attached fall to the else branch and are
								// detached with mountDown instead.
								if(!BcanDetach && pp.attach == null || (pp.attach != null && ! pp.attach.attached)) {
								BcanPickup = true;
								StringPickup = ls.l.g(ls.w.pickup);
								if(input.pickup) {
										Pickup(pp, hit.point);
									}
								}
								else {
									StringMountDismount = ls.l.g(ls.w.detach);
									BcanDetach = true;
									if(input.mountDown) {
										Pickup(pp, hit.point);
									}
								}
							}
						}
					}
			//CIGI/CIG
			ammoscript am = pp.ammo;
			// A cigarette box hands out one cigarette per press: the count drops by one and a
			// prefab spawns at the box's pose. If the cigarette can be worn and the hands are
			// empty, it is picked up.
			if(pp.cigi != null && am != null) {
				if(am.GetAmmo() > 0) {
					BcanUse = true;
					E = ls.l.g(ls.w.takeone);
					if(input.useDown) {
						am.SetIntAmmo((int)am.GetAmmo() - 1);
						tosaveitemscript cig = Instantiate(pp.cigi.prefab, pp.transform.position, pp.transform.rotation).GetComponent<tosaveitemscript>();
						cig.FStart();
						if(cig.wear != null && pickedUp == null) {
							Pickup(cig.P);
						}
					}
				}
			}
			//AMMO/WEAPON RELOAD

			if(am != null && !am.hideLookAtCount) {
				// Shows the count rounded to a whole number; for example 12.6 displays as 13.
				capString = string.Format("{0:0}", am.GetAmmo());
			}
			// With a weapon held, a loose ammo source (am.w null) reloads the weapon on a quick
			// tap of reload, shorter than holdButtonTime, and takes the weapon's unload on release
			// of use. When am belongs to another weapon, that weapon is also unloaded after
			// reloading from it.
			if(pickedUp != null && inHandP == null && am != null) {
				if(pickedUp.weapon != null) { 
					if(am.w == null) {
						if(pickedUp.weapon.CanReload(am)) {
							canReload = true;
							if(input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime) {
								Reload(am, pickedUp.weapon);
							}
						}
						if(am.CanReload(pickedUp.weapon.ammo) && pickedUp.weapon.CanUnload(am)) {
							BcanUse = true;	
							E = ls.l.g(ls.w.unload);
							if(input.useUp) {
								Unload(am, pickedUp.weapon);
							}
						}
					}
					else {
						if(pickedUp.weapon.CanReload(am)) {
							canReload = true;
							if(input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime) {
								Reload(am, pickedUp.weapon);
								Unload(null, am.w);
							}
						}
						if(am.w.CanReload(pickedUp.weapon.ammo) && pickedUp.weapon.CanUnload(am)) {
							BcanUse = true;
							E = ls.l.g(ls.w.unload);
							if(input.useUp) {
								Unload(am, pickedUp.weapon);
							}
						}
					}
				}
				else if(pickedUp.ammo != null) {
					if(am.w == null) {
						if(am.CanReload(pickedUp.ammo)) {
							BcanUse = true;
							E = ls.l.g(ls.w.unload);
							if(am.canPour) {
								if(input.use && Time.time - lastReloadTime >= am.pourTime) {
									lastReloadTime = Time.time;
									am.Reload(pickedUp.ammo, 1f);
								}
							}
							else if(input.useUp) {
								am.Reload(pickedUp.ammo, 1f);
							}
						}
					}
					else {
						if(am.w.CanReload(pickedUp.ammo)){
							BcanUse = true;
							E = ls.l.g(ls.w.unload);
							if(input.useUp) {
								am.w.Reload(pickedUp.ammo, false);
							}
						}
					}
				} 
			}
			// Mirrors the held-weapon branch for a weapon carried in hand while nothing is picked
			// up.
			if(inHandP != null && inHandP.weapon != null && pickedUp == null && am != null) {
				if(am.w != null) {
					if(inHandP.weapon.CanReload(am)) {
						canReload = true;
						if(input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime) {
							Reload(am, inHandP.weapon);
							Unload(null, am.w);
						}
					}
					if(am.w.CanReload(inHandP.weapon.ammo) && inHandP.weapon.CanUnload(am)) {
						BcanUse = true;
						E = ls.l.g(ls.w.unload);
						if(input.useUp) {
							Unload(am, inHandP.weapon);
						}
					}
				}
				else {
					if(inHandP.weapon.CanReload(am)) {
						canReload = true;
						if(input.reloadUp && Time.time - pressedReload < mainscript.holdButtonTime) {
							Reload(am, inHandP.weapon);
						}
					}
					if(am.CanReload(inHandP.weapon.ammo) && inHandP.weapon.CanUnload(am)) {
						BcanUse = true;
						E = ls.l.g(ls.w.unload);
						if(input.useUp) {
							Unload(am, inHandP.weapon);
						}
					}
				}
			}

			// Prefers ammo carried in hand over the picked-up item, and ignores weapons; this only
			// runs if no reload prompt was set above.
			ammoscript amm = null;

			if(inHandP != null && inHandP.weapon == null && inHandP.ammo != null) {
				amm = inHandP.ammo;
			}
			if(amm == null && pickedUp != null && pickedUp.weapon == null && pickedUp.ammo != null) {
				amm = pickedUp.ammo;
			}
			if(am != null && !canReload && amm != null) { 
				if(am.w == null) {
					if(amm.CanReload(am)) {
						canReload = true;
						if(amm.canPour) {
							if(input.reload && Time.time - lastReloadTime >= amm.pourTime) {
								lastReloadTime = Time.time;
								amm.Reload(am, 1f);
							}
						}
						else if(input.reloadUp) {
							amm.Reload(am, 1f);
						}
					}
				}
				else {
					// When the looked-at ammo sits in a weapon, compatibility is checked against
					// that weapon's ammo and the weapon itself performs the reload.
					if(amm.CanReload(am.w.ammo)) {
						canReload = true;
						if(amm.canPour) {
							if(input.reload && Time.time - lastReloadTime >= amm.pourTime) {
								lastReloadTime = Time.time;
								am.w.Reload(amm, true);
							}
						}
						else if(input.reloadUp) {
							am.w.Reload(amm, true);
						}
					}
				}	
			}
			}
			}
			// Pushing is considered only when no other prompt or held item claimed the frame.
			if(!BcanUse && !BcanTurn && pickedUp == null && !canFill && !BCanSit && !Bpickedup && !BcanPickup && !nowMounted) {
			// Pushing from a seat splits the force: half pushes the hit body and half pushes the
			// player's seat back. If the hit has no rigidbody, the seat takes the full reaction.
			// The seat's rigidbody is looked up once and cached. Forces scale with deltaTime.
			if(Bsitting && !seat.cantPushFromSeat) { 
				if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out hit, FrayRange, pushLayer) && hit.transform.root != transform.root) {
				canPush = true;
				StringPush = ls.l.g(ls.w.push);
				if(input.push) {
						MoveNearestLegHand(hit.point); 
						seatPushedRB= hit.transform.root.GetComponent<Rigidbody>();
						if(seat.RB == null)
							seat.RB = seat.GetComponentInParent<Rigidbody>();

						if(seatPushedRB != null) {
							seatPushedRB.AddForceAtPosition(Cam.transform.forward * Time.deltaTime * seatPushForce * 0.5f * (seat.usePushForceModifier ? seat.pushForce : 1), hit.point);
							if(seat.RB != null)
								seat.RB.AddForceAtPosition(-Cam.transform.forward * Time.deltaTime * seatPushForce * 0.5f * (seat.usePushForceModifier ? seat.pushForce : 1), Cam.transform.position);
						}
						else {
							if(seat.RB != null)
								seat.RB.AddForceAtPosition(-Cam.transform.forward * Time.deltaTime * seatPushForce * (seat.usePushForceModifier ? seat.pushForce : 1), Cam.transform.position);
						}
							}
						}
					}
			
			//PUSH
			if(Car == null && !nowMounted) {
				if(Physics.Raycast(Cam.transform.position, Cam.transform.forward, out hit, FrayRange, pushLayer)) { 
					pushgripable pg = hit.collider.GetComponent<pushgripable>();
					if(pg == null) {
						if(!pushgripping && hit.collider.GetComponent<attachTargetscript>() == null) {
							pushablescript pus = hit.collider.GetComponentInParent<pushablescript>();
							if(pus != null) {
								// The object the player is standing on cannot be pushed unless
								// pushEvenIfSameParent is set.
								if(pus.pushEvenIfSameParent || !grounded.sensed || (grounded.sensed && grounded.T.root != pus.transform.root)) {
									canPush = true;
									StringPush = ls.l.g(ls.w.push);
									if(input.push) {
										MoveNearestLegHand(hit.point); 
										pus.Push(Cam.transform.forward, hit.point, true);
										// When airborne, pushing also shoves the player backwards.
										if(!grounded.sensed && RB != null) {
											RB.AddForce(-Cam.transform.forward * mainscript.s.selfNotGroundedPushForce);
										}
									}
								}
							}
						}
					}
					else {
						// A push-grip handle can be taken only while grounded, not standing on it,
						// with the handle free and no other grip held.
						if(!pg.inuse && pushgrip == null && grounded.sensed && grounded.T.root != pg.transform.root) {
							canPush = true;
							StringPush = ls.l.g(ls.w.pushadnsteer);
							if(input.pushDown) {
								MoveNearestHand(hit.point, true); 
							pushgripping = true;
							pushgripnow = true;
							pushgrip = pg;
							pushgrip.GetRot();
							pushgrip.inuse = true;
							// The joint locks movement along its x and z axes and leaves y and all
							// rotation free, binding the player to the gripped body's root
							// rigidbody.
							pushGripJoint = gameObject.AddComponent<ConfigurableJoint>();
							pushGripJoint.xMotion = ConfigurableJointMotion.Locked;
							pushGripJoint.yMotion = ConfigurableJointMotion.Free;
							pushGripJoint.zMotion = ConfigurableJointMotion.Locked;
							pushGripJoint.angularXMotion = ConfigurableJointMotion.Free;
							pushGripJoint.angularYMotion = ConfigurableJointMotion.Free;
							pushGripJoint.angularZMotion = ConfigurableJointMotion.Free;
							pushGripJoint.connectedBody = pushgrip.transform.root.GetComponent<Rigidbody>();
							}

						}
					}

				}

			}
		}

		

		if(input.point) {
			// pointingValue rises at 15 per second and falls at 10 per second, clamped to 0..1.
			// From 0 it is full after about 0.067 s, and from full it empties in 0.1 s.
			pointingValue = Mathf.Clamp(pointingValue + Time.deltaTime*15, 0, 1f);
			BPointing = true;
			// The start time of scrubbing is recorded only on the first frame of pointing.
			if(!lastScrubbing) {
				pressedScrubbingTime = t;
			}
			scrubbing = true;


			Vector3 posit = pointAt.position;
			Quaternion quat;
			if(Physics.Raycast(ghostHead.position, ghostHead.forward, out hit, pointRange, pointingLayer)) {
				pointRange3 = Mathf.Lerp(pointRange3, pointRange, Time.deltaTime * 15);
				// pointRange3 eases toward pointRange on a hit. The marker blends from its current
				// spot toward 0.025 units off the surface by InverseLerp(pointRange2, pointRange,
				// pointRange3): no move at pointRange2, full snap at pointRange.
				posit = Vector3.Lerp(posit, hit.point + hit.normal * 0.025f, Mathf.InverseLerp(pointRange2, pointRange, pointRange3));
				// The marker lies flat on the surface, facing along the camera's forward-plus-up
				// direction projected onto the surface.
				quat = Quaternion.LookRotation(Vector3.ProjectOnPlane(Cam.transform.forward + Cam.transform.up, hit.normal),
					hit.normal);
			}
			else {
				// On a miss the reach eases back toward pointRange2, and the marker floats in
				// front of the head, using its parent's rotation.
				pointRange3 = Mathf.Lerp(pointRange3, pointRange2, Time.deltaTime * 15);
				posit = ghostHead.position + ghostHead.forward * pointRange3;
				quat = pointAt.parent.rotation;
			}
			pointAt.position = posit;
			pointAt.rotation = Quaternion.Lerp(pointAt.rotation, quat, Time.deltaTime * 8.5f);
			pointKefe.Use(ghostHead, Th, gyro);
		}
		else {
			pointingValue = Mathf.Clamp(pointingValue - Time.deltaTime*10, 0, 1f);
		}
	}
}
