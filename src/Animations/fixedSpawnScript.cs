/*
 * FStart initializes every child randomTypeSelector, then activates the start car whose list index
 * equals mainscript.s.StartCar, leaving all cars inactive for an out-of-range index or a null
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class fixedSpawnScript : MonoBehaviour
{
    public bool useStartCar;

    public List<GameObject> startCars;

    // Use this for initialization
    public void FStart()
    {
        foreach (randomTypeSelector C in GetComponentsInChildren<randomTypeSelector>())
        {
            C.FStart(); 
        }

        var selectedCar = (int)mainscript.s.StartCar;
        if (selectedCar >= 0 && selectedCar < startCars.Count)
        {
            if (startCars[selectedCar] != null)
            {
                startCars[selectedCar].SetActive(true);
            }
        }
    }
}
