/*
 * Shows this object only in VR mode, deciding once when it starts.
 */
using UnityEngine;

public class showInVr : MonoBehaviour
{
	private void Start()
	{
		base.gameObject.SetActive(mainscript.IsVR());
	}
}
