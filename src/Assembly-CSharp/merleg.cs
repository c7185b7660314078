/*
 * Casts a ray down onto the LM layers and shows a weight on two labels, from zero at maxDist
 * rising to force at minDist.
 */
using UnityEngine;
using UnityEngine.UI;

public class merleg : MonoBehaviour
{
	public float minDist;

	public float maxDist;

	public float force;

	public float display;

	public Text text;

	public Text text2;

	public float distance;

	public LayerMask LM;

	private void Update()
	{
		if (Physics.Raycast(base.transform.position, -base.transform.up, out var hitInfo, float.PositiveInfinity, LM))
		{
			distance = Vector3.Distance(base.transform.position, hitInfo.point);
		}
		else
		{
			distance = float.MaxValue;
		}
		// No hit gives float.MaxValue, which InverseLerp clamps to 0; minDist 0, maxDist 1, force
		// 100 and distance 0.25 read "075 kg".
		display = Mathf.InverseLerp(maxDist, minDist, distance) * force;
		text.text = $"{display:000} kg";
		text2.text = $"{display:000} kg";
	}
}
