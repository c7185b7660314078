/*
 * Raises the mod event named preLoadStuff for this item; it does nothing else.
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
	public void PreLoadStuff()
	{
		mainscript.CallModEvent(this, "preLoadStuff");
	}
}
