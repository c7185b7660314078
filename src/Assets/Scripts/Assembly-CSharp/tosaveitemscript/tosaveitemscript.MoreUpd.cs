/*
 * Sends extra position updates between regular sync ticks while the local player controls a car or
 * carries an item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Steamworks;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using System.Reflection.Emit;
using UnityEngine.UI;
using UnityEngine.XR.Management;
using UnityEngine.Networking;

public partial class tosaveitemscript
{
	private IEnumerator MorePosUpd()
	{
		int _moreCount = 3;
		if (car != null && P != null && P.pickedUp)
		{
			_moreCount=Mathf.Max(syncScript.s.sendMoreCar, syncScript.s.sendMorePickedup);
		}
		else if (car != null)
		{
			_moreCount=syncScript.s.sendMoreCar;
		}
		else
		{
			_moreCount=syncScript.s.sendMorePickedup;
		}
		// The interval is split evenly: with an interval of 0.3 and 2 extra sends, it waits 0.1
		// each time, so both sends land before the next regular tick.
		WaitForSeconds _wait = new WaitForSeconds(syncScript.s.syncItemInterwall / (_moreCount + 1));
		for (int i = 0; i < _moreCount; i++)
		{
			yield return _wait;
			// Stops early once control passes elsewhere.
			if (!ThisOneInCharge())
			{
				yield break;
			}
			ForcePosUpd(sendPosIfHasParent: false, forceGlobal: false, sendEvenIfNotInteracting: false);
		}
	}
}
