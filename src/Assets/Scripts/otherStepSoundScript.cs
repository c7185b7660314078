/*
 * Tags an object with a walking sound type from mainscript.
 */
using UnityEngine;

public class otherStepSoundScript : MonoBehaviour
{
    public mainscript.walkSoundType tip;
}
