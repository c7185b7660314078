/*
 * Drives a light from electronics.output. The light object shows only while the output exceeds
 * mainscript.lightTurnOffValue and both kozlampakOn and kozlampakSwitchedOn are set, and its
 * intensity equals the output. FStart lists GLight in mainscript.s.lights, and OnDestroy takes it
 * out.
 */
using System.Collections.Generic;
using UnityEngine;

public class kozlampa : MonoBehaviour
{

    public GameObject GLight;
    public Light LLight;
    public electronicsscript electronics;

    public void FStart()
    {
        // Removes the vertical part of forward so the object faces along the horizontal plane.
        transform.forward = Vector3.ProjectOnPlane(transform.forward, Vector3.up);
        mainscript.s.lights.Add(GLight);
        GLight.SetActive(mainscript.s.kozlampakOn && mainscript.s.kozlampakSwitchedOn);
        LLight.intensity = electronics.output;
    }

    void Update()
    {
        if (electronics.output > mainscript.lightTurnOffValue) {
            GLight.SetActive(mainscript.s.kozlampakOn && mainscript.s.kozlampakSwitchedOn);
            LLight.intensity = electronics.output;
        }
        else {
            GLight.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (mainscript.s.lights.Contains(GLight)) {
            mainscript.s.lights.Remove(GLight);
        }
    }
}
