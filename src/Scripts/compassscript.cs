/*
 * Feeds the needle angle to every "compassnorth" pointer of the meter each frame. Normally the
 * angle points toward the scene's magnetic field direction; electronic jamming redirects or spins
 * it.
 */
using UnityEngine;

public class compassscript : MonoBehaviour {
    public meterscript meter;
    public electronicsscript electronics;
    public float value;
    float jam;
    private void Update() {
        foreach (meterscript.meterstuff meter in meter.mutatok) {
            if (meter.tipus == "compassnorth") {
                value = GetNorthValue2();
                meter.value = value;
            }
        }
    }

    public float GetNorthValue2() {
        if (electronics == null)
            return GetNorthValue();
        // Below a jam level of 0.05 the reading is unaffected.
        if (electronics.jamValue < 0.05f)
            return GetNorthValue();
        // With moderate jamming and a known last EMP source, the needle points at that source on
        // the horizontal plane instead of north.
        if (electronics.jamValue < 0.75f && electronics.TLastEmp != null)
            return -Vector3.SignedAngle(Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized, Vector3.ProjectOnPlane(electronics.TLastEmp.position - transform.position, Vector3.up).normalized, Vector3.up);
        // Under heavy jamming the needle spins: at jamValue 1 it turns 360 degrees per second,
        // jumping from -180 back to 180.
        jam -= Time.deltaTime * 360 * electronics.jamValue;
        if (jam < -180)
            jam = 180;
        return jam;
    }

    /// <summary>
    /// Signed angle around world up between the flattened forward direction and the magnetic
    /// field's forward.
    /// </summary>
    public float GetNorthValue() {
        return Vector3.SignedAngle(Vector3.ProjectOnPlane(transform.forward, Vector3.up).normalized, mainscript.s.magneticField.forward, Vector3.up);
    }
}
