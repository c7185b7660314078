/*
 * Seeds System.Random from the truncated init value, so the same value always gives the same
 * material and the same uniform scale.
 */
using UnityEngine;

public class randomRock : MonoBehaviour
{
	public Material[] materials;
	public float sizeMin;
	public float sizeMax;
	public Renderer r;
	public bool noScale;
	public void FStart(float init)
	{
		System.Random ran=new System.Random((int)init);
		if(r!=null)r.sharedMaterial=materials[ran.Next(0,materials.Length)];
		if(!noScale)transform.localScale=Vector3.one*(ran.Next((int)(sizeMin*1000),(int)(sizeMax*1000))*0.001f);
	}
}
