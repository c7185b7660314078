/*
 * Marks a transform where attachables can be fixed, keeps the list of what is attached, and
 * accepts an attachable that shares at least one type string.
 */
using System.Collections.Generic;
using UnityEngine;

public class attachTargetscript : MonoBehaviour
{
	public bool CanAttach(attachablescript attach)
	{
		if (this.tipus.Length < 0 && attach.tipus.Length < 0)
		{
			return true;
		}
		// With no shared string, including when either array is empty, the result is false.
		foreach (string b in this.tipus)
		{
			foreach (string a in attach.tipus)
			{
				if (b == a)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool dontRemoveAttachedWhenLookingAtThis;

	public tosaveitemscript tosaveitem;

	public Transform target;

	public string[] tipus;

	public List<attachablescript> attachs = new List<attachablescript>();
}
