/*
 * Links this item to its sub-components and gives each an ID made from idInSave plus its array
 * index, so multiplayer messages can address one seat, usable, slot, tank, cap or lock. It also
 * stamps the sync time and adds a tumbleweed to the current map's list. Helper scripts get a back
 * reference to this item, mirrors are started and the outline is refreshed.
 */
using System;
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
	public void IDForMulti()
	{
		if (P == null)
		{
			P=GetComponent<pickupable>();
		}
		if (P != null)
		{
			P.tosave = this;
		}
		UpdGotSyncTime();
		// The index is range-checked against the map's list, so an out-of-range tumbleweed index
		// is skipped instead of throwing.
		if (thumbleweed != null && menuhandler.s.currentMainMap != null && menuhandler.s.currentMainMap.thumbleweeds != null && thumbleweed.tumbleweedindex >= 0 && thumbleweed.tumbleweedindex < menuhandler.s.currentMainMap.thumbleweeds.Count)
			{
				menuhandler.s.currentMainMap.thumbleweeds[thumbleweed.tumbleweedindex].thumbleweeds.Add(thumbleweed);
			}
			if (radio != null)
		{
			radio.tosave = this;
		}
		if (randoms != null)
		{
			for (int i = 0; i < randoms.Length; i++)
			{
				randoms[i].tosave = this;
				randoms[i].inTosaveId = i;
			}
		}
		if (seats != null)
		{
			for (int k = 0; k < seats.Length; k++)
			{
				seats[k].SetID(idInSave, k, this);
			}
		}
		if (rendszam != null)
		{
			rendszam.tosave = this;
		}
		for (int m = 0; m < usables.Length; m++)
		{
			usables[m].SetID(idInSave, m);
		}
		for (int n = 0; n < partslotscripts.Length; n++)
		{
			partslotscripts[n].SetID(idInSave, n);
		}
		for (int i4 = 0; i4 < tanks.Length; i4++)
		{
			tanks[i4].SetID(idInSave, i4);
		}
		for (int p = 0; p < tankcapscripts.Length; p++)
		{
			tankcapscripts[p].SetTankCapId(idInSave, p);
		}
		if (car != null)
		{
			car.tosave = this;
			car.carid = idInSave;
			car.setid = true;
		}
		if (colors != null)
		{
			for (int q = 0; q < colors.Length; q++)
			{
				colors[q].tosave = this;
				colors[q].idInTosave = q;
			}
		}
		if (ammo != null)
		{
			ammo.tosave = this;
		}
		for (int i2 = 0; i2 < mirrorsStart.Count; i2++)
		{
			mirrorsStart[i2].FStart();
		}
		for (int i3 = 0; i3 < physLocks.Count; i3++)
		{
			physLocks[i3].SetID(idInSave, i3);
		}
		UpdOutline();
		// The delayed outline refresh runs only when the outline is already shown and the object
		// is active enough to run a coroutine.
		if (enabled && outline != null && outline.enabled && this.gameObject.activeInHierarchy)
		{
			StartCoroutine(UpdOutline2());
		}
	}
}
