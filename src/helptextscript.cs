/*
 * Adds this component to the shared help-text list on mainscript.s at start, unless isFix is set,
 * and removes it again when destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class helptextscript : MonoBehaviour
{
    public bool ForceAuto;
    public bool isMotorcycle;
    public bool isBike;
    public string[] Text;
    public bool isFix;

    public bool showifmenudisabledtoo;

    void Start()
    {
        if(isFix)
        {
            return;
        }
        mainscript.s.helpTexts.Add(this);
    }

    void OnDestroy()
    {
        if (mainscript.s.helpTexts.Contains(this))
        {
            mainscript.s.helpTexts.Remove(this);
        }
    }
}
