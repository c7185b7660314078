/*
 * One-time start-up for a saved item: it sets up cached references, registers the item with the
 * save data and starts each fitted part in turn. It then assigns multiplayer IDs and, when
 * connected, schedules a full state broadcast. The started flag turns repeated calls into no-ops,
 * which also stops recursion when a part is reached again. Random scales, painting and spawn box
 * start afterwards, and a scale-destroy component may be added last.
 */
using System.Collections;
using System.Collections.Generic;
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
	public void FStart()
	{
		if (started)
		{
			return;
		}
		FInit();
		savedatascript.s.AddNew(this);
		started=true;
		// Parts sitting in slots are started recursively, and each part's own started guard keeps
		// it from running twice.
		for (int i = 0; i < partslotscripts.Length; i++)
		{
			if (partslotscripts[i] != null && partslotscripts[i].part != null)
			{
				partslotscripts[i].part.tosaveitem.FStart();
			}
		}
		if (ragdollPos != null)
		{
			ragdollPos.prefab = itemdatabase.s.Item(id);
		}
		IDForMulti();
		DelaySendAll();
		if (randomScales != null)
		{
				for (int i = 0; i < randomScales.Length; i++)
				{
						randomScales[i].FStart();
				}
		}
        if (painting != null)
        {
            painting.FStart();
        }
        if (spawnBox != null)
        {
            spawnBox.FStart();
        }
        // && binds tighter than ||, so this reads as: destroy always, or destroy only while
        // reduced gibs is on.
        if(scaleDestroyOnStart || scaleDestroyOnStartIfReducedGibs && settingsscript.s.S.BReducedGibs)
		{
				this.gameObject.AddComponent<scaleDestroyScript>();
		}
	}

		private void DelaySendAll()
		{
				if (syncScript.IsConnected() && !dontSyncOnSpawn)
				{
						// Coroutines need an active object, so active items wait 0.05 s of real
						// time before sending, and inactive ones call SyncAll directly.
						if (this.gameObject.activeInHierarchy)
						{
								StartCoroutine(DoDelaySendAll());
								return;
						}
						SyncAll();
				}
		}

		private IEnumerator DoDelaySendAll()
		{
				yield return new WaitForSecondsRealtime(0.05f);
				// Connection is checked again because it can drop during the wait.
				if (syncScript.IsConnected())
				{
						SyncAll();
				}
		}
}
