/*
 * Player movement, interaction and camera logic, kept as one part of the controller class, with
 * all of it working through shared fields. GetDir turns input into a direction clamped to length
 * 1, stored in dir along with the forward and backward flags. GetM updates the duck flags. Move
 * reads these, the ground and wall sensors and the grip state, then changes the Rigidbody velocity
 * and caps horizontal speed while keeping the vertical part. Pickup, Drop, RightHandGrip and
 * RightHandRelease pass an object between the physics hold (pickedUp), the right hand (inHandP)
 * and the inventory list. GetLook fills LOOKX and LOOKY, which Look scales by Sight and applies to
 * the body or the seat.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering.PostProcessing;
using System.Collections;
using System.Collections.Generic;
using TMPro;
public partial class fpscontroller : MonoBehaviour
{
	/// <summary>
	/// Reload and Unload both call the weapon's Reload and differ only in the second argument:
	/// false here, true in Unload.
	/// </summary>
	public void Reload(ammoscript pA, weaponscript pW)
	{
		pW.Reload(pA, false);
	}
	public void Unload(ammoscript pA, weaponscript pW)
	{
		pW.Reload(pA, true);
	}
	public void ADuckJump()
	{
		// A duck jump needs duckValue of at least 0.5. BduckJumped stays set so that releasing
		// duck in the air makes Move push the body back down with FinverseDuck.
		if (duckValue < 0.5f) { return; }
		lastDucked = true;
		Bduck = true;
		BduckJumped = true;
		BcanDuckJump = false;
		RB.AddForce(BodyRot.up * FjumpForce * FduckJumpM);
	}
	public void AJump()
	{
		// A normal jump re-arms the duck jump and the first wall jump, so each becomes available
		// once per airtime.
		BcanDuckJump = true;
		BcanWallJump = true;
		BduckJumped = false;
		RB.AddForce(BodyRot.up * FjumpForce);
	}
	public void AWallJump()
	{
		// Grip runs first, so a fast fall is slowed before the upward force is added. The wall
		// jump is then used up until the next AJump.
		Grip();
		BcanWallJump = false;
		RB.AddForce(BodyRot.up * FjumpForce * FwallJumpM);
	}
	public void AWallJump2()
	{
		// Bwalljump2ed lets Move keep calling Grip while jump is held at a wall. Move clears it
		// again on the next grounded frame.
		Bwalljump2ed = true;
		Grip();
		RB.AddForce(BodyRot.up * FjumpForce * FwallJumpM2);
	}
	public void Grip()
	{
		// Grip acts only while falling and only when the total speed is at most FmaxGripFallSpeed.
		// The vertical speed is clamped into [FGripLoose, FmaxFall]; for example, with FGripLoose
		// at -2, a fall at -6 becomes -2.
		if (RB.velocity.y < 0f)
		{
			if (RB.velocity.magnitude <= FmaxGripFallSpeed)
			{
				RB.velocity = new Vector3(RB.velocity.x, Mathf.Clamp(RB.velocity.y, FGripLoose, FmaxFall), RB.velocity.z);
				BduckJumped = false;
				BcanDuckJump = true;
				griping = true;
			}
		}
	}
	public void RightHandGrip()
	{
		// The right hand takes an object only when something is held, that object allows the right
		// hand, and the hand is empty.
		if (pickedUp != null && pickedUp.canHoldRightHand && inHandP == null)
		{
			inHandP = pickedUp;
			pickedUp.inRightHand = true;
			inHandP.changeLayer(mainscript.s.RHLayer);
			// The object is made kinematic so physics does not fight its parenting to RH.
			inHandP.RB.isKinematic = true;
			inHandP.RB.interpolation = RigidbodyInterpolation.None;
			pickedUp = null;
			Bpickedup = false;
			TpickedUp = null;
			inHandP.transform.parent = RH;
			StartCoroutine(RightHandGripAnimation());
			EquippedNow = true;
			inHandP.SyncInventory();
		}
	}
	/// <summary>
	/// Eases the item toward its hand offset for rightHandTime seconds, then snaps it there.
	/// Position is set in world space through RH.TransformPoint, and rotation is local to RH. With
	/// disableRHFix the offsets are zero. The loop ends early if the hand is emptied.
	/// </summary>
	public IEnumerator RightHandGripAnimation()
	{
		rightHandStartTime = Time.time;
		while (inHandP != null && Time.time - rightHandStartTime < rightHandTime)
		{
			inHandP.transform.position = Vector3.Lerp(inHandP.transform.position, RH.TransformPoint(inHandP.disableRHFix ? Vector3.zero : inHandP.RHP), dt * rightHandLerp);
			inHandP.transform.localRotation = Quaternion.Lerp(inHandP.transform.localRotation, Quaternion.Euler(inHandP.disableRHFix ? Vector3.zero : inHandP.RHR), dt * rightHandLerp);
			yield return null;
		}
		if (inHandP != null)
		{
			inHandP.transform.position = RH.TransformPoint(inHandP.disableRHFix ? Vector3.zero : inHandP.RHP);
			inHandP.transform.localRotation = Quaternion.Euler(inHandP.disableRHFix ? Vector3.zero : inHandP.RHR);
		}
	}
	public void RightHandRelease()
	{
		// Any other held object is dropped first, so pickedUp is free for the item coming out of
		// the hand.
		if (pickedUp != null)
		{
			Drop();
		}
		if (inHandP != null)
		{
			inHandP.transform.parent = null;
			inHandP.RB.isKinematic = false;
			inHandP.RB.interpolation = mainscript.RBI();
			pickedUp = inHandP;
			pickedUp.changeLayer(mainscript.pickedUpLayer);
			TpickedUp = pickedUp.transform;
			// Both hold parents are set to the item's current pose, so the physics hold starts
			// from where the item is now and it does not jump.
			TpickedUpParent.position = TpickedUp.position;
			TpickedUpParent2.position = TpickedUp.position;
			TpickedUpParent2.rotation = TpickedUp.rotation;
			TpickedUpParent.rotation = TpickedUp.rotation;
			Bpickedup = true;
			pickedUp.inRightHand = false;
			inHandP.SyncInventory();
			inHandP = null;
			BcanRightHandGrip = false;
			BcanRecenter = false;
		}
	}
	public void Pickup(pickupable p, Vector3 point)
	{
		Pickup(p);
		// Records the grab point on the object, facing along the camera, and parents it to the
		// object so it moves with it.
		pickedUpPoint.position = point;
		pickedUpPoint.rotation = Cam.transform.rotation;
		pickedUpPoint.parent = p.transform;
	}
	public void Pickup(pickupable p)
	{
		BnowPickedUp = true;
		// Setting both VMove values to VMoveLockTime starts the same lock that Drop uses.
		VMoveLHValue = VMoveLockTime;
		VMoveRHValue = VMoveLockTime;
		// The object goes into the selected inventory slot only if that slot is empty and the
		// object allows inventory.
		if (inventory[selectedInv] == null && p.canInventory)
		{
			inventory[selectedInv] = p;
			mainscript.s.RefreshInventory();
		}
		releasedF = false;
		Bpickedup = true;
		p.Pickup();
		pickedUp = p;
		TpickedUp = p.transform;
		TpickedUpParent.position = TpickedUp.position;
		TpickedUpParent2.position = TpickedUp.position;
		TpickedUpParent2.rotation = TpickedUp.rotation;
		TpickedUpParent.rotation = TpickedUp.rotation;
	}
	public void Drop()
	{
		Drop(false);
	}
	public void Drop(bool isDestroyed)
	{
		// Does nothing when nothing is held.
		if (pickedUp == null) { return; }
		VMoveLHValue = VMoveLockTime;
		VMoveRHValue = VMoveLockTime;
		// The grab point goes back under TpickedUpParent, undoing the parenting done in the Pickup
		// overload that takes a point.
		pickedUpPoint.position = TpickedUpParent.position;
		pickedUpPoint.rotation = TpickedUpParent.rotation;
		pickedUpPoint.parent = TpickedUpParent;
		if (!isDestroyed)
		{
			pickedUp.transform.parent = transform;
			pickedUp.transform.parent = null;
		}
		// Clears every slot that refers to the object, not just the first.
		for (int i = 0; i < inventory.Count; i++)
		{
			if (inventory[i] == pickedUp)
			{
				inventory[i] = null;
			}
		}
		weightM = 1f;
		weightM2 = 1f;
		releasedF = false;
		TpickedUp = null;
		// Only a throwForce above minThrowForce throws the object along the head's forward axis.
		// Anything lower is a plain drop, and throwForce is reset in both cases.
		if (throwForce > minThrowForce)
		{
			pickedUp.Drop(Th.forward * throwForce * throwForceM);
		}
		else
		{
			pickedUp.Drop();
		}
		throwForce = 0f;
		pickedUp = null;
		Bpickedup = false;
	}
	public void Move()
	{
		// Holding jump keeps a grip only after a second wall jump, while the lower wall sensor
		// still senses and the upper one does not. In every other case gripping is cleared.
		if (input.jump)
		{
			if (!canwalljump2.sensed && canwalljump.sensed && Bwalljump2ed)
			{
				Grip();
			}
			else
			{
				griping = false;
			}
		}
		else
		{
			griping = false;
		}
		// A duck jump fires on duck press either when airborne with a duck jump available, or when
		// jump is held in the same frame.
		if (input.duckDown && ((!BcanJump && BcanDuckJump) || (BcanDuckJump && input.jump)))
		{
			ADuckJump();
		}
		if (BcanJump || griping)
		{
			if (!griping)
			{
				if (dir != Vector3.zero)
				{
					tempRBfloat = RB.velocity.magnitude;
					// Subtracting the platform's speed keeps the player from head-bobbing while
					// standing on a moving interior. For example, 12 minus 10 leaves 2.
					if (interiorRB != null)
					{
						tempRBfloat -= interiorRB.velocity.magnitude;
					}
					currentAdd = dt * walkBobSpeed + tempRBfloat * walkBobSpeedRB * dt;
					walkBobState += currentAdd;
					if (forward)
					{
						walkAnimationState += currentAdd * walkSpeedModifier;
					}
					else if (backward)
					{
						walkAnimationState -= currentAdd * walkSpeedModifier;
					}
					ws = Mathf.Sin(walkBobState) * maxWalkBob;
					TStandHeadPos.localPosition = new Vector3(0f, TdefStandPos.localPosition.y + (settingsscript.s.S.BWalkHeadBob ? ws : 0f), 0f);
				}
				// wdown latches at each low point of the bob wave, so a step is played once per
				// low point until ws rises above -walkbobSoundF. ws is only recomputed while dir
				// is nonzero.
				if (ws <= -walkbobSoundF)
				{
					if (!wdown)
					{
						wdown = true;
						stepScript.Step(duckValue + (input.run ? 0.15f : 0f));
					}
				}
				else
				{
					wdown = false;
				}
				Bwalljump2ed = false;
			}
			if (input.jumpDown)
			{
				AJump();
			}
			// The duck factor is piecewise. At or above ctrlDuckValue it blends from FduckM to 1,
			// and below it from FProneM to FduckM. For example, with ctrlDuckValue 0.5 and
			// duckValue 0.75, InverseLerp gives 0.5, which is halfway between FduckM and 1.
			FmaxSpeed = FdefMaxSpeed * weightM * (input.run ? FrunM : 1f) * (duckValue >= ctrlDuckValue ? Mathf.Lerp(FduckM, 1f, Mathf.InverseLerp(ctrlDuckValue, 1f, duckValue)) : Mathf.Lerp(FProneM, FduckM, Mathf.InverseLerp(0f, ctrlDuckValue, duckValue))) * (griping ? FGripM : 1f);
			if (griping)
			{
				// While gripping, the added velocity is the horizontal gap between the target and
				// the current velocity, so it steers toward the target instead of piling up.
				forcedir = Vector3.ProjectOnPlane((dir * FspeedM - RB.velocity), Vector3.up);
			}
			else
			{
				forcedir = dir * FspeedM;
			}
			if (pushgripping)
			{
				// While push-gripping, the force goes to the car at the player's position, along
				// dir flattened against the car's up axis. The player's own velocity is left
				// alone.
				pushgrip.car.RB.AddForceAtPosition(Vector3.ProjectOnPlane(dir, pushgrip.car.transform.up).normalized * FspeedM * pushgripForce, transform.position);
			}
			else if (interiorRB == null)
			{
				RB.velocity += forcedir;
			}
			else
			{
				// The divisor is the platform speed weighted by the angle between the push and the
				// platform's motion. At 0° it is 0 and the full push applies. At 90° on a 10 m/s
				// platform it is 5, and at 180° it is 10. Values between 0 and 1 enlarge the push.
				float tempFloat = interiorRB.velocity.magnitude * Mathf.InverseLerp(0, 180f, Vector3.Angle(forcedir, interiorRB.velocity));
				if (tempFloat > 0f)
				{
					RB.velocity += forcedir / tempFloat;
				}
				else
				{
					RB.velocity += forcedir;
				}
			}
		}
		else
		{
			// spaceducked is set by GetM when a jump-held duck ends.
			if (input.duckUp || spaceducked)
			{
				spaceducked = false;
				if (BduckJumped)
				{
					BduckJumped = false;
					RB.AddForce(-BodyRot.up * FjumpForce * FinverseDuck);
				}
			}
			// In the air, the jump order is: at a wall, the first wall jump if still armed;
			// otherwise the second wall jump if the upper sensor is clear; otherwise a duck jump.
			// Away from walls, only a duck jump is possible.
			if (input.jumpDown)
			{
				if (canwalljump.sensed)
				{
					if (BcanWallJump)
					{
						if (canwalljump.sensed)
						{
							AWallJump();
						}
						else
						{
							spaceDuck = true;
							ADuckJump();
						}
					}
					else if (!canwalljump2.sensed)
					{
						AWallJump2();
					}
					else if (BcanDuckJump)
					{
						spaceDuck = true;
						ADuckJump();
					}
				}
				else if (BcanDuckJump)
				{
					spaceDuck = true;
					ADuckJump();
				}
			}
			RB.AddForce(dir * FairM * dt);
			// In the air, the speed cap cannot exceed the speed recorded on the last grounded
			// frame.
			FmaxSpeed = Mathf.Clamp(FmaxSpeed, -speedWhenJumped, speedWhenJumped);
		}
		vxy = Vector3.ProjectOnPlane(RB.velocity, BodyRot.up);
		// The vertical part, with its magnitude limited by FmaxFall, is set aside so that only the
		// horizontal velocity is capped below, then added back.
		vz = Vector3.Project(Vector3.ClampMagnitude(RB.velocity, FmaxFall), BodyRot.up);
		if (interior && interiorsens.T.transform.root.GetComponent<Rigidbody>())
		{
			Vector3 intRBV = interiorsens.T.transform.root.GetComponent<Rigidbody>().velocity;
			// On a moving interior, the cap is raised by the platform speed weighted by alignment.
			// For example, at 45° to a 10 m/s platform it adds 5, and at 90° or more it adds
			// nothing.
			RB.velocity = Vector3.ClampMagnitude(new Vector3(RB.velocity.x, 0f, RB.velocity.z), (intRBV.magnitude * Mathf.InverseLerp(90, 0, Vector3.Angle(RB.velocity, intRBV))) + FmaxSpeed);
		}
		else
		{
			RB.velocity = Vector3.ClampMagnitude(new Vector3(RB.velocity.x, 0f, RB.velocity.z), FmaxSpeed);
		}
		RB.velocity += vz;
		if (BcanJump)
		{
			speedWhenJumped = RB.velocity.magnitude;
		}
	}
	public float Sight()
	{
		// Look sensitivity multiplier: 0.1 with binoculars, 0.4 when zooming or right-click aiming
		// with empty hands, otherwise 1.
		return (Bbinoculars ? 0.1f : ((input.zoom || (pickedUp == null && input.rmb)) ? 0.4f : 1f));
	}
	public void GetLook()
	{
		BkeyLook = input.keylook;
		LOOKX = input.lookX * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensX * (settingsscript.s.S.BInvertMouseSensX ? -1f : 1f);
		LOOKY = input.lookY * settingsscript.s.S.FMouseSensXY * settingsscript.s.S.FMouseSensY * (settingsscript.s.S.BInvertMouseSensY ? -1f : 1f);
		if (BkeyLook)
		{
			// Key look is scaled by Time.deltaTime because keys give a held value rather than a
			// per-frame delta.
			LOOKX += (input.right - input.left) * settingsscript.s.S.FKeyLookSens * Time.deltaTime;
			LOOKY += (input.forward - input.backward) * settingsscript.s.S.FKeyLookSens * Time.deltaTime;
		}
	}
	public void Look(bool xlook, bool ylook)
	{
		float S = Sight();
		// Pitch always accumulates. It is clamped to ±89° below so the view cannot flip over the
		// vertical.
		if (ylook) { FyRot -= LOOKY * S; }
		if (Bsitting)
		{
			if (xlook) { FxRot += LOOKX * S; }
			// While seated, yaw is kept in FxRot and limited by the seat unless the seat allows
			// unlimited rotation.
			if (!seat.limitLessRot) { FxRot = Mathf.Clamp(FxRot, -seat.rotLimit, seat.rotLimit); }
			FyRot = Mathf.Clamp(FyRot, -89f, 89f);
			if (mainscript.IsVR())
			{
				// In VR, the head-lean transform is rotated only by the change since the last
				// frame, instead of setting the angles directly.
				THeadLean.Rotate(BodyRot.up, FxRot - lastFxRot, Space.World);
				lastFxRot = FxRot;
			}
			else
			{
				Th.localEulerAngles = new Vector3(FyRot, FxRot, 0f);
			}
		}
		else
		{
			// Standing yaw turns the whole body; only pitch is put on the head.
			if (xlook) { BodyRot.Rotate(0f, LOOKX * S, 0f); }
			FyRot = Mathf.Clamp(FyRot, -89f, 89f);
			if (!mainscript.IsVR())
			{
				Th.localEulerAngles = new Vector3(FyRot, 0f, 0f);
			}
		}
	}
	public void GetDir()
	{
		forward = false;
		backward = false;
		dir = Vector3.zero;
		if (pushgripping)
		{
			// Push-gripping allows only forward and back along the vehicle's axis, then turns the
			// result by the vehicle's current steering angle.
			moveFBAxis = pushgrip.transform.root.forward;
			if (input.forward > 0f)
			{
				forward = true;
				dir += moveFBAxis * input.forward;
			}
			if (input.backward > 0f)
			{
				backward = true;
				dir += -moveFBAxis * input.backward;
			}
			dir = Quaternion.Euler(0f, pushgrip.steerValue * pushgrip.car.steerAngle, 0f) * dir;
		}
		else
		{
			if (mainscript.IsVR())
			{
				// When the camera looks exactly along body up, its forward flattens to zero, so
				// the camera's up vector stands in. The same is done for right below.
				if (mainCam.transform.forward == BodyRot.up)
				{
					moveFBAxis = Vector3.ProjectOnPlane(-mainCam.transform.up, BodyRot.up).normalized;
				}
				else if (mainCam.transform.forward == -BodyRot.up)
				{
					moveFBAxis = Vector3.ProjectOnPlane(mainCam.transform.up, BodyRot.up).normalized;
				}
				else
				{
					moveFBAxis = Vector3.ProjectOnPlane(mainCam.transform.forward, BodyRot.up).normalized;
				}
				if (mainCam.transform.right == BodyRot.up)
				{
					moveRLAxis = Vector3.ProjectOnPlane(-mainCam.transform.up, BodyRot.up).normalized;
				}
				else if (mainCam.transform.right == -BodyRot.up)
				{
					moveRLAxis = Vector3.ProjectOnPlane(mainCam.transform.up, BodyRot.up).normalized;
				}
				else
				{
					moveRLAxis = Vector3.ProjectOnPlane(mainCam.transform.right, BodyRot.up).normalized;
				}
			}
			else
			{
				moveFBAxis = BodyRot.forward;
				moveRLAxis = BodyRot.right;
			}
			if (input.left > 0f)
			{
				// Strafing sets forward too, so sideways walking drives the walk animation
				// forward.
				forward = true;
				dir -= moveRLAxis * input.left;
			}
			if (input.right > 0f)
			{
				forward = true;
				dir += moveRLAxis * input.right;
			}
			if (input.forward > 0f)
			{
				forward = true;
				dir += moveFBAxis * input.forward;
			}
			if (input.backward > 0f)
			{
				backward = true;
				dir += -moveFBAxis * input.backward;
			}
		}
		// The clamp keeps diagonals from being faster. For example, forward 1 plus right 1 has
		// length 1.41 and is cut to 1.
		dir = Vector3.ClampMagnitude(dir, 1f);
	}
	public void GetM()
	{
		if (input.duckUp && lastDucked)
		{
			// A duck release after ducking asks to get up.
			getup = true;
		}
		if (input.duckDown)
		{
			lastDucked = true;
		}
		if (input.duck)
		{
			getup = false;
			Bduck = true;
		}
		else if (!spaceDuck)
		{
			Bduck = false;
		}
		// A duck started by jump (spaceDuck) holds Bduck until jump is released. It then sets
		// spaceducked, so Move can push the player down.
		if (!input.jump && spaceDuck)
		{
			if (lastDucked)
			{
				getup = true;
			}
			spaceDuck = false;
			spaceducked = true;
		}
	}
	public void DrawRays()
	{
		Debug.DrawRay(BodyRot.position, forcedir * FrayMf, Color.blue);
		Debug.DrawRay(BodyRot.position, dir * FrayMd, Color.yellow);
		if (RB != null)
		{
			Debug.DrawRay(BodyRot.position, RB.velocity * FrayMr, Color.red);
		}
	}
	public bool CanDuck()
	{
		// Ducking is blocked while tuning, paused, reloading or humming. While holding something,
		// it is allowed only when leaning and not aiming.
		return (!BcanTune && !(mainscript.s.pauseMenuOpen || reloading || humming) && ((input.lean && Bpickedup && !input.rmb) || !Bpickedup));
	}
	public float CanStandUp(float pF)
	{
		if (mainscript.s.pauseMenuOpen) { return 0f; }
		float tempFloat = 0f;
		// Sensors are checked in list order up to the first one that senses something. Each clear
		// sensor raises the allowed rise to its F minus duckValue. For example, if the first is
		// clear with F 0.5 and the second is blocked, the result is pF limited to 0.5 minus
		// duckValue. If the first is blocked, the result is 0.
		for (int i = 0; i < sensList.Count; i++)
		{
			if (sensList[i].S.sensed) { break; }
			tempFloat = Mathf.Clamp(pF, 0f, sensList[i].F - duckValue);
		}
		return Mathf.Clamp(tempFloat, 0f, 1f);
	}
	public bool CanPickupSit(pickupable p)
	{
		if (!Bsitting) { return true; }
		if (p == null || p.cantPickupWhileSitting) { return false; }
		// Seated, the object stored on the seat can be picked up only if it allows picking itself
		// up. Other objects are allowed unless they forbid pickup while sitting.
		if (seat.tosave == null || seat.tosave.P == null || seat.tosave.P != p) { return true; }
		return p.canPickupItself;
	}
	public bool MountFunc(partslotscript p)
	{
		// Each call sets the mount prompt and BcanMount. Mounting happens only on mountUp.
		StringMountDismount = ls.l.g(ls.w.mount);
		BcanMount = true;
		if (input.mountUp)
		{
			nowMounted = true;
			// The held object is saved before Drop, because Drop clears pickedUp.
			pickupable tpickedup = pickedUp;
			Drop();
			p.Craft(tpickedup.part, true);
			return true;
		}
		else
		{
			return false;
		}
	}
	public void DrinkFill(tankscript t1, tankcapscript t2, bool _drink)
	{
		canFill2 = selectedCap != drink;
		// Pouring needs the left button, a locked cursor, room in the target tank and fluid in the
		// source.
		if (input.lmb && mainscript.s.crsrLocked && t2.Tank.F.GetAmount() < t2.Tank.F.maxC && t1.F.GetAmount() > 0f)
		{
			float flow = mainscript.s.pourSpeed * t2.valve * Time.deltaTime * t2.flowA;
			if (_drink)
			{
				flow *= drinkModifier;
				// The filter lists only fluids the body still needs, water when thirsty and blood
				// when hurt. Each effect is scaled by that fluid's share in the source.
				drinkFilter.Clear();
				if (survival.water < survival.maxWater)
				{
					drinkFilter.Add(mainscript.fluidenum.water);
				}
				if (survival.hp < survival.maxHp)
				{
					drinkFilter.Add(mainscript.fluidenum.blood);
				}
				survival.Drink(flow * t1.F.GetPercent(mainscript.fluidenum.water));
				survival.Heal(flow * t1.F.GetPercent(mainscript.fluidenum.blood) * survival.bloodToHpRatio, false);
				survival.Heal(flow * t1.F.GetPercent(mainscript.fluidenum.alcohol) * survival.alcoholHeal, false);
				survival.ConvWaterToPiss(flow * t1.F.GetPercent(mainscript.fluidenum.alcohol) * survival.alcoholConvertToPiss);
				survival.Damage(flow * t1.F.GetPercent(mainscript.fluidenum.oil) * survival.carFluidsDamage, false);
				survival.Damage(flow * t1.F.GetPercent(mainscript.fluidenum.gas) * survival.carFluidsDamage, false);
				survival.Damage(flow * t1.F.GetPercent(mainscript.fluidenum.diesel) * survival.carFluidsDamage, false);
			}
			// Oily sources poured into a slowOil tank are slowed by the target's current amount,
			// kept between 0.0001 and the original flow. For example, a flow of 0.2 with amount
			// 0.5 and modifier 0.5 gives 0.05.
			if (t1.F.GetPercent(mainscript.fluidenum.oil) > 0.25f && t2.Tank.slowOil)
			{
				speedAmount = t2.Tank.F.GetAmount();
				if (speedAmount > 0.05f && t2.Tank.F.GetPercent(mainscript.fluidenum.oil) < 1f)
				{
					flow = Mathf.Clamp(flow * speedAmount * mainscript.s.slowOilModifier, 0.0001f, flow);
				}
			}
			t2.Tank.F.pour(t1.F, flow, true, (_drink && (survival.water < survival.maxWater || survival.hp < survival.maxHp)), drinkFilter);
			t2.Filling();
			t2.PlayFillSound();
			t2.Tank.Upd(false);
			t1.Upd(false);
		}
	}
	public void CalcUsableAxis(usablescript u, float X, float Y, out float x, out float y)
	{
		if (u.relativeRot)
		{
			// The mouse input becomes a world vector along the head's forward and right axes. Its
			// dot product with the control's axis drives both outputs.
			Vector3 t0 = u.MouseT.right * u.MouseAxis.x + u.MouseT.up * u.MouseAxis.y + u.MouseT.forward * u.MouseAxis.z;
			Vector3 t1 = Th.forward * Y + Th.right * X;

			x = y = Vector3.Dot(t1, t0);
		}
		else if (u.relativeRot2)
		{
			Vector3 t0 = u.MouseT2.right * u.MouseAxis2X.x + u.MouseT2.up * u.MouseAxis2X.y + u.MouseT2.forward * u.MouseAxis2X.z;
			float t1 = Vector3.Dot(Th.right, t0);
			// The horizontal input is scaled by the head's alignment with the control axis only
			// when that alignment is over 0.2. Otherwise the raw value is used.
			if (Mathf.Abs(Vector3.Dot(Th.right, t0)) > 0.2f)
			{
				x = t1 * X;
			}
			else
			{
				x = X;
			}
			Vector3 t0y = u.MouseT2.right * u.MouseAxis2Y.x + u.MouseT2.up * u.MouseAxis2Y.y + u.MouseT2.forward * u.MouseAxis2Y.z;
			float t1y = Vector3.Dot(Th.up, t0y);
			float t1_2y = Vector3.Dot(Th.forward, t0y);
			// The vertical input uses whichever of head up or head forward lines up better with
			// the control's Y axis.
			if (Mathf.Abs(t1y) > Mathf.Abs(t1_2y))
			{
				y = t1y * Y;
			}
			else
			{
				y = t1_2y * Y;
			}
		}
		else
		{
			x = X;
			y = Y;
		}
	}
	public void SwitchToCockpitView(bool _VRCamoffset)
	{
		mainscript.s.PPVSunGlasses.enabled = settingsscript.s.S.BEnableSunGlassesEffects;
		wearedRenderer.make = true;
		switchedCam = true;
		camView = false;
		drinkCol.enabled = true;
		for (int i = 0; i < pumpkinhead.Length; i++)
		{
			pumpkinhead[i].layer = 12;
		}
		// In VR, this puts back the camera offset saved by SwitchToOutsideView.
		if (_VRCamoffset && mainscript.IsVR())
		{
			SetCamParent(THeadLean);
			CamParent.localPosition = vrCamOffsetBeforeOutside;
			CamParent.localRotation = vrCamRotOffsetBeforeOutside;
		}
	}
	public void SwitchToOutsideView()
	{
		// The VR offset is saved only when not returning from the drop camera, so the pose saved
		// earlier is not overwritten.
		if (mainscript.IsVR() && !camViewBeforeDropCam)
		{
			vrCamOffsetBeforeOutside = CamParent.localPosition;
			vrCamRotOffsetBeforeOutside = CamParent.localRotation;
		}
		for (int i = 0; i < pumpkinhead.Length; i++)
		{
			pumpkinhead[i].layer = 17;
		}
		switchedCam = true;
		// The outside camera view applies only while sitting.
		if (Bsitting)
		{
			camView = true;
			drinkCol.enabled = false;
		}
		if (seat != null)
		{
			if (seat.rootOrigin)
			{
				CarCamParent.rotation = (Quaternion.FromToRotation(CarCamParent.up, seat.transform.root.up) * CarCamParent.rotation);
			}
			else
			{
				CarCamParent.rotation = (Quaternion.FromToRotation(CarCamParent.up, seat.transform.up) * CarCamParent.rotation);
			}
		}
		else
		{
			// With no seat, the head layers are set back to the cockpit value, which overrides the
			// loop above.
			for (int i = 0; i < pumpkinhead.Length; i++)
			{
				pumpkinhead[i].layer = 12;
			}
		}
		// The worn-item renderer and the sunglasses effect are kept only when neither the camera
		// view nor the map view is active.
		wearedRenderer.make = !otherView();
		mainscript.s.PPVSunGlasses.enabled = !otherView() && settingsscript.s.S.BEnableSunGlassesEffects;
	}
	public bool otherView()
	{
		return camView || mapView;
	}
	public void SwitchBackFromDropCam()
	{
		dropCamFollow = false;
		dropCam = false;
		if (camViewBeforeDropCam)
		{
			SwitchToOutsideView();
		}
		else
		{
			SwitchToCockpitView(true);
		}
	}
	void LateUpdate()
	{
		// The camera follows the binoculars in LateUpdate, after other updates have moved them.
		if (Bbinoculars)
		{
			MoveCamParent(currentTavcso.CamR.transform.position);
			RotateCamParent(currentTavcso.CamR.transform.rotation);
		}
	}
	public void SetAllCamFov()
	{
		if (Bbinoculars)
		{
			currentFieldOfView = currentTavcso.currentFov;
		}
		Cam.fieldOfView = currentFieldOfView;
		farCamera.fieldOfView = currentFieldOfView;
		// The far and sky cameras run only while Cam is enabled and their setting is on.
		farCamera.enabled = Cam.enabled && settingsscript.s.S.BFarTerrain;
		skyCamera.fieldOfView = currentFieldOfView;
		skyCamera.enabled = Cam.enabled && settingsscript.s.S.BSkyObjs;
		mainCam.fieldOfView = currentFieldOfView;
		saveScreenshotCam.fieldOfView = currentFieldOfView;
		mainCam.enabled = Cam.enabled;
		if (settingsscript.s.S.IStereo3D > 0)
		{
			s3d.UpdFov(currentFieldOfView);
		}
	}
	public void SetAllCamFov(float fov)
	{
		currentFieldOfView = fov;
		SetAllCamFov();
	}
	public void GetIn(seatscript _u)
	{
		standLean = false;
		StopPushGripping();
		sat = true;
		// The previous seat is left first and remembered, so its mass can be updated after the
		// switch.
		if (seat != null)
		{
			seat.GetOut();
			lastSeat = seat;
			currentlastSeat = seat;
		}
		seat = _u;
		if (seat.transform.root.GetComponent<Rigidbody>() != null)
		{
			// The vehicle is pressed down by the player's mass, scaled by its own mass over 1000
			// and capped at 1. For example, a 500 kg vehicle gets half the push.
			seat.transform.root.GetComponent<Rigidbody>().AddForceAtPosition(Vector3.down * mass.Mass() * FCarSitWeightM * Mathf.InverseLerp(0f, 1000f, seat.transform.root.GetComponent<Rigidbody>().mass), BodyRot.position);
		}
		Bsitting = true;
		Bduck = false;
		_u.GetIn();
		if (_u.Car != null)
		{
			lastCar = Car = _u.Car;
			currentCar = mainscript.s.currentCar = Car.carType;
		}
		else
		{
			lastCar = null;
		}
		THeadLean.position = TStandHeadPos.position;
		foreach (Collider c in C)
		{
			c.gameObject.layer = 10;
		}
		// The head's world position and angles are saved before the body moves, then restored, so
		// the view does not jump when seating.
		Vector3 RestP = Th.position;
		transform.position = _u.sitPos.position;
		Vector3 temp = Th.eulerAngles;
		BodyRot.rotation = _u.sitPos.rotation;
		Th.eulerAngles = temp;
		if (!mainscript.IsVR())
		{
			// FxRot starts as the signed yaw between the seat's forward and the flattened look
			// direction, so Look continues from the current view.
			FxRot = (Vector3.SignedAngle(seat.transform.forward, Vector3.ProjectOnPlane(Th.forward, seat.transform.up), seat.transform.up));
		}
		Th.position = RestP;
		transform.parent = _u.sitPos.transform;
		if (!mainscript.IsVR())
		{
			MoveCamParent(RestP);
		}
		else
		{
			if (currentlastSeat == null)
			{
				FxRot = 0f;
			}
			FyRot = seat.defYrot;
		}
		seat.UpdMass();
		if (lastSeat != null && seat != lastSeat)
		{
			lastSeat.UpdMass();
		}
		currentlastSeat = null;
		// The Rigidbody is destroyed; the player now rides as a child of sitPos, and RB stays null
		// while seated.
		Destroy(RB);
		RB = null;
	}
	public void StopPushGripping()
	{
		pushgripping = false;
		if (pushgrip != null)
		{
			pushgrip.inuse = false;
			pushgrip = null;
		}
		// The joint is destroyed here; pushGripJoint is not cleared.
		if (pushGripJoint != null)
		{
			Destroy(pushGripJoint);
		}
	}
}
