using UnityEngine;

// A seat in a car, on a bike or at a place: fpscontroller sits in it (GetIn/GetOut), syncScript finds
// it by the id it gets from its tosaveitemscript or poi (SetID) and marks it used by other players.
public class seatscript : MonoBehaviour
{
    [Header("Settings")]
    public Transform sitPos;
    public seatscript mainseat;
    public bool driverSeat0;
    public bool driverSeat1;
    public int defPose;
    public float defYrot;
    public bool rootOrigin;
    public bool limitLessRot;
    public float rotLimit = 90f;
    public float minGetUpAnlge;
    public bool lookInsteadOfLean;
    public bool showSleepText;
    public bool BcantSitAngle;
    public float FcantSitAngle;
    public bool cantPushFromSeat;
    public bool usePushForceModifier;
    public float pushForce = 1f;
    public Transform LHpos;
    public Transform RHpos;
    public Transform LLpos;
    public Transform RLpos;

    [Header("Set in script")]
    public carscript Car;
    public Rigidbody RB;
    public massScript mass;
    public bool inUse;
    public bool inUseMulti;
    public float inUseMultiTime;
    public static float inUseMultiTimeout = 1f;
    public Transform parentObj;
    public tosaveitemscript tosave;
    public bool setid;
    public bool setidpoi;
    public uint tosaveid;
    public int poigenid;
    public Vector3d poiid;
    public int seatID;

    private void Awake()
    {
        if (sitPos == null)
        {
            sitPos = transform;
        }
        if (Car == null)
        {
            Car = GetComponentInParent<carscript>();
        }
        if (RB == null)
        {
            RB = GetComponentInParent<Rigidbody>();
        }
        if (parentObj == null)
        {
            parentObj = transform.root;
        }
    }

    public void SetID(uint _tosaveid, int _index, tosaveitemscript _tosave)
    {
        tosave = _tosave;
        tosaveid = _tosaveid;
        seatID = _index;
        parentObj = _tosave.transform;
        setidpoi = false;
        setid = true;
    }

    public void SetID(int _poigenid, Vector3d _poiid, int _index, Transform _parent)
    {
        poigenid = _poigenid;
        poiid = _poiid;
        seatID = _index;
        parentObj = _parent;
        setidpoi = true;
        setid = true;
    }

    public bool FreeCanSit()
    {
        if (inUseMulti && Time.realtimeSinceStartup - inUseMultiTime > inUseMultiTimeout)
        {
            inUseMulti = false;
        }
        return !inUse && !inUseMulti;
    }

    // The local player sits down: in a driver's seat he drives its car (driverSeat0: pedals, gears, steering;
    // driverSeat1: steering, ignition, lights, horn, carscript.GetPlayerInput).
    public void GetIn()
    {
        inUse = true;
        Drive(true);
    }

    public void GetOut()
    {
        inUse = false;
        Drive(false);
    }

    private void Drive(bool _in)
    {
        if (Car == null)
        {
            return;
        }
        if (driverSeat0)
        {
            Car.driving = Car.isPlayerDriving = _in;
        }
        if (driverSeat1)
        {
            Car.driving2 = Car.isPlayerDriving2 = _in;
        }
    }

    // The sitting player is parented under the seat: the vehicle's mass (massScript sums its children) changes.
    public void UpdMass()
    {
        if (mass == null)
        {
            mass = GetComponentInParent<massScript>();
        }
        if (mass != null)
        {
            mass.Upd();
        }
    }
}
