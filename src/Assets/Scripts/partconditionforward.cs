/*
 * Lets another object reach the part's partconditionscript.
 */
using UnityEngine;

public class partconditionforward : MonoBehaviour
{
    public partconditionscript condition;
}
