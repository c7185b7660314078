/*
 * Keeps the world poses of a set of ragdoll child transforms for saving, loading and syncing, and
 * freezes or unfreezes their joints. SaveData and LoadData fill poss and rots, which UpdPos later
 * applies; positions pass through mainscript's global/Unity coordinate conversion. Unfreezing can
 * snap the children to the prefab's default pose while the joints unfreeze, then restore the pose
 * they had before. Destroying this component also destroys each child object that still exists.
 */
using UnityEngine;

public class ragdollchildpos : MonoBehaviour
{
    public GameObject prefab;

    public bool useResetRotUnfreeze;

    public bool setAllMassOnPickup;

    public bool setParent;

    public Transform Tparent;

    public Transform[] childs;

    public pickupable[] ps;

    [Header("sync")]
    public Vector3d[] poss;

    public Vector3[] rots;

    public bool freezed;

    public jointHelpScript[] joints;

    private Vector3[] pos;

    private Quaternion[] rot;

    private ragdollchildpos defScript;

    public void FStart()
    {
        // Falls back to this object's own transform when no parent is assigned.
        if (!Tparent)
            Tparent = transform;
    }

    public void SaveData()
    {
        FStart();
        poss = new Vector3d[childs.Length];
        rots = new Vector3[childs.Length];
        for (int i = 0; i < childs.Length; i++)
        {
            // A missing child keeps zero entries, so indexes still line up with childs.
            if ((bool)childs[i])
            {
                poss[i] = mainscript.GlobalFromUnityPos(childs[i].position);
                rots[i] = new Vector3(childs[i].eulerAngles.x, childs[i].eulerAngles.y, childs[i].eulerAngles.z);
            }
        }
    }

    public void LoadData(posRotd[] _posrot)
    {
        FStart();
        poss = new Vector3d[_posrot.Length];
        rots = new Vector3[_posrot.Length];
        for (int i = 0; i < poss.Length; i++)
        {
            poss[i] = _posrot[i].pos;
            rots[i] = _posrot[i].rot.Load();
        }
    }

    public void UpdPos()
    {
        FStart();
        for (int i = 0; i < poss.Length; i++)
        {
            childs[i].position = mainscript.UnityPosFromGlobal(poss[i]);
            childs[i].eulerAngles = new Vector3(rots[i].x, rots[i].y, rots[i].z);
        }
    }

    public void Freeze()
    {
        if (freezed)
            return;
        freezed = true;
        if (childs.Length == 0)
            return;
        // Every joint runs FreezeStart before any joint runs Freeze; UnFreeze follows the same
        // two-pass order.
        for (int i = 0; i < joints.Length; i++)
            joints[i].FreezeStart();
        for (int i = 0; i < joints.Length; i++)
            joints[i].Freeze();
    }

    public void UnFreeze()
    {
        if (!freezed)
            return;
        freezed = false;
        for (int i = 0; i < joints.Length; i++)
            joints[i].UnFreezeStart();
        // The default pose is applied between UnFreezeStart and UnFreeze, so the joints unfreeze
        // in the prefab pose. The saved pose is restored afterwards.
        if (useResetRotUnfreeze)
            SetToDefPos();
        for (int i = 0; i < joints.Length; i++)
            joints[i].UnFreeze();
        if (useResetRotUnfreeze)
            ResetPosToBeforeDef();
        // Mounted pickupables go back to the parent they had before mounting.
        for (int i = 0; i < ps.Length; i++)
            ps[i].transform.parent = ps[i].parentBeforeMount;
    }

    public void SetToDefPos()
    {
        if (!prefab)
            return;
        defScript = prefab.GetComponent<ragdollchildpos>();
        pos = new Vector3[childs.Length];
        rot = new Quaternion[childs.Length];
        for (int i = 0; i < childs.Length; i++)
        {
            pos[i] = childs[i].position;
            rot[i] = childs[i].rotation;
        }
        for (int i = 0; i < childs.Length; i++)
        {
            // Prefab children are matched by index, so the prefab's childs must line up with this
            // instance's.
            childs[i].position = defScript.childs[i].position;
            childs[i].rotation = defScript.childs[i].rotation;
        }
    }

    public void ResetPosToBeforeDef()
    {
        // Without an earlier SetToDefPos there is nothing to restore. The loop bound also stops at
        // the shortest of childs, pos and rot.
        if (!prefab || pos == null || rot == null)
            return;
        for (int i = 0; i < childs.Length && i < pos.Length && i < rot.Length; i++)
        {
            childs[i].position = pos[i];
            childs[i].rotation = rot[i];
        }
    }

    public void SetGravity(bool _enabled)
    {
        for (int i = 0; i < childs.Length; i++)
        {
            Rigidbody component = childs[i].GetComponent<Rigidbody>();
            if ((bool)component)
                component.useGravity = _enabled;
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < childs.Length; i++)
        {
            if ((bool)childs[i])
                Object.Destroy(childs[i].gameObject);
        }
    }
}
