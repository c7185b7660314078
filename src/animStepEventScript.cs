/*
 * Forwards an animation event to the linked step sound script.
 */
using UnityEngine;

public class animStepEventScript : MonoBehaviour
{
	public void Step()
	{
		this.stepscript.Step();
	}

	public stepSoundScript stepscript;
}
