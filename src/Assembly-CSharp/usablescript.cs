/*
 * Turns mouse, scroll and VR hand input into the state of an interactive object: a slide value
 * clamped to 0..1, two rotation angles clamped to per-axis limits, a discrete turn state that
 * wraps or clamps, and a tuned float that can snap to steps. Each input path (Slide, Rot,
 * TurnUp/TurnDown, Tuned) updates its state, poses the driven transforms, plays end-stop and
 * squeak sounds, then calls SyncMulti. Remote updates come in through UpdFromMulti with sending
 * turned off. FStart must run once before use; Start, Refresh and UpdFromMulti each call it, and
 * the started flag makes every later call return at once. GetValue reports the state as one number
 * and can add a child usable's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using static ls;


public class usablescript : MonoBehaviour {
	public usablescript childGetValue;
	public bool invertChildValue;

	public bool onlyInvertDoorValue;

	public bool slideWithScrollWithoutUse;
	public moveWindowAnim anim;

	public bool useDontSqueakChanceOverride;
	public float dontSqueakChanceOverride;
	/// <summary>
	/// Scale factors from movement size to squeak volume. Rotation deltas are Euler degrees fed to
	/// Quaternion.Euler, while slide deltas lie within 0..1.
	/// </summary>
	private static float moveSqueakDifModifierRot = 0.1f;
	private static float moveSqueakDifModifierSlide = 2;
	/// <summary>
	/// A move starts the squeak clip only when Random.Range(0,1) exceeds this value, so 0.75 lets
	/// about one start in four through. dontSqueakChanceOverride replaces it when
	/// useDontSqueakChanceOverride is set.
	/// </summary>
	private static float dontSqueakChance = 0.75f;

	/// <summary>
	/// tosaveid and usableid are sent by SyncMulti, and setid must be true before anything is sent.
	/// </summary>
	public uint tosaveid;
	public int usableid;
	public bool setid;

	/// <summary>
	/// Used instead of tosaveid when setidPoi is set by the three-argument SetID.
	/// </summary>
	public Vector3d poiid;
	public int poigenid;
	public bool setidPoi;


	public Transform handTarget;
	public bool notNearestHand;
	public bool leftHand;
	public bool rightHand;

	public bool relativeRot;
	public bool relativeRot2;
	public Transform MouseT;
	public Transform MouseT2;
	public Vector3 MouseAxis;
	public Vector3 MouseAxis2X;
	public Vector3 MouseAxis2Y;

	public bool noimg;
	public Sprite img;
	private float childValue;



	public bool moveSound;
	public AudioSource SSource;
	public AudioClip SMove;



	public bool disable;

	public AudioClip startPosStart;
	public AudioClip startPosEnd;
	public AudioClip endPosStart;
	public AudioClip endPosEnd;

	public bool startForce;
	public bool endForce;
	public float force;
	public bool Xforce;
	public bool Yforce;
	public bool Zforce;
	public bool invForce;

	public bool veryInvert;


	public bool slideAble;
	public bool slideRotationToo;
	public Transform TDoor;
	public Transform TstartPos;
	public Transform TendPos;

	public bool useSlidePathInstead;
	[Serializable]
	public class slidePathClass {
		public Transform T;
		public float value;
	}
	public slidePathClass[] slidePath;

	public float slideSpeed;
	/// <summary>
	/// Slide keeps slideValue within 0..1. lastSlideValue holds the previous value so SlideSound
	/// can detect reaching or leaving an end.
	/// </summary>
	public float slideValue;
	public float lastSlideValue;

	public bool slideX;
	public bool slideY;
	public bool slideZ;
	public bool slideXi;
	public bool slideYi;
	public bool slideZi;
	/// <summary>
	/// Any zero component is replaced with 1 at the start of each Slide call.
	/// </summary>
	public Vector3 slideMultiplier;
	public string slideText;
	public ls.w slideString;
	public int slideTextInt;
	float slideSoundValue;
	float rotSoundValue;

	/// <summary>
	/// The segment endpoints and local fraction chosen by the latest Slide call.
	/// </summary>
	Transform slidePathStart;
	Transform slidePathEnd;
	float slidePathValue;

	public Vector3 VrSlideStartPos;
	public Vector3 VrSlidePos;
	public Vector3 VrSlideDir;
	float vrslideValue;

	private float lastSlideMoveSoundTime;


	/// <summary>
	/// Holding() reports true for 0.05 s after this time.
	/// </summary>
	public float lastHoldTime;



	public float audioM;
	public float audioMSlide;



	public inputconnect[] RotInputConnectX;
	public inputconnect[] RotInputConnectY;
	public inputconnect[] RotInputConnectXinvert;
	public inputconnect[] RotInputConnectYinvert;


	public bool rotateAble;
	public string rotateString;
	public ls.w rotateText;
	public int rotateTextInt;


	public bool turnable;
	public bool holdable;
	public bool turnClampUpDown;
	public bool turnClampUpDownVR;
	public bool turnVRButton;

	[Serializable]
	public class inputTurnClass {
		public float inputValue;
		public List<int> state;
		public List<inputconnect> turnInput;
	}

	public List<inputTurnClass> turnInput;

	public sens vrTriggerOn;
	public sens vrTriggerOff;
	bool onLastSensed;
	bool offLastSensed;

	public int maxTurnState;
	public int currentTurnState;
	public headlightscript[] headlightToTurn;
	public partslotscript[] headlightSlotToTurn;

	/// <summary>
	/// Eases T toward states[state]. value 1 leaves T where it is and value 0 puts it on the
	/// target, so Turned followed by Upd each frame animates the move. A value that steps below 0
	/// acts like 0 because Lerp clamps t.
	/// </summary>
	[Serializable]
	public class turnButton {
		public Transform T;
		public Transform[] states;
		public float speed;

		public float value;

		public int state;

		public AudioClip[] sound;
		public float[] volume;

		public void Turned(int _state)
		{
			state = _state;
			value = 1;
		}
		public void Upd(float _dt)
		{
			if (value <= 0)
				return;
			SetTo(value - _dt * speed);
		}
		public void SetTo(float _value)
		{
			value = _value;
			Upd();
		}
		public void Upd()
		{
			if (T != null && states[state] != null)
			{
				// The lerp starts from T's current pose, so each frame moves a fraction of the
				// remaining distance.
				T.position = Vector3.Lerp(states[state].position, T.position, value);
				T.rotation = Quaternion.Lerp(states[state].rotation, T.rotation, value);
			}
		}
	}

	public List<turnButton> turnButtons;
	public int[] turnButtonTexts;


	public bool slideTurnable;
	public string turnString;
	public ls.w turnText;
	public int turnTextInt;


	int tempState;

	public bool turned;
	

	public UnityEvent turnedEvent;

	public float turnVolume;
	public AudioClip[] turnClips;


	public bool tuneAble;

	public float tunedFloatMin;
	public float tunedFloatMax;
	public float tuneSpeed;
	public float tuneStep;

	public Vector3 closedRot;
	public Vector3 openRot;
	public Transform tuneRot;

	public string tuneString;
	public ls.w tuneText;
	public int tuneTextInt;

	public bool tunedUp;
	public bool tunedDown;
	public bool tuned;
	public float tunedLerp;
	public float lasttunedLerp;
	public float lastTunedChange;
	public float tunedFloat;
	public float tempTunedFloat;
	public string tuneValue;

	public int currentTuneStep;
	public int lastTuneStep;

	/// <summary>
	/// Poses t between tstart and tstop by the tune fraction that Tuned passes in.
	/// </summary>
	[Serializable]
	public class tuneClass {
		public Transform t;
		public Transform tstart;
		public Transform tstop;
		public void Upd(float _lerp)
		{
			t.SetPositionAndRotation(Vector3.Lerp(tstart.position, tstop.position, _lerp), Quaternion.Lerp(tstart.rotation, tstop.rotation, _lerp));
		}
	}
	public List<tuneClass> tuneObjs;

	/// <summary>
	/// xRot is clamped to minX..maxX and yRot to minY..maxY. invX and invY flip the input direction
	/// and the GetValue mapping.
	/// </summary>
	public bool invX;
	public bool invY;
	public float minX	;
	public float maxX;
	public float minY;
	public float maxY;
	public float xRot;
	public float yRot;
	/// <summary>
	/// Each flag routes xRot or yRot to one local Euler axis of RT1 (…1…) or RT2 (…2…). The first
	/// matching flag also selects the axis used for VR rotation.
	/// </summary>
	public bool Xto1X;
	public bool Xto1Y;
	public bool Xto1Z;
	public bool Yto1X;
	public bool Yto1Y;
	public bool Yto1Z;
	public bool Xto2X;
	public bool Xto2Y;
	public bool Xto2Z;
	public bool Yto2X;
	public bool Yto2Y;
	public bool Yto2Z;
	public float R1X;
	public float R1Y;
	public float R1Z;
	public float R2X;
	public float R2Y;
	public float R2Z;
	public Transform RT1;
	public Transform RT2;
	public float lastXrot;
	public float lastYrot;

	/// <summary>
	/// Set inside FStart before it calls Refresh, so the nested FStart call returns at once.
	/// </summary>
	bool started;


	public Collider col;


	/// <summary>
	/// Triggers assigned in the inspector, remembered by InitVR. When both are null, UpdVR turns
	/// the object's own collider into the VR trigger.
	/// </summary>
	sens defVrTriggerOn;
	sens defVrTriggerOff;

	int defLayer;
	bool defTrigger;

	/// <summary>
	/// Reapplies the current rotation and slide pose without sending anything.
	/// </summary>
	public void Crafted()
	{
		if (rotateAble)
		{
			Rot(0, 0, false);
		}
		if (slideAble)
		{
			Slide(0,0,0, false);
		}
	}
	/// <summary>
	/// Resets rotation and slide to zero and poses the object. It then gives _t the same rotation
	/// relative to this object's old rotation that it now has relative to the new one, so _t keeps
	/// its pre-reset world orientation.
	/// </summary>
	public void UnCrafted(Transform _t)
	{
		Quaternion _a = transform.rotation;
		xRot = 0;
		yRot = 0;
		slideValue = 0;
		if (rotateAble)
		{
			Rot(0, 0);
		}
		if (slideAble)
		{
			Slide(0, 0, 0, true);
		}
		Quaternion _b = Quaternion.Inverse(transform.rotation) * _t.rotation;
		_t.rotation = _a * _b;
	}


	public float GetValue()
	{
		return GetValue(true);
	}
	/// <summary>
	/// Slide usables return slideValue. Rotating ones return the larger of the X and Y fractions; a
	/// zero-width range gives 0 for that axis. Example: minX 0, maxX 90 becomes -90..0 under
	/// veryInvert, and xRot -30 gives InverseLerp 0.667; 1 - 0.667 = 0.333 undoes the mirroring.
	/// onlyInvertDoorValue reverses the result, and an object that neither slides nor rotates
	/// reports 0 or 1.
	/// </summary>
	public float GetValue(bool _includeChildren)
	{
		childValue = 0;

		if (_includeChildren)
		{
			if (childGetValue != null)
			{
				childValue = childGetValue.GetValue();
				if (invertChildValue)
				{
					// The child's value, with its own children included, is added to every result
					// below.
					childValue = -childValue;
				}
			}
		}


		if (slideAble)
		{
			return slideValue + childValue;
		}
		else
			if (rotateAble)
		{
			float rotValue;
			float rotValueX = 0;
			float rotValueY = 0;
			if (invX)
			{
				rotValueX = Mathf.InverseLerp(maxX, minX, xRot);
			}
			else
			{
				rotValueX = Mathf.InverseLerp(minX, maxX, xRot);
			}

			if (invY)
			{
				rotValueY = Mathf.InverseLerp(maxY, minY, yRot);
			}
			else
			{
				rotValueY = Mathf.InverseLerp(minY, maxY, yRot);
			}

			rotValue = Mathf.Max(rotValueX, rotValueY);

			if (veryInvert)
			{
				if (onlyInvertDoorValue)
				{
					return rotValue + childValue;
				}
				else
				return 1 - rotValue + childValue;
			}
			else
			{
				if (onlyInvertDoorValue)
				{
					return 1 - rotValue + childValue;
				}
				return rotValue + childValue;
			}
		}
		else
		{
			if (onlyInvertDoorValue)
			{
				return 1 + childValue;
			}
			return 0 + childValue;
		}
	}

	/// <summary>
	/// A nonzero slideTextInt is cast to w and used instead of slideString.
	/// </summary>
	public string GetSlideText()
	{
		if (slideTextInt == 0)
		{
			return l.g(slideString);
		}
		else
		{
			return l.g((w)slideTextInt);
		}
	}

	public void Refresh()
	{
		Refresh(slideValue, xRot, yRot, currentTurnState);
	}

	/// <summary>
	/// Applies a given state without sending. FStart runs first so limits and VR setup are in place
	/// before any posing.
	/// </summary>
	public void Refresh(float _slideValue, float _xRot, float _yRot, int _currentTurnState)
	{
		FStart();
		slideValue = _slideValue;
		xRot = _xRot;
		yRot = _yRot;
		UpdTurnState(_currentTurnState, false);
		Slide(0, 0, 0, false);
		// Rotation posing needs RT1; without it only the clamped angles would change.
		if (!(RT1 == null))
		{
			Rot(0, 0, false);
		}
		Tuned(0, false);
	}
	/// <summary>
	/// Applies a state received from another player. Sound deltas are taken before the fields are
	/// overwritten, and nothing is sent back.
	/// </summary>
	public void UpdFromMulti(float _slideValue, float _xRot, float _yRot, int _turnState, float _tunedFloat)
	{
		FStart();
		lastSlideValue = slideValue;
		slideSoundValue = Mathf.Abs(_slideValue - slideValue);
		slideValue = _slideValue;
		SlideSound(slideValue, lastSlideValue, slideSoundValue);
		SlideMoveSound(slideValue, lastSlideValue, slideSoundValue);


		lastXrot = xRot;
		lastYrot = yRot;
		rotSoundValue = Mathf.Max(Mathf.Abs(_xRot - xRot), Mathf.Abs(_yRot - yRot));
		xRot = _xRot;
		yRot = _yRot;
		// The larger angle change is passed as both the X and Y volumes.
		RotSound(rotSoundValue, rotSoundValue);
		RotMoveSound(rotSoundValue);


		Slide(0, 0, 0, false);
		if (!(RT1 == null))
		{
			Rot(0, 0, false);
		}
		UpdTurnState(_turnState, false);
		JustTurn();
		// tempTunedFloat still holds the previously received value here, so the sign of the
		// difference gives the direction. Example: 0.3 then 0.5 gives +0.2 and sets tunedUp.
		tempTunedFloat = _tunedFloat - tempTunedFloat;
		if (tempTunedFloat > 0)
		{
			tunedUp = true;
			tuned = true;
		}
		else
		if (tempTunedFloat < 0)
		{
			tunedDown = true;
			tuned = true;
		}
		tempTunedFloat = _tunedFloat;
		tunedFloat = _tunedFloat;
		// Zero change re-applies clamping, stepping and posing for the new tunedFloat.
		Tuned(0, false);
	}
	/// <summary>
	/// Each enabled axis flag adds its input component, and the inverted flags subtract it, scaled
	/// by slideSpeed, the global slideSens and the multiplier. Example with only slideY: y 0.1,
	/// speed 1, sens 1, multiplier 1 adds 0.1.
	/// </summary>
	public void Slide(float x, float y, float z, bool syncinmulti = true)
	{
		if (slideMultiplier.x==0)
			slideMultiplier.x = 1;
		if (slideMultiplier.y == 0)
			slideMultiplier.y = 1;
		if (slideMultiplier.z==0)
			slideMultiplier.z = 1;
		float slideSens = 0;
		if (slideX)
		{
			slideSens += x * slideSpeed * mainscript.s.slideSens * slideMultiplier.x;
			slideValue += slideSens;
		}
		if (slideY)
		{
			slideSens += y * slideSpeed * mainscript.s.slideSens * slideMultiplier.y;
			slideValue += slideSens;
		}
		if (slideZ)
		{
			slideSens += z * slideSpeed * mainscript.s.slideSens * slideMultiplier.z;
			slideValue += slideSens;
		}

		if (slideXi)
		{
			slideSens += -x * slideSpeed * mainscript.s.slideSens * slideMultiplier.x;
			slideValue += slideSens;
		}
		if (slideYi)
		{
			slideSens += -y * slideSpeed * mainscript.s.slideSens * slideMultiplier.y;
			slideValue += slideSens;
		}
		if (slideZi)
		{
			slideSens += -z * slideSpeed * mainscript.s.slideSens * slideMultiplier.z;
			slideValue += slideSens;
		}


		slideValue = Mathf.Clamp(slideValue, 0, 1);


		// Uses the last point whose value is at or below slideValue and is not the final point, so
		// points must ascend. Example: values 0, 0.5, 1 with slideValue 0.75 gives segment 1→2 at
		// 0.5. At 1 that segment stays with t 1. Below the first value, the previous segment is
		// kept.
		if (useSlidePathInstead)
		{
			for (int i = 0; i < slidePath.Length; i++)
			{
				if (slideValue >= slidePath[i].value)
				{
					if (i < slidePath.Length - 1)
					{
						slidePathStart = slidePath[i].T;
						slidePathEnd = slidePath[i + 1].T;
						slidePathValue = Mathf.InverseLerp(slidePath[i].value, slidePath[i + 1].value, slideValue);
					}
				}
			}
		}
		else
		{
			slidePathStart = TstartPos;
			slidePathEnd = TendPos;
			slidePathValue = slideValue;
		}

		if (slidePathStart != null)
		{
			TDoor.position = Vector3.Lerp(slidePathStart.position, slidePathEnd.position, slidePathValue);
			if (slideRotationToo)
				TDoor.rotation = Quaternion.Lerp(slidePathStart.rotation, slidePathEnd.rotation, slidePathValue);
		}



		// Runs before lastSlideValue is updated so end-stop edges can be seen.
		SlideSound(slideValue, lastSlideValue, slideSens);
		if (moveSound)
			SlideMoveSound(slideValue, lastSlideValue);

		lastSlideValue = slideValue;

		if (anim!=null)
		anim.Upd(slideValue);

		SyncMulti(syncinmulti);
	}

	public void SlideVRStart(Vector3 _pos)
	{
		VrSlideStartPos = _pos;
	}
	/// <summary>
	/// Projects the hand's movement since the last call onto the start→end line and moves the start
	/// point forward, so each call applies only the new motion. The door position plus that delta
	/// is converted back to a fraction, which Slide clamps and applies.
	/// </summary>
	public void SlideVR(Vector3 _pos)
	{
		if (TDoor == null || TstartPos == null || TendPos == null)
			return;
		VrSlidePos = _pos;
		VrSlideDir = Vector3.Project(VrSlidePos - VrSlideStartPos, TendPos.position - TstartPos.position);
		VrSlideStartPos = VrSlidePos;
		vrslideValue = slideValue;
		slideValue = InverseLerp(TstartPos.position, TendPos.position, TDoor.position + VrSlideDir);
		SlideSound(slideValue, lastSlideValue, Mathf.Abs(vrslideValue - slideValue));
		Slide(0, 0, 0);
	}

	/// <summary>
	/// Unclamped fraction of value's projection along a→b. Example: a (0,0,0), b (2,0,0), value
	/// (1,5,0) gives 0.5; points past b give more than 1.
	/// </summary>
	public static float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
	{
		Vector3 AB = b - a;
		return Vector3.Dot(value - a, AB) / Vector3.Dot(AB, AB);
	}

	public bool Holding()
	{
		return Time.time - lastHoldTime < 0.05f;
	}

	/// <summary>
	/// The squeak source fades out once 0.2 s pass without a move sound and stops when its volume
	/// reaches 0.
	/// </summary>
	private void Update()
	{
		if (SSource != null)
		{
			if (SSource.isPlaying)
			{
				if (Time.time - lastSlideMoveSoundTime > 0.2f)
				{
					if (SSource.volume > 0)
					{
						SSource.volume = Mathf.Lerp(SSource.volume, 0, Time.deltaTime * 5);
					}
					else
						SSource.Stop();
				}
			}
		}


		if (turnButtons!=null)
		for (int i = 0; i < turnButtons.Count; i++)
		{
			turnButtons[i].Upd(Time.deltaTime);
		}


		// Without turnVRButton, a turn fires on the frame the sensor first senses a hand. With it,
		// the turn fires on the trigger press while sensed.
		if (mainscript.IsVR())
		{
			if (turnable)
			{
				if (vrTriggerOn != null)
				{
					if (vrTriggerOn.sensed)
					{
						if (!turnVRButton && !onLastSensed || 
							(turnVRButton && vrTriggerOn.vrhandinput != null && vrTriggerOn.vrhandinput.triggerButtonDown))
						{							
							TurnUp();
						}
						if (holdable)
						{
							if (vrTriggerOn.vrhandinput != null && vrTriggerOn.vrhandinput.triggerButtonHold)
							{
								lastHoldTime = Time.time;
							}
						}
 					}
					// Remembered so the next frame can detect a new contact.
					onLastSensed = vrTriggerOn.sensed;
				}
				
				if (vrTriggerOff != null)
				{
					if (vrTriggerOff.sensed)
					{
						if (!turnVRButton && !offLastSensed || 
							(turnVRButton && vrTriggerOff.vrhandinput != null && vrTriggerOff.vrhandinput.triggerButtonDown))
						{							
							TurnDown();
						}
 					}
					offLastSensed = vrTriggerOff.sensed;
				} 
			}
		}
	}

	/// <summary>
	/// Eases volume toward audioM × slide multiplier × change × 2. A new clip starts only when idle
	/// and the random check passes, and an unchanged value stops the source. Example: change 0.05
	/// with audioM 1 targets 0.1.
	/// </summary>
	void SlideMoveSound(float _slideValue, float _lastSlideValue, float dif = 0)
	{
		if (SSource!=null)
		{
			lastSlideMoveSoundTime = Time.time;
			bool stop = true;
			bool play = false;
			
			if (_lastSlideValue != _slideValue)
			{
				dif += Mathf.Abs(_lastSlideValue - _slideValue);
				stop = false;
				if (!SSource.isPlaying)
				{
					if (UnityEngine.Random.Range(0, 1f) > (useDontSqueakChanceOverride ? dontSqueakChanceOverride : dontSqueakChance))
					{
						play = true;
					}
				}
			}

			SSource.volume = Mathf.Lerp(SSource.volume, audioM* (audioMSlide==0?1:audioMSlide) * dif * moveSqueakDifModifierSlide
				, Time.deltaTime * 3);


			if (play)
			{
				SSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
				SSource.loop = false;
				SSource.clip = SMove;
				SSource.Play();
			}
			else
			if (stop)
			{
				SSource.Stop();
			}
		}
	}

	/// <summary>
	/// Sends only when asked, connected and given an ID, choosing the POI form if SetID set
	/// setidPoi.
	/// </summary>
	public void SyncMulti(bool syncinmulti)
	{
		if (syncinmulti && syncScript.IsConnected() && setid)
		{
			if (setidPoi)
			{
				syncScript.s.SendUsable(poigenid, poiid, usableid, xRot, yRot, slideValue, currentTurnState, tunedFloat);
			}
			else
			{
				syncScript.s.SendUsable(tosaveid, usableid, xRot, yRot, slideValue, currentTurnState, tunedFloat);
			} 
		}
	}

	/// <summary>
	/// Arriving at 0 or 1 plays the matching …End clip and leaving plays the …Start clip, all with
	/// endPos true. Exact equality works because Slide clamps to exactly 0 and 1.
	/// </summary>
	public void SlideSound(float _slideValue, float _lastSlideValue, float value)
	{
		if (_slideValue == 0 && _lastSlideValue != 0)
		{
			if (startPosEnd != null)
			{
				StartEndStuff(startPosEnd, value, true);
			}
		}
		if (_slideValue == 1 && _lastSlideValue != 1)
		{
			if (endPosEnd != null)
			{
				StartEndStuff(endPosEnd, value, true);
			}
		}

		if (_slideValue > 0 && _lastSlideValue == 0)
		{
			if (startPosStart != null)
			{
				StartEndStuff(startPosStart, value, true);
			}
		}
		if (_slideValue < 1 && _lastSlideValue == 1)
		{
			if (endPosStart != null)
			{
				StartEndStuff(endPosStart, value, true);
			}
		}
	}




	public string GetRotateText()
	{
		if (rotateTextInt == 0)
		{
			return l.g(rotateText);
		}
		else
		{
			return l.g((w)rotateTextInt);
		}
	}





	/// <summary>
	/// Describes the state the next turn would enter. Example: maxTurnState 2 wrapping from 2 gives
	/// 0, so turnButtonTexts[0] is shown.
	/// </summary>
	public string GetTurnText()
	{

		tempState = Check(currentTurnState + 1);

		if (turnButtonTexts != null && tempState >=0 && tempState < turnButtonTexts.Length)
		{
			return l.g((w)turnButtonTexts[tempState]);
		}
		else
		{
			if (turnTextInt == 0)
			{
				return l.g(turnText);
			}
			else
			{
				return l.g((w)turnTextInt);
			}
		}
	}

	/// <summary>
	/// Plays one random shared clip, plus each button's clip for the current state; a button's
	/// volume array is indexed in step with its sound array.
	/// </summary>
	public void TurnSound()
	{
		if (turnClips != null)
		{
			if (turnClips.Length > 0)
			{
				mainscript.PlayClipAtPoint(turnClips[UnityEngine.Random.Range(0, turnClips.Length)], transform.position, turnVolume, true, mainscript.AudioPriorities[4]);
			}
		}

		if (turnButtons!=null)
		for (int i = 0; i < turnButtons.Count; i++)
		{
			if (turnButtons[i].sound !=null)
			if (turnButtons[i].sound.Length != 0)
			{
				if (currentTurnState < turnButtons[i].sound.Length)
				{
					mainscript.PlayClipAtPoint(turnButtons[i].sound[currentTurnState], transform.position, turnButtons[i].volume[currentTurnState]);
				}
			}
		}
	}

	public void TurnUp()
	{
		UpdTurnState(currentTurnState + 1, true);
		JustTurn();
	}

	public void TurnDown()
	{
		UpdTurnState(currentTurnState - 1, true);
		JustTurn();
	}


	/// <summary>
	/// Same steps as TurnUp.
	/// </summary>
	public void Turn()
	{
		UpdTurnState(currentTurnState + 1, true);
		JustTurn();
	}

	/// <summary>
	/// For each entry whose state list holds the current state, every connector receives inputValue
	/// once; break stops a duplicate state from sending it twice.
	/// </summary>
	public void JustTurn()
	{
		turned = true;
		if (turnInput!=null)
		for (int i = 0; i < turnInput.Count; i++)
		{
			if (turnInput[i].state!=null)
			if (turnInput[i].turnInput!=null)
			{
				for (int j = 0; j < turnInput[i].state.Count; j++)
				{
					if (turnInput[i].state[j]==currentTurnState)
					{
						for (int k = 0; k < turnInput[i].turnInput.Count; k++)
						{ 
							turnInput[i].turnInput[k].Upd(turnInput[i].inputValue);
						} 

						break;
					}
				}
			}
		}

		turnedEvent.Invoke();
	}

	public bool TurnClampUpDown()
	{
		return turnClampUpDown || (mainscript.IsVR() && turnClampUpDownVR);
	}

	/// <summary>
	/// Example with maxTurnState 3: clamp mode maps 4→3 and -1→0, while wrap mode maps 4→0 and
	/// -1→3.
	/// </summary>
	public int Check(int _state)
	{
		if (TurnClampUpDown())
		{
			return Mathf.Clamp(_state, 0, maxTurnState);
		}
		else
		{
			if (_state > maxTurnState)
			{
				return 0;
			}
			else
			{
				return _state < 0 ? maxTurnState : _state;
			}
		}
	}

	/// <summary>
	/// Normalizes the state and pushes it to headlights, both directly and through parts mounted in
	/// the listed slots.
	/// </summary>
	public void UpdTurnState(bool syncinmulti)
	{ 
		currentTurnState = Check(currentTurnState); 
		if (headlightToTurn!=null )
		for (int i = 0; i < headlightToTurn.Length; i++)
		{
			if (headlightToTurn[i] != null)
			{
				headlightToTurn[i].SwitchState(currentTurnState);
			}
		}
		if (headlightSlotToTurn!=null )
		for (int i = 0; i < headlightSlotToTurn.Length; i++)
		{
			if (headlightSlotToTurn[i]!=null)
			if (headlightSlotToTurn[i].part!=null)
			if (headlightSlotToTurn[i].part.p.headlight!=null)
				headlightSlotToTurn[i].part.p.headlight.SwitchState(currentTurnState);
 		}
		SyncMulti(syncinmulti);
	}

	public void UpdTurnState(int _currentTurnState, bool syncinmulti)
	{
		tempState = Check(_currentTurnState);

		// With maxTurnState 0 the state can never change, so the sound plays on every press.
		if (tempState != currentTurnState || maxTurnState == 0)
		{ 
			currentTurnState = tempState;
			TurnSound();
		}
		else
		{
			currentTurnState = tempState;
		}
		UpdTurnState(syncinmulti);
		UpdTurnButtons();
	}

	public void UpdTurnButtons()
	{
		if (turnButtons!=null)
		for (int i = 0; i < turnButtons.Count; i++)
		{
			turnButtons[i].Turned(currentTurnState);
		}
	}





	public string GetTuneText()
	{
		if (tuneTextInt == 0)
		{
			return l.g(tuneText);
		}
		else
		{
			return l.g((w)tuneTextInt);
		}
	}
	public void TuneReset()
	{
		tunedUp = false;
		tunedDown = false;
		tuned = false;
	}
	/// <summary>
	/// The change is _value × tuneSpeed, where 0 counts as 1. tempTunedFloat accumulates unsnapped,
	/// and tunedFloat snaps only when the step index changes. Example: step 0.5 and temp 0.9 round
	/// to index 2 against last 1, so both become 1.0. A later temp of 1.1 still rounds to 2, so
	/// tunedFloat stays 1.0.
	/// </summary>
	public void Tuned(float _value, bool syncinmulti)
	{
		if (!tuneAble)
			return;
		lastTunedChange = _value * (tuneSpeed == 0 ? 1 : tuneSpeed);

		// These flags are only raised here; TuneReset clears them.
		if (lastTunedChange > 0)
		{
			tunedUp = true;
			tuned = true;
		}
		else
		if (lastTunedChange < 0)
		{
			tunedDown = true;
			tuned = true;
		}
	
		tempTunedFloat = Mathf.Clamp(tempTunedFloat + lastTunedChange, tunedFloatMin, tunedFloatMax);
		if (tuneStep != 0)
		{
			currentTuneStep = Mathf.RoundToInt(tempTunedFloat / tuneStep);
			if (currentTuneStep != lastTuneStep)
			{
				tempTunedFloat = currentTuneStep * tuneStep;
				tunedFloat = tempTunedFloat;
			}
			lastTuneStep = currentTuneStep;
		}
		else
		{
			tunedFloat = tempTunedFloat;
		}
		tunedLerp = Mathf.InverseLerp(tunedFloatMin, tunedFloatMax, tunedFloat);

		if (tuneRot!=null)
		tuneRot.localEulerAngles = Vector3.Lerp(closedRot, openRot, tunedLerp);

		if (tuneObjs!=null)
		for (int i = 0; i < tuneObjs.Count; i++)
		{
			tuneObjs[i].Upd(tunedLerp);
		}

		if (anim!=null)
		anim.Upd(tunedLerp);

		// Tune-range ends reuse the slide end-stop and squeak sounds.
		SlideSound(tunedLerp, lasttunedLerp, lastTunedChange);

		SlideMoveSound(tunedLerp, lasttunedLerp);
		lasttunedLerp = tunedLerp;

		SyncMulti(syncinmulti);
	}


	void Start()
	{
		FStart();
	}

	public void SetID(uint _tosaveid, int _usableid)
	{
		tosaveid = _tosaveid;
		usableid = _usableid;
		setid = true;
	}

	public void SetID(int _poigenid, Vector3d _poiid, int _usableid)
	{
		poigenid = _poigenid;
		poiid = _poiid;
		usableid = _usableid;
		setidPoi = true;
		setid = true;
	}





	/// <summary>
	/// For a turnable with no assigned triggers, remembers the first child collider's trigger flag
	/// and layer so UpdVR can restore them. Registers in mainscript.s.vrusables.
	/// </summary>
	void InitVR()
	{
		defVrTriggerOn = vrTriggerOn;
		defVrTriggerOff = vrTriggerOff;

		if (turnable)
		{
			if (defVrTriggerOff == null && defVrTriggerOn == null)
			{
				col = GetComponentInChildren<Collider>();
				defTrigger = col.isTrigger;
				defLayer = col.gameObject.layer;
			}
		}
		mainscript.s.vrusables.Add(this);
		UpdVR();
	}

	/// <summary>
	/// In VR, the collider becomes a trigger on layer 12 and gets a sens component. Otherwise the
	/// saved settings return and the generated sens is destroyed.
	/// </summary>
	public void UpdVR()
	{
		if(turnable)
		if (defVrTriggerOff == null && defVrTriggerOn == null)
		{
			if (mainscript.IsVR())
			{
				col.isTrigger = true;
				col.gameObject.layer = 12;

				if(vrTriggerOn==null)
				vrTriggerOn = col.gameObject.AddComponent<sens> ();
			}
			else
			{
				col.isTrigger = defTrigger;
				col.gameObject.layer = defLayer;

				if (defVrTriggerOn == null && vrTriggerOn != null)
				Destroy(vrTriggerOn);
			}
		}
	}

	public void FStart()
	{
		if (started)
			return;
		// Puts the last hold well in the past so Holding() starts false.
		lastHoldTime = Time.time - 1000;

		if (vrTriggerOff != null)
		vrTriggerOff.gameObject.SetActive (mainscript.IsVR());
		if (vrTriggerOn != null)
		vrTriggerOn.gameObject.SetActive (mainscript.IsVR());
		InitVR();

		started = true;





		if (SSource != null)
		{
			SSource.volume = 0;
		}

		if (MouseT == null)
		{
			MouseT = transform;
		}

		// Mirrors the limits (minX 0, maxX 90 becomes -90..0), swaps the start and end clips and
		// flips the force sign. The started guard keeps this from running twice.
		if (veryInvert)
		{
			float valtemp = minX;
			minX = -maxX;
			maxX = -valtemp;
			valtemp = minY;
			minY = -maxY;
			maxY = -valtemp;
			AudioClip tempclip = startPosStart;
			startPosStart = endPosStart;
			endPosStart = tempclip;
			tempclip = startPosEnd;
			startPosEnd = endPosEnd;
			endPosEnd = tempclip;

			invForce = !invForce;
		}

		if (headlightSlotToTurn != null)
		{
			for (int i = 0; i < headlightSlotToTurn.Length; i++)
			{
				if (headlightSlotToTurn[i] != null)
				{
					// Contains prevents double registration.
					if (!headlightSlotToTurn[i].usables.Contains(this))
						headlightSlotToTurn[i].usables.Add(this);
				}
			}
		}

		if (turnable)
		{
			UpdTurnState(false);
			UpdTurnButtons();
		}
		
		Refresh();
	}

	/// <summary>
	/// Records the starting hand direction in each pivot's rotation plane.
	/// </summary>
	public void RotVRStart(Vector3 _pos)
	{
		if (RT1 != null)
		{
			vrrotvalue1 = 0;
			VrRotStart1 = R1Project(_pos);
		}
		if (RT2 != null)
		{
			vrrotvalue2 = 0;
			VrRotStart2 = R2Project(_pos);
		}
	}

	public Vector3 VrRotStart1;
	public Vector3 VrRotPos1;

	public float vrrotvalue1;
	public float vrrotvalue2;
	public float vrrx;
	public float vrry;


	public Vector3 VrRotStart2;
	public Vector3 VrRotPos2;

	public float lastRotX;
	public float lastRotY;

	/// <summary>
	/// The signed angle between the previous and current projected hand directions, about each
	/// pivot's axis, is an incremental rotation; the start moves forward each call. Example: a 10°
	/// sweep about RT1 with Xto1Y gives vrrx 10, and Rot adds it to xRot before clamping.
	/// </summary>
	public void RotVR(Vector3 _pos)
	{
		VrRotPos1 = R1Project(_pos);
		VrRotPos2 = R2Project(_pos);

		if (RT1 != null)
		{
			vrrotvalue1 = Vector3.SignedAngle(VrRotStart1, VrRotPos1, GetRotAxis1());

			if (Xto1X)
				vrrx = vrrotvalue1;
			if (Xto1Y)
				vrrx = vrrotvalue1;
			if (Xto1Z)
				vrrx = vrrotvalue1;
			if (Yto1X)
				vrry = vrrotvalue1;
			if (Yto1Y)
				vrry = vrrotvalue1;
			if (Yto1Z)
				vrry = vrrotvalue1;
		}

		if (RT2 != null)
		{
			vrrotvalue2 = Vector3.SignedAngle(VrRotStart2, VrRotPos2, GetRotAxis2());

			if (Xto2X)
				vrrx = vrrotvalue2;
			if (Xto2Y)
				vrrx = vrrotvalue2;
			if (Xto2Z)
				vrrx = vrrotvalue2;
			if (Yto2X)
				vrry = vrrotvalue2;
			if (Yto2Y)
				vrry = vrrotvalue2;
			if (Yto2Z)
				vrry = vrrotvalue2;
		}


		VrRotStart1 = VrRotPos1;
		VrRotStart2 = VrRotPos2;

		RotVR(vrrx, vrry);
	}

	/// <summary>
	/// Example: angle 200 with range -30..30 wraps to 200, exceeds 30, shifts to 200 - 330 = -130
	/// and clamps to -30.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
	{
		angle = Mathf.Repeat(angle - min, 360) + min;
		if (angle > max)
			angle = Mathf.Repeat(angle, 360) - (360 - max);
		return Mathf.Clamp(angle, min, max);
	}



	/// <summary>
	/// Hand direction from the pivot, flattened onto the plane normal to the rotation axis and
	/// normalized.
	/// </summary>
	public Vector3 R1Project(Vector3 _pos)
	{
		_pos -= RT1.position;

		return Vector3.ProjectOnPlane(_pos, GetRotAxis1()).normalized;
	}
	public Vector3 R2Project(Vector3 _pos)
	{
		_pos -= RT2.position;

		return Vector3.ProjectOnPlane(_pos, GetRotAxis2()).normalized;
	}

	/// <summary>
	/// The first matching flag picks the local axis; with no flag set this returns zero.
	/// </summary>
	public Vector3 GetRotAxis1()
	{
		if (Xto1X || Yto1X)
			return RT1.right;
		if (Xto1Y || Yto1Y)
			return RT1.up;
		if (Xto1Z || Yto1Z)
			return RT1.forward;
		return Vector3.zero;
	}

	public Vector3 GetRotAxis2()
	{
		if (Xto2X || Yto2X)
			return RT2.right;
		if (Xto2Y || Yto2Y)
			return RT2.up;
		if (Xto2Z || Yto2Z)
			return RT2.forward;
		return Vector3.zero;
	}

	public void RotVR(float X, float Y)
	{
		Rot(X, Y, true, true);
	}

	public void Rot(float X, float Y, bool syncmulti)
	{
		Rot(X, Y, syncmulti, false);
	}
	public void Rot(float X, float Y)
	{
		Rot(X, Y, true, false);
	}

	/// <summary>
	/// Mouse input is scaled by rotSens. X subtracts unless invX and Y adds unless invY; VR input
	/// adds raw degrees.
	/// </summary>
	public void Rot(float X, float Y, bool syncinmulti, bool vr)
	{
		lastRotX = X;
		lastRotY = Y;

		if (vr)
		{
			xRot += X;
			yRot += Y;
		}
		else
		{
			if (invX)
			{
				xRot += X * mainscript.s.rotSens;
			}
			else
			{
				xRot -= X * mainscript.s.rotSens;
			}
			if (invY)
			{
				yRot -= Y * mainscript.s.rotSens;
			}
			else
			{
				yRot += Y * mainscript.s.rotSens;
			}
		}

		// Connectors receive -1..1 from the unclamped angle; ConvToInput clamps it.
		if (RotInputConnectX != null)
		{
			foreach (var item in RotInputConnectX)
			{
				item.Upd(ConvToInput(minX, maxX, xRot));
			}
		}
		if (RotInputConnectXinvert != null)
		{
			foreach (var item in RotInputConnectXinvert)
			{
				item.Upd(ConvToInput(maxX, minX, xRot));
			}
		}
		if (RotInputConnectY != null)
		{
			foreach (var item in RotInputConnectY)
			{
				item.Upd(ConvToInput(minY, maxY, yRot));
			}
		}
		if (RotInputConnectYinvert != null)
		{
			foreach (var item in RotInputConnectYinvert)
			{
				item.Upd(ConvToInput(maxY, minY, yRot));
			}
		}

		xRot = Mathf.Clamp(xRot, minX, maxX);
		yRot = Mathf.Clamp(yRot, minY, maxY);

		if (RT1 == null)
		{
			return;
		}
		else
		if (RT1 == RT2)
		{

			R1X = Xto1X ? xRot : Yto1X ? yRot : RT1.localEulerAngles.x;
			R1Y = Xto1Y ? xRot : Yto1Y ? yRot : RT1.localEulerAngles.y;
			R1Z = Xto1Z ? xRot : Yto1Z ? yRot : RT1.localEulerAngles.z;
			R2X = Xto2X ? xRot : Yto2X ? yRot : RT2.localEulerAngles.x;
			R2Y = Xto2Y ? xRot : Yto2Y ? yRot : RT2.localEulerAngles.y;
			R2Z = Xto2Z ? xRot : Yto2Z ? yRot : RT2.localEulerAngles.z;

			if (Xto1X && Yto1X)
			{
				R1X = xRot + yRot;
			}
			if (Xto1Y && Yto1Y)
			{
				R1Y = xRot + yRot;
			}
			if (Xto1Z && Yto1Z)
			{
				R1Z = xRot + yRot;
			}


			RT1.localRotation = Quaternion.Euler(R1X, R1Y, R1Z);
		}
		else
		{
			R1X = Xto1X ? xRot : Yto1X ? yRot : RT1.localEulerAngles.x;
			R1Y = Xto1Y ? xRot : Yto1Y ? yRot : RT1.localEulerAngles.y;
			R1Z = Xto1Z ? xRot : Yto1Z ? yRot : RT1.localEulerAngles.z;
			R2X = Xto2X ? xRot : Yto2X ? yRot : RT2.localEulerAngles.x;
			R2Y = Xto2Y ? xRot : Yto2Y ? yRot : RT2.localEulerAngles.y;
			R2Z = Xto2Z ? xRot : Yto2Z ? yRot : RT2.localEulerAngles.z; 

			RT1.localRotation = Quaternion.Euler(R1X, R1Y, R1Z);
			RT2.localRotation = Quaternion.Euler(R2X, R2Y, R2Z);
		}
		// Runs before lastXrot and lastYrot update so end-stop edges can be seen.
		RotSound(X, Y);
		if (moveSound)
			RotMoveSound();
		lastXrot = xRot;
		lastYrot = yRot;
		SyncMulti(syncinmulti);
	}

	/// <summary>
	/// An X change starts the clip whenever the source is idle; a Y change starts it only past the
	/// random check. Volume eases toward audioM × total change × 0.1.
	/// </summary>
	void RotMoveSound(float dif = 0)
	{
		if (SSource != null)
		{
			bool stop = true;
			bool play = false;
			if (lastXrot != xRot)
			{
				dif += Mathf.Abs(lastXrot - xRot);
				stop = false;
				if (!SSource.isPlaying)
				{
					play = true;
				}
			}
			if (lastYrot != yRot)
			{
				dif += Mathf.Abs(lastYrot - yRot);
				stop = false;
				if (!SSource.isPlaying)
				{
					if (UnityEngine.Random.Range(0, 1f) > (useDontSqueakChanceOverride ? dontSqueakChanceOverride : dontSqueakChance))
					{
						play = true;
					}
				}
			}
			SSource.volume = Mathf.Lerp(SSource.volume, audioM * dif * moveSqueakDifModifierRot, Time.deltaTime * 3);

			if (play)
			{
				SSource.pitch = UnityEngine.Random.Range(0.95f, 1.05f);
				SSource.loop = false;
				SSource.clip = SMove;
				SSource.Play();
			}
			else
			if (stop)
			{
				SSource.Stop();
			}
		}
	}

	/// <summary>
	/// Works like SlideSound for both angles, but leaving an end passes endPos false, which
	/// reverses the force. Exact equality works because Rot clamps.
	/// </summary>
	void RotSound(float X, float Y)
	{
		if (xRot == minX && lastXrot != minX)
		{
			if (startPosEnd != null)
			{
				StartEndStuff(startPosEnd, X, true);
			}
		}
		if (xRot == maxX && lastXrot != maxX)
		{
			if (endPosEnd != null)
			{
				StartEndStuff(endPosEnd, X, true);
			}
		}
		if (yRot == minY && lastYrot != minY)
		{
			if (startPosEnd != null)
			{
				StartEndStuff(startPosEnd, Y, true);
			}
		}
		if (yRot == maxY && lastYrot != maxY)
		{
			if (endPosEnd != null)
			{
				StartEndStuff(endPosEnd, Y, true);
			}
		}


		if (xRot != minX && lastXrot == minX)
		{
			if (startPosStart != null)
			{
				StartEndStuff(startPosStart, X, false);
			}
		}
		if (xRot != maxX && lastXrot == maxX)
		{
			if (endPosStart != null)
			{
				StartEndStuff(endPosStart, X, false);
			}
		}
		if (yRot != minY && lastYrot == minY)
		{
			if (startPosStart != null)
			{
				StartEndStuff(startPosStart, Y, false);
			}

		}
		if (yRot != maxY && lastYrot == maxY)
		{
			if (endPosStart != null)
			{
				StartEndStuff(endPosStart, Y, false);
			}
		}
	}

	/// <summary>
	/// Volume grows with movement per second. Example: pvolume 2, audioM 1, deltaTime 0.02 gives 2
	/// × 50 × 0.01 = 1.0. The chosen local axes, times force and negated when leaving an end, push
	/// the root Rigidbody at this position with strength clamped to 0..1.
	/// </summary>
	public void StartEndStuff(AudioClip clip, float pvolume, bool endPos)
	{
		float aclipvolume = Mathf.Abs(pvolume * audioM)
			* (1 / Time.deltaTime)
			* 0.01f;
		mainscript.PlayClipAtPoint(clip, transform.position, aclipvolume, true, mainscript.AudioPriorities[4]);


		float forcepower = Mathf.Abs(pvolume) * (1 / Mathf.Clamp(Time.deltaTime, 0.001f, 1000)) * 0.01f;
		if (Xforce || Yforce || Zforce)
		{
			Vector3 tempforce = Vector3.zero;
			if (Xforce)
			{
				tempforce += invForce ? -transform.right : transform.right;
			}
			if (Yforce)
			{
				tempforce += invForce ? -transform.up : transform.up;
			}
			if (Zforce)
			{
				tempforce += invForce ? -transform.forward : transform.forward;
			}
			tempforce = tempforce * force;
			if (!endPos)
			{
				tempforce = -tempforce;
			}

			if (transform.root.GetComponent<Rigidbody>()!=null)
				transform.root.GetComponent<Rigidbody>().AddForceAtPosition(
				Mathf.Clamp(forcepower, 0, 1f) * tempforce,
				transform.position);
		}
	}

	/// <summary>
	/// Maps i within l1..l2 to -1..1, clamped. Example: 0..90 with 45 gives 0, and swapping the
	/// limits flips the sign.
	/// </summary>
	public float ConvToInput(float l1, float l2, float i)
	{
		return Mathf.InverseLerp(l1, l2, i) * 2 - 1;
	}
}
