/*
 * FStart gathers the item's own components, slots and colliders once; CanPickup, Pickup and the
 * layer methods call it first, so they work before Unity's Start has run. Pickup, Drop, Stored and
 * UnStored change the holding flags, the rigidbody and the collider layers, and they end with
 * SyncInventory, which sends the new state only when connected. A physics lock drops the rigidbody
 * reference and keeps an RBStore from which UnPhysicsLock adds a rigidbody again; for a ragdoll
 * the lock is spread over all of its pickupables. OnDestroy and Drop2 take the item out of the
 * local player's hands and inventory.
 */
using System;
using UnityEngine;

// The component every carryable item has. It holds the item's other components for the player's
// pickup, hand, inventory, wear and mount code (fpscontroller), the physics lock state (mountStuff),
// the crafted state (partslotscript, attachablescript) and the item's hand and recenter poses.
public class pickupable : MonoBehaviour
{
    [Header("Settings")]
    public bool canInventory = true;
    public bool canHoldRightHand = true;
    public bool canPickupItself;
    public bool cantPickupWhileSitting;
    public bool cantPickupWhileMount;
    public bool dontMount;
    public bool dontMountTillPickup;
    public bool doubleHand;
    public bool noRot;
    public bool moveWithRot;
    public Transform ScrollPos;
    public Transform RightHandPos;
    public Transform LeftHandPos;
    public bool disableRHFix;
    public Vector3 RHP;
    public Vector3 RHR;
    public bool useRecenter;
    public Vector3 recenterPos;
    public float recenterDist;
    public bool useRecenterRot;
    public Vector3 recenterRot;
    public GameObject disableThisWhenStored;
    public Sprite invImg;

    [Header("Set in script")]
    public bool started;
    public bool pickedUp;
    public bool inRightHand;
    /// <summary>
    /// 0 when not stored, otherwise the slot number that Stored set.
    /// </summary>
    public int inIninventory;
    public bool crafted;
    /// <summary>
    /// Starts far in the past so a new item never counts as just dropped.
    /// </summary>
    public float DroppedTime = -1000f;
    public Rigidbody RB;
    /// <summary>
    /// Used to add a rigidbody again through AddRB once the current one is gone; a new one is made
    /// each time a physics lock takes the item.
    /// </summary>
    public mainscript.RBStore RBs;
    public mountStuff physlock;
    /// <summary>
    /// Restored by UnPhysicsLock only if the item still hangs under the lock.
    /// </summary>
    public Transform parentBeforeMount;
    /// <summary>
    /// The item's own solid colliders, each with a layerScript, whose layers changeLayer and
    /// resetLayer switch.
    /// </summary>
    public layerScript[] cols;
    public partslotscript[] slots;

    public tosaveitemscript tosave;
    public massScript mass;
    public partscript part;
    public partconditionscript condition;
    public tankscript tank;
    public weaponscript weapon;
    public ammoscript ammo;
    public ediblescript edible;
    public usablescript usable;
    public wearable wear;
    public attachablescript attach;
    public cigiscript cigi;
    public computerscript computer;
    public drotkefescript drotkefe;
    public gumiscript gumi;
    public headlightscript headlight;
    public meleeweaponscript melee;
    public meterscript meter;
    public ragdollchildpos ragdoll;
    public sprayscript spray;
    public spricniscript spricni;
    public tavcsoscript tavcso;
    public tubescript tube;
    public wheelscript wheel;

    // Whether the item lies inside a vehicle interior volume (an interiorscript trigger).
    public bool inInterior
    {
        get
        {
            // A zero-radius sphere tests only the item's pivot point; Collide includes trigger
            // colliders, which is what the interior volumes are.
            foreach (Collider c in Physics.OverlapSphere(transform.position, 0f, Physics.AllLayers, QueryTriggerInteraction.Collide))
            {
                if (c.GetComponent<interiorscript>() != null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    private void Start()
    {
        FStart();
    }

    public void FStart()
    {
        // Guarded, so the many callers can call it again and again while the work runs only once.
        if (started)
        {
            return;
        }
        started = true;
        if (tosave == null) tosave = GetComponent<tosaveitemscript>();
        if (RB == null) RB = GetComponent<Rigidbody>();
        // The rigidbody is recorded before anything can remove it.
        if (RB != null && RBs == null) RBs = new mainscript.RBStore(RB);
        if (mass == null) mass = GetComponent<massScript>();
        // Every item ends up with a massScript, set from the rigidbody's mass, or 1 when it has no
        // rigidbody.
        if (mass == null)
        {
            mass = gameObject.AddComponent<massScript>();
            mass.P = this;
            mass.SetMass(RB != null ? RB.mass : 1f);
        }
        // Own keeps an item mounted inside this one from lending its components: a wheelscript on
        // a wheel mounted under this item stays the wheel's.
        if (part == null) part = Own<partscript>();
        if (condition == null) condition = Own<partconditionscript>();
        if (tank == null) tank = Own<tankscript>();
        if (weapon == null) weapon = Own<weaponscript>();
        if (ammo == null) ammo = Own<ammoscript>();
        if (edible == null) edible = Own<ediblescript>();
        if (usable == null) usable = Own<usablescript>();
        if (wear == null) wear = Own<wearable>();
        if (attach == null) attach = Own<attachablescript>();
        if (cigi == null) cigi = Own<cigiscript>();
        if (computer == null) computer = Own<computerscript>();
        if (drotkefe == null) drotkefe = Own<drotkefescript>();
        if (gumi == null) gumi = Own<gumiscript>();
        if (headlight == null) headlight = Own<headlightscript>();
        if (melee == null) melee = Own<meleeweaponscript>();
        if (meter == null) meter = Own<meterscript>();
        if (spray == null) spray = Own<sprayscript>();
        if (spricni == null) spricni = Own<spricniscript>();
        if (tavcso == null) tavcso = Own<tavcsoscript>();
        if (tube == null) tube = Own<tubescript>();
        if (wheel == null) wheel = Own<wheelscript>();
        if (ragdoll == null)
        {
            ragdollchildpos r = GetComponentInParent<ragdollchildpos>(true);
            // The ragdoll is taken only if its list of pickupables holds this item.
            if (r != null && r.ps != null && Array.IndexOf(r.ps, this) >= 0)
            {
                ragdoll = r;
            }
        }
        if (disableThisWhenStored == null)
        {
            // By default storing hides the whole item.
            disableThisWhenStored = gameObject;
        }
        if (slots == null || slots.Length == 0)
        {
            // Only slots and colliders that belong to this item, not to items inside it; values
            // set in the inspector are kept when they are not empty.
            slots = Array.FindAll(GetComponentsInChildren<partslotscript>(true), Mine);
        }
        if (cols == null || cols.Length == 0)
        {
            // Trigger colliders are left out; every solid one gets a layerScript, added where
            // missing and then bound back to this item.
            Collider[] found = Array.FindAll(GetComponentsInChildren<Collider>(true), c => !c.isTrigger && Mine(c));
            cols = new layerScript[found.Length];
            for (int i = 0; i < found.Length; i++)
            {
                cols[i] = found[i].GetComponent<layerScript>();
                if (cols[i] == null)
                {
                    cols[i] = found[i].gameObject.AddComponent<layerScript>();
                }
            }
        }
        foreach (layerScript l in cols)
        {
            if (l != null)
            {
                l.p = this;
                l.FStart();
            }
        }
    }

    // A component of this item: on it or below it, but not on another item inside it (a mounted part).
    private T Own<T>() where T : Component
    {
        foreach (T c in GetComponentsInChildren<T>(true))
        {
            if (Mine(c))
            {
                return c;
            }
        }
        return null;
    }

    private bool Mine(Component c)
    {
        // Walks up from the component, and the first pickupable met decides, so a component under
        // a nested item belongs to that item. Reaching the root without one gives false.
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            pickupable p = t.GetComponent<pickupable>();
            if (p != null)
            {
                return p == this;
            }
        }
        return false;
    }

    public bool CanPickup()
    {
        FStart();
        // Not while disabled, worn or in an inventory slot, nor while tosave.OtherInChargeItem()
        // reports true.
        if (!enabled || isweared() || inIninventory != 0)
        {
            return false;
        }
        if (tosave != null && tosave.OtherInChargeItem())
        {
            return false;
        }
        return true;
    }

    public bool isweared()
    {
        return wear != null && wear.wearing;
    }

    // The item is being taken: out of its physics lock, free to mount again later.
    public void Pick()
    {
        UnPhysicsLock();
        dontMountTillPickup = false;
    }

    // The local player picked the item up (fpscontroller.Pickup).
    public void Pickup()
    {
        FStart();
        Pick();
        // It is detached first, so it leaves whatever it was attached to before it gets physics.
        if (attach != null && attach.attached)
        {
            attach.Detach();
        }
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB == null)
        {
            // With no rigidbody left, one is added from RBs when one was recorded, otherwise
            // through mainscript.AddRB.
            RB = RBs != null ? RBs.AddRB(gameObject) : mainscript.AddRB(gameObject);
        }
        if (tosave != null && tosave.buried)
        {
            tosave.UnBury();
        }
        pickedUp = true;
        RB.isKinematic = false;
        RB.useGravity = false;
        changeLayer(mainscript.pickedUpLayer);
        if (syncScript.IsConnected() && syncScript.s != null)
        {
            syncScript.s.Pickedup(this);
        }
        SyncInventory();
    }

    public void Drop()
    {
        Drop(Vector3.zero);
    }

    // The player let go of the item (fpscontroller.Drop, DropFromInv): it falls, thrown by _force.
    public void Drop(Vector3 _force)
    {
        pickedUp = false;
        inRightHand = false;
        DroppedTime = Time.time;
        resetLayer();
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            // A buried item stays kinematic when dropped; any other falls with gravity, and a
            // nonzero _force is applied as an impulse.
            RB.isKinematic = tosave != null && tosave.buried;
            RB.useGravity = true;
            if (_force != Vector3.zero)
            {
                RB.AddForce(_force, ForceMode.Impulse);
            }
        }
        SyncInventory();
    }

    // Destroyed while held (the last bite of a food): the local player's hands and inventory let go of it.
    private void OnDestroy()
    {
        fpscontroller pl = mainscript.s != null ? mainscript.s.player : null;
        if (pl == null || !gameObject.scene.isLoaded)
        {
            return;
        }
        // Unlike Drop2, this does not unparent, take off worn items or refresh the inventory
        // display.
        if (pl.pickedUp == this)
        {
            pl.Drop(true);
        }
        if (pl.inHandP == this)
        {
            pl.inHandP = null;
        }
        // Entries are set to null rather than removed, so the other slots keep their positions.
        for (int i = 0; i < pl.inventory.Count; i++)
        {
            if (pl.inventory[i] == this)
            {
                pl.inventory[i] = null;
            }
        }
    }

    // The item is going away (breakablescript.Break): the local player lets go of it however he holds it.
    public void Drop2()
    {
        fpscontroller pl = mainscript.s != null ? mainscript.s.player : null;
        if (pl != null)
        {
            if (pl.pickedUp == this)
            {
                pl.Drop(true);
            }
            // An item held in the hand is unparented from it.
            if (pl.inHandP == this)
            {
                pl.inHandP = null;
                transform.parent = null;
            }
            for (int i = 0; i < pl.inventory.Count; i++)
            {
                if (pl.inventory[i] == this)
                {
                    pl.inventory[i] = null;
                }
            }
            // A worn item is taken off only if the player's worn list really holds this one.
            if (isweared() && pl.weared != null && Array.IndexOf(pl.weared, this) >= 0)
            {
                pl.TakeOff(this, true);
            }
            mainscript.s.RefreshInventory();
        }
        // A stored item is unparented, shown again and marked as not stored before it falls, so
        // Drop acts on a visible, free object.
        if (inIninventory != 0)
        {
            transform.parent = null;
            if (disableThisWhenStored != null)
            {
                disableThisWhenStored.SetActive(true);
            }
            UnStored();
        }
        Drop();
    }

    // Put in inventory slot _slot (1-4) by fpscontroller.InvStore.
    public void Stored(int _slot)
    {
        inIninventory = _slot;
        if (tube != null)
        {
            tube.Store(_slot);
        }
        SyncInventory();
    }

    public void UnStored()
    {
        inIninventory = 0;
        if (tube != null)
        {
            tube.UnStore();
        }
        SyncInventory();
    }

    // Tells the other players how the item is held now (hand, inventory, worn, picked up or nothing).
    public void SyncInventory()
    {
        if (!syncScript.IsConnected())
        {
            return;
        }
        // Looked up here because this can run before FStart.
        if (tosave == null)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        if (tosave != null)
        {
            if (tosave.useThisForPos == null)
            {
                // A null useThisForPos is taken to mean tosave is not set up yet, so FInit runs
                // before the position update.
                tosave.FInit();
            }
            tosave.ForcePosUpd(true, false, true);
        }
    }

    // Sends the item's pose relative to its local parent (a physics lock, a slot's item).
    public void SendLocalPos(uint _parentID, int _childID, Transform _parent)
    {
        if (tosave == null)
        {
            tosave = GetComponent<tosaveitemscript>();
        }
        if (tosave == null || _parent == null)
        {
            return;
        }
        // The pose is measured from useThisForPos when set, else from the item itself, and it is
        // kept on tosave even when not connected. E.g. a parent at (0, 0, 10) with no rotation and
        // the item at (1, 0, 10) give (1, 0, 0).
        Transform t = tosave.useThisForPos != null ? tosave.useThisForPos : transform;
        tosave.syncLocalLastPos = _parent.InverseTransformPoint(t.position);
        // The rotation relative to the parent, as Euler angles: the inverse of the parent's
        // rotation times the item's.
        tosave.syncLocalLastRot = (Quaternion.Inverse(_parent.rotation) * t.rotation).eulerAngles;
        if (syncScript.IsConnected())
        {
            syncScript.s.SendItemPosLocal(_parentID, tosave.idInSave, _childID, tosave.syncLocalLastPos, tosave.syncLocalLastRot);
        }
    }

    // Stored by a mountStuff (mountStuff.Store has parented the item and removed its rigidbody, or froze the ragdoll).
    public void PhysLock(mountStuff _lock)
    {
        physlock = _lock;
        // For a ragdoll the lock is set on every pickupable it lists, and the rigidbodies are left
        // alone.
        if (ragdoll != null)
        {
            foreach (pickupable p in ragdoll.ps)
            {
                if (p != null)
                {
                    p.physlock = _lock;
                }
            }
            return;
        }
        if (RB != null)
        {
            // Records the rigidbody so UnPhysicsLock can add it again, then drops the reference.
            RBs = new mainscript.RBStore(RB);
            RB = null;
        }
    }

    // Leaves the physics lock: back to the parent it had, with its rigidbody again.
    public void UnPhysicsLock()
    {
        if (physlock == null)
        {
            return;
        }
        // Kept in a local because physlock is cleared before the mass update at the end.
        mountStuff m = physlock;
        cantPickupWhileMount = false;
        if (ragdoll != null)
        {
            ragdoll.UnFreeze();
            foreach (pickupable p in ragdoll.ps)
            {
                if (p != null)
                {
                    // Every ragdoll part leaves the lock's stored list, not only this item.
                    m.stored.Remove(p);
                    p.physlock = null;
                    p.cantPickupWhileMount = false;
                }
            }
        }
        else
        {
            // The item is reparented only while still under the lock, so an item already moved
            // elsewhere keeps its new parent.
            if (transform.parent == m.transform)
            {
                transform.parent = parentBeforeMount;
            }
            m.stored.Remove(this);
            if (RB == null)
            {
                RB = GetComponent<Rigidbody>();
            }
            // A crafted or worn item gets no rigidbody back and stays without one.
            if (RB == null && !crafted && !isweared())
            {
                RB = RBs != null ? RBs.AddRB(gameObject) : mainscript.AddRB(gameObject);
            }
        }
        physlock = null;
        // The lock's mass is recomputed after the item has left its stored list.
        if (m.mass != null)
        {
            m.mass.Upd();
        }
    }

    // Applies the crafted state (mounted in a slot or attached) and, with _sync, tells the other players.
    public void Crafted(bool _sync)
    {
        // A crafted item can be neither held nor locked, so it leaves the lock's stored list;
        // leaving the crafted state stamps DroppedTime instead.
        if (crafted)
        {
            pickedUp = false;
            if (physlock != null)
            {
                physlock.stored.Remove(this);
                physlock = null;
            }
        }
        else
        {
            DroppedTime = Time.time;
        }
        // Only parts are synced: becoming crafted sends a forced craft update, and leaving it
        // sends a part-slot message with the save id.
        if (_sync && syncScript.IsConnected() && tosave != null && part != null)
        {
            if (crafted)
            {
                tosave.ForceCraftUpd();
            }
            else
            {
                syncScript.s.SendPartSlot(tosave.idInSave);
            }
        }
    }

    // Attached or detached (attachablescript): crafted while attached or mounted in a slot.
    public void RefreshCrafted(bool _attached, bool _sync)
    {
        // E.g. a part that is detached but still mounted in a slot stays crafted.
        crafted = _attached || (part != null && part.slot != null);
        Crafted(_sync);
    }

    public void changeLayer(int _layer)
    {
        FStart();
        // Each layerScript's FStart runs before its layer changes.
        foreach (layerScript l in cols)
        {
            if (l != null)
            {
                l.FStart();
                l.gameObject.layer = _layer;
            }
        }
    }

    public void resetLayer()
    {
        FStart();
        foreach (layerScript l in cols)
        {
            // Only started layerScripts are restored, each to its defLayer.
            if (l != null && l.started)
            {
                l.gameObject.layer = l.defLayer;
            }
        }
    }
}
