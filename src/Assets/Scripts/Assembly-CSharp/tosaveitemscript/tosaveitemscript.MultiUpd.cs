/*
 * Per-tick network check for an item, run only while connected. If another client controls it, it
 * asks for a fresh position when the item has drifted from the last received sync and that sync is
 * older than the time limit. If this client is in charge, it sends the position once the item has
 * moved past the thresholds.
 */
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
	public void MultiUpd()
	{
		if (!syncScript.IsConnected())
		{
			return;
		}
		if (tanks != null && tanks.Length != 0)
		{
			for (int i = 0; i < tanks.Length; i++)
			{
				tanks[i].CheckSyncTime();
			}
		}
		// Drift is measured in the parent's local space when the last sync was local, and only
		// while that parent is still in the item registry.
		if (Time.time - gotSyncTime > syncScript.s.syncTimeLimit && !ThisOneInCharge() && ((gotSyncLocal && savedatascript.s.items.ContainsKey(gotSyncLocalParentID) && HasToSync(savedatascript.s.items[gotSyncLocalParentID].transform.InverseTransformPoint(useThisForPos.position), gotSyncLocalLastPos, (Quaternion.Inverse(savedatascript.s.items[gotSyncLocalParentID].transform.rotation) * useThisForPos.rotation).eulerAngles, gotSyncLocalLastRot)) || (!gotSyncLocal && HasToSync(useThisForPos.position, gotSyncLastPos, useThisForPos.eulerAngles, gotSyncLastRot))))
		{
			syncScript.s.SendAskItemPos(idInSave);
		}
		if (!base.gameObject.activeInHierarchy && P != null && P.inIninventory == 0)
		{
			return;
		}
		if (ThisOneInCharge() && (HasToSendSyncLocal() || HasToSync(useThisForPos.position, syncLastPos, useThisForPos.eulerAngles, syncLastRot)))
		{
			ForcePosUpd(sendPosIfHasParent: false, forceGlobal: false, sendEvenIfNotInteracting: false);
			if (MoreUpd() && base.gameObject.activeInHierarchy)
			{
				StartCoroutine(MorePosUpd());
			}
		}
	}
}
