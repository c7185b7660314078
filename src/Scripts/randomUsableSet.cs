/*
 * Sets every usable in the doors, windows and misc lists to a random state. Each one gets a random
 * value between 0 and 1, plus x and y values picked inside that usable's own minX/maxX and
 * minY/maxY bounds. The last argument is always 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomUsableSet : MonoBehaviour
{
	public static float chance=0.25f;
	public List<usablescript> doors;
	public List<usablescript> windows;
	public List<usablescript> misc;
	public static float individualChance=0.25f;

	public void Upd()
	{
		Debug.Log("RandomUsable",gameObject);
		foreach(usablescript u in doors)
		{
			u.Refresh(Random.Range(0f,1f),
				Random.Range(u.minX,u.maxX),Random.Range(u.minY,u.maxY),0);
		}
		foreach(usablescript u in windows)
		{
			u.Refresh(Random.Range(0f,1f),
				Random.Range(u.minX,u.maxX),Random.Range(u.minY,u.maxY),0);
		}
		foreach(usablescript u in misc)
		{
			u.Refresh(Random.Range(0f,1f),
				Random.Range(u.minX,u.maxX),Random.Range(u.minY,u.maxY),0);
		}
	}
}
