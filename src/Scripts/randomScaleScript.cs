/*
 * Gives groups of objects random scales, one group per cscale entry, and applies each group's
 * scale to all of its objects. NewRandom only fills the stored values, and Refresh writes them to
 * the transforms.
 */
using UnityEngine;

public class randomScaleScript : MonoBehaviour
{
	public tosaveitemscript tosave;
	public bool loaded;
	public cscale[] scales;

	[System.Serializable]
	public class cscale
	{
		public Vector3 scale;
		public bool one;
		public Vector3 minScale;
		public Vector3 maxScale;

		public GameObject[] objs;
	}
	public void NewRandom()
	{
		for(int i=0;i<scales.Length;i++)
		{
			scales[i].scale.x=Random.Range(scales[i].minScale.x,scales[i].maxScale.x);
			if(scales[i].one)
			{
				// With one set, y and z copy x, which gives a uniform scale.
				scales[i].scale.y=scales[i].scale.x;
				scales[i].scale.z=scales[i].scale.x;
			}
			else
			{
				scales[i].scale.y=Random.Range(scales[i].minScale.y,scales[i].maxScale.y);
				scales[i].scale.z=Random.Range(scales[i].minScale.z,scales[i].maxScale.z);
			}

		}
	}
	public void FStart()
	{
		// When loaded is set, nothing is rolled or applied here, so a scale read from a save is
		// kept.
		if(loaded)return;
		NewRandom();
		Refresh();
	}

	public void Refresh()
	{
		for(int i=0;i<scales.Length;i++)
		{
			for(int j=0;j<scales[i].objs.Length;j++)
			{
				scales[i].objs[j].transform.localScale=scales[i].scale;
			}
		}
	}
}
