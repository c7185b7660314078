/*
 * Same start-up as FStart, but it registers the item under a given save key and removes it from
 * its chunk; it starts fitted parts and assigns multiplayer IDs but schedules no broadcast.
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
	public void FStart(uint _key)
	{
		if (started)
		{
			return;
		}
		if (debugprint)
		{
			Debug.Log(base.gameObject.name + " tosaveitemscript.FStart()", base.gameObject);
		}
		FInit();
		savedatascript.s.AddNew(this, _key);
		savedatascript.s.RemoveFromChunk(this);
		started=true;
		for (int i = 0; i < partslotscripts.Length; i++)
		{
			if (partslotscripts[i].part != null)
			{
				partslotscripts[i].part.tosaveitem.FStart();
			}
		}
		IDForMulti();
	}
}
