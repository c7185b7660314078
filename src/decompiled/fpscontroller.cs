/*
 * Runs part of the player controller: teleporting, camera parenting, blending outside audio
 * against the current interior, looking around while dead, fall deaths, switching and swapping
 * inventory slots, and reloading from the inventory. Each frame, InventoryStuff turns the slot
 * keys into either a switch (on key release) or a swap (while the key is held), and both paths
 * pass through InvStore and InvUnStore. The inventory methods share the inventory list,
 * selectedInv, pickedUp, inHandP and the swap flags. ReloadFromInventory reads the same list to
 * find matching ammo. SetOutSideAudio and InvSwapBegin scale their per-call rates by dt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;

public partial class fpscontroller : MonoBehaviour
{
	public Transform BodyRot;
	public CanvasMimic canvMimic;
	public S3DCamsHandlerScript s3d;
	public pplayermelle playerm;
	public Transform canvasPosGame;
	public Transform canvasPosMenu;
	public Transform CamParent;
	public bool dontShow3Dcrosshair;
	public Transform lookObj3D;
	public float lookObj3DminSize;
	public float lookObj3DmaxSize;
	public float lookObj3Doffset;
	public stepSoundScript stepScript;
	public cheatedStuff chted;
	public setsubshaderplayercamscript playercamsub;
	public GameObject prefabRagdol;
	public GameObject spawnedRagdol;
	public ragdolPosScript ragdolPos;
	public bool zooming;
	public bool nowMounted;
	public ParticleSystem smokeParticle;
	private ParticleSystem.EmissionModule smokeParticleEmission;
	private float smokeCharged;
	public float maxSmokeParticleRate;
	public float smokeParticleChargeSpeed;
	private bool emptiedBladder;
	public int selectedHum;
	public AudioClip[] humStartClips;
	public AudioClip[] humClips;
	public float[] humStimulValues;
	public stimulscript humStimul;
	public float humLerp;
	public float humPitchSens;
	public float humVolumeSens;
	public float maxHumVolume;
	public float minHumNote;
	public float maxHumNote;
	public float humNote;
	public float humVolume;
	public AudioSource humSource;
	public float inputHumVolume;
	public float humPitch;
	public int playerIndex;
	public survivalscript survival;
	public Transform[] TWearablePos;
	public pickupable[] weared;
	public bool godModeTillGrounded;
	public massScript mass;
	public float pointRange;
	public float pointRange2;
	private float pointRange3;
	public drotkefescript pointKefe;
	public bool useOverrideSitPose;
	public int overrideSitposeIndex;
	public weaponhandlingscript meleeWeaponHandle;
	public playeranimationscript anim;
	public Camera VRUICamera;
	public inputscript input;
	public bool hiddenCamEnabled;
	public displayscript lookedAtDisplay;
	public computerscript lookedAtComputer;
	public playermodeloutfitscript outfit;
	public bool BCanLook;
	public float mapViewBorder;
	public float mapViewSpeed;
	public float mapViewX;
	public float mapViewY;
	public float mapViewLookLerp;
	public Quaternion mapViewTargetRot;
	public Vector3 mapViewTargetPos;
	public float mapViewTime;
	public float mapViewTimeAdd;
	public bool mapView;
	public float mapViewHeightLerp;
	public float PedalingNm;
	public float PedalingRpm;
	public float seatPushForce;
	private Rigidbody seatPushedRB;
	private float leancharge;
	public bool standLean;
	public Vector3 RHRotSnapHand;
	private Transform pickedUpPoint;
	public Transform[] LeftLegWalkWayPoints;
	public Transform[] RightLegWalkWayPoints;
	public Transform CharacterRoot;
	public Transform CharacterStandPos;
	public Transform CharacterDuckPos;
	public GameObject hiddenCam;
	public float onehandLimit;
	public Transform usingHand;
	public Transform nearestHand;
	public Transform nearestLeg;
	public Transform defLHPos;
	public Transform defRHPos;
	public Transform defLHPosStand;
	public Transform defRHPosStand;
	public Transform defLHPosDuck;
	public Transform defRHPosDuck;
	public Transform defLLPos;
	public Transform defRLPos;
	public Transform defdefLLPos;
	public Transform defdefRLPos;
	public Transform[] LLSitPose;
	public Transform[] RLSitPose;
	public Transform[] LHSitPose;
	public Transform[] RHSitPose;
	public Transform pointAt;
	public GameObject[] CharacterMesh;
	public float pushgripForce;
	public float pushGripDistance;
	public bool scrubbing;
	public bool lastScrubbing;
	public Transform ghostHead;
	public float gRotX;
	public float gRotY;
	public Transform gyro;
	public bool canDrink;
	public float drinkModifier;
	public itemdatabase.CarType currentCar;
	public float minForceToDieFromExplosion;
	public float hearLossModifier;
	public float hearRegen;
	public float earRingingGain;
	public float earRingingRegen;
	public float hearing;
	public float earRinging;
	public float earRingingTarget;
	public float earRingDir;
	public AudioSource EarRingSource;
	public bool targetFollow;
	public float targetHeldValue;
	public float targetReleasedTime;
	public LayerMask targetLayer;
	public GameObject targetPrefab;
	public Transform targetParent;
	public GameObject currentTarget;
	public bool startWithItems1;
	public pickupable StartItem11;
	public pickupable StartItem12;
	public pickupable StartItem13;
	public pickupable StartItem14;
	public bool startWithItems2;
	public pickupable StartItem21;
	public pickupable StartItem22;
	public pickupable StartItem23;
	public pickupable StartItem24;
	public bool startWithItems3;
	public pickupable StartItem31;
	public pickupable StartItem32;
	public pickupable StartItem33;
	public pickupable StartItem34;
	public float currentFieldOfView;
	public Transform TAudioListener;
	public Transform CarCamParent;
	public Transform CarCamMov;
	public Transform CarCamRot;
	public Transform CarCam;
	public Collider drinkCol;
	public Sprite weaponIcon;
	public Color weaponColor;
	public bool kWeapon;
	public usablescript lookedUsable;
	public tankcapscript lookedCap;
	public screenshotscript screenshot;
	public screenshotscript depthscreenshot;
	public tankcapscript selectedCap;
	public float FCarSoundM;
	public bool filled;
	public bool drank;
	public AudioMixer mixer;
	/// <summary>
	/// Smoothed outside loudness factor. SetOutSideAudio eases it toward its target each call and
	/// writes it to the mixer.
	/// </summary>
	public float outsideVolume;
	/// <summary>
	/// Interior supplied from outside this file. SetOutSideAudio prefers it over the sensed one,
	/// but only while the interior sensor senses something, and it clears the field after use, so
	/// it must be set again before every call.
	/// </summary>
	public interiorscript carInterior;
	public interiorscript currentInterior;
	/// <summary>
	/// Volume factor of an interior with all doors shut. It also stands in for the interior's own
	/// value when that interior has useValue off.
	/// </summary>
	public float defInteriorM;
	/// <summary>
	/// Openness of the least-open sensed door, from 0 to 1. It is 1 when no interior is active.
	/// </summary>
	public float interiorDoorsValue;
	public Rigidbody interiorRB;
	private interiorscript tempinteriorscript;
	public AudioSource SleepCamSource;
	public bool BhelpText;
	public bool showhelpTextdisabled;
	public string[] ShelpText;
	public AudioMixerGroup deathbellGroup;
	public float deathSens;
	public float FmFovZoom;
	public float currentVelocity;
	/// <summary>
	/// Speed magnitude from the previous FallDamage call, compared with the current speed to detect
	/// sudden changes.
	/// </summary>
	public float lastVelocity;
	/// <summary>
	/// Largest allowed change in speed between two FallDamage calls. Any larger change, whether
	/// slowing down or speeding up, kills the player.
	/// </summary>
	public float deathVelocityChange;
	public PostProcessVolume DeadV;
	public Camera mainCam;
	public Camera Cam;
	public Camera skyCamera;
	public Camera farCamera;
	public Camera saveScreenshotCam;
	/// <summary>
	/// Total ammo held in qualifying inventory items of the current ammo type, summed by
	/// ReloadFromInventory.
	/// </summary>
	public float ammoSelected;
	/// <summary>
	/// Rounded ammo count of the held weapon, or of the held ammo item when no weapon is held.
	/// </summary>
	public int ammoInWeapon;
	public float CanGetOutDist;
	public float statsShowTime;
	/// <summary>
	/// Time of the last pour step. It limits pourable ammo to one reload per pourTime seconds.
	/// </summary>
	private float lastReloadTime;
	public Transform TInv;
	public pickupable pickedUp;
	/// <summary>
	/// Slot list indexed by the slot keys 0 to 3. Entries may be null for empty slots, and the list
	/// must hold at least four entries, because the slot methods index it directly.
	/// </summary>
	public List<pickupable> inventory;
	/// <summary>
	/// Temporary holder used by InvSwapTo to exchange two slots.
	/// </summary>
	public pickupable Sinv;
	public int selectedInv;
	public int lastSelectedInv;
	/// <summary>
	/// Hold progress toward a swap. InvSwapBegin raises it, a swap fires once it reaches 1, and it
	/// is reset to 0 by every switch or swap.
	/// </summary>
	public float inventorySwapValue;
	public float inventorySwapGain;
	/// <summary>
	/// Set once a hold has swapped slots. It keeps the release of that key from also switching
	/// slots and blocks repeated swaps until no slot key is held.
	/// </summary>
	public bool swappedInventory;
	/// <summary>
	/// Only ever set to true in this file. The weapon path of ReloadFromInventory goes on only
	/// while it is false on entry.
	/// </summary>
	public bool canReload;
	public bool noLMBUse;
	public bool canFill;
	public bool showSleepText;
	public tankcapscript pointedCap;
	public postprocessingscript ShaderHeatHaze;
	public GameObject GTurd;
	public int sensNum;
	public GameObject sensPrefab;
	public float getupDist;
	public bool lastDucked;
	public bool getup;
	public float maxBodyRadius;
	public float minBodyRadius;
	public SphereCollider Feet2;
	public CapsuleCollider CBody;
	public float ctrlDuckValue;
	public float duckValue;
	public float duckSens;
	public string capString;
	public string TabText;
	public bool canTab;
	public float FProneM;
	public bool mind;
	public int ladderV;
	public float FladderSpeed;
	public float FVCarVClamp;
	public Vector3 PRBV;
	public bool pissing;
	public bool pushgripping;
	public pushgripable pushgrip;
	private bool pushgripnow;
	private ConfigurableJoint pushGripJoint;
	public AudioSource Shorror;
	public float FCarSitWeightM;
	public float FduckLerp;
	public float FHeadLerp;
	public float FmaxFall;
	public float FdefMaxSpeed;
	public float FmaxGripFallSpeed;
	public float FGripM;
	public float FspeedM;
	public float FjumpForce;
	public float FduckJumpM;
	public float FwallJumpM;
	public float FwallJumpM2;
	public float FinverseDuck;
	public float FGripLoose;
	public float FairM;
	public float FrunM;
	public float FduckM;
	public float interiorLerpM;
	public float FrayRange;
	public float getOutAngle;
	public LayerMask useLayer;
	public LayerMask attachLayer;
	public LayerMask pickupLayer;
	public LayerMask pushLayer;
	public LayerMask getOutLayer;
	public float FrayMf;
	public float FrayMd;
	public float FrayMr;
	public float FmaxSpeed;
	public float Fspeed;
	public float FyRot;
	public float FxRot;
	public float FLookYRot;
	public float FLookXRot;
	public float FLookPos;
	public float lookTime;
	private float pressedLeanTime;
	private float pressedScrubbingTime;
	public float FminLook;
	public float FmaxLook;
	public float FminXRot;
	public float FmaxXRot;
	public float t;
	/// <summary>
	/// Time step used to scale the audio easing and the swap progress.
	/// </summary>
	public float dt;
	public Rigidbody RB;
	public Transform Th;
	public Vector3 vxy;
	public Vector3 vz;
	public Vector3 dir;
	public Vector3 lastdir;
	public Vector3 forcedir;
	public bool BcanJump;
	public bool Bduck;
	public bool BcanDuckJump;
	public bool BduckJumped;
	public bool Bdriving;
	public bool BcanWallJump;
	public bool BLMB;
	public bool BcanUse;
	public bool BcanE;
	public bool Bsitting;
	public bool BcanMount;
	public bool BcanDetach;
	public bool canR;
	public bool EquippedNow;
	public bool BCanSit;
	public bool canFill2;
	public bool BAttach;
	public bool BCanAttach;
	public bool BCanAttachGlue;
	public sens grounded;
	public sens canwalljump;
	public sens canwalljump2;
	public GameObject GStandBody;
	public GameObject GDuckBody;
	public Transform TStandHeadPos;
	public Transform TDuckHeadPos;
	public Transform TProneHeadPos;
	public Transform THeadBob;
	public Transform THeadDir;
	public carscript Car;
	public Collider[] C;
	public bool rotating;
	public bool canRotate;
	public bool canDrive;
	public bool canPush;
	public bool canGetOut;
	public bool BcanTurn;
	public bool BcanTune;
	public bool Blooking;
	public bool Etuning;
	public float lastETuned;
	public bool canusetube;
	public bool BPointing;
	public float pointingValue;
	public LayerMask pointingLayer;
	public bool BcanRightHandGrip;
	public bool BcanRecenter;
	public usablescript rotatings;
	public Transform THeadLean;
	public float FsensLean;
	public bool Bleaning;
	public float FleanDist;
	public sens2 interiorsens;
	public bool interior;
	public AudioSource SwindSource;
	public AudioSource SDeathBellSource;
	public float FwindVolumeMaxSpeed;
	public float FwindVolumeLerp;
	public float defAmbientVolume;
	public carscript lastCar;
	public bool camView;
	public float speedWhenJumped;
	public bool Mouse;
	public string MMB;
	public string E;
	public string StringPickup;
	public string StringMountDismount;
	public string StringPush;
	public string G;
	public string R;
	public string shiftR;
	public bool canShiftR;
	public bool spaceDuck;
	public bool spaceducked;
	public bool griping;
	public bool Bwalljump2ed;
	public bool Bbinoculars;
	public ParticleSystem grasstrail;
	private ParticleSystem.EmissionModule em;
	public float maxNeckDist;
	public Vector3 lastTh;
	public float Hy;
	public postprocesscontrol ppc;
	public Transform TdefStandPos;
	public float walkBobSpeed;
	public float walkBobSpeedRB;
	public float maxWalkBob;
	public float walkBobState;
	public float ws;
	public bool wdown;
	public float walkbobSoundF;
	public bool lastGrounded;
	public Transform TpickedUpPos;
	public Transform TpickedUpParent;
	public Transform TpickedUpParent2;
	public Transform TpickedUp;
	public bool Bpickedup;
	public bool BnowPickedUp;
	public bool BcanPickup;
	public float pickedUpLerp;
	public bool releasedF;
	public float pickupDist;
	public float maxPickupForce;
	public float maxPickupDist;
	public float pickupForceM;
	public Vector3 pickupDir;
	public bool BProtating;
	public float maxThrowForce;
	public float minThrowForce;
	public float throwForce;
	public float throwForceM;
	public float throwForceGain;
	public bool throwForceReachedMax;
	public float dropDist;
	public float maxWeight;
	public float minWeight;
	public float weightM;
	public float weightM2;
	public GameObject heatHaze;
	public string LMB;
	public AudioSource SFart;
	public AudioSource SBurp;
	public float maxBurpVolume;
	public float minBurpVolume;
	public float maxBurpPitch;
	public float minBurpPitch;
	public float maxFartVolume;
	public float minFartVolume;
	public float maxFartPitch;
	public float minFartPitch;
	public float fartBurpRatio;
	public float fartShitRatio;
	public Vector3 lookPoint;
	public Vector3 HlookPoint;
	public seatscript seat;
	public float FgetOutDist;
	public bool sat;
	public bool used;
	public bool ladder;
	public ladderscript TLadder;
	public tankscript bladder;
	public tankcapscript piss;
	public tankcapscript drink;
	public Transform RH;
	public pickupable inHandP;
	public bool reloading;
	public Vector3 startPos;
	public helptextscript chelptext;
	public float PSDist;
	private Vector3 camrecenterdir;
	private RigidbodyConstraints defaultRBc;
	private PhysicMaterial[] defPhysMats;
	private ragdolPosScript spawnedRagdolrp;
	private playermodeloutfitscript spawnedRagdolro;
	private Rigidbody[] ragdolRBs;
	private Renderer[] ragdolRenderers;
	private Transform ragdolHeadPos;
	public bool releasedJump;
	public bool loadedmove;
	private Collider[] ragdolColliders;
	public bool died;
	public Rigidbody parentRigidbody;
	public float LOOKX;
	public float LOOKY;
	public float scroll;
	public float objMoveSens;
	public float objRotSens;
	public bool Looking;
	private float LookingTime;
	public bool BkeyLook;
	public float defcarcamrotX;
	private float carcamrotX;
	private float carcamrotY;
	private float carcamposX;
	private float carcamposY;
	private float carcamposZ;
	private float cardropcamrotX;
	public float CarCamLimitX;
	public float CarCamLimitY;
	public float CarCamLimitZ;
	public float CarCamPosSens;
	public bool dropCam;
	public bool dropCamFollow;
	public float dropCamTime;
	public float carCamLerpCarSpeedMin;
	public float carCamLerpCarSpeedMax;
	public float carCamLerpCarAngleSpeedMin;
	public float carCamLerpCarAngleSpeedMax;
	public float carCamLerpCarSpeed;
	public float CamViewWindVolumeModifier;
	public float CarCamLerpValue;
	private bool camViewBeforeDropCam;
	private bool switchedCam;
	public Transform VRCamParent;
	public Transform VRCamSkyParent;
	public bool humming;
	private bool humStart;
	private bool humSwitched;
	private float humStartTime;
	private bool isSmoking;
	private float pressedReload;
	private float pressedUse;
	private float pressedRecenter;
	private Vector3 currentRecenterPos;
	private float tempWaterValue;
	private float tempShitValue;
	private float tempHpValue;
	public bool attachableColliderDisableToggle;
	public bool attachableOriginToggle;
	public float GetOutStepV;
	public int GetOutStepTimesV;
	public float GetOutStepH;
	public int GetOutStepTimesH;
	private float look3DDist;
	private bool mx;
	private bool my;
	private Quaternion targetRotRot;
	public tavcsoscript currentTavcso;
	private Vector3 posRelativeToRot;
	private float doorRelaseDist;
	private float usePressedTime;
	private usablescript seatUse;
	private usablescript pressedUseuse;
	private bool canSit;
	private RaycastHit[] attachHits;
	private partslotscript hitslot;
	private float rightHandStartTime;
	private float tempRBfloat;
	private float currentAdd;
	private float lastFxRot;
	private bool forward;
	private bool backward;
	private Vector3 moveFBAxis;
	private Vector3 moveRLAxis;
	private float speedAmount;
	public GameObject[] pumpkinhead;
	private Vector3 vrCamOffsetBeforeOutside;
	private Quaternion vrCamRotOffsetBeforeOutside;
	private seatscript lastSeat;
	private seatscript currentlastSeat;
	private float distLH;
	private float distRH;
	private float distLL;
	private float distRL;
	public Vector3 VLHP;
	public Quaternion VLHR;
	public Vector3 VRHP;
	public Quaternion VRHR;
	public Vector3 VLLP;
	public Quaternion VLLR;
	public Vector3 VRLP;
	public Quaternion VRLR;
	public Transform VCurrentLHT;
	public Transform VCurrentRHT;
	public Transform VLastLHT;
	public Transform VLastRHT;
	public Transform VCurrentLLT;
	public Transform VCurrentRLT;
	public Transform VLastLLT;
	public Transform VLastRLT;
	private float VMoveLHValue;
	private float VMoveRHValue;
	private float VMoveLLValue;
	private float VMoveRLValue;
	private bool VLHLocked;
	private bool VRHLocked;
	private bool VLLLocked;
	private bool VRLLocked;
	private usablescript selectedU;
	private float v;
	private float vR;
	private Vector3 RHPos;
	private float VmovedNearestHand;
	private float VmovedNearestLeg;
	private Transform movedNearestHandTransform;
	private Transform movedNearestLegTransform;
	public float walkSpeedModifier;
	private float walkAnimationState;
	public float walkLerp;
	public float walkRotLerp;
	public float RightLegWalkOffset;
	public float LeftLegWalkOffset;
	private float rightLegWalkLerp;
	private float leftLegWalkLerp;
	private float lastwalkAnimationState;
	private bool reversewalklerp;
	private int legwalkcycleindexleft;
	private int legwalkcycleindexright;
	public makeinvisible wearedRenderer;

	public void Teleport(Vector3 _upos)
	{
		// Keeps the current body yaw by passing BodyRot's own euler angles back in.
		Teleport(_upos, BodyRot.eulerAngles);
	}

	public void Teleport(Vector3 _upos, Vector3 _rot)
	{
		base.transform.position = _upos;
		// Only the yaw is applied, so the body stays upright even if the given rotation has pitch
		// or roll.
		BodyRot.eulerAngles = new Vector3(0f, _rot.y, 0f);
	}

	private void SetCamParent(Transform _parent)
	{
		// In VR, any non-null parent request is redirected to THeadLean, so the camera stays on
		// the head-lean transform. A null request still detaches it.
		if (mainscript.IsVR())
		{
			if (_parent != null)
			{
				CamParent.parent = THeadLean;
			}
			else
			{
				CamParent.parent = _parent;
			}
		}
		else
		{
			CamParent.parent = _parent;
		}
	}

	public void MoveCamParent(Vector3 _pos)
	{
		CamParent.position = _pos;
	}

	public void RotateCamParent(Vector3 _forward)
	{
		RotateCamParent(Quaternion.LookRotation(_forward));
	}

	public void RotateCamParent(Quaternion _rot)
	{
		CamParent.rotation = _rot;
	}

	public void SetOutSideAudio()
	{
		float targetVolume = 1f;
		currentInterior = null;
		// The interior sensor's main hit comes first. A non-null carInterior then overrides it.
		if (interiorsens.sensed && interiorsens.T != null)
		{
			tempinteriorscript = interiorsens.T.GetComponent<interiorscript>();
			if (tempinteriorscript != null)
			{
				currentInterior = tempinteriorscript;
			}
			if (carInterior != null)
			{
				currentInterior = carInterior;
				carInterior = null;
			}
		}
		else
		{
			// Outside every interior, no interior rigidbody is tracked.
			interiorRB = null;
		}
		if (currentInterior != null)
		{
			// Uses the rigidbody on the interior's root object, which may be null if the root has
			// none.
			interiorRB = currentInterior.transform.root.GetComponent<Rigidbody>();
			targetVolume *= defInteriorM;
			// One slot per door the sensor reports. A door without an interiorscript keeps 0,
			// which counts as fully closed.
			float[] doorValues = new float[interiorsens.T2.Count];
			for (int i = 0; i < interiorsens.T2.Count; i++)
			{
				tempinteriorscript = interiorsens.T2[i].GetComponent<interiorscript>();
				if (tempinteriorscript != null)
				{
					if (tempinteriorscript.invert)
					{
						// An inverted door reports its value the other way round, so it is flipped
						// to make 1 mean open.
						doorValues[i] = 1f - tempinteriorscript.GetValue();
					}
					else
					{
						doorValues[i] = tempinteriorscript.GetValue();
					}
				}
			}
			// The least-open door decides. With no doors, Unity's Mathf.Min over an empty array
			// returns 0, so the interior counts as sealed.
			interiorDoorsValue = Mathf.Min(doorValues);
			// Open doors raise the volume back toward 1. For example, with defInteriorM 0.3 and
			// useValue off, the target is 0.3 + 0.7 × doors, giving 0.3 when shut and 1.0 when
			// fully open. With useValue on and value 0.5, it is 0.3 + 0.5 × doors.
			targetVolume += (1f - ((!currentInterior.useValue) ? defInteriorM : currentInterior.value)) * interiorDoorsValue;
		}
		else
		{
			interiorRB = null;
			currentInterior = null;
			interiorDoorsValue = 1f;
		}
		// Eases toward the target rather than jumping, with the rate set by interiorLerpM times
		// dt.
		outsideVolume = Mathf.Lerp(outsideVolume, targetVolume, interiorLerpM * dt);
		mixer.SetFloat("Outside", mainscript.SetVolume(outsideVolume));
		// Car sounds follow the same factor, scaled by FCarSoundM.
		mixer.SetFloat("CarSounds", mainscript.SetVolume(outsideVolume * FCarSoundM));
	}

	public void DeathLook()
	{
		float lookX = LOOKX * deathSens;
		// Vertical input is negated because a positive x rotation in Unity pitches the view down.
		float lookY = (0f - LOOKY) * deathSens;
		Boolsfalse();
		PickedUpForceAdd();
		// The in-hand item takes priority. The second argument tells usePickedUpStuff which of the
		// two slots the item came from.
		if (inHandP != null)
		{
			usePickedUpStuff(inHandP, true);
		}
		else if (pickedUp != null)
		{
			usePickedUpStuff(pickedUp, false);
		}
		ReloadStuff();
		RayStuff();
		if (BCanLook)
		{
			CamParent.Rotate(lookY, lookX, 0f);
		}
		if (ragdolHeadPos != null)
		{
			// Keeps the ragdoll's head aimed where the free-look camera points.
			ragdolHeadPos.rotation = CamParent.rotation;
		}
	}

	public void FallDamage()
	{
		if (RB != null)
		{
			currentVelocity = RB.velocity.magnitude;
			// Uses the change in speed between calls. For example, with a threshold of 15, going
			// from 20 to 2 (a change of 18) kills the player, while 20 to 8 (a change of 12) does
			// not.
			if (Mathf.Abs(currentVelocity - lastVelocity) > deathVelocityChange)
			{
				Death();
			}
			// Updated even on the call that triggers Death, so the next call compares against this
			// speed.
			lastVelocity = currentVelocity;
		}
	}

	public void InventoryStuff()
	{
		// Slot keys are ignored while any input field is selected. They are also ignored while
		// sitting with the clutch held, if binding 31 and binding 59 share the same key name, so
		// that key is not read twice.
		if (!mainscript.s.SomeInputSelected() && (!Bsitting || !input.bclutch || settingsscript.s.S.inputs[31].GetName() != settingsscript.s.S.inputs[59].GetName()))
		{
			// Release switches slots only if that hold has not already swapped. Otherwise the slot
			// key's release would undo the swap's intent.
			if (!swappedInventory)
			{
				if (input.i1Up)
				{
					InvSwitchTo(0);
				}
				else if (input.i2Up)
				{
					InvSwitchTo(1);
				}
				else if (input.i3Up)
				{
					InvSwitchTo(2);
				}
				else if (input.i4Up)
				{
					InvSwitchTo(3);
				}
			}
			// Only the first held key in order 1 to 4 counts. When none is held, swappedInventory
			// is cleared for the next hold.
			if (input.i1)
			{
				InvSwapBegin(0);
			}
			else if (input.i2)
			{
				InvSwapBegin(1);
			}
			else if (input.i3)
			{
				InvSwapBegin(2);
			}
			else if (input.i4)
			{
				InvSwapBegin(3);
			}
			else
			{
				swappedInventory = false;
			}
		}
	}

	public void ReloadFromInventory()
	{
		ammoscript reloadAmmo = null;
		ammoscript currentAmmo = null;
		weaponscript weapon = null;
		// The in-hand item is checked before the picked-up one. Its weapon and ammo parts are read
		// separately.
		if (inHandP != null)
		{
			if (inHandP.weapon != null)
			{
				weapon = inHandP.weapon;
			}
			if (inHandP.ammo != null)
			{
				currentAmmo = inHandP.ammo;
			}
		}
		else if (pickedUp != null)
		{
			if (pickedUp.weapon != null)
			{
				weapon = pickedUp.weapon;
			}
			if (pickedUp.ammo != null)
			{
				currentAmmo = pickedUp.ammo;
			}
		}
		if (weapon != null)
		{
			ammoInWeapon = Mathf.RoundToInt(weapon.ammo.GetAmmo());
			// For a weapon, the weapon's own ammo becomes the current ammo, overriding any ammo
			// part of the held item.
			currentAmmo = weapon.ammo;
		}
		else if (currentAmmo != null)
		{
			ammoInWeapon = Mathf.RoundToInt(currentAmmo.GetAmmo());
		}
		// A separately picked-up item of the same ammo type, with ammo left and not the same
		// object, is the first reload source.
		if (pickedUp != null && pickedUp.ammo != null && currentAmmo != null && pickedUp.ammo.tipus == currentAmmo.tipus && pickedUp.ammo.GetAmmo() > 0f && currentAmmo != pickedUp.ammo)
		{
			reloadAmmo = pickedUp.ammo;
		}
		// Stops when there is nothing to reload into, or when the ammo is flagged noPerShow.
		if (!(currentAmmo != null) || currentAmmo.noPerShow)
		{
			return;
		}
		ammoSelected = 0f;
		int inventoryIndex = -1;
		for (int i = 0; i < inventory.Count; i++)
		{
			// An inventory item qualifies if it has the same type, has ammo left, is not a weapon,
			// is not the current ammo itself, and does not hide its count.
			if (inventory[i] != null && inventory[i].ammo != null && inventory[i].ammo.tipus == currentAmmo.tipus && inventory[i].ammo.GetAmmo() > 0f && inventory[i].weapon == null && currentAmmo != inventory[i].ammo && !inventory[i].ammo.hideLookAtCountInInventory)
			{
				// The first qualifying slot becomes the source only when the picked-up item did
				// not already supply one. inventoryIndex records that slot. Every qualifying slot
				// adds to ammoSelected: for example, slots holding 5 and 10 give 15.
				if (reloadAmmo == null)
				{
					reloadAmmo = inventory[i].ammo;
					inventoryIndex = i;
				}
				ammoSelected += inventory[i].ammo.GetAmmo();
			}
		}
		if (weapon != null)
		{
			if (canReload || !(reloadAmmo != null) || !weapon.CanReload(reloadAmmo))
			{
				return;
			}
			canReload = true;
			// A weapon reloads only on release of a quick tap, measured from pressedReload and
			// shorter than mainscript.holdButtonTime.
			if (!input.reloadUp || !(Time.time - pressedReload < mainscript.holdButtonTime))
			{
				return;
			}
			// A magazine taken from a slot is dropped out of the inventory first, so it is no
			// longer stored there while it is loaded.
			if (reloadAmmo.isMag && inventoryIndex != -1)
			{
				DropFromInv(inventoryIndex);
			}
			Reload(reloadAmmo, weapon);
		}
		else
		{
			if (!(reloadAmmo != null) || !currentAmmo.CanReload(reloadAmmo))
			{
				return;
			}
			canReload = true;
			// Pourable ammo refills repeatedly while the key is held, at most once per pourTime
			// seconds. Other ammo refills once on release.
			if (currentAmmo.canPour)
			{
				if (input.reload && Time.time - lastReloadTime >= currentAmmo.pourTime)
				{
					lastReloadTime = Time.time;
					currentAmmo.Reload(reloadAmmo, 1f);
				}
			}
			else if (input.reloadUp)
			{
				currentAmmo.Reload(reloadAmmo, 1f);
			}
		}
	}

	public void InvSwitchTo(int i)
	{
		InvSwitchTo(i, _loading: false);
	}

	public void InvSwitchTo(int i, bool _loading)
	{
		mainscript.s.RefreshInventory();
		// The bitwise | binds tighter than &&. So a held item that cannot be stored is dropped
		// when the target slot is occupied or when loading.
		if (pickedUp != null && !pickedUp.canInventory && inventory[i] != null | _loading)
		{
			Debug.Log("DROP");
			Drop();
		}
		// The switch is cancelled when both hands are full and the target slot is taken, or when
		// the held pickupable is a parent of this object.
		if ((inHandP != null && pickedUp != null && inventory[i] != null) || (pickedUp != null && base.transform.GetComponentInParent<pickupable>() == pickedUp))
		{
			return;
		}
		inventorySwapValue = 0f;
		// The current slot's item is stored before the target slot's item is brought out, and only
		// then does selectedInv change.
		InvStore(selectedInv);
		InvUnStore(i);
		selectedInv = i;
		// A storable held item fills the newly selected slot if that slot is empty.
		if (pickedUp != null && inventory[selectedInv] == null && pickedUp.canInventory)
		{
			inventory[selectedInv] = pickedUp;
		}
	}

	public void InvSwapBegin(int i)
	{
		mainscript.s.RefreshInventory();
		// The same guards as InvSwitchTo apply, and a hold that already swapped does nothing more.
		if ((inHandP != null && pickedUp != null && inventory[i] != null) || (pickedUp != null && base.transform.GetComponentInParent<pickupable>() == pickedUp) || swappedInventory)
		{
			return;
		}
		// Progress is checked before it is added to, so the swap fires on the call after reaching
		// 1. For example, a gain of 2 needs about half a second of holding.
		if (inventorySwapValue < 1f)
		{
			inventorySwapValue += inventorySwapGain * dt;
		}
		else
		{
			InvSwapTo(i);
		}
	}

	public void InvSwapTo(int i)
	{
		mainscript.s.RefreshInventory();
		// Marks the hold as used, so the key release does not switch slots and further holding
		// does not swap again.
		swappedInventory = true;
		inventorySwapValue = 0f;
		InvStore(selectedInv);
		Sinv = inventory[selectedInv];
		// Exchanges the selected slot's contents with slot i. selectedInv itself stays the same.
		inventory[selectedInv] = inventory[i];
		inventory[i] = Sinv;
		if (inventory[i] != null)
		{
			// inIninventory stores a 1-based slot number, so slot 0 is written as 1.
			inventory[i].inIninventory = i + 1;
		}
		// Brings out whatever item now sits in the selected slot.
		InvUnStore(selectedInv);
	}
}
