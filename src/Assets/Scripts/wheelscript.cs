/*
 * Once a second, writes radius, s1, s2 and mass into the part's data, using the keys that
 * wheelgraphicsscript reads. Values come from the mounted tyre if there is one, otherwise from the
 * rim radius and global slip values.
 */
using UnityEngine;
using System.Collections;

public class wheelscript : MonoBehaviour {

	public massScript mass;
	public dataonmountscript data;
	public partslotscript gumi;
	public float felniRadius;

	void Start () {
		StartCoroutine (DoRefresh ());
	}

	private IEnumerator DoRefresh ()
	{
		// The loop ends once the component is disabled.
		while (enabled) {
			Refresh ();
			yield return new WaitForSeconds (1);
		}
	}

	public void Refresh ()
	{
		if (gumi.part != null && gumi.part.p != null && gumi.part.p.gumi != null) {
			data.SetFloat ("radius", gumi.part.p.gumi.radius);
			data.SetFloat ("s1", gumi.part.p.gumi.slip1);
			data.SetFloat ("s2", gumi.part.p.gumi.slip2);
			data.SetFloat("mass", mass.Mass());
		} else {
			data.SetFloat("radius", felniRadius);
			data.SetFloat("s1", mainscript.s.WheelSlip1);
			data.SetFloat("s2", mainscript.s.WheelSlip2);
			data.SetFloat("mass", mass.Mass());
		}
	}
}
