/*
 * Mounts a part object under this slot's transform and detaches it again. Mounting stores and
 * removes the part's rigidbody, parents and poses it, toggles an indicator object, and refreshes
 * the owning item's mass and car wheel lock size; detaching reverses these steps. On Start the
 * slot waits one frame, may run a random type selector or instantiate a replacement part, then
 * FStart2 mounts whatever part is assigned or found among its children. CanCraft decides whether a
 * candidate part's type strings fit the slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class partslotscript : MonoBehaviour
{
	public List<usablescript> usables;
	public bool fixDt;
	/// <summary>
	/// Offset from the slot position where a detached part is placed when fixDt is set.
	/// </summary>
	public Vector3 VfixDt;
	public bool fixDtR;
	/// <summary>
	/// Absolute euler angles given to a detached part when fixDt is set.
	/// </summary>
	public Vector3 VfixDtR;
	public int id;
	public tosaveitemscript tosaveitem;
	public pickupable pick;
	public bool cantCraft;
	public bool cantUnCraft;
	public GameObject InstalledG;
	/// <summary>
	/// InstalledG is shown while a part is mounted, or while the slot is empty when inverse is set.
	/// </summary>
	public bool inverse;
	public partscript part;
	public Transform T;
	/// <summary>
	/// Drop pose for a detached part; its rotation is then turned by the part's
	/// localRotationAfterMount.
	/// </summary>
	public Transform DT;
	public List<mainscript.partstuff> S;
	public bool disableCollidersOnCraft;
	public string[] maintipus;
	public string[] tipus;
	public bool debug;
	public partscript tempStartPart;
	public int poigenid;
	public Vector3d poiid;
	public bool setid;
	public bool setidpoi;
	public uint tosaveid;
	massScript mass;
	public randomTypeSelector randomTypeToStart;
	public bool enableSpawnProperPart;
	public GameObject properPart;
	public List<randomPart> randomParts;
	[Serializable]
	public class randomPart
	{
		public GameObject prefab;
		public float chance;
	}
	public void FStart2()
	{
		if (T == null)
		{
			T = transform;
		}
		if (part == null)
		{
			tempStartPart = T.GetComponentInChildren<partscript>();
			if (tempStartPart != null)
			{
				part = tempStartPart;
			}
		}
		if (part != null)
		{
			// Sync is requested only when the part is not yet linked to this slot, for example one
			// found among the children.
			Craft(part, part.slot != this);
			part.FStart();
			return;
		}
		if (InstalledG != null)
		{
			InstalledG.SetActive(inverse);
		}
	}
	void Start()
	{
		FStart();
	}
	public void FStart()
	{
		StartCoroutine(DoSpawnStart());
	}
	IEnumerator DoSpawnStart()
	{
		// Spawning is deferred to the next frame.
		yield return null;
		SpawnPart();
	}
	/// <summary>
	/// The POI-based overload sets both setidpoi and setid; the save-id overload below sets only
	/// setid.
	/// </summary>
	public void SetID(int _poigenid, Vector3d _poiid, int _index)
	{
		poigenid = _poigenid;
		poiid = _poiid;
		id = _index;
		setidpoi = true;
		setid = true;
	}
	public void SetID(uint _tosaveid, int _index)
	{
		tosaveid = _tosaveid;
		id = _index;
		setid = true;
	}
	public void Craft(partscript p, bool _sync)
	{
		if (InstalledG != null)
		{
			InstalledG.SetActive(!inverse);
		}
		if (p.p.RB == null)
		{
			p.p.RB = p.p.GetComponent<Rigidbody>();
		}
		if (p.p.RB != null)
		{
			// Rigidbody settings are kept in RBs so UnCraft can rebuild the body with AddRB;
			// without a body the part follows the slot.
			p.p.RBs = new mainscript.RBStore(p.p.RB);
			Destroy(p.p.RB);
		}
		// A part with a separate pivot hangs under that pivot, so mount position and rotation
		// apply to the pivot.
		if (p.T != null)
		{
			p.T.parent = T;
			p.transform.parent = p.T;
		}
		else
		{
			p.T = p.transform;
			p.transform.parent = T;
		}
		p.T.localPosition = Vector3.zero;
		p.T.localEulerAngles = p.localRotationAfterMount;
		p.p.crafted = true;
		p.slot = (this);
		part = p;
		p.Crafted(true);
		p.p.Crafted(_sync);
		if (tosaveitem == null)
		{
			tosaveitem = GetComponentInParent<tosaveitemscript>();
		}
		if (mass == null && tosaveitem != null)
		{
			mass = tosaveitem.GetComponent<massScript>();
		}
		if (mass != null)
		{
			mass.Upd();
		}
		if (tosaveitem != null && tosaveitem.car != null)
		{
			tosaveitem.car.UpdWheelLockSize();
		}
		// Colliders are also disabled when this object's pickupable part sits in a slot flagged
		// disableCollidersOnCraft.
		bool _cBC = false;
		if (pick != null)
		{
			if (pick.part != null)
			{
				if (pick.part.slot != null)
				{
					_cBC = pick.part.slot.disableCollidersOnCraft;
				}
			}
		}
		if (disableCollidersOnCraft | _cBC)
		{
			// Colliders of parts mounted in the part's own slots are disabled too, one level deep.
			foreach (layerScript item in p.p.cols)
			{
				item.GetComponent<Collider>().enabled = false;
			}
			foreach (partslotscript item in p.p.slots)
			{
				if (item != null)
				{
					if (item.part != null)
					{
						foreach (layerScript item2 in item.part.p.cols)
						{
							item2.GetComponent<Collider>().enabled = false;
						}
					}
				}
			}
		}
		if (usables != null)
		{
			for (int i = 0; i < usables.Count; i++)
			{
				if (usables[i].turnable)
				{
					usables[i].UpdTurnState(false);
				}
			}
		}
	}
	public bool UnCraft(bool _sync)
	{
		return UnCraft(false, _sync);
	}
	public bool UnCraft(bool _fallOff, bool _sync)
	{
		// Manual removal is refused while the part's cover slot holds a part; falling off skips
		// this check and blocks remounting until pickup.
		if (!_fallOff)
		{
			if (part.cover_CantCraftIfCovered != null)
			{
				if (part.cover_CantCraftIfCovered.part != null)
				{
					return false;
				}
			}
		}
		else
		{
			if (part != null)
			{
				part.p.dontMountTillPickup = true;
			}
		}
		if (part != null)
		{
			part.Crafted(false);
		}
		if (InstalledG != null)
		{
			InstalledG.SetActive(inverse);
		}
		bool _cBC = false;
		if (pick != null)
		{
			if (pick.part != null)
			{
				if (pick.part.slot != null)
				{
					_cBC = pick.part.slot.disableCollidersOnCraft;
				}
			}
		}
		if (disableCollidersOnCraft | _cBC)
		{
			foreach (layerScript item in part.p.cols)
			{
				item.GetComponent<Collider>().enabled = true;
			}
			foreach (partslotscript item in part.p.slots)
			{
				if (item != null)
				{
					if (item.part != null)
					{
						foreach (layerScript item2 in item.part.p.cols)
						{
							item2.GetComponent<Collider>().enabled = true;
						}
					}
				}
			}
		}
		// The part is unparented first so the drop pose below is set in world space.
		part.transform.parent = null;
		if (DT != null)
		{
			part.T.position = DT.position;
			part.T.rotation = DT.rotation;
			part.T.Rotate(part.localRotationAfterMount);
		}
		// fixDt overrides any DT position and replaces the rotation with VfixDtR.
		if (fixDt)
		{
			part.T.position = T.position + VfixDt;
		}
		if (fixDt)
		{
			part.T.eulerAngles = VfixDtR;
		}
		// Restores the pivot under the part root, undoing the mount hierarchy.
		if (part.T != part.transform)
		{
			part.T.parent = part.transform;
		}
		part.p.RB = (part.p.RBs.AddRB(part.p.gameObject));
		part.p.crafted = false;
		part.p.resetLayer();
		part.slot = (null);
		part.p.Crafted(_sync);
		part = (null);
		if (tosaveitem == null)
		{
			tosaveitem = GetComponentInParent<tosaveitemscript>();
		}
		if (tosaveitem != null)
		{
			if (mass == null)
			{
				mass = tosaveitem.GetComponent<massScript>();
			}
		}
		if (mass != null)
		{
			mass.Upd();
		}
		if (tosaveitem != null && tosaveitem.car != null)
		{
			tosaveitem.car.UpdWheelLockSize();
		}
		return true;
	}
	/// <summary>
	/// Requires an empty slot. Main types pass when either list is empty or they share a string;
	/// then a shared tipus string is needed, e.g. slot {"a"} and part {"b","a"} match. An empty
	/// tipus list never matches.
	/// </summary>
	public bool CanCraft(partscript PP)
	{
		if (part != null)
		{
			return false;
		}
		bool _mainok = false;
		if (maintipus.Length < 1 || PP.maintipus.Length < 1)
		{
			_mainok = true;
		}
		else
		{
			foreach (var item in maintipus)
			{
				foreach (var item2 in PP.maintipus)
				{
					if (item == item2)
					{
						_mainok = true;
					}
				}
			}
		}
		if (_mainok == true)//found main tipus there
		{
			foreach (var item in tipus)
			{
				foreach (var item2 in PP.tipus)
				{
					if (item == item2)
					{
						if (PP.cover_CantCraftIfCovered == null)
						{
							return true;
						}
						else
						{
							if (PP.cover_CantCraftIfCovered.part == null)
							{
								return true;
							}
							else
							{
								return false;
							}
						}
					}
				}
			}
		}
		return false;
	}
	public void SpawnPart()
	{
		if (randomTypeToStart != null)
		{
			randomTypeToStart.FStart();
			if (part != null)
			{
				part.tosaveitem.FStart();
			}
		}
		if (enableSpawnProperPart && part == null && properPart != null)
		{
			// The database item with properPart's save id is instantiated, not properPart itself.
			GameObject _p = Instantiate(itemdatabase.s.Item(properPart.GetComponent<tosaveitemscript>().id));
			part = _p.GetComponent<partscript>();
			tosaveitemscript _obj = part.GetComponent<tosaveitemscript>();
			if (_obj != null)
			{
				_obj.FStart();
			}
		}
		FStart2();
	}
}
