/*
 * Sets the item's physics from its multiplayer hold state. Equipped, stored or worn items lose
 * their rigidbody. Items picked up remotely get one with gravity off. Free items with no slot or
 * attachment get one whose gravity is on unless the item is picked up.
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
	public void UpdGravity()
	{
		if (P == null)
		{
			return;
		}
		if (mpequipped || mpstored || mpweared)
		{
			if (P.RB == null)
			{
				P.RB = P.GetComponent<Rigidbody>();
			}
			if (P.RB != null)
			{
				mainscript.RemoveRB(P.RB);
			}
		}
		else if (mppickedup)
		{
			if (P.RB == null)
			{
				P.RB = mainscript.AddRB(P.gameObject);
			}
			if (P.RB != null)
			{
				P.RB.useGravity = false;
				if (P.ragdoll != null)
				{
					P.ragdoll.SetGravity(_enabled: false);
				}
			}
		}
		else if (HasNoAttachment())
		{
			if (P.RB == null)
			{
				P.RB = mainscript.AddRB(P.gameObject);
			}
			if (P.RB != null)
			{
				P.RB.useGravity = !P.pickedUp && !mppickedup;
				if (P.ragdoll != null)
				{
					P.ragdoll.SetGravity(_enabled: true);
				}
			}
		}
	}
}
