/*
 * Works out where the character's hand and leg IK targets should go, and moves wearable items on
 * and off the body. UpdHandPos picks a target transform for each limb from what is held (inHandP,
 * pickedUp), the seat, the car or the default poses. Short timers started by MovedUsingHandObj,
 * MovedRightHandObj and the MoveNearest methods then override that choice for a fraction of a
 * second. When a limb's chosen transform changes, its hand is unlocked so UpdVHandLegTargets eases
 * it toward the new pose instead of snapping. Wear and TakeOff move pickupables between the
 * physics world and slot transforms indexed by wearable type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Rendering;
using NAudio.Wave;
using System.Linq;
using Random = UnityEngine.Random;
using Steamworks;

public partial class fpscontroller : MonoBehaviour
{
	/// <summary>
	/// Meant to be called repeatedly with dt as the elapsed time, since every timer here counts
	/// down by dt. The order matters: base poses for the right hand, left hand and legs are chosen
	/// first, and later blocks overwrite them. The lock check at the end compares this call's final
	/// transforms with the previous call's. The default transforms read early here are moved by the
	/// duck lerp and MoveLegsWalk later in the same call, so the values read here come from the
	/// previous call.
	/// </summary>
	public void UpdHandPos()
	{
		// With empty hands, the right hand follows the sitting chain: override index, then the
		// car's wheel pose while driving, then the seat's own point, then the seat's default pose
		// index. Otherwise it takes the standing default.
		if (!(inHandP != null))
		{
			if (Bsitting)
			{
				if (useOverrideSitPose)
				{
					VRHP = RHSitPose[overrideSitposeIndex].position;
					VRHR = RHSitPose[overrideSitposeIndex].rotation;
					VCurrentRHT = RHSitPose[overrideSitposeIndex];
				}
				else if (Car != null && Car.RHDrivePos != null && Bdriving)
				{
					VRHP = Car.RHDrivePos.position;
					VRHR = Car.RHDrivePos.rotation;
					VCurrentRHT = Car.RHDrivePos;
				}
				else if (seat.RHpos != null)
				{
					VRHP = seat.RHpos.position;
					VRHR = seat.RHpos.rotation;
					VCurrentRHT = seat.RHpos;
				}
				else
				{
					VRHP = RHSitPose[seat.defPose].position;
					VRHR = RHSitPose[seat.defPose].rotation;
					VCurrentRHT = RHSitPose[seat.defPose];
				}
			}
			else
			{
				VRHP = defRHPos.position;
				VRHR = defRHPos.rotation;
				VCurrentRHT = defRHPos;
			}
		}
		else
		{
			// While holding an item, the right hand goes to the item's grip point, or to RH with
			// the RHRotSnapHand Euler offset when the item has none.
			if (inHandP.RightHandPos != null)
			{
				VRHP = inHandP.RightHandPos.position;
				VRHR = inHandP.RightHandPos.rotation;
				VCurrentRHT = inHandP.RightHandPos;
			}
			else
			{
				VRHP = RH.position;
				VRHR = RH.rotation * Quaternion.Euler(RHRotSnapHand);
				VCurrentRHT = RH;
			}
			// The left hand joins in for two-handed items or ones heavier than onehandLimit;
			// otherwise the later left-hand blocks decide it.
			if (inHandP.doubleHand || inHandP.mass.Mass() > onehandLimit)
			{
				if (inHandP.LeftHandPos != null)
				{
					VLHP = inHandP.LeftHandPos.position;
					VLHR = inHandP.LeftHandPos.rotation;
					VCurrentLHT = inHandP.LeftHandPos;
				}
				else
				{
					VLHP = RH.position;
					VLHR = RH.rotation * Quaternion.Euler(RHRotSnapHand);
					VCurrentLHT = RH;
				}
			}
		}
		// A picked-up object drives the left hand. When nothing is in hand it also takes the right
		// hand, so its grip replaces the empty-hand poses set above.
		if (pickedUp != null)
		{
			if (inHandP == null)
			{
				if (pickedUp.RightHandPos != null)
				{
					VRHP = pickedUp.RightHandPos.position;
					VRHR = pickedUp.RightHandPos.rotation;
					VCurrentRHT = pickedUp.RightHandPos;
				}
				else
				{
					VRHP = pickedUpPoint.position;
					VRHR = pickedUpPoint.rotation;
					VCurrentRHT = pickedUpPoint;
				}
				if (pickedUp.doubleHand || pickedUp.mass.Mass() > onehandLimit)
				{
					if (pickedUp.LeftHandPos != null)
					{
						VLHP = pickedUp.LeftHandPos.position;
						VLHR = pickedUp.LeftHandPos.rotation;
						VCurrentLHT = pickedUp.LeftHandPos;
					}
					else
					{
						// Without a left grip point, the left hand uses the parent's position but
						// pickedUpPoint's rotation.
						VLHP = TpickedUpParent.position;
						VLHR = pickedUpPoint.rotation;
						VCurrentLHT = pickedUpPoint;
					}
				}
				else if (Bsitting)
				{
					if (useOverrideSitPose)
					{
						VLHP = LHSitPose[overrideSitposeIndex].position;
						VLHR = LHSitPose[overrideSitposeIndex].rotation;
						VCurrentLHT = LHSitPose[overrideSitposeIndex];
					}
					else if (Car != null && Car.LHDrivePos != null && Bdriving)
					{
						VLHP = Car.LHDrivePos.position;
						VLHR = Car.LHDrivePos.rotation;
						VCurrentLHT = Car.LHDrivePos;
					}
					else if (seat.LHpos != null)
					{
						VLHP = seat.LHpos.position;
						VLHR = seat.LHpos.rotation;
						VCurrentLHT = seat.LHpos;
					}
					else
					{
						VLHP = LHSitPose[seat.defPose].position;
						VLHR = LHSitPose[seat.defPose].rotation;
						VCurrentLHT = LHSitPose[seat.defPose];
					}
				}
				else
				{
					VLHP = defLHPos.position;
					VLHR = defLHPos.rotation;
					VCurrentLHT = defLHPos;
				}
			}
			else if (pickedUp.LeftHandPos != null)
			{
				// Something is also in hand here, so pickedUp moves only the left hand.
				VLHP = pickedUp.LeftHandPos.position;
				VLHR = pickedUp.LeftHandPos.rotation;
				VCurrentLHT = pickedUp.LeftHandPos;
			}
			else
			{
				VLHP = pickedUpPoint.position;
				VLHR = pickedUpPoint.rotation;
				VCurrentLHT = pickedUpPoint;
			}
		}
		else if (Bsitting)
		{
			if (useOverrideSitPose)
			{
				VLHP = LHSitPose[overrideSitposeIndex].position;
				VLHR = LHSitPose[overrideSitposeIndex].rotation;
				VCurrentLHT = LHSitPose[overrideSitposeIndex];
			}
			else if (Car != null && Car.LHDrivePos != null && Bdriving)
			{
				VLHP = Car.LHDrivePos.position;
				VLHR = Car.LHDrivePos.rotation;
				VCurrentLHT = Car.LHDrivePos;
			}
			else if (seat.LHpos != null)
			{
				VLHP = seat.LHpos.position;
				VLHR = seat.LHpos.rotation;
				VCurrentLHT = seat.LHpos;
			}
			else
			{
				VLHP = LHSitPose[seat.defPose].position;
				VLHR = LHSitPose[seat.defPose].rotation;
				VCurrentLHT = LHSitPose[seat.defPose];
			}
		}
		else if (inHandP == null || (inHandP != null && !inHandP.doubleHand))
		{
			// Reached when nothing is picked up and the player stands; a two-handed held item
			// keeps the left-hand pose chosen above.
			VLHP = defLHPos.position;
			VLHR = defLHPos.rotation;
			VCurrentLHT = defLHPos;
		}
		// While driving, a car missing a foot point leaves that leg at whatever was assigned on an
		// earlier call.
		if (Bsitting)
		{
			if (useOverrideSitPose)
			{
				VLLP = LLSitPose[overrideSitposeIndex].position;
				VLLR = LLSitPose[overrideSitposeIndex].rotation;
				VCurrentLLT = LLSitPose[overrideSitposeIndex];
				VRLP = RLSitPose[overrideSitposeIndex].position;
				VRLR = RLSitPose[overrideSitposeIndex].rotation;
				VCurrentRLT = RLSitPose[overrideSitposeIndex];
			}
			else if (Car != null && Bdriving)
			{
				if (Car.LLDrivePos != null)
				{
					VLLP = Car.LLDrivePos.position;
					VLLR = Car.LLDrivePos.rotation;
					VCurrentLLT = Car.LLDrivePos;
				}
				if (Car.RLDrivePos != null)
				{
					VRLP = Car.RLDrivePos.position;
					VRLR = Car.RLDrivePos.rotation;
					VCurrentRLT = Car.RLDrivePos;
				}
			}
			else
			{
				if (seat.LLpos != null)
				{
					VLLP = seat.LLpos.position;
					VLLR = seat.LLpos.rotation;
					VCurrentLLT = seat.LLpos;
				}
				else
				{
					VLLP = LLSitPose[seat.defPose].position;
					VLLR = LLSitPose[seat.defPose].rotation;
					VCurrentLLT = LLSitPose[seat.defPose];
				}
				if (seat.RLpos != null)
				{
					VRLP = seat.RLpos.position;
					VRLR = seat.RLpos.rotation;
					VCurrentRLT = seat.RLpos;
				}
				else
				{
					VRLP = RLSitPose[seat.defPose].position;
					VRLR = RLSitPose[seat.defPose].rotation;
					VCurrentRLT = RLSitPose[seat.defPose];
				}
			}
		}
		else
		{
			VLLP = defLLPos.position;
			VLLR = defLLPos.rotation;
			VRLP = defRLPos.position;
			VRLR = defRLPos.rotation;
			VCurrentLLT = defLLPos;
			VCurrentRLT = defRLPos;
		}
		// v is started at handSnapDelay by MovedUsingHandObj, and while it runs usingHand
		// overrides a hand. The right hand takes it only when both hands are free; with something
		// held, the left hand does. distLH and distRH come from that same call, so the smaller one
		// marks the nearer hand.
		if (v > 0f)
		{
			v -= dt;
			if (selectedU != null)
			{
				if (selectedU.rightHand)
				{
					if (inHandP == null && pickedUp == null)
					{
						VRHP = usingHand.position;
						VRHR = usingHand.rotation;
						VCurrentRHT = usingHand;
					}
					else
					{
						VLHP = usingHand.position;
						VLHR = usingHand.rotation;
						VCurrentLHT = usingHand;
					}
				}
				else if (selectedU.leftHand)
				{
					VLHP = usingHand.position;
					VLHR = usingHand.rotation;
					VCurrentLHT = usingHand;
				}
				else if (selectedU.notNearestHand)
				{
					if (distLH < distRH)
					{
						if (inHandP == null && pickedUp == null)
						{
							VRHP = usingHand.position;
							VRHR = usingHand.rotation;
							VCurrentLHT = usingHand;
						}
						else
						{
							VLHP = usingHand.position;
							VLHR = usingHand.rotation;
							VCurrentLHT = usingHand;
						}
					}
					else
					{
						VLHP = usingHand.position;
						VLHR = usingHand.rotation;
						VCurrentLHT = usingHand;
					}
				}
				else if (distLH < distRH)
				{
					VLHP = usingHand.position;
					VLHR = usingHand.rotation;
					VCurrentLHT = usingHand;
				}
				else if (inHandP == null && pickedUp == null)
				{
					VRHP = usingHand.position;
					VRHR = usingHand.rotation;
					VCurrentRHT = usingHand;
				}
				else
				{
					VLHP = usingHand.position;
					VLHR = usingHand.rotation;
					VCurrentRHT = usingHand;
				}
			}
			else if (inHandP == null && pickedUp == null)
			{
				VRHP = usingHand.position;
				VRHR = usingHand.rotation;
				VCurrentRHT = usingHand;
			}
			else
			{
				VLHP = usingHand.position;
				VLHR = usingHand.rotation;
				VCurrentLHT = usingHand;
			}
		}
		else
		{
			// Once v runs out, usingHand is parked on the right-hand default pose.
			usingHand.position = defRHPos.position;
			usingHand.rotation = defRHPos.rotation;
			VCurrentRHT = defRHPos;
		}
		// vR, started by MovedRightHandObj, replaces only the right hand's position; its rotation
		// stays as chosen above.
		if (vR > 0f)
		{
			vR -= dt;
			VRHP = RHPos;
		}
		// A nudge from MoveNearestHand goes to whichever hand target was nearer when it was
		// requested; ties go to the right hand.
		if (VmovedNearestHand > 0f)
		{
			VmovedNearestHand -= dt;
			if (distLH < distRH)
			{
				VLHP = movedNearestHandTransform.position;
				VLHR = movedNearestHandTransform.rotation;
				VCurrentLHT = movedNearestHandTransform;
			}
			else
			{
				VRHP = movedNearestHandTransform.position;
				VRHR = movedNearestHandTransform.rotation;
				VCurrentRHT = movedNearestHandTransform;
			}
		}
		// duckValue 0 gives the ducked markers and 1 the standing ones; 0.5 puts the root halfway
		// between them.
		CharacterRoot.position = Vector3.Lerp(CharacterDuckPos.position, CharacterStandPos.position, duckValue);
		defLHPos.position = Vector3.Lerp(defLHPosDuck.position, defLHPosStand.position, duckValue);
		defRHPos.position = Vector3.Lerp(defRHPosDuck.position, defRHPosStand.position, duckValue);
		defLHPos.rotation = Quaternion.Lerp(defLHPosDuck.rotation, defLHPosStand.rotation, duckValue);
		defRHPos.rotation = Quaternion.Lerp(defRHPosDuck.rotation, defRHPosStand.rotation, duckValue);
		MoveLegsWalk();
		if (VmovedNearestLeg > 0f)
		{
			VmovedNearestLeg -= dt;
			if (distLL < distRL)
			{
				VLLP = movedNearestLegTransform.position;
				VLLR = movedNearestLegTransform.rotation;
				VCurrentLLT = movedNearestLegTransform;
			}
			else
			{
				VRLP = movedNearestLegTransform.position;
				VRLR = movedNearestLegTransform.rotation;
				VCurrentRLT = movedNearestLegTransform;
			}
		}
		// The pointing hand is the free one: left when something is held or picked up, right
		// otherwise.
		if (pointingValue > 0f)
		{
			Mutat(inHandP != null || pickedUp != null);
		}
		// A changed target transform restarts the VMoveLockTime countdown. While it runs, the hand
		// is unlocked and eased; after it expires, the hand locks and copies its target exactly.
		// Only the hand lock flags are set here.
		if (VLastLHT != VCurrentLHT)
		{
			VMoveLHValue = VMoveLockTime;
		}
		VLastLHT = VCurrentLHT;
		if (VLastRHT != VCurrentRHT)
		{
			VMoveRHValue = VMoveLockTime;
		}
		VLastRHT = VCurrentRHT;
		if (VLastLLT != VCurrentLLT)
		{
			VMoveLLValue = VMoveLockTime;
		}
		VLastLLT = VCurrentLLT;
		if (VLastRLT != VCurrentRLT)
		{
			VMoveRLValue = VMoveLockTime;
		}
		VLastRLT = VCurrentRLT;
		if (VMoveLHValue > 0f)
		{
			VMoveLHValue -= dt;
			VLHLocked = false;
		}
		else
		{
			VLHLocked = true;
		}
		if (VMoveRHValue > 0f)
		{
			VMoveRHValue -= dt;
			VRHLocked = false;
		}
		else
		{
			VRHLocked = true;
		}
		UpdVHandLegTargets();
	}

	/// <summary>
	/// Blends the chosen hand toward pointAt by pointingValue, where 0 keeps the current target and
	/// 1 reaches pointAt. The hand takes pointAt's rotation outright.
	/// </summary>
	private void Mutat(bool left)
	{
		if (left)
		{
			VLHP = Vector3.Lerp(VLHP, pointAt.position, pointingValue);
			VLHR = pointAt.rotation;
			VCurrentLHT = pointAt;
		}
		else
		{
			VRHP = Vector3.Lerp(VRHP, pointAt.position, pointingValue);
			VRHR = pointAt.rotation;
			VCurrentRHT = pointAt;
		}
	}

	/// <summary>
	/// Writes the virtual targets into the animator's IK targets, first replacing the hand targets
	/// with the tracked hand graphics in VR. Locked limbs snap. Unlocked ones close dt times the
	/// speed of the remaining gap: dt 0.02 with speed 20 closes 40% per frame, and Lerp clamps t at
	/// 1, so long frames snap.
	/// </summary>
	private void UpdVHandLegTargets()
	{
		if (mainscript.IsVR())
		{
			VLHP = vrHandsScript.s.LH.graphics.position;
			VLHR = vrHandsScript.s.LH.graphics.rotation;
			VRHP = vrHandsScript.s.RH.graphics.position;
			VRHR = vrHandsScript.s.RH.graphics.rotation;
		}
		if (VLHLocked)
		{
			anim.LHTarget.position = VLHP;
			anim.LHTarget.rotation = VLHR;
		}
		else
		{
			anim.LHTarget.position = Vector3.Lerp(anim.LHTarget.position, VLHP, dt * VLerpSpeedHand);
			anim.LHTarget.rotation = Quaternion.Lerp(anim.LHTarget.rotation, VLHR, dt * VLerpSpeedHand);
		}
		if (VRHLocked)
		{
			anim.RHTarget.position = VRHP;
			anim.RHTarget.rotation = VRHR;
		}
		else
		{
			anim.RHTarget.position = Vector3.Lerp(anim.RHTarget.position, VRHP, dt * VLerpSpeedHand);
			anim.RHTarget.rotation = Quaternion.Lerp(anim.RHTarget.rotation, VRHR, dt * VLerpSpeedHand);
		}
		if (VLLLocked)
		{
			anim.LLTarget.position = VLLP;
			anim.LLTarget.rotation = VLLR;
		}
		else
		{
			anim.LLTarget.position = Vector3.Lerp(anim.LLTarget.position, VLLP, dt * VLerpSpeedLeg);
			anim.LLTarget.rotation = Quaternion.Lerp(anim.LLTarget.rotation, VLLR, dt * VLerpSpeedLeg);
		}
		if (VRLLocked)
		{
			anim.RLTarget.position = VRLP;
			anim.RLTarget.rotation = VRLR;
		}
		else
		{
			anim.RLTarget.position = Vector3.Lerp(anim.RLTarget.position, VRLP, dt * VLerpSpeedLeg);
			anim.RLTarget.rotation = Quaternion.Lerp(anim.RLTarget.rotation, VRLR, dt * VLerpSpeedLeg);
		}
	}

	/// <summary>
	/// Starts the using-hand override for handSnapDelay seconds. usingHand is parented to the
	/// usable's handTarget, else its TDoor, else _parent, so it follows moving parts while the
	/// timer runs. The stored squared distances let UpdHandPos pick the nearer hand; squaring keeps
	/// the comparison order and avoids a square root.
	/// </summary>
	public void MovedUsingHandObj(Vector3 _pos, Vector3 _forward, Transform _parent, usablescript _u)
	{
		v = handSnapDelay;
		if (_u != null && (_u.handTarget != null || _u.TDoor != null))
		{
			if (_u.handTarget == null)
			{
				usingHand.parent = _u.TDoor;
			}
			else
			{
				usingHand.parent = _u.handTarget;
			}
		}
		else
		{
			usingHand.parent = _parent;
		}
		usingHand.position = _pos;
		usingHand.rotation = Cam.transform.rotation;
		selectedU = _u;
		distLH = (anim.LHTarget.position - usingHand.position).sqrMagnitude;
		distRH = (anim.RHTarget.position - usingHand.position).sqrMagnitude;
	}

	/// <summary>
	/// Restarts the timer only, keeping the last parent, pose and selectedU.
	/// </summary>
	public void MovedUsingHandObj()
	{
		v = handSnapDelay;
	}

	/// <summary>
	/// UpdHandPos reads vR and RHPos and moves only the right hand's position.
	/// </summary>
	public void MovedRightHandObj(Vector3 _pos)
	{
		vR = handSnapDelay;
		RHPos = _pos;
	}

	/// <summary>
	/// Stores _pos so UpdHandPos also reads its rotation, then starts the timer through the float
	/// overload with the flag off.
	/// </summary>
	public void MoveNearestHand(Transform _pos, float _delay)
	{
		movedNearestHandTransform = _pos;
		MoveNearestHand(movedNearestHandTransform.position, _delay);
	}

	public void MoveNearestHand(Vector3 _pos, bool makeTransformnull = false)
	{
		MoveNearestHand(_pos, handSnapDelay, makeTransformnull);
	}

	/// <summary>
	/// With the flag set, the shared nearestHand transform is moved to _pos with CamParent's
	/// rotation and becomes the target. With the flag clear, _pos is not used: the timer and
	/// distances refer to whichever transform was stored last.
	/// </summary>
	public void MoveNearestHand(Vector3 _pos, float _delay, bool makeTransformnull = false)
	{
		if (makeTransformnull)
		{
			movedNearestHandTransform = null;
			movedNearestHandTransform = nearestHand;
			movedNearestHandTransform.position = _pos;
			movedNearestHandTransform.rotation = CamParent.rotation;
		}
		VmovedNearestHand = _delay;
		distLH = (anim.LHTarget.position - movedNearestHandTransform.position).sqrMagnitude;
		distRH = (anim.RHTarget.position - movedNearestHandTransform.position).sqrMagnitude;
	}

	public void MoveNearestHand(Transform _pos)
	{
		MoveNearestHand(_pos, handSnapDelay);
	}

	/// <summary>
	/// Sets the timer and transform, then the Vector3 overload measures the leg distances against
	/// that transform.
	/// </summary>
	public void MoveNearestLeg(Transform _pos, float _delay)
	{
		VmovedNearestLeg = _delay;
		movedNearestLegTransform = _pos;
		MoveNearestLeg(_pos.position, _delay, makeTransformNull: false);
	}

	public void MoveNearestLeg(Vector3 _pos, bool makeTransformNull = false)
	{
		MoveNearestLeg(_pos, handSnapDelay, makeTransformNull);
	}

	/// <summary>
	/// Mirrors the hand version: distLL and distRL let UpdHandPos pick the nearer leg, with ties
	/// going to the right leg.
	/// </summary>
	public void MoveNearestLeg(Vector3 _pos, float _delay, bool makeTransformNull = false)
	{
		VmovedNearestLeg = _delay;
		if (makeTransformNull)
		{
			movedNearestLegTransform = nearestLeg;
			movedNearestLegTransform.position = _pos;
			movedNearestLegTransform.rotation = CamParent.rotation;
		}
		distLL = (anim.LLTarget.position - movedNearestLegTransform.position).sqrMagnitude;
		distRL = (anim.RLTarget.position - movedNearestLegTransform.position).sqrMagnitude;
	}

	public void MoveNearestLeg(Transform _pos)
	{
		MoveNearestLeg(_pos, handSnapDelay);
	}

	/// <summary>
	/// Sends the point to the hands if either hand is nearer than both legs. For example, distLH
	/// 0.5, distRH 3, distLL 1 and distRL 2 choose the hands, and the hand version then picks the
	/// nearer hand.
	/// </summary>
	public void MoveNearestLegHand(Vector3 _pos)
	{
		distLH = (anim.LHTarget.position - _pos).sqrMagnitude;
		distRH = (anim.RHTarget.position - _pos).sqrMagnitude;
		distLL = (anim.LLTarget.position - _pos).sqrMagnitude;
		distRL = (anim.RLTarget.position - _pos).sqrMagnitude;
		if ((distLH < distLL && distLH < distRL) || (distRH < distLL && distRH < distRL))
		{
			MoveNearestHand(_pos, makeTransformnull: true);
		}
		else
		{
			MoveNearestLeg(_pos, makeTransformNull: true);
		}
	}

	/// <summary>
	/// Without forward or backward input, the leg defaults ease back to their rest markers,
	/// position only. Otherwise walkAnimationState is wrapped into 0..1, and each leg adds its
	/// offset, wraps again and picks a waypoint by phase.
	/// </summary>
	public void MoveLegsWalk()
	{
		if (!forward && !backward)
		{
			defRLPos.position = Vector3.Lerp(defRLPos.position, defdefRLPos.position, dt * walkLerp);
			defLLPos.position = Vector3.Lerp(defLLPos.position, defdefLLPos.position, dt * walkLerp);
			return;
		}
		while (walkAnimationState > 1f)
		{
			walkAnimationState -= 1f;
		}
		while (walkAnimationState < 0f)
		{
			walkAnimationState += 1f;
		}
		// For example, state 0.8 with offset 0.5 gives 1.3, which wraps to 0.3.
		rightLegWalkLerp = walkAnimationState + RightLegWalkOffset;
		while (rightLegWalkLerp > 1f)
		{
			rightLegWalkLerp -= 1f;
		}
		while (rightLegWalkLerp < 0f)
		{
			rightLegWalkLerp += 1f;
		}
		// Phase times waypoint count, truncated: with 8 waypoints, 0.3 gives index 2, and exactly
		// 1.0 gives 8, clamped to 7.
		legwalkcycleindexright = Mathf.Clamp((int)(rightLegWalkLerp * (float)RightLegWalkWayPoints.Length), 0, RightLegWalkWayPoints.Length - 1);
		defRLPos.position = Vector3.Lerp(defRLPos.position, RightLegWalkWayPoints[legwalkcycleindexright].position, dt * walkLerp);
		defRLPos.rotation = Quaternion.Lerp(defRLPos.rotation, RightLegWalkWayPoints[legwalkcycleindexright].rotation, dt * walkRotLerp);
		leftLegWalkLerp = walkAnimationState + LeftLegWalkOffset;
		while (leftLegWalkLerp > 1f)
		{
			leftLegWalkLerp -= 1f;
		}
		while (leftLegWalkLerp < 0f)
		{
			leftLegWalkLerp += 1f;
		}
		legwalkcycleindexleft = Mathf.Clamp((int)(leftLegWalkLerp * (float)LeftLegWalkWayPoints.Length), 0, LeftLegWalkWayPoints.Length - 1);
		defLLPos.position = Vector3.Lerp(defLLPos.position, LeftLegWalkWayPoints[legwalkcycleindexleft].position, dt * walkLerp);
		defLLPos.rotation = Quaternion.Lerp(defLLPos.rotation, LeftLegWalkWayPoints[legwalkcycleindexleft].rotation, dt * walkRotLerp);
	}

	/// <summary>
	/// Refreshes reload prompts and actions after ReloadFromInventory. Weapon reload and its R
	/// prompt are skipped only when the clutch is held while sitting.
	/// </summary>
	public void ReloadStuff()
	{
		ReloadFromInventory();
		reloading = false;
		if (inHandP == null)
		{
			weaponIcon = null;
			noLMBUse = false;
			if (pickedUp != null)
			{
				if (pickedUp.weapon != null && (!input.bclutch || !Bsitting))
				{
					if (input.reload)
					{
						reloading = true;
					}
					if (pickedUp.weapon.letorhetocso)
					{
						canR = true;
						Mouse = true;
						R = ls.l.g(pickedUp.weapon.Rtext);
						if (input.reload)
						{
							pickedUp.weapon.Csoletores(LOOKX, LOOKY);
						}
					}
				}
				// A tube offers coil-up on reload and, when it can drain, draining on the left
				// button. JustDrain gets 1 while the button is held and 0 otherwise, and 0
				// whenever draining is not offered.
				if (pickedUp.tube != null)
				{
					canR = true;
					R = ls.l.g(ls.w.coilup);
					if (input.reload)
					{
						pickedUp.tube.CoilingUp();
					}
					if (!noLMBUse && pickedUp.tube.CanDrain())
					{
						LMB = ls.l.g(ls.w.drain);
						BLMB = true;
						pickedUp.tube.JustDrain(input.lmb ? 1f : 0f);
					}
					else
					{
						pickedUp.tube.JustDrain(0f);
					}
				}
			}
		}
		else
		{
			// Holding an item sets noLMBUse and runs usePickedUpStuff for that item.
			noLMBUse = true;
			usePickedUpStuff(inHandP, true);
			if (!input.bclutch || !Bsitting)
			{
				if (input.reload)
				{
					reloading = true;
				}
				if (inHandP.weapon != null && inHandP.weapon.letorhetocso)
				{
					canR = true;
					Mouse = true;
					R = ls.l.g(inHandP.weapon.Rtext);
					if (input.reload)
					{
						inHandP.weapon.Csoletores(LOOKX, LOOKY);
					}
				}
			}
			// ammoSelected equal to -1 acts as unset, so the ammo count is read once until
			// something resets it.
			if (inHandP.ammo != null && inHandP.weapon == null && ammoSelected == -1f && !inHandP.ammo.hideLookAtCountInInventory)
			{
				ammoSelected = inHandP.ammo.GetAmmo();
			}
		}
	}

	/// <summary>
	/// Puts P on the wearer: its Rigidbody is destroyed so physics no longer moves it, and it is
	/// parented to the slot transform for its wearable type.
	/// </summary>
	public void Wear(pickupable P)
	{
		Rigidbody component = P.GetComponent<Rigidbody>();
		if (component != null)
		{
			UnityEngine.Object.Destroy(component);
		}
		P.wear.Wear(puton: true, playerIndex);
		// With a center object, P is posed so that CenterObj, not P's pivot, lands on the slot.
		// CenterObj is freed, P is hung under it, and CenterObj moves to the slot. P is then
		// reparented to the slot, keeping that pose, and CenterObj goes back under P.
		if (P.wear.useCenterObj)
		{
			P.wear.CenterObj.parent = null;
			P.transform.parent = P.wear.CenterObj;
			P.wear.CenterObj.position = TWearablePos[(int)P.wear.tipus].position;
			P.wear.CenterObj.rotation = TWearablePos[(int)P.wear.tipus].rotation;
			P.transform.parent = TWearablePos[(int)P.wear.tipus];
			P.wear.CenterObj.parent = P.transform;
		}
		else
		{
			P.transform.parent = TWearablePos[(int)P.wear.tipus];
			P.transform.position = TWearablePos[(int)P.wear.tipus].position;
			P.transform.rotation = TWearablePos[(int)P.wear.tipus].rotation;
		}
		// Each slot holds one entry, and this item replaces whatever entry was there.
		weared[(int)P.wear.tipus] = P;
		if (P.wear.Renderers != null && P.wear.Renderers.Length != 0)
		{
			Renderer[] renderers = P.wear.Renderers;
			foreach (Renderer item in renderers)
			{
				wearedRenderer.R.Add(item);
			}
		}
		// Worn renderers are built only outside otherView, and the sunglasses post effect also
		// needs the setting on.
		wearedRenderer.make = !otherView();
		mainscript.s.PPVSunGlasses.enabled = !otherView() && settingsscript.s.S.BEnableSunGlassesEffects;
		P.SyncInventory();
	}

	public void TakeOff(int _index)
	{
		TakeOff(_index, dontPickup: false);
	}

	public void TakeOff(int _index, bool dontPickup)
	{
		TakeOff(weared[_index], dontPickup);
	}

	/// <summary>
	/// Reverses Wear. It unwears with player index -1, unparents, restores a Rigidbody through
	/// mainscript.AddRB and refreshes mass before the item can be picked up. Renderers are removed
	/// only if they are registered.
	/// </summary>
	public void TakeOff(pickupable _p, bool dontPickup)
	{
		// A nose-slot item also clears the sunglasses post profile.
		if (_p.wear.tipus == wearableType.Nose)
		{
			mainscript.s.PPVSunGlasses.profile = null;
		}
		_p.wear.Wear(puton: false, -1);
		_p.transform.parent = null;
		mainscript.AddRB(_p.gameObject);
		_p.mass.Upd();
		if (_p.wear.Renderers != null && _p.wear.Renderers.Length != 0)
		{
			Renderer[] renderers = _p.wear.Renderers;
			foreach (Renderer _r in renderers)
			{
				if (wearedRenderer.R.Contains(_r))
				{
					wearedRenderer.R.Remove(_r);
				}
			}
		}
		wearedRenderer.make = !otherView();
		if (!dontPickup)
		{
			Pickup(_p, _p.transform.position);
		}
		// weared still holds the item while Pickup runs; the slot is cleared only afterwards.
		weared[(int)_p.wear.tipus] = null;
	}

	/// <summary>
	/// Angular velocity that turns _pickeudp into _target over one frame. ToAngleAxis gives 0..360
	/// degrees, so angles over 180 become the shorter negative turn, such as 270 to -90. An
	/// infinite axis returns zero. The angle is scaled by the constant, divided by Time.deltaTime
	/// and applied along the normalized axis.
	/// </summary>
	private Vector3 ang(Quaternion _pickeudp, Quaternion _target)
	{
		Quaternion quaternion = _target * Quaternion.Inverse(_pickeudp);
		quaternion.ToAngleAxis(out var angle, out var axis);
		if (Single.IsInfinity(axis.x))
		{
			return Vector3.zero;
		}
		if (angle > 180f)
		{
			angle -= 360f;
		}
		angle *= 0.015707962f;
		return angle / Time.deltaTime * axis.normalized;
	}

	private List<usablescript> alreadySlideTurnedUsables = new List<usablescript>();

	public List<sensclass> sensList = new List<sensclass>();

	private float border = 0.8f;

	private float rightHandLerp = 20f;

	private float rightHandTime = 1f;

	/// <summary>
	/// The 2 is only the initial capacity; the list can grow.
	/// </summary>
	[HideInInspector]
	public List<mainscript.fluidenum> drinkFilter = new List<mainscript.fluidenum>(2);

	/// <summary>
	/// Hand easing rate; the lerp factor each call is dt times this.
	/// </summary>
	private float VLerpSpeedHand = 20f;

	private float VLerpSpeedLeg = 20f;

	/// <summary>
	/// Seconds a hand stays unlocked and eased after its target transform changes.
	/// </summary>
	private float VMoveLockTime = 0.5f;

	/// <summary>
	/// Seconds each override timer runs when started without an explicit delay.
	/// </summary>
	private float handSnapDelay = 0.25f;

	private static float scrubLimitX = 50f;

	private static float scrubLimitY = 35f;

	/// <summary>
	/// Places item i of num evenly along a vertical line of length pDist above pTStart.
	/// </summary>
	public class sensclass
	{
		public sens S;

		public Transform T;

		public GameObject G;

		public float F;

		public sensclass(GameObject pG, float pDist, int num, int i, Transform pTStart)
		{
			G = pG;
			S = pG.GetComponent<sens>();
			T = pG.transform;
			// F is i divided by num; num 4, i 1 and pDist 2 give F 0.25 and an upward offset of
			// 0.5.
			F = 1f / (float)num * (float)i;
			T.position = pTStart.position + Vector3.up * (pDist / (float)num * (float)i);
			// Parented after positioning; setting Transform.parent keeps the world position, so
			// the offset holds.
			T.parent = pTStart;
		}
	}
}
