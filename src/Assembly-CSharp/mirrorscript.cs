/*
 * Sets up a mirror whose camera renders into a new RenderTexture, shown through a copy of the
 * default mirror material with the rendering path taken from settings. The mirror is registered
 * with mainscript, and on destroy its texture is released and it is removed from the list.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class mirrorscript : MonoBehaviour
{
	public mainscript.mirror M;

	public void FStart()
	{
		M.C.GetComponent<camscript>().mirror = true;
		if (settingsscript.s.S.IRenderingPath == 0)
		{
			M.C.renderingPath = RenderingPath.Forward;
		}
		else if (settingsscript.s.S.IRenderingPath == 1)
		{
			M.C.renderingPath = RenderingPath.DeferredShading;
		}
		M.rt = new RenderTexture(mainscript.s.defMirrorTexture);
		M.C.targetTexture = M.rt;
		M.mat = new Material(mainscript.s.defMirrorMaterial);
		M.mat.mainTexture = M.rt;
		M.rt.Create();
		M.mat.SetTexture("_EmissionMap", M.rt);
		M.R.material = M.mat;
		mainscript.s.Mirrors.Add(M);
		// Falls back to this object's transform when no T is assigned.
		if (M.T == null)
		{
			M.T = base.transform;
		}
		// The initial on/off state follows the mirrors setting.
		M.Turn(settingsscript.s.S.BMirrors, false);
	}

	private void OnDestroy()
	{
		if (M.rt != null)
		{
			M.rt.Release();
		}
		mainscript.s.Mirrors.Remove(M);
	}
}
