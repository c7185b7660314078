/*
 * Runs a first-person player's item handling, bodily sounds, VR recentering, ladder climbing and
 * death/revive cycle. FStart is the setup entry point: it initialises child components, caches
 * collider materials and rigidbody constraints, spawns a hidden ragdoll, builds sensor objects and
 * loads one of three start-item sets into slots 0 to 3. Items leave storage either into the right
 * hand or into a free-carry state in front of Th, and InvStore clears whichever of those states
 * applies. On death the pre-spawned ragdoll is released and made to ignore the player's colliders;
 * Revive removes those ignore pairs, restores the cached state and spawns a fresh hidden ragdoll
 * through RagdolReset.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class fpscontroller : MonoBehaviour
{
    /// <summary>
    /// Stores slot i. If the item is in the right hand, physics and layer are restored and the hand
    /// is freed; otherwise the free-carry references are cleared. The item is then parented under
    /// TInv and its disableThisWhenStored object is hidden.
    /// </summary>
    public void InvStore(int i)
    {
        // Refresh runs before the null check, so it also happens when the slot is empty.
        mainscript.s.RefreshInventory();
        if (inventory[i] == null)
        {
            return;
        }
        if (inventory[i] == inHandP)
        {
            inHandP.inRightHand = false;
            inHandP.RB.isKinematic = false;
            // Holding sets interpolation to None (see InvUnStore), so the default from
            // mainscript.RBI() is put back here.
            inHandP.RB.interpolation = mainscript.RBI();
            inHandP.resetLayer();
            inHandP = null;
        }
        else
        {
            pickedUp = null;
            Bpickedup = false;
            TpickedUp = null;
        }
        inventory[i].transform.parent = TInv;
        inventory[i].disableThisWhenStored.gameObject.SetActive(false);
        // Stored gets a one-based number, so slot 0 passes 1.
        inventory[i].Stored(i + 1);
    }
    /// <summary>
    /// Bounds and null are checked, so any index is accepted. The item is unparented, shown again,
    /// told it is unstored and then dropped.
    /// </summary>
    private void DropFromInv(int i)
    {
        if (i < 0 || i >= inventory.Count) { return; }
        if (inventory[i] == null) { return; }
        inventory[i].transform.parent = null;
        inventory[i].disableThisWhenStored.gameObject.SetActive(true);
        inventory[i].UnStored();
        inventory[i].Drop();
        // The slot is nulled rather than removed, so the list keeps its length and the other slots
        // keep their indices while DropInventory loops over Count.
        inventory[i] = null;
    }
    /// <summary>
    /// Takes the item in slot i out of storage. It goes into the right hand when it can be held
    /// there and the hand is empty; otherwise it becomes the free-carry pickup placed relative to
    /// TpickedUpPos.
    /// </summary>
    public void InvUnStore(int i)
    {
        mainscript.s.RefreshInventory();
        if (inventory[i] == null)
        {
            return;
        }
        if (inventory[i].canHoldRightHand && inHandP == null)
        {
            inventory[i].transform.parent = RH;
            inHandP = inventory[i];
            inHandP.inRightHand = true;
            // A kinematic body with no interpolation follows RH exactly instead of being driven by
            // physics.
            inHandP.RB.isKinematic = true;
            inHandP.RB.interpolation = RigidbodyInterpolation.None;
            inHandP.changeLayer(mainscript.s.RHLayer);
            // TransformPoint turns the local offset RHP into a world position. With disableRHFix
            // the item sits at the hand origin with zero local rotation.
            inHandP.transform.position = RH.TransformPoint(inHandP.disableRHFix ? Vector3.zero : inHandP.RHP);
            inHandP.transform.localEulerAngles = inHandP.disableRHFix ? Vector3.zero : inHandP.RHR;
        }
        else
        {
            inventory[i].transform.parent = null;
            pickedUp = inventory[i];
            Bpickedup = true;
            TpickedUp = inventory[i].transform;
            // Here t = recenterDist + 1 extrapolates along the line from Th to TpickedUpPos. A
            // recenterDist of 0 lands exactly on TpickedUpPos; 0.5 gives t = 1.5, which is half
            // the Th-to-point distance beyond it.
            TpickedUpParent.position = TpickedUpParent2.position = Vector3.LerpUnclamped(Th.position, TpickedUpPos.position, pickedUp.recenterDist + 1f);
            TpickedUpParent.rotation = TpickedUpParent2.rotation = TpickedUpPos.rotation;
            // Transform.Rotate applies recenterRot as local Euler angles to both parents, so they
            // stay aligned.
            if (pickedUp.useRecenterRot) { TpickedUpParent.Rotate(pickedUp.recenterRot); TpickedUpParent2.Rotate(pickedUp.recenterRot); }
            TpickedUp.position = TpickedUpParent.position;
            TpickedUp.rotation = TpickedUpParent.rotation;
        }
        // This runs in both branches, so pickedUpPoint follows TpickedUpParent even when the item
        // went to the hand.
        PickedUpPointCheck();
        pickedUpPoint.position = TpickedUpParent.position;
        pickedUpPoint.rotation = TpickedUpParent.rotation;
        pickedUpPoint.parent = TpickedUpParent;
        inventory[i].disableThisWhenStored.gameObject.SetActive(true);
        inventory[i].UnStored();
    }
    private void PickedUpPointCheck()
    {
        // On first use an empty GameObject is created at the scene root and named so it can be
        // found in the hierarchy.
        if (pickedUpPoint == null) { pickedUpPoint = new GameObject().transform; pickedUpPoint.gameObject.name = "pickedUpPoint"; }
    }

    /// <summary>
    /// Removes 30 percent of maxShit from survival.shit, with no clamp here; for example, a maxShit
    /// of 100 subtracts 30. It also spawns GTurd at the piss transform and plays a random shit
    /// clip. SFart is shared with Fart, so while either sound plays both return early.
    /// </summary>
    public void Shit()
    {
        if (SFart.isPlaying)
        {
            return;
        }
        survival.shit -= survival.maxShit * 0.3f;
        // The integer Random.Range excludes its maximum, so the index runs from 0 to length - 1.
        int clipIndex = UnityEngine.Random.Range(0, soundMainScript.s.GetLength(soundenum.shit));
        float soundVolume = UnityEngine.Random.Range(minFartVolume, maxFartVolume);
        float soundPitch = UnityEngine.Random.Range(minFartPitch, maxFartPitch);
        Instantiate(GTurd, piss.transform.position, Quaternion.identity).GetComponent<tosaveitemscript>().FStart();
        SFart.volume = soundVolume;
        SFart.pitch = soundPitch;
        SFart.clip = soundMainScript.s.GetClip(soundenum.shit, clipIndex);
        SFart.Play();
        // The exact clip index, volume and pitch chosen here are sent, so remote players hear the
        // same sound.
        if (syncScript.IsConnected())
        {
            syncScript.s.SendSound(SFart.transform.position, soundenum.shit, clipIndex, soundVolume, soundPitch, SFart.priority);
        }
    }

    /// <summary>
    /// Works like Shit but has no survival change and no spawn, and it is blocked by the same SFart
    /// source.
    /// </summary>
    public void Fart()
    {
        if (SFart.isPlaying)
        {
            return;
        }
        int clipIndex = UnityEngine.Random.Range(0, soundMainScript.s.GetLength(soundenum.fart));
        float soundVolume = UnityEngine.Random.Range(minFartVolume, maxFartVolume);
        float soundPitch = UnityEngine.Random.Range(minFartPitch, maxFartPitch);
        SFart.volume = soundVolume;
        SFart.pitch = soundPitch;
        SFart.clip = soundMainScript.s.GetClip(soundenum.fart, clipIndex);
        SFart.Play();
        if (syncScript.IsConnected())
        {
            syncScript.s.SendSound(SFart.transform.position, soundenum.fart, clipIndex, soundVolume, soundPitch, SFart.priority);
        }
    }

    /// <summary>
    /// Burp uses its own SBurp source and volume and pitch ranges, so it can overlap a fart but not
    /// another burp.
    /// </summary>
    public void Burp()
    {
        if (SBurp.isPlaying)
        {
            return;
        }
        int clipIndex = UnityEngine.Random.Range(0, soundMainScript.s.GetLength(soundenum.burp));
        float soundVolume = UnityEngine.Random.Range(minBurpVolume, maxBurpVolume);
        float soundPitch = UnityEngine.Random.Range(minBurpPitch, maxBurpPitch);
        SBurp.volume = soundVolume;
        SBurp.pitch = soundPitch;
        SBurp.clip = soundMainScript.s.GetClip(soundenum.burp, clipIndex);
        SBurp.Play();
        if (syncScript.IsConnected())
        {
            syncScript.s.SendSound(SBurp.transform.position, soundenum.burp, clipIndex, soundVolume, soundPitch, SBurp.priority);
        }
    }

    /// <summary>
    /// Returns the one of T's six axis directions (plus or minus right, up and forward) nearest in
    /// angle to pV. Because the comparisons are strict, a tie keeps the earlier candidate in the
    /// order right, up, forward, left, down, back. Example: with T aligned to world, pV (0.6, 0.8,
    /// 0) is 53.1 degrees from right and 36.9 from up, so T.up is returned.
    /// </summary>
    public Vector3 GetClosestAxis(Transform T, Vector3 pV)
    {
        Vector3 result = pV;
        float bestAngle = float.MaxValue;
        float angleRight = Vector3.Angle(result, T.right);
        float angleUp = Vector3.Angle(result, T.up);
        float angleForward = Vector3.Angle(result, T.forward);
        float angleLeft = Vector3.Angle(result, -T.right);
        float angleDown = Vector3.Angle(result, -T.up);
        float angleBack = Vector3.Angle(result, -T.forward);
        if (angleRight < bestAngle)
        {
            bestAngle = angleRight;
            result = T.right;
        }
        if (angleUp < bestAngle)
        {
            bestAngle = angleUp;
            result = T.up;
        }
        if (angleForward < bestAngle)
        {
            bestAngle = angleForward;
            result = T.forward;
        }
        if (angleLeft < bestAngle)
        {
            bestAngle = angleLeft;
            result = -T.right;
        }
        if (angleDown < bestAngle)
        {
            bestAngle = angleDown;
            result = -T.up;
        }
        if (angleBack < bestAngle)
        {
            bestAngle = angleBack;
            result = -T.forward;
        }
        return result;
    }

    /// <summary>
    /// Recenters the camera onto THeadLean's current position and yaw.
    /// </summary>
    public void VRRecenter()
    {
        VRRecenterTo(THeadLean.position, THeadLean.eulerAngles.y);
    }

    public void VRRecenterTo(Vector3 _pos, float _eulerAnglesY)
    {
        // Sets the parent's yaw to its current yaw plus the gap between the target and the
        // camera's yaw. For example, parent 10, camera 40 and target 90 give a parent yaw of 60,
        // turning the camera by 50. Pitch and roll come from THeadLean. The rotation must happen
        // before the position step, because rotating the parent moves the camera.
        CamParent.rotation = Quaternion.Euler(THeadLean.eulerAngles.x, CamParent.eulerAngles.y + _eulerAnglesY - mainCam.transform.eulerAngles.y, THeadLean.eulerAngles.z);
        // Shifts the parent by the remaining offset so the camera lands on _pos.
        CamParent.position += _pos - mainCam.transform.position;
    }
    /// <summary>
    /// Any previous ragdoll has its bulgingeyesScript controls disabled and its outfit unregistered
    /// from playercamsub. A new ragdoll is then always instantiated 10 units below the player,
    /// parented to it, with colliders off, kinematic bodies and hidden renderers until SpawnRagdol
    /// releases it.
    /// </summary>
    private void RagdolReset()
    {
        if (spawnedRagdol != null)
        {
            foreach (bulgingeyesScript item in spawnedRagdol.GetComponentsInChildren<bulgingeyesScript>(true))
            {
                item.DisableControl();
            }

            spawnedRagdolro.ReSetDistance();
            playercamsub.RemoveStuff(spawnedRagdolro);
        }
        spawnedRagdol = Instantiate(prefabRagdol, base.transform.position + Vector3.down * 10f, BodyRot.rotation, base.transform);
        spawnedRagdolrp = spawnedRagdol.GetComponent<ragdolPosScript>();
        ragdolHeadPos = spawnedRagdolrp.head;
        spawnedRagdolro = spawnedRagdol.GetComponent<playermodeloutfitscript>();
        spawnedRagdolro.AddTo = playercamsub;

        // These cached arrays are what SpawnRagdol activates and what Revive later clears
        // collision-ignore pairs against.
        ragdolColliders = spawnedRagdol.GetComponentsInChildren<Collider>();
        ragdolRBs = spawnedRagdol.GetComponentsInChildren<Rigidbody>();
        ragdolRenderers = spawnedRagdol.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < ragdolColliders.Length; j++)
        {
            ragdolColliders[j].enabled = false;
        }
        for (int k = 0; k < ragdolRBs.Length; k++)
        {
            ragdolRBs[k].isKinematic = true;
            ragdolRBs[k].interpolation = RigidbodyInterpolation.None;
        }
        for (int l = 0; l < ragdolRenderers.Length; l++)
        {
            ragdolRenderers[l].enabled = false;
        }
        // Turns back on the player colliders that Death2 disabled.
        foreach (Collider capsuleCollider in C)
        {
            capsuleCollider.enabled = true;
        }
    }

    public void FStart()
    {
        // While this is true, Death returns early.
        godModeTillGrounded = true;
        foreach (IKscript IKscript in GetComponentsInChildren<IKscript>())
        {
            IKscript.FStart();
        }
        piss.FStart();
        drink.FStart();
        if (prefabRagdol != null)
        {
            RagdolReset();
        }
        ShaderHeatHaze.FStart();
        // Caches each collider's material by index for Revive to restore, so C must keep the same
        // length and order.
        defPhysMats = new PhysicMaterial[C.Length];
        for (int i = 0; i < C.Length; i++)
        {
            defPhysMats[i] = C[i].sharedMaterial;
        }
        if (RB == null)
        {
            RB = GetComponent<Rigidbody>();
        }
        if (RB != null)
        {
            // The original constraints are cached for Revive before anything else changes them.
            defaultRBc = RB.constraints;
            RB.interpolation = mainscript.RBI();
            RB.isKinematic = true;
        }
        humSource.priority = (int)mainscript.AudioPriorities[3];
        SFart.priority = (int)mainscript.AudioPriorities[3];
        SBurp.priority = (int)mainscript.AudioPriorities[3];
        SleepCamSource.priority = (int)mainscript.AudioPriorities[3];
        SwindSource.priority = (int)mainscript.AudioPriorities[3];
        // The hum input volume starts at half of maxHumVolume.
        inputHumVolume = maxHumVolume * 0.5f;
        statsShowTime = -10f;
        // One worn-item slot per wearable position; Death2 walks this array.
        weared = new pickupable[TWearablePos.Length];
        // In VR the camera rig follows THeadLean and the sky camera sits under a root-level parent
        // at the origin. Otherwise the sky camera itself is detached to the origin.
        if (mainscript.IsVR())
        {
            CamParent.parent = THeadLean;
            VRCamSkyParent.parent = null;
            VRCamSkyParent.position = Vector3.zero;
            skyCamera.transform.parent = VRCamSkyParent;
        }
        else
        {
            skyCamera.transform.parent = null;
            skyCamera.transform.position = Vector3.zero;
        }
        input = inputscript.i;
        gyro.parent = null;
        em = grasstrail.emission;
        // The prone-head-to-standing distance is passed to every sensor built below.
        PSDist = Vector3.Distance(TProneHeadPos.position, TdefStandPos.position);
        // Builds sensNum sensors with one-based indices 1 to sensNum, each instantiated from
        // sensPrefab.
        for (int j = 1; j <= sensNum; j++)
        {
            this.sensList.Add(new fpscontroller.sensclass(Instantiate(sensPrefab), PSDist, sensNum, j, TProneHeadPos));
        }
        carcamrotX = defcarcamrotX;
        // Squared in place, so from here on this field holds a squared distance.
        pushGripDistance *= pushGripDistance;
        // Only the first true flag among 1, 2 and 3 is used. That set's items go into slots 0 to 3
        // through InvSwitchTo and Pickup, slot 0 is selected again, and every start item from the
        // other sets that is not in the inventory is destroyed. With no flag, all twelve are
        // destroyed.
        try
        {
            if (startWithItems1)
            {
                if (StartItem11 != null)
                {
                    InvSwitchTo(0);
                    Pickup(StartItem11);
                }
                if (StartItem12 != null)
                {
                    InvSwitchTo(1);
                    this.Pickup(StartItem12);
                }
                if (StartItem13 != null)
                {
                    InvSwitchTo(2);
                    this.Pickup(StartItem13);
                }
                if (StartItem14 != null)
                {
                    InvSwitchTo(3);
                    this.Pickup(StartItem14);
                }
                InvSwitchTo(0);
                // The Contains check spares an item that also belongs to the chosen set and was
                // picked up.
                if (StartItem21 != null && !inventory.Contains(StartItem21)) { Destroy(StartItem21.gameObject); }
                if (StartItem22 != null && !inventory.Contains(StartItem22)) { Destroy(StartItem22.gameObject); }
                if (StartItem23 != null && !inventory.Contains(StartItem23)) { Destroy(StartItem23.gameObject); }
                if (StartItem24 != null && !inventory.Contains(StartItem24)) { Destroy(StartItem24.gameObject); }
                if (StartItem31 != null && !inventory.Contains(StartItem31)) { Destroy(StartItem31.gameObject); }
                if (StartItem32 != null && !inventory.Contains(StartItem32)) { Destroy(StartItem32.gameObject); }
                if (StartItem33 != null && !inventory.Contains(StartItem33)) { Destroy(StartItem33.gameObject); }
                if (StartItem34 != null && !inventory.Contains(StartItem34)) { Destroy(StartItem34.gameObject); }
            }
            else if (startWithItems2)
            {
                if (StartItem21 != null)
                {
                    InvSwitchTo(0);
                    Pickup(StartItem21);
                }
                if (StartItem22 != null)
                {
                    InvSwitchTo(1);
                    Pickup(StartItem22);
                }
                if (StartItem23 != null)
                {
                    InvSwitchTo(2);
                    Pickup(StartItem23);
                }
                if (StartItem24 != null)
                {
                    InvSwitchTo(3);
                    Pickup(StartItem24);
                }
                InvSwitchTo(0);
                if (StartItem11 != null && !inventory.Contains(StartItem11)) { Destroy(StartItem11.gameObject); }
                if (StartItem12 != null && !inventory.Contains(StartItem12)) { Destroy(StartItem12.gameObject); }
                if (StartItem13 != null && !inventory.Contains(StartItem13)) { Destroy(StartItem13.gameObject); }
                if (StartItem14 != null && !inventory.Contains(StartItem14)) { Destroy(StartItem14.gameObject); }
                if (StartItem31 != null && !inventory.Contains(StartItem31)) { Destroy(StartItem31.gameObject); }
                if (StartItem32 != null && !inventory.Contains(StartItem32)) { Destroy(StartItem32.gameObject); }
                if (StartItem33 != null && !inventory.Contains(StartItem33)) { Destroy(StartItem33.gameObject); }
                if (StartItem34 != null && !inventory.Contains(StartItem34)) { Destroy(StartItem34.gameObject); }
            }
            else if (startWithItems3)
            {
                if (StartItem31 != null)
                {
                    InvSwitchTo(0);
                    Pickup(StartItem31);
                }
                if (StartItem32 != null)
                {
                    InvSwitchTo(1);
                    Pickup(StartItem32);
                }
                if (StartItem33 != null)
                {
                    InvSwitchTo(2);
                    Pickup(StartItem33);
                }
                if (StartItem34 != null)
                {
                    InvSwitchTo(3);
                    Pickup(StartItem34);
                }
                InvSwitchTo(0);
                if (StartItem11 != null && !inventory.Contains(StartItem11)) { Destroy(StartItem11.gameObject); }
                if (StartItem12 != null && !inventory.Contains(StartItem12)) { Destroy(StartItem12.gameObject); }
                if (StartItem13 != null && !inventory.Contains(StartItem13)) { Destroy(StartItem13.gameObject); }
                if (StartItem14 != null && !inventory.Contains(StartItem14)) { Destroy(StartItem14.gameObject); }
                if (StartItem21 != null && !inventory.Contains(StartItem21)) { Destroy(StartItem21.gameObject); }
                if (StartItem22 != null && !inventory.Contains(StartItem22)) { Destroy(StartItem22.gameObject); }
                if (StartItem23 != null && !inventory.Contains(StartItem23)) { Destroy(StartItem23.gameObject); }
                if (StartItem24 != null && !inventory.Contains(StartItem24)) { Destroy(StartItem24.gameObject); }
            }
            else
            {
                if (StartItem11 != null) { Destroy(StartItem11.gameObject); }
                if (StartItem12 != null) { Destroy(StartItem12.gameObject); }
                if (StartItem13 != null) { Destroy(StartItem13.gameObject); }
                if (StartItem14 != null) { Destroy(StartItem14.gameObject); }
                if (StartItem21 != null) { Destroy(StartItem21.gameObject); }
                if (StartItem22 != null) { Destroy(StartItem22.gameObject); }
                if (StartItem23 != null) { Destroy(StartItem23.gameObject); }
                if (StartItem24 != null) { Destroy(StartItem24.gameObject); }
                if (StartItem31 != null) { Destroy(StartItem31.gameObject); }
                if (StartItem32 != null) { Destroy(StartItem32.gameObject); }
                if (StartItem33 != null) { Destroy(StartItem33.gameObject); }
                if (StartItem34 != null) { Destroy(StartItem34.gameObject); }
            }

        }
        catch
        {
            // Any exception inside the block is swallowed with this log line. The remaining
            // start-item steps are skipped, but FStart goes on.
            Debug.Log("CLOG StartItem Error");
        }
        // Stored squared: a FrayRange of 2 gives 3, which is stored as 9.
        doorRelaseDist = FrayRange * 1.5f;
        doorRelaseDist *= doorRelaseDist;
        pointKefe.slide.LM = pointingLayer;
        pointKefe.slide.distance = pointRange;
        BcanRecenter = true;
        smokeParticleEmission = smokeParticle.emission;
        playerm.FStart();
    }

    /// <summary>
    /// Does nothing if a rigidbody exists. Otherwise it adds one with the mass from mass.OwnMass(),
    /// frozen rotation and continuous dynamic collision detection.
    /// </summary>
    public void AddRB()
    {
        if (RB == null)
        {
            RB = base.gameObject.AddComponent<Rigidbody>();
            RB.mass = mass.OwnMass();
            RB.interpolation = mainscript.RBI();
            RB.constraints = RigidbodyConstraints.FreezeRotation;
            RB.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }
    }

    /// <summary>
    /// Resets the interaction flags, texts and looked-at references to their idle values; note that
    /// canSit is set to true and the ammo fields to -1.
    /// </summary>
    public void Boolsfalse()
    {
        canSit = true;
        canRotate = false;
        rotating = false;
        canDrive = false;
        canPush = false;
        canDrive = false;
        BcanTurn = false;
        BcanTune = false;
        BcanPickup = false;
        BProtating = false;
        // The binocular flag is read before it is cleared, so the IPD is reset only when
        // binoculars were active.
        if (Bbinoculars) { s3d.ResetOnlyIPD(); }
        Bbinoculars = false;
        BcanUse = false;
        BLMB = false;
        canReload = false;
        canR = false;
        canShiftR = false;
        capString = "";
        ammoSelected = -1f;
        BcanMount = false;
        canFill = false;
        Mouse = false;
        BAttach = false;
        BCanAttach = false;
        BCanAttachGlue = false;
        BhelpText = false;
        LMB = "";
        ammoInWeapon = -1;
        kWeapon = false;
        lookedUsable = null;
        BCanSit = false;
        lookedCap = null;
        canFill2 = false;
        scrubbing = false;
        Etuning = false;
        BcanDetach = false;
        BPointing = false;
        mx = false;
        my = false;
    }

    /// <summary>
    /// Moves the player on TLadder by setting velocity directly. Normal movement is used instead
    /// when ladderAngle is above 70 degrees while grounded, or while the jump key has not been
    /// released.
    /// </summary>
    public void LadderMove()
    {
        float ladderAngle = Vector3.Angle(Th.forward, TLadder.T.up);
        if ((ladderAngle > 70f && grounded.sensed) || !releasedJump)
        {
            GetDir();
            GetM();
            this.Move();
            return;
        }
        Vector3 a = Vector3.zero;
        Vector3 a2 = Vector3.zero;
        if (input.forward > 0f)
        {
            a += Th.forward;
            // At or below 120 degrees, forward climbs along the ladder's up axis. For example, at
            // 90 degrees forward climbs up; above 120, looking down the ladder, forward climbs
            // down.
            if (ladderAngle < 120f)
            {
                a2 = TLadder.T.up;
            }
            else
            {
                a2 = -TLadder.T.up;
            }
        }
        if (input.left > 0f)
        {
            a += -Th.right;
        }
        if (input.backward > 0f)
        {
            if (ladderAngle < 120f)
            {
                a2 = -TLadder.T.up;
            }
            else
            {
                a2 = TLadder.T.up;
            }
        }
        if (input.right > 0f)
        {
            a += Th.right;
        }
        BcanJump = true;
        BduckJumped = false;
        Bwalljump2ed = false;
        // Only the vertical part is normalized (a zero vector stays zero); the horizontal inputs
        // add up unnormalized.
        a += a2.normalized;
        // Pressing jump clears releasedJump, so later frames take the normal-movement branch until
        // releasedJump becomes true again.
        if (input.jumpDown)
        {
            releasedJump = false;
            GetDir();
            GetM();
            this.Move();
            return;
        }
        // Speed is FladderSpeed times TLadder.speed, times FrunM while running.
        RB.velocity = a * FladderSpeed * TLadder.speed * (input.run ? FrunM : 1f);
    }

    /// <summary>
    /// God mode, fly mode and godModeTillGrounded each block death.
    /// </summary>
    public void Death()
    {
        if (kaposztaleves.s.settings.god || kaposztaleves.s.settings.fly || godModeTillGrounded)
        {
            return;
        }
        Death2();
    }

    /// <summary>
    /// Every worn item is taken off before the ragdoll is released, so the ragdoll copies the
    /// outfit without them. The mod event is then fired, the view is switched, and the camera
    /// parent is moved to Th before the player's colliders are disabled.
    /// </summary>
    private void Death2()
    {
        for (int i = 0; i < weared.Length; i++)
        {
            if (!(weared[i] == null))
            {
                TakeOff(i, true);
            }
        }
        SwindSource.Stop();
        SpawnRagdol();
        mainscript.CallModEvent(this, "prePlayerDeath");
        SwitchToCockpitView(otherView());
        MoveCamParent(Th.position);
        if (RB != null)
        {
            foreach (Collider capsuleCollider in C)
            {
                capsuleCollider.enabled = false;
            }
        }
        mind = false;
        died = true;
        SDeathBellSource.outputAudioMixerGroup = deathbellGroup;
        SDeathBellSource.clip = mainscript.s.SdeathBell;
        SDeathBellSource.volume = 1f;
        SDeathBellSource.loop = false;
        // A random pitch from 0.8 to 1.2 varies the bell on each death.
        SDeathBellSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
        SDeathBellSource.enabled = true;
        // The isPlaying check keeps a repeated call from restarting a bell that is already
        // sounding.
        if (!SDeathBellSource.isPlaying)
        {
            SDeathBellSource.Play();
        }
        mainscript.s.Died();
    }

    /// <summary>
    /// Releases the hidden ragdoll and gives it the velocity of the nearest Rigidbody on this
    /// object or its parents, so it continues the player's motion. It shows the ragdoll, copies the
    /// outfit and pose onto it, and enables its colliders.
    /// </summary>
    private void SpawnRagdol()
    {
        if (spawnedRagdol == null)
        {
            return;
        }
        spawnedRagdol.GetComponent<tosaveitemscript>().FStart();
        spawnedRagdol.transform.parent = null;
        Vector3 velocity = Vector3.zero;
        if (base.GetComponentInParent<Rigidbody>() != null)
        {
            velocity = base.GetComponentInParent<Rigidbody>().velocity;
        }
        for (int i = 0; i < ragdolRBs.Length; i++)
        {
            ragdolRBs[i].isKinematic = false;
            ragdolRBs[i].interpolation = mainscript.RBI();
            ragdolRBs[i].velocity = velocity;
        }
        for (int j = 0; j < ragdolRenderers.Length; j++)
        {
            ragdolRenderers[j].enabled = true;
        }
        spawnedRagdolro.CopyFrom(outfit);
        spawnedRagdolrp.Upd(ragdolPos);
        spawnedRagdol.transform.parent = null;
        // The ragdoll was unparented above, so this collects only the player's own colliders. Each
        // of them gets an ignore pair with every ragdoll collider, so 3 player colliders and 20
        // ragdoll colliders make 60 pairs.
        foreach (Collider collider in base.GetComponentsInChildren<Collider>())
        {
            for (int k = 0; k < ragdolColliders.Length; k++)
            {
                ragdolColliders[k].enabled = true;
                Physics.IgnoreCollision(collider, ragdolColliders[k]);
            }
        }
    }

    /// <summary>
    /// Releases the right hand first, then the held pickup, then every inventory slot.
    /// </summary>
    public void DropAll()
    {
        RightHandRelease();
        Drop();
        DropInventory();
    }

    /// <summary>
    /// Revives, then drops all items at the old location before teleporting. The target is the
    /// current map's BSP start transform when it exists; otherwise a random direction 40 to 60
    /// units away is used.
    /// </summary>
    public void Respawn()
    {
        Revive();
        DropAll();
        Vector3 position = base.transform.position;
        Vector3 eulerAngles = BodyRot.eulerAngles;

        bool foundBspStart = false;
        if (menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.bspOpen != null)
        {
            Transform startTransform = menuhandler.s.currentMainMap.bspOpen.GetStartTransform();
            if (startTransform != null)
            {
                position = startTransform.position;
                eulerAngles = startTransform.eulerAngles;
                foundBspStart = true;
            }
        }

        if (!foundBspStart)
        {
            position += Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f) * Vector3.forward * UnityEngine.Random.Range(40f, 60f);
            // The ray is cast down from 1000 units above to find the ground; 20 units are added if
            // it misses. The 1.5 added below then lifts the player: a hit at y 12 spawns at 13.5.
            if (Physics.Raycast(position + Vector3.up * 1000f, Vector3.down, out RaycastHit raycastHit, float.PositiveInfinity))
            {
                position.y = raycastHit.point.y;
            }
            else
            {
                position.y += 20f;
            }
            position.y += 1.5f;
        }

        Teleport(position, eulerAngles);
        // If the player is still in a car after the teleport, they get out at the new position.
        if (Car != null)
        {
            GetOut(base.transform.position, true);
        }
    }

    public void DropInventory()
    {
        for (int i = 0; i < inventory.Count; i++)
        {
            DropFromInv(i);
        }
    }

    /// <summary>
    /// Restores hearing, survival and the cached physics state, and turns godModeTillGrounded back
    /// on. It removes the collision-ignore pairs between all the player's colliders, including
    /// inactive ones, and the old ragdoll's colliders, checking each entry for null.
    /// </summary>
    public void Revive()
    {
        hearing = 1f;
        earRinging = 0f;
        earRingingTarget = 0f;
        if (ragdolColliders != null)
        {
            foreach (Collider collider in base.GetComponentsInChildren<Collider>(true))
            {
                for (int j = 0; j < ragdolColliders.Length; j++)
                {
                    if (collider != null && ragdolColliders[j] != null)
                    {
                        Physics.IgnoreCollision(collider, ragdolColliders[j], false);
                    }
                }
            }
        }
        survival.Restart();
        godModeTillGrounded = true;
        if (!Bsitting)
        {
            base.transform.position += Vector3.up;
            // The body yaw is levelled from forward plus up projected onto the ground plane. For
            // example, forward (0,1,0) and up (0,0,-1) sum to (0,1,-1), which projects to
            // (0,0,-1), so the body stands upright facing -Z.
            BodyRot.rotation = Quaternion.LookRotation(Vector3.ProjectOnPlane(BodyRot.forward + BodyRot.up, Vector3.up).normalized);
        }
        SDeathBellSource.Stop();
        mind = true;
        died = false;
        if (RB != null)
        {
            RB.constraints = defaultRBc;
        }
        for (int k = 0; k < C.Length; k++)
        {
            // Restores the materials by index, matching the order cached in FStart.
            C[k].sharedMaterial = defPhysMats[k];
        }
        mainscript.s.Revive();
        // A fresh hidden ragdoll is spawned for the next death, and RagdolReset also re-enables
        // the player's colliders.
        if (prefabRagdol != null)
        {
            RagdolReset();
        }
    }
}
