/*
 * Parents loose pickupable items that rest inside a box-shaped zone to this object, freezing their
 * physics, and optionally locks vehicles that sit in it. Each check scans the zone twice, keeps
 * only colliders present in both scans, filters them by item state and drop time, then calls
 * Store, which reparents the item and removes its rigidbody. CanStore decides from the
 * physics-lock setting, the storage type and the attached slots and usables whether the zone may
 * hold items at all; when it may not, Unstore releases everything. Update repeats this once per
 * second unless onlyManual is set, and the stored and storedcars lists track what has been taken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mountStuff : MonoBehaviour
{
    /// <summary>
    /// Vehicles that FreezeUpdVehicle never locks, checked by NotInIgnoreCar.
    /// </summary>
    public carscript[] ignoreCars;
    public bool noPhysicsLock;
    public bool onlyManual;
    public bool dontLockIfPickedUp;
    /// <summary>
    /// Seconds an item must have been dropped before it can be stored; shared by all instances.
    /// </summary>
    private static float neededDropTime = 1f;
    public pickupable Pick;
    public tosaveitemscript parentTosave;
    public partslotscript[] slot;
    public usablescript[] susable;
    public enum storageType
    { 
    glovestore,//0
    basket,//1
    insideRack,//2
    trunk,//3
    engineBay,//4
    passengerRoom,//5
    outsideRack,//6
    outside,//7
    hide,//8
    forcedOn,//9
    }

    /// <summary>
    /// Selects which branch of the CanStore table applies to this zone.
    /// </summary>
    public storageType sType;

    public BoxCollider col;
    public GameObject visual;
    public List<pickupable> stored = new List<pickupable>();
    public List<carscript> storedcars = new List<carscript>();

    /// <summary>
    /// Time of the last automatic check; Update waits until at least one second has passed since
    /// it.
    /// </summary>
    private float lastSensed;
    private float minMag = 0.010000001f;

    /// <summary>
    /// cols holds the newest overlap result and lastcols the one before it; an item is stored only
    /// when it appears in both.
    /// </summary>
    public Collider[] cols;
    public Collider[] lastcols;

    public massScript mass;
    /// <summary>
    /// Cached child count; MassUpd recomputes mass only when the real child count differs from this
    /// value.
    /// </summary>
    private int childCount;

    private Transform colParentTransform;
    public uint tosaveid;
    public int id;


    bool started;
    /// <summary>
    /// Unity calls this, but FStart may also be called earlier by other code; the started flag
    /// makes the second call do nothing.
    /// </summary>
    private void Start()
    {
        FStart();
    }
    public void FStart()
    {
        if (started)
        {
            return;
        }
        started = true;
        if (visual != null)
        {
            visual.SetActive(false);
        }

        mass = GetComponentInParent<massScript>();
        // Scan measures the zone from col's parent, so col must be assigned before FStart runs.
        colParentTransform = col.transform.parent;

        // Runs QuickFreeze for the first three frames so that items already placed in the zone are
        // captured right after spawn.
        StartCoroutine(StartFreeze());
    }
    /// <summary>
    /// tosaveid and the index id identify this zone when stored items send their local position for
    /// syncing.
    /// </summary>
    public void SetID(uint _tosaveid, int _index)
    {
        tosaveid = _tosaveid;
        id = _index; 
    }
    private IEnumerator StartFreeze()
    {
        for(int i = 0; i < 3; i++)
        {
            QuickFreeze(true);
            yield return null;
        }
    }

    /// <summary>
    /// Builds the overlap box from col: the centre is the parent position plus col's local position
    /// and centre turned into the parent's orientation, and the half extents are size times local
    /// scale times 0.5; for example, size (2,1,1) at scale (1,1,1) gives half extents (1,0.5,0.5).
    /// </summary>
    public void Scan()
    {
        cols = Physics.OverlapBox(colParentTransform.position + colParentTransform.TransformDirection(col.transform.localPosition+col.center),
            new Vector3(col.size.x*col.transform.localScale.x, col.size.y * col.transform.localScale.y, col.size.z * col.transform.localScale.z) * 0.5f,
            col.transform.rotation, mainscript.s.mountLayerMask);
    }
    /// <summary>
    /// Runs one storage pass immediately; with _prescan true, cols is refreshed first, so FreezeUpd
    /// compares two fresh scans taken in the same call.
    /// </summary>
    public void QuickFreeze(bool _prescan)
    {
        if(_prescan)
        {
            Scan();
        }
        if(CanStore())
        {
            FreezeUpd();
        }
        else
        {
            Unstore();
        }
        MassUpd();
    }
    /// <summary>
    /// Moves the current scan into lastcols and scans again, so only colliders that stay in the
    /// zone across two scans are handled.
    /// </summary>
    public void FreezeUpd()
    {
        lastSensed = Time.time;
        lastcols = cols;
        Scan();
        bool hasCol;
        for (int i = 0; i < cols.Length; i++)
        {
            hasCol = false;
            for (int j = 0; j < lastcols.Length; j++)
            {
                if (cols[i] == lastcols[j])
                {
                    hasCol = true;
                    break;
                }
            }
            // Skips colliders that belong to this object's own hierarchy, so the carrier never
            // stores itself.
            if (hasCol && cols[i].transform.root != transform.root)
            {
                // A trunk zone also locks any vehicle it detects, and it does so before the item
                // checks below.
                if (sType == storageType.trunk)
                {
                    carscript c = cols[i].GetComponentInParent<carscript>();
                    if (c != null)
                    {
                        c.Lock(true);
                        if (!storedcars.Contains(c))
                        {
                            storedcars.Add(c);
                        }
                    }
                }

                pickupable p;
                layerScript l = cols[i].GetComponent<layerScript>();

                // A collider with a layerScript points to its item through l.p; if that is unset,
                // the parent pickupable is started so that l.p gets filled, and then l.p is read
                // again.
                if(l != null)
                {
                    p = l.p;
                    if (p == null)
                    {
                        p = l.GetComponentInParent<pickupable>();
                        if (p != null)
                        {
                            p.FStart();
                        }
                        p = l.p;
                    }
                }
                else
                {
                    p = cols[i].GetComponent<pickupable>();
                }
                if (p!=null && p.tosave == null)
                {
                    p.tosave = p.GetComponent<tosaveitemscript>();
                }
                // An item is stored only if it may be mounted, is not held, is not a crafted part
                // and is not attached; in multiplayer it must also not be picked up, equipped,
                // stored or worn by a remote player according to its save data.
                if (p != null && (!p.dontMount) && (!p.pickedUp) &&
                    (!p.dontMountTillPickup))
                {

                    if (p.part == null || (p.part != null && !p.crafted))
                    {
                        if (p.attach == null || (p.attach != null && !p.attach.attached))
                        {
                            if (!syncScript.IsConnected() ||
                                (syncScript.IsConnected()
                                && p.tosave != null && !p.tosave.mppickedup
                                && !p.tosave.mpequipped && !p.tosave.mpstored
                                && !p.tosave.mpweared))
                            {

                                // Example: an item dropped at time 10.2 becomes storable from time
                                // 11.2 onward.
                                if (Time.time - p.DroppedTime >= neededDropTime)
                                {
                                    Store(p, false);
                                }
                            }
                        }
                    }
                }
            }
        }
      
    }
    /// <summary>
    /// Called after each storage pass; for this reason Store raises childCount itself when it calls
    /// mass.Upd, so that its own reparenting does not trigger a second recompute here.
    /// </summary>
    public void MassUpd()
    {
        if (transform.childCount != childCount)
        {
            childCount = transform.childCount;
            if (mass != null)
            {
                mass.Upd();
            }
        }
    }
    /// <summary>
    /// Sends the local position of every stored item whose save data says it needs a sync,
    /// addressed by the parent's save id and this zone's id.
    /// </summary>
    public void SyncStored()
    {
        for (int i = 0; i < stored.Count; i++)
        {
            if (stored[i].tosave == null)
            {
                stored[i].tosave = stored[i].GetComponent<tosaveitemscript>();
            }
            if (stored[i].tosave != null && 
                parentTosave!=null && 
                stored[i].tosave.HasToSendSyncLocal())
            {
                stored[i].SendLocalPos(parentTosave.idInSave,id, parentTosave.transform);
            }
        }
    }

    private void Update()
    {
        // Runs at most once per second; with onlyManual set, only outside calls such as
        // QuickFreeze move items.
        if (!onlyManual && Time.time - lastSensed >= 1f)
        {
            lastSensed = Time.time;
            CheckStored();

            if (!noPhysicsLock)
            {
                if (CanStore())
                {
                    // When dontLockIfPickedUp is set, nothing new is stored while Pick is held,
                    // but items already stored stay in place.
                    if (!dontLockIfPickedUp || !Pick.pickedUp)
                    {
                        FreezeUpd();
                    }
                }
                else
                {
                    Unstore();

                }
            }

            // Vehicle locking reads only the local physics-lock setting, not the lobby value that
            // CanStore uses, and it applies only to trunk and passenger-room zones.
            if(settingsscript.s.S.IPhysicsLock != 0)
            if (sType == storageType.trunk 
                || sType == storageType.passengerRoom)
            {
                FreezeUpdVehicle();
            }


            MassUpd();
        }
       
        
    }
   
    
    /// <summary>
    /// With _ignoreRigidbody false, an item without a rigidbody is rejected; with it true, the item
    /// is stored anyway.
    /// </summary>
    public void Store(pickupable _p, bool _ignoreRigidbody)
    {
        if (_p == null)
        {
            return;
        }

        if (_p.RB == null)
        {
            _p.RB = _p.GetComponent<Rigidbody>();
        }
        if (!_ignoreRigidbody && _p.RB == null)
        {
            return;
        }
        // A ragdoll is stored as a whole: if any of its parts is held, or the given part was
        // dropped less than neededDropTime ago, nothing is reparented, although the part is still
        // added to stored below.
        if (_p.ragdoll != null)
        {
            bool can = true;
            foreach (pickupable p in _p.ragdoll.ps)
            {
                if (p.pickedUp || Time.time - _p.DroppedTime < neededDropTime)
                {
                    can = false;
                }
            }
            if (can)
            {
                _p.ragdoll.Freeze();
                foreach (pickupable p in _p.ragdoll.ps)
                {
                    p.parentBeforeMount = p.transform.parent;
                    p.transform.parent = transform;
                }
            }
        }
        else
        {
            // The previous parent is saved before reparenting so that the item can be restored to
            // it when it is released.
            _p.parentBeforeMount = _p.transform.parent;
            _p.transform.parent = transform;

            mainscript.RemoveRB(_p.RB);
            // Counts the new child by hand so that the next MassUpd does not see a change and call
            // mass.Upd a second time.
            childCount++;
            if (mass != null)
            {
                mass.Upd();
            }
        }

        // Only the host sends the item's position relative to the parent; clients just reparent
        // locally.
        if (syncScript.IsHost())
        {
            if (parentTosave == null)
            {
                Debug.Log(gameObject.name + " parentTosave null", gameObject);
            }

            if (_p.tosave == null)
            {
                _p.tosave = _p.GetComponent<tosaveitemscript>();
            }
            if (_p.tosave != null && parentTosave != null &&  
                _p.tosave.HasToSendSyncLocal())
            {
                _p.SendLocalPos(parentTosave.idInSave, id, parentTosave.transform);
            }
        }
        // The Contains check keeps an item from being listed twice when it is found again on a
        // later pass.
        if (!stored.Contains(_p))
        {
            stored.Add(_p);
        }
        _p.PhysLock(this);

    }

    /// <summary>
    /// Uses the same two-scan filter as FreezeUpd but handles only vehicles, skipping the ones in
    /// ignoreCars.
    /// </summary>
    public void FreezeUpdVehicle()
    {
        lastSensed = Time.time;
        lastcols = cols;
        Scan();
        bool hasCol;
        for (int i = 0; i < cols.Length; i++)
        {
            hasCol = false;
            for (int j = 0; j < lastcols.Length; j++)
            {
                if (cols[i] == lastcols[j])
                {
                    hasCol = true;
                    break;
                }
            }
            if (hasCol && cols[i].transform.root != transform.root)
            {

                carscript c = cols[i].GetComponentInParent<carscript>();
                if (c != null && NotInIgnoreCar(c))
                {

                    c.Lock(true);
                    if (!storedcars.Contains(c))
                    {
                        storedcars.Add(c);
                    }
                }

            }
        }
    }

    private bool NotInIgnoreCar(carscript _car)
    {
        if (ignoreCars != null && ignoreCars.Length > 0)
        {
            for (int i = 0; i < ignoreCars.Length; i++)
            {
                if (_car == ignoreCars[i])
                {
                    return false;
                }
            }
        }
        return true;
    }
    public bool cstore;
    private int currentSetting;
    /// <summary>
    /// Returns false when the current physics-lock level does not cover this storage type; for
    /// example, level 2 allows trunk and engineBay but not passengerRoom or outside, and forcedOn
    /// is allowed at every level.
    /// </summary>
    public bool CanStore()
    {
        cstore = false;
        currentSetting = settingsscript.s.S.IPhysicsLock;
        // Clients use the lobby's physics-lock value and fall back to the local setting if reading
        // it throws.
        if (!syncScript.IsHostOrSingle())
        {
            try
            {
                currentSetting = syncScript.GetPhysicsLock();
            }
            catch
            {
                currentSetting = settingsscript.s.S.IPhysicsLock;
                Debug.Log("CLOG Cloudn't Get Physics Lock Setting From Lobby");
            }
        }


        switch (currentSetting)
        {
            case 0://everything is false except forced on
                switch (sType)
                {
                    case storageType.glovestore: cstore = false; break;
                    case storageType.basket: cstore = false; break;
                    case storageType.insideRack: cstore = false; break;
                    case storageType.trunk: cstore = false; break;
                    case storageType.engineBay: cstore = false; break;
                    case storageType.passengerRoom: cstore = false; break;
                    case storageType.outsideRack: cstore = false; break;
                    case storageType.outside: cstore = false; break;
                    case storageType.hide: cstore = false; break;
                    case storageType.forcedOn: cstore = true; break;
                }
                break;






            case 1://outside belongings(everything)

                switch (sType)
                {
                    default://glove store, basket, inside rack, outside rack, hide
                        cstore = true;
                        break;
                    case storageType.trunk: cstore = false; break;
                    case storageType.engineBay: cstore = false; break;
                    case storageType.passengerRoom: cstore = false; break;
                    case storageType.outside: cstore = false; break;
                    case storageType.forcedOn: cstore = true; break;
                }
                break;








            case 2://belongings in vehicle(glove store, basket, racksx2, trunk, engine bay)
                switch (sType)
                {
                    default://glove store, basket, inside rack, outside rack, hide
                        cstore = true;
                        break;
                    case storageType.trunk: cstore = true; break;
                    case storageType.engineBay: cstore = true; break;
                    case storageType.passengerRoom: cstore = false; break;
                    case storageType.outside: cstore = false; break;
                    case storageType.forcedOn: cstore = true; break;
                }
                break;








            case 3://everything(including hide)
                switch (sType)
                {
                    default://glove store, basket, inside rack, trunk, engine bay, passenger room, outside rack, hide
                        cstore = true;
                        break;
                    case storageType.outside: cstore = false; break;
                    case storageType.forcedOn: cstore = true; break;
                }
                break;

        }
        // An unknown setting value matches no case, leaves cstore false and so blocks storage.
        if (!cstore)
        {
            return false;
        }
        // Every non-null slot must hold a part; an empty slot, or a part whose usable value is
        // above 0.1, blocks storage.
        if (slot != null)
        {
            for (int i = 0; i < slot.Length; i++)
            {
                if (slot[i] != null)
                {
                    if (slot[i].part != null)
                    {
                        if (slot[i].part.p.usable != null &&
                            slot[i].part.p.usable.GetValue() > 0.1f)
                        {
                            return false;
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
            }

        }
        // Any usable in susable with a value above 0.1 also blocks storage.
        if (susable != null)
        {
            for (int i = 0; i < susable.Length; i++)
            {
                if (susable[i].GetValue() > 0.1f)
                {
                    return false;
                }
            }

        }
        return true;
    }
    pickupable current;
    public void Unstore()
    {
        CheckStored();//очищает stored от удалённых
        // Always removes stored[0], so the loop ends even when an entry cannot be released; only
        // entries still parented here are unlocked, and they are buried again if the parent is
        // buried.
        while (stored.Count > 0)
        {
            current = stored[0];

            if (current != null && current.transform.parent==transform)
            {
                current.UnPhysicsLock();
                if (parentTosave.buried)
                {
                    current.tosave.Bury();
                }
            }
            if (stored.Contains(current))
            {
                stored.Remove(current);
            }
        }
    }
    /// <summary>
    /// Unlocks every tracked vehicle that still exists and empties the list; no method in this
    /// class calls it.
    /// </summary>
    public void UnstoreVehicles()
    {
        while (storedcars.Count > 0)
        {
            if (storedcars[0] != null)
            {
                storedcars[0].Lock(false);
            }
            storedcars.RemoveAt(0);
        }
    }
    /// <summary>
    /// Removes entries that were destroyed or moved to another parent; i is decremented after each
    /// removal so the element that moves into that index is not skipped.
    /// </summary>
    private void CheckStored()
    {
        for (int i = 0; i < stored.Count; i++)
        {
            if (stored[i] == null || stored[i].transform.parent != transform)
            {
                stored.RemoveAt(i);
                i--;
            }
        
            
        }
        for (int i = 0; i < storedcars.Count; i++)
        {
            if (storedcars[i] == null)
            {
                storedcars.RemoveAt(i);
                i--;
            }
        }
    }

    private void OnDestroy()
    {
        // Releases the stored items only while the scene is still loaded, so nothing is released
        // during a scene unload.
        if (gameObject.scene.isLoaded)
        {
            Unstore();
        }
    }

}
