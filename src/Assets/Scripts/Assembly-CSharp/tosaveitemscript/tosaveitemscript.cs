/*
 * Main MonoBehaviour for a saveable world item: it caches the item's component scripts, handles
 * burying and distance freezing of its rigidbody, and drives multiplayer position sync.
 * ThisOneInCharge decides control by combining the remote hold flags, host status, local holding
 * and a car activity ranking. ForcePosUpd then picks a player-relative, parent-local or global
 * message. SyncAll pushes the full item state, and RandomSpawned fills ammo, condition and fluid
 * values for newly spawned items. Start calls FInit, which fills in P, useThisForPos and
 * useThisForDistance for the sync code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Steamworks;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using System.Reflection.Emit;
using UnityEngine.UI;
using UnityEngine.XR.Management;
using UnityEngine.Networking;

public partial class tosaveitemscript : MonoBehaviour
{
		[Header("Settings")]
		public List<string> searchtags;
		/// <summary>
		/// Read by FStart: the first flag adds a scaleDestroyScript only while reduced gibs is on,
		/// the second always does.
		/// </summary>
		public bool scaleDestroyOnStartIfReducedGibs;
		public bool scaleDestroyOnStart;
		/// <summary>
		/// Time of the last UpdBuried step; it limits burial steps to one per frame.
		/// </summary>
		private float buryLastUpdTime;
		public bool buried;
		public float unburiedTime;
		/// <summary>
		/// Scratch state that IsBuriedRay reuses across calls.
		/// </summary>
		private Collider[] buryRayCols;
		private float buryLowestPointOfObj;
		private float buryCurrentPoint;
		private bool buryHitSame;
		private Collider buryLowestCol;
		private RaycastHit[] buryhit;
		private tosaveitemscript hitTosave;
		/// <summary>
		/// Running smooth-move coroutine; SmoothMove stops it before starting a new one.
		/// </summary>
		public Coroutine smove;
		public int lastASD;
		/// <summary>
		/// Previous and newest received samples; SmoothMove passes both to the interpolation
		/// coroutine.
		/// </summary>
		public smoothSyncClass ssLast;
		public smoothSyncClass ssCurrent;
		[Space(10f)]
		[Header("Set in script")]
		public bool dontUnparent;
		public bool manualStart;
		public Transform useThisForDistance;
		public Transform useThisForPos;
		/// <summary>
		/// Key in the save registry; also the base for sub-component IDs and the item ID in every
		/// sync message.
		/// </summary>
		public uint idInSave;
		/// <summary>
		/// Item database index; used to pick the ragdoll prefab and sent with global poses.
		/// </summary>
		public int id;
		public tankscript[] randomizetanks;
		/// <summary>
		/// Set by FStart; it blocks a second start and decides whether OnDestroy cleans up.
		/// </summary>
		public bool started;
		public bool loaded;
		public bool fixStackoverflow;
		/// <summary>
		/// World position recorded in Start.
		/// </summary>
		public Vector3 startPos;
		public Rigidbody RB;
		public pickupable P;
		public partconditionscript[] partconditions;
		public ammoscript ammo;
		public weaponscript weapon;
		public tankscript[] tanks;
		public tankcapscript[] tankcapscripts;
		public partslotscript[] partslotscripts;
		public partscript part;
		public usablescript[] usables;
		public radioscript radio;
		public meterscript meter;
		public carscript car;
		public enginescript engine;
		public attachablescript attachable;
		public attachTargetscript[] attachTargets;
		public attachgripscript attachgrip;
		public seatscript[] seats;
		public nyulscript nyul;
		public ragdollchildpos ragdollPos;
		public busdoorscripts busdoorscript;
		public colorscript[] colors;
		public objSlideOnColliderScript slideOnCollider;
		public rendszamscript rendszam;
		public randomTypeSelector[] randoms;
		public door_rot[] door_rots;
		public ginlampscript ginlamp;
		public wearable wear;
		public ediblescript food;
		public playermodeloutfitscript outfit;
		public randomScaleScript[] randomScales;
		public thumbleweedScript thumbleweed;
		public newAiScript npc;
		public paintingScript painting;
		public List<mirrorscript> mirrorsStart;
		public List<mountStuff> physLocks;
		public breakablescript breakable;
    public spawnInBoxScript spawnBox;
		public bool debugprint;
		public bool dontSyncOnSpawn;
		private holdType lht;
		private Transform sendParent;
		private Vector3 sendv;
		private Vector3 sendav;
		/// <summary>
		/// Cached result of the last GetLocalPosParent call.
		/// </summary>
		public tosaveitemscript localPosParent;
		/// <summary>
		/// Pose at the last send; HasToSync compares the current pose against it.
		/// </summary>
		public Vector3 syncLastPos;
		public Vector3 syncLastRot;
		/// <summary>
		/// Last world pose received from the network and when it arrived; MultiUpd uses them to
		/// detect drift.
		/// </summary>
		public Vector3 gotSyncLastPos;
		public Vector3 gotSyncLastRot;
		public float gotSyncTime;
		public uint gotSyncLocalParentID;
		/// <summary>
		/// Parent-local pose compared against in HasToSendSyncLocal.
		/// </summary>
		public Vector3 syncLocalLastPos;
		public Vector3 syncLocalLastRot;
		/// <summary>
		/// Last received parent-local pose and parent ID, set by GotSyncLocal; gotSyncLocal picks
		/// which received pose MultiUpd checks.
		/// </summary>
		public Vector3 gotSyncLocalLastPos;
		public Vector3 gotSyncLocalLastRot;
		public bool gotSyncLocal;
		public Outline outline;
		/// <summary>
		/// Set while another player holds the item in each way; any of them makes OtherInChargeItem
		/// true.
		/// </summary>
		public bool mppickedup;
		public bool mpequipped;
		public bool mpstored;
		public bool mpweared;
		/// <summary>
		/// Last result of ThisOneInCharge.
		/// </summary>
		public bool deguThisInCharge;
		/// <summary>
		/// Last CarWhatDoing value as an int.
		/// </summary>
		public int currentWhatDoing;
		/// <summary>
		/// In the carWhatDoing order, 2 is justHost, so only justHost or a higher rank can take
		/// charge of a car.
		/// </summary>
		public static int carWhatDoingLowerLimit=2;
		public static float carWhatDoingTimeLimit=1f;

		/// <summary>
		/// Makes the rigidbody kinematic so the item stays in place, marks it buried and refreshes
		/// the outline so it can take the buried colour.
		/// </summary>
		public void Bury()
		{
				if (RB == null)
				{
						RB = GetComponent<Rigidbody>();
				}
				if (RB != null)
				{
						RB.isKinematic = true;
				}
				buried = true;
				UpdOutline();
		}

		/// <summary>
		/// Records unburiedTime only when the item really was buried, so IsRecentlyUnburied stays
		/// false for items that were never buried.
		/// </summary>
		public void UnBury()
		{
				if (buried)
				{
						unburiedTime = Time.time;
				}
				if (RB == null)
				{
						RB = GetComponent<Rigidbody>();
				}
				if (RB != null)
				{
						RB.isKinematic = false;
				}
				buried = false;
				UpdOutline();
		}

		/// <summary>
		/// Freezes the rigidbody without touching buried, so DistUnFreezeRB can tell the two apart.
		/// </summary>
		public void DistFreezeRB()
		{
				if (RB != null)
				{
						RB.isKinematic = true;
				}
		}

		/// <summary>
		/// Buried items and items in the right hand stay kinematic; all others are unfrozen.
		/// </summary>
		public void DistUnFreezeRB()
		{
				if (RB != null && !buried)
				{
						if (P == null)
						{
								RB.isKinematic = false;
						}
						else if (!P.inRightHand)
						{
								RB.isKinematic= false;
						}
				}
		}

		/// <summary>
		/// True for one second after UnBury ran on a buried item.
		/// </summary>
		public bool IsRecentlyUnburied()
		{
				return Time.time<unburiedTime + 1f;
		}

		/// <summary>
		/// Raises the item by shovel speed times frame time and then rechecks burial; e.g. speed 2
		/// at 0.02 s per frame lifts it 0.04 units. The time guard skips a repeat call in the same
		/// frame.
		/// </summary>
		public void UpdBuried(float _shovelSpeed)
		{
				if (Time.time - buryLastUpdTime < Time.deltaTime)
				{
						return;
				}
				buryLastUpdTime=Time.time;
				base.transform.position+=Vector3.up * Time.deltaTime * _shovelSpeed;
				IsBuriedRay();
		}

		/// <summary>
		/// A buried item whose rigidbody has become non-kinematic counts as dug out and is
		/// unburied; otherwise the ray test decides.
		/// </summary>
		public bool IsBuried()
		{
				if (buried)
				{
						if (RB == null)
						{
								RB = GetComponent<Rigidbody>();
						}
						if (RB != null && !RB.isKinematic)
						{
								UnBury();
								return false;
						}
						return IsBuriedRay();
				}
				return false;
		}

		/// <summary>
		/// Casts a ray down from the pivot and finds the lowest point of the item's own solid
		/// colliders, skipping disabled ones, triggers, layer 9 and wheel colliders. A hit below
		/// that point on anything other than the item itself, the player or another buried item
		/// unburies the item and returns false. If every hit is excluded, the item stays buried.
		/// </summary>
		public bool IsBuriedRay()
		{
				buryhit = Physics.RaycastAll(base.transform.position, Vector3.down);
				// Sorted so hits are checked nearest first.
				buryhit = buryhit.OrderBy((RaycastHit x) => x.distance).ToArray();
				buryRayCols = GetComponentsInChildren<Collider>();
				buryLowestPointOfObj = float.MaxValue;
				Collider[] array = buryRayCols;
				foreach (Collider collider in array)
				{
						if (collider.enabled && !collider.isTrigger && collider.gameObject.layer!=9 && !(collider.GetComponent<WheelCollider>() != null))
						{
								// ClosestPoint toward a point 10000 units below gives this
								// collider's lowest reachable y.
								buryCurrentPoint = collider.ClosestPoint(base.transform.position + Vector3.down * 10000f).y;
								if (buryCurrentPoint < buryLowestPointOfObj)
								{
										buryLowestPointOfObj=buryCurrentPoint;
										buryLowestCol=collider;
								}
						}
				}
				foreach (RaycastHit raycastHit in buryhit)
				{
						buryHitSame=false;
						Collider[] array2 = buryRayCols;
						foreach (Collider collider2 in array2)
						{
								if (raycastHit.collider == collider2)
								{
										buryHitSame=true;
										break;
								}
						}
						// Skips hits on the item's own colliders, on the player, or at or above
						// the item's lowest point.
						if (buryHitSame || raycastHit.collider.GetComponentInParent<fpscontroller>() != null || !(raycastHit.point.y < buryLowestPointOfObj))
						{
								continue;
						}
						hitTosave=raycastHit.transform.GetComponent<tosaveitemscript>();
						// A surface below the item's lowest point that is not another buried item
						// means the item sits above ground.
						if (hitTosave == null || (hitTosave != null && !hitTosave.buried))
						{
								UnBury();
								return false;
						}
				}
				return true;
		}

		/// <summary>
		/// Stops any running interpolation, moves the newest sample to last and stores the new one
		/// as current. Inactive objects can't run coroutines, so they are placed at the new pose at
		/// once.
		/// </summary>
		public void SmoothMove(Vector3 lpos, Quaternion lrot, Transform _parent)
		{
				if (smove != null)
				{
						StopCoroutine(smove);
				}
				ssLast=ssCurrent;
				ssCurrent=new smoothSyncClass(Time.unscaledTime, lpos, lrot, _parent);
				// A previous sample with no parent, which includes the default empty sample, is
				// replaced by the new one, so both ends of the blend are the same.
				if (ssLast.parent == null)
				{
						ssLast=ssCurrent;
				}
				if (base.gameObject.activeInHierarchy)
				{
						smove=StartCoroutine(syncScript.s.SmoothMove(this, ssLast, ssCurrent));
				}
				else
				{
						syncScript.s.SetPosRotL(this, ssCurrent.pos, ssCurrent.rot, ssCurrent.parent);
				}
		}

		/// <summary>
		/// Skips objects under mainscript. Otherwise it registers with a childmoverscript parent,
		/// then detaches from the parent unless dontUnparent is set or it is a part sitting in a
		/// partslotscript.
		/// </summary>
		private void Awake()
		{
				if (GetComponentInParent<mainscript>()!=null)
				{
						return;
				}
				if (base.transform.parent != null && base.transform.parent.GetComponent<childmoverscript>() != null)
				{
						base.transform.parent.GetComponent<childmoverscript>().childs.Add(base.transform);
				}
				if (base.transform.parent != null && !dontUnparent)
				{
						if (part == null || (part != null && base.transform.parent.GetComponent<partslotscript>() == null))
						{
								base.transform.parent = null;
						}
				}
		}

		/// <summary>
		/// Records the spawn position and runs FInit; FStart runs here only for manualStart items.
		/// </summary>
		private void Start()
		{
				startPos = base.transform.position;
				FInit();
				if (manualStart)
				{
						FStart();
				}
		}

		/// <summary>
		/// Called from Start and again from FStart; the null checks keep values already set.
		/// Falling back to this transform means the sync code always has a pose source.
		/// </summary>
		public void FInit()
		{
				if (RB == null)
				{
						RB = GetComponent<Rigidbody>();
				}
				if (RB != null && buried)
				{
						RB.isKinematic = true;
				}
				if (P == null)
				{
						P = GetComponent<pickupable>();
				}
				for (int i = 0; i < tankcapscripts.Length; i++)
				{
						tankcapscripts[i].FStart();
				}
				if (useThisForDistance == null)
				{
						useThisForDistance = base.transform;
				}
				if (useThisForPos == null)
				{
						useThisForPos = base.transform;
				}
		}

		/// <summary>
		/// Does nothing while the save data still holds this ID; otherwise runs PreDestroy.
		/// </summary>
		public void Remove()
		{
				if (savedatascript.s.data.items.ContainsKey(idInSave))
				{
						return;
				}
				PreDestroy();
		}

		/// <summary>
		/// A tumbleweed whose wall check fails is left alone. Otherwise the item goes to the
		/// far-stuff list and each physics lock releases what it stores.
		/// </summary>
		public void PreDestroy()
		{
				if (thumbleweed != null && !thumbleweed.CheckWalls())
				{
						return;
				}
				savedatascript.s.AddToFarStuff(this);
				foreach (mountStuff physLock in physLocks)
				{
						physLock.Unstore();
				}
		}

		/// <summary>
		/// Clearing started on quit keeps OnDestroy from sending removal messages and changing the
		/// registry during shutdown.
		/// </summary>
		private void OnApplicationQuit()
		{
				started = false;
		}

		/// <summary>
		/// Skips objects whose scene is not loaded. For started items, the host tells the other
		/// clients to remove the item, and every client drops it from the registry.
		/// </summary>
		private void OnDestroy()
		{
				if (!base.gameObject.scene.isLoaded)
				{
						return;
				}
				if (started)
				{
						if (syncScript.IsHost())
						{
								syncScript.s.SendRemoveItem(idInSave);
						}
						if (savedatascript.s.items.ContainsKey(idInSave))
						{
								savedatascript.s.items.Remove(idInSave);
						}
				}
		}

		/// <summary>
		/// True when the item is neither in a part slot nor attached.
		/// </summary>
		public bool HasNoAttachment()
		{
				if ((part == null || (part != null && part.slot == null)) && (attachable == null || (attachable != null && !attachable.attached)))
				{
						return true;
				}
				return false;
		}

		public void Refresh()
		{
				if (attachable != null)
				{
						attachable.Refresh();
				}
		}

		/// <summary>
		/// An item the local player holds, carries or wears always needs sync. Otherwise sync is
		/// needed when the position moved more than syncPosLimit or any Euler axis differs by more
		/// than syncRotLimit. The raw difference is used, so with a limit of 1 a turn from 359 to 1
		/// degrees counts as 358.
		/// </summary>
		public bool HasToSync(Vector3 _pos1, Vector3 _pos2, Vector3 _rot1, Vector3 _rot2)
		{
			if (!WouldSendPlayerItemPos(sendEvenIfNotInteracting: false))
			{
				float magnitude=(_pos1 - _pos2).magnitude;
				if (magnitude <= syncScript.s.syncPosLimit && Mathf.Abs(_rot1.x - _rot2.x) <=  syncScript.s.syncRotLimit && Mathf.Abs(_rot1.y - _rot2.y) <= syncScript.s.syncRotLimit && Mathf.Abs(_rot1.z - _rot2.z) <= syncScript.s.syncRotLimit)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares the current pose in the parent's space with the last sent local pose; false
		/// when there is no local parent.
		/// </summary>
		public bool HasToSendSyncLocal()
		{
				localPosParent = GetLocalPosParent();
				if (localPosParent != null)
				{
						if (!HasToSync(localPosParent.transform.InverseTransformPoint(useThisForPos.position), syncLocalLastPos, (Quaternion.Inverse(localPosParent.transform.rotation) * useThisForPos.rotation).eulerAngles, syncLocalLastRot))
						{
								return false;
						}
						return true;
				}
				return false;
		}

		/// <summary>
		/// Order: attach target, then physics-lock parent (only while the lock actually stores this
		/// pickup), then the item that owns the part slot.
		/// </summary>
		public tosaveitemscript GetLocalPosParent()
		{
				if (attachable != null && attachable.attached && attachable.targetTosave != null)
				{
						return attachable.targetTosave;
				}
				if (P != null && P.physlock != null && P.physlock.parentTosave != null && P.physlock.stored.Contains(P))
				{
						return P.physlock.parentTosave;
				}
				if (part != null && part.slot != null && part.slot.tosaveitem != null)
				{
						return part.slot.tosaveitem;
				}
				return null;
		}

		/// <summary>
		/// Encodes the child spot: a physics lock ID is returned as is, a slot ID as -100 minus the
		/// ID (slot 3 gives -103), and -1 means none.
		/// </summary>
		public int GetLocalChildID(pickupable _p)
		{
				if (_p == null)
				{
						return -1;
				}
				if (_p.physlock != null)
				{
						return _p.physlock.id;
				}
				if (_p.part != null && _p.part.slot != null)
				{
						return -100 - _p.part.slot.id;
				}
				return -1;
		}

		/// <summary>
		/// Reverses the slot encoding: -103 + 100 = -3, absolute value 3.
		/// </summary>
		public int GetSlotID(int _id)
		{
				return Mathf.Abs(_id + 100);
		}

		public void StartUpd()
		{
		}

		/// <summary>
		/// Checked in order: right hand, inventory slots 1 to 4, worn, picked up; any other
		/// inventory value falls through to the next checks.
		/// </summary>
		public holdType GetHoldType()
		{
				if (P != null)
				{
						if (P.inRightHand)
						{
								return holdType.equiped;
						}
						if (P.inIninventory != 0)
						{
								switch (P.inIninventory)
								{
								case 1:
										return holdType.inventory1;
								case 2:
										return holdType.inventory2;
								case 3:
										return holdType.inventory3;
								case 4:
										return holdType.inventory4;
								}
						}
						if (P.isweared())
						{
								return holdType.weared;
						}
						if (P.pickedUp)
						{
								return holdType.pickedup;
						}
				}
				return holdType.nothing;
		}

		/// <summary>
		/// True for any of the four inventory hold types.
		/// </summary>
		public bool isStored(holdType _ht)
		{
				if (_ht != holdType.inventory1 && _ht != holdType.inventory2 && _ht != holdType.inventory3)
				{
						return _ht == holdType.inventory4;
				}
				return true;
		}

		/// <summary>
		/// Without P this is always false. With P, it is true when the caller forces it or the item
		/// is picked up, in the right hand, worn or in inventory.
		/// </summary>
		public bool WouldSendPlayerItemPos(bool sendEvenIfNotInteracting)
		{
				if (P != null)
				{
					if(!sendEvenIfNotInteracting && !P.pickedUp)
					{
						if (!P.inRightHand)
						{
							if (!P.isweared())
							{
								if (P.inIninventory == 0)
								{
									return false;
								}
							}
						}
					}
					return true;
				}
				return false;
		}

		/// <summary>
		/// Stores the current pose as the last sent pose, then sends it. Non-car items send only
		/// when unparented, forced, locally parented or held. Held items are sent relative to a
		/// player bone; others go relative to their local parent or in world space, each with
		/// velocity. Cars always send a world pose with their activity rank, plus velocity, which
		/// is zero while picked up. The ragdoll is synced last either way.
		/// </summary>
		public void ForcePosUpd(bool sendPosIfHasParent, bool forceGlobal, bool sendEvenIfNotInteracting)
		{
				syncLastPos = useThisForPos.position;
				syncLastRot = useThisForPos.eulerAngles;
				if (car == null)
				{
						if (base.transform.parent == null || sendPosIfHasParent || HasToSendSyncLocal() || (P != null && (P.pickedUp || sendEvenIfNotInteracting || P.inRightHand || P.isweared() || P.inIninventory != 0)))
						{
							if (WouldSendPlayerItemPos(sendEvenIfNotInteracting))
							{
									// forceGlobal adds a world pose and velocity before the
									// player-relative message.
									if (forceGlobal)
									{
											syncScript.s.SendItemPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot);
											if (RB == null)
											{
													RB = GetComponent<Rigidbody>();
											}
											if (RB != null)
											{
													syncScript.s.SendItemVelocity(idInSave, RB.velocity, RB.angularVelocity);
											}
									}
									lht = GetHoldType();
									// Worn items use the head target, equipped ones the hand, and
									// any other held item the body.
									if (P.isweared())
									{
											sendParent = mainscript.s.player.anim.HHTarget;
									}
									else if (P.inRightHand)
									{
											sendParent = mainscript.s.player.Th;
									}
									else
									{
											sendParent = mainscript.s.player.BodyRot;
									}
									// Velocities are zeroed first, so a missing rigidbody sends
									// zeros and no stale values.
									if (RB == null)
									{
											sendv = Vector3.zero;
											sendav = Vector3.zero;
											RB = GetComponent<Rigidbody>();
									}
									if (RB != null)
									{
											sendv = RB.velocity;
											sendav = RB.angularVelocity;
									}
									// Position and rotation are converted into sendParent's local
									// space.
									syncScript.s.SendItemPosPlayer(idInSave, RB != null, sendParent.InverseTransformPoint(syncLastPos), (Quaternion.Inverse(sendParent.rotation) * Quaternion.Euler(syncLastRot)).eulerAngles, lht, sendv, sendav);
							}
							else
							{
									// Items not held by the local player go parent-relative when a
									// local parent exists and global was not forced; otherwise
									// they go in world space.
									localPosParent = GetLocalPosParent();
									if (!forceGlobal && localPosParent != null)
									{
											P.SendLocalPos(localPosParent.idInSave, GetLocalChildID(P), localPosParent.transform);
									}
									else
									{
											syncScript.s.SendItemPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot);
									}
									if (RB == null)
									{
											RB = GetComponent<Rigidbody>();
									}
									if (RB != null)
									{
											syncScript.s.SendItemVelocity(idInSave, RB.velocity, RB.angularVelocity);
									}
							}
						}
				}
				else
				{
						// Cars carry the local activity rank so the receiver can compare ranks.
						currentWhatDoing=(int)CarWhatDoing();
						syncScript.s.SendCarPosGlobal(idInSave, id, mainscript.GlobalFromUnityPos(syncLastPos), syncLastRot, currentWhatDoing);
						if (RB == null)
						{
								RB = GetComponent<Rigidbody>();
						}
						if (RB != null)
						{
								// A car picked up by the local player sends zero velocity.
								if (P == null || (P != null && !P.pickedUp))
								{
										syncScript.s.SendCarVelocity(idInSave, RB.velocity, RB.angularVelocity, currentWhatDoing);
								}
								else
								{
										syncScript.s.SendCarVelocity(idInSave, Vector3.zero, Vector3.zero, currentWhatDoing);
								}
						}
				}
				SyncRagdoll();
		}

		/// <summary>
		/// Applies a received world pose at once and keeps it for the drift check in MultiUpd.
		/// </summary>
		public void GotSync(Vector3 _pos, Vector3 _rot)
		{
				gotSyncLocal = false;
				gotSyncLastPos = _pos;
				gotSyncLastRot = _rot;
				useThisForPos.position = _pos;
				useThisForPos.rotation = Quaternion.Euler(_rot);
				UpdGotSyncTime();
		}

		/// <summary>
		/// Only stores the received local pose and time; it does not move the item.
		/// </summary>
		public void GotSyncLocal(uint _parentID, Vector3 _lpos, Vector3 _lrot)
		{
				gotSyncLocalParentID = _parentID;
				gotSyncLocalLastPos = _lpos;
				gotSyncLocalLastRot = _lrot;
				gotSyncLocal = true;
				UpdGotSyncTime();
		}

		public void UpdGotSyncTime()
		{
				gotSyncTime = Time.time;
		}

		/// <summary>
		/// Turns the outline off and after half a second applies the current setting again.
		/// </summary>
		private IEnumerator UpdOutline2()
		{
				yield return new WaitForSeconds(0.5f);
				OutlineOff();
				UpdOutline();
		}

		/// <summary>
		/// The outline follows a global settings flag.
		/// </summary>
		public void UpdOutline()
		{
				if (kaposztaleves.s.settings.bacon)
				{
						OutlineOn();
				}
				else
				{
						OutlineOff();
				}
		}

		private void OutlineOff()
		{
				if (outline != null)
				{
						outline.enabled = false;
				}
		}

		/// <summary>
		/// Only pickups, NPCs, nyul and randomFlyer objects get outlines, and the Outline component
		/// is added on first use. Colour, mode and width come from mainscript.
		/// </summary>
		private void OutlineOn()
		{
				if (P == null && npc == null && nyul == null && GetComponent<randomFlyer>() == null)
				{
						return;
				}
				if (outline == null)
				{
						outline = base.gameObject.AddComponent<Outline>();
				}
				// Buried takes precedence over weapon, then NPC, then the default style.
				if (buried)
				{
						outline.OutlineColor = mainscript.s.devBuriedOutlineColor;
						outline.OutlineMode = mainscript.s.devBuriedOutlineMode;
						outline.OutlineWidth = mainscript.s.devBuriedOutlineWidth;
				}
				else if (weapon != null || (P != null && P.melee != null))
				{
						outline.OutlineColor = mainscript.s.devWeaponOutlineColor;
						outline.OutlineMode = mainscript.s.devWeaponOutlineMode;
						outline.OutlineWidth = mainscript.s.devWeaponOutlineWidth;
				}
				else if (npc != null || nyul != null || GetComponent<randomFlyer>() != null)
				{
						outline.OutlineColor = mainscript.s.devNpcOutlineColor;
						outline.OutlineMode = mainscript.s.devNpcOutlineMode;
						outline.OutlineWidth = mainscript.s.devNpcOutlineWidth;
				}
				else
				{
						outline.OutlineColor = mainscript.s.devOutlineColor;
						outline.OutlineMode = mainscript.s.devOutlineMode;
						outline.OutlineWidth = mainscript.s.devOutlineWidth;
				}
				outline.enabled = true;
		}

		public void SyncRagdoll()
		{
				if (!(ragdollPos == null))
				{
						syncScript.s.SendRagdoll(idInSave, useThisForPos, ragdollPos);
				}
		}

		/// <summary>
		/// True when the local player is in this car or has picked the item up; MultiUpd then
		/// schedules the extra sends.
		/// </summary>
		public bool MoreUpd()
		{
				if (car != null && mainscript.s.player != null && mainscript.s.player.Car == car)
				{
						return true;
				}
				if (P != null && P.pickedUp)
				{
						return true;
				}
				return false;
		}

		/// <summary>
		/// Never in charge while another player holds the item; otherwise in charge as host, as a
		/// local holder or with a high enough car rank.
		/// </summary>
		public bool ThisOneInCharge()
		{
				deguThisInCharge= (!OtherInChargeItem() && (syncScript.IsHost() || ThisOneInChargeItem() || ThisOneInChargeCar()));
				return deguThisInCharge;
		}

		/// <summary>
		/// For ragdolls, holding any one of their pickups counts.
		/// </summary>
		public bool ThisOneInChargeItem()
		{
				if (ragdollPos != null)
				{
						pickupable[] array = ragdollPos.ps;
						foreach (pickupable p in array)
						{
								if (ThisOneInChargeItem(p))
								{
										return true;
								}
						}
						return false;
				}
				return ThisOneInChargeItem(P);
		}

		public bool ThisOneInChargeItem(pickupable _p)
		{
				if (_p!=null && (_p.pickedUp || (mainscript.s.player != null && (mainscript.s.player.inventory.Contains(_p) || mainscript.s.player.inHandP == _p || _p.isweared()))))
				{
						return true;
				}
				return false;
		}

		/// <summary>
		/// True when any remote hold flag is set.
		/// </summary>
		public bool OtherInChargeItem()
		{
				if (!mppickedup && !mpequipped && !mpstored)
				{
						return mpweared;
				}
				return true;
		}

		/// <summary>
		/// A remote car activity older than one second of real time is reset to nothing, so a
		/// remote player who stops sending no longer blocks control.
		/// </summary>
		public bool ThisOneInChargeCar()
		{
				if (car == null)
				{
						return false;
				}
				if (Time.realtimeSinceStartup - car.lastMultiWhatDoingTime >1f)
				{
						car.lastMultiWhatDoing= carWhatDoing.nothing;
				}
				return ThisOneInChargeCar(car.lastMultiWhatDoing);
		}

		/// <summary>
		/// In charge when the local rank is at least justHost and above the remote rank; e.g. local
		/// driving (6) beats remote shotgun (4), but equal ranks give false on both sides.
		/// </summary>
		public bool ThisOneInChargeCar(carWhatDoing _whatdoing)
		{
				if (car == null)
				{
						return false;
				}
				currentWhatDoing=(int)CarWhatDoing();
				if (currentWhatDoing >= carWhatDoingLowerLimit && currentWhatDoing > (int)_whatdoing)
				{
						return true;
				}
				return false;
		}

		/// <summary>
		/// Ranks the local player's involvement with this car in enum order: driver seat, the other
		/// listed seat, pushing, picked up; otherwise justHost for host or single player, else
		/// nothing.
		/// </summary>
		public carWhatDoing CarWhatDoing()
		{
				if (car == null)
				{
						return carWhatDoing.notCar;
				}
				if (mainscript.s.player != null)
				{
						if (mainscript.s.player.seat != null && car == mainscript.s.player.seat.Car)
						{
								if (mainscript.s.player.seat.driverSeat0)
								{
										return carWhatDoing.driving;
								}
								if (mainscript.s.player.seat.driverSeat1)
								{
										return carWhatDoing.shotgun;
								}
						}
						if (mainscript.s.player.pushgripping && mainscript.s.player.pushgrip != null && mainscript.s.player.pushgrip.car == car)
						{
								return carWhatDoing.pushgripping;
						}
						if (P != null && mainscript.s.player.pickedUp == P)
						{
								return carWhatDoing.pickedup;
						}
				}
				if (syncScript.IsHostOrSingle())
				{
						return carWhatDoing.justHost;
				}
				return carWhatDoing.nothing;
		}

		/// <summary>
		/// Full state broadcast: the forced world pose goes first, then each subsystem sends its
		/// own state. Returns at once for inactive objects.
		/// </summary>
		public void SyncAll()
		{
			if (!this.gameObject.activeInHierarchy)
			{
				return;
			}
				ForcePosUpd(sendPosIfHasParent: true, forceGlobal: true, sendEvenIfNotInteracting: false);
				ForceCraftUpd();
				ForceUsableUpd();
				ForcePartConditionUpd();
				ForceTanksUpd();
				CarUpdMultiSendAll();
				ForceAttachableUpd();
				BusDoorUpd();
				LicensePlateUpd();
				RandomTypesUpd();
				FoodUpd();
				AmmoUpd();
				WeaponUpd();
				ColorUpd();
				BreakableUpd();
				if (npc != null)
				{
						npc.SyncState(true);
				}
				if (physLocks != null)
				{
						for (int i = 0; i < physLocks.Count; i++)
						{
								physLocks[i].SyncStored();
						}
				}
		}

    /// <summary>
    /// Sends the slot the part sits in, by POI IDs when setidpoi is set, otherwise by the slot
    /// owner's save ID.
    /// </summary>
    public void ForceCraftUpd()
    {
      if (part != null)
      {
        if (part.slot != null)
        {
          if (part.slot.setidpoi)
          {
            syncScript.s.SendPartSlot(idInSave, part.slot.poigenid, part.slot.poiid, part.slot.id);
            return;
          }
          syncScript.s.SendPartSlot(idInSave, part.slot.tosaveid, part.slot.id);
        }
      }
    }
    
    public void ForceUsableUpd()
    {
      if (usables!=null)
      {
        for (int i = 0; i < usables.Length; i++)
        {
          usables[i].SyncMulti(syncinmulti: true);
        }
      }
    }
    
    public void ForceAttachableUpd()
    {
      if (attachable != null)
      {
        attachable.SendMulti();
      }
    }
    
    /// <summary>
    /// Sends one message per condition entry, keyed by its array index.
    /// </summary>
    public void ForcePartConditionUpd()
    {
			if (!this.gameObject.activeInHierarchy)
			{
				return;
			}
	    if (partconditions!=null)
	    {
	      for (int i = 0; i < partconditions.Length; i++)
	      {
	         syncScript.s.SendPartCondition(idInSave, i, partconditions[i].state, partconditions[i].state2, partconditions[i].state3, partconditions[i].slectedRandomTipus, partconditions[i].color);
	      }
	    }
    }
    
    public void ForceTanksUpd()
    {
      if (tanks!=null)
      {
        for (int i = 0; i < tanks.Length; i++)
        {
          tanks[i].SyncMulti();
        }
      }
    }

    public void CarUpdMultiSendAll()
    {
      if (car!=null)
      {
        car.UpdMultiSendAll();
      }
    }

    public void BusDoorUpd()
    {
      if (busdoorscript != null)
      {
        busdoorscript.SendMulti();
      }
    }
    
    public void LicensePlateUpd()
    {
      if (rendszam != null)
      {
        rendszam.SendMulti();
      }
    }
    
    public void RandomTypesUpd()
    {
			if (!this.gameObject.activeInHierarchy)
			{
				return;
			}
	    if (randoms!=null)
      {
        for (int i = 0; i < randoms.Length; i++)
        {
          randoms[i].SendMulti();
        }
      }
    }

    public void FoodUpd()
    {
      if (food != null)
      {
        food.UpdMulti();
      }
    }

    public void AmmoUpd()
    {
      if (ammo != null)
      {
        ammo.SendAmmoMulti();
      }
    }

    public void WeaponUpd()
    {
      if (weapon != null)
      {
        weapon.SWeapon();
      }
    }

    public void ColorUpd()
    {
      if (colors!=null)
      {
        for (int i = 0; i < colors.Length; i++)
        {
          colors[i].SColor();
        }
      }
    }
    
    public void BreakableUpd()
    {
      if (breakable != null)
      {
        syncScript.s.SendBreakable(idInSave, breakable.health, breakable.shootHealth, breakable.explosionHealth);
      }
    }

		/// <summary>
		/// Applies the ranges from a spawn entry. Ammo gets a random int in [fr1, fr2), condition
		/// gets ir1..ir2, and tank fluids follow the entry's overrides unless the tank keeps its
		/// default fluid. Food gets a random hp and part index.
		/// </summary>
		public void RandomSpawned(newRandomStuffSpawnScript.item _item)
		{
				if (ammo != null && GetComponent<sprayscript>() == null)
				{
						ammo.SetIntAmmo(UnityEngine.Random.Range((int)_item.fr1, (int)_item.fr2));
						// Integer Range excludes the top, and equal bounds return that value; a
						// roll above max, or a single-value range, is rolled again from the ammo's
						// own range.
						if (ammo.GetAmmo() > ammo.max || (_item.fr1 == _item.fr2))
						{
								if (ammo.floatOrInt)
								{
										ammo.SetFloatAmmo(UnityEngine.Random.Range(ammo.ammoRmin, ammo.ammoRmax));
								}
								else
								{
										ammo.SetIntAmmo((int)UnityEngine.Random.Range(ammo.ammoRmin, ammo.ammoRmax));
								}
						}
				}
				if (partconditions != null && partconditions.Length != 0 && partconditions[0] != null)
				{
						partconditions[0].randomStart = true;
						// With no entry range and no script range, the condition defaults to 0..4.
						if (_item.ir1 == 0 && _item.ir2 == 0)
						{
								if (partconditions[0].randomMin == 0 && partconditions[0].randomMax == 0)
								{
										partconditions[0].randomMin = 0;
										partconditions[0].randomMax = 4;
								}
						}
						else
						{
								partconditions[0].randomMin = _item.ir1;
								partconditions[0].randomMax = _item.ir2;
						}
				}
				if (tanks != null && tanks.Length != 0 && tanks[0] != null)
				{
						if (!tanks[0].alwaysDefaultFluid)
						{
								if (_item.overrideFluidAmount)
								{
										// A positive minimum fluid sets emptyChance to -1.
										if (_item.minFluid > 0f)
										{
												tanks[0].emptyChance = -1f;
										}
										tanks[0].minFluid = _item.minFluid;
										tanks[0].maxFluid = _item.maxFluid;
								}
								if (_item.overrideFluidType)
								{
										tanks[0].randomFluids = _item.fluids;
										tanks[0].noMixedFluids = _item.noMixedFluids;
								}
								if (_item.overrideMixChance)
								{
										tanks[0].mixChance = _item.mixChance;
								}
						}
						tanks[0].RandomFluid();
						foreach (tankscript otherTank in tanks[0].otherTanks)
						{
								otherTank.RandomFluid();
						}
				}
				if (randomizetanks != null)
				{
						tankscript[] array = randomizetanks;
						foreach (tankscript tankscript in array)
						{
								tankscript.RandomFluid();
						}
				}
				if (food != null)
				{
						food.hp = UnityEngine.Random.Range(0f, 1f);
						// Integer Range excludes the top, so with 5 parts the index is 0 to 2; a
						// negative result from a very short part list is clamped to 0.
						food.index = UnityEngine.Random.Range(0, food.parts.Length - 2);
						if (food.index < 0)
						{
								food.index = 0;
						}
				}
		}

		/// <summary>
		/// Default spawn: ammo is set to max, the condition range becomes 0..1 if unset, and the
		/// first tank is filled with mixing off. Engines and coolant tanks use emptyChance 1, all
		/// other tanks 0.
		/// </summary>
		public void RandomSpawned()
		{
				if (ammo != null && GetComponent<sprayscript>() == null)
				{
						if (ammo.floatOrInt)
						{
								ammo.SetFloatAmmo(ammo.max);
						}
						else
						{
								ammo.SetIntAmmo((int)ammo.max);
						}
				}
				if (partconditions != null && partconditions.Length != 0 && partconditions[0] != null)
				{
						partconditions[0].randomStart = true;
						if (partconditions[0].randomMin == 0 && partconditions[0].randomMax == 0)
						{
								partconditions[0].randomMin = 0;
								partconditions[0].randomMax = 1;
						}
				}
				if (tanks != null && tanks.Length != 0 && tanks[0] != null)
				{
						// Engines and coolant tanks get emptyChance 1, other tanks 0.
						if (engine != null || GetComponent<coolantTankscript>() != null)
						{
								tanks[0].emptyChance = 1f;
						}
						else
						{
								tanks[0].emptyChance = 0f;
						}
						tanks[0].mixChance = 0f;
						tanks[0].RandomFluid();
						foreach (tankscript otherTank in tanks[0].otherTanks)
						{
								otherTank.RandomFluid();
						}
				}
				if (randomizetanks != null)
				{
						tankscript[] array = randomizetanks;
						foreach (tankscript tankscript in array)
						{
								tankscript.RandomFluid();
						}
				}
		}

		/// <summary>
		/// One interpolation sample: time, pose, and the parent that the pose is relative to.
		/// </summary>
		[Serializable]
		public struct smoothSyncClass
		{
				public float tim;
				public Vector3 pos;
				public Quaternion rot;
				public Transform parent;

				public smoothSyncClass(float _tim, Vector3 _pos, Quaternion _rot, Transform _parent)
				{
						tim = _tim;
						pos = _pos;
						rot = _rot;
						parent = _parent;
				}

				/// <summary>
				/// Blends two samples: poses relative to a parent are first turned into world
				/// space, so samples with different parents can be mixed. Unclamped lerp allows
				/// factors outside 0..1. The result pose is in world space and takes _next's
				/// parent. Changes to _last and _next affect only these by-value copies.
				/// </summary>
				public smoothSyncClass(smoothSyncClass _last, smoothSyncClass _next, float _lerpUnclampedTime, float _lerpUnclampedPos)
				{
						tim = Mathf.LerpUnclamped(_last.tim, _next.tim, _lerpUnclampedTime);
						if (_last.parent != null)
						{
								_last.pos = _last.parent.TransformPoint(_last.pos);
								_last.rot = _last.parent.rotation * _last.rot;
						}
						if (_next.parent != null)
						{
								_next.pos = _next.parent.TransformPoint(_next.pos);
								_next.rot = _next.parent.rotation * _next.rot;
						}
						pos = Vector3.LerpUnclamped(_last.pos, _next.pos, _lerpUnclampedPos);
						rot = Quaternion.LerpUnclamped(_last.rot, _next.rot, _lerpUnclampedPos);
						parent = _next.parent;
				}
		}

		/// <summary>
		/// Order matters: ThisOneInChargeCar compares these as integers, so later values outrank
		/// earlier ones.
		/// </summary>
		public enum carWhatDoing
		{
				notCar,
				nothing,
				justHost,
				pickedup,
				shotgun,
				pushgripping,
				driving
		}

		/// <summary>
		/// Sent in player-relative position messages; isStored treats the four inventory values as
		/// stored.
		/// </summary>
		public enum holdType
		{
				nothing,
				pickedup,
				equiped,
				weared,
				inventory1,
				inventory2,
				inventory3,
				inventory4
		}
}
