/*
 * Each frame copies position and rotation pairwise between two Transform arrays, matched by index:
 * T follows Target, or Target follows T when inv is set. Pairs with a null end are skipped.
 */
using UnityEngine;

public class arrayfollow : MonoBehaviour
{
	private void Update()
	{
		if (this.inv)
		{
			for (int i = 0; i < this.T.Length; i++)
			{
				if (!(this.T[i] == null) && !(this.Target[i] == null))
				{
					this.Target[i].position = this.T[i].position;
					this.Target[i].rotation = this.T[i].rotation;
				}
			}
			return;
		}
		for (int j = 0; j < this.T.Length; j++)
		{
			if (!(this.T[j] == null) && !(this.Target[j] == null))
			{
				this.T[j].position = this.Target[j].position;
				this.T[j].rotation = this.Target[j].rotation;
			}
		}
	}

	public bool inv;

	public Transform[] T;

	public Transform[] Target;
}
