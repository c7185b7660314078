/*
 * Edit-mode helper driven by inspector checkboxes on a parent object; each checkbox acts once and
 * clears itself on the next edit-mode Update. It can show or hide the preview items of every child
 * spawn point, or turn every child rigidbody object into an empty spawn point.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class spawnitemeditmodescript : MonoBehaviour
{
	private void Update()
	{
		if (!Application.isPlaying)
		{
			if (this.showAll)
			{
				this.showAll = false;
				spawnpointeditmodescript[] componentsInChildren = base.GetComponentsInChildren<spawnpointeditmodescript>();
				for (int i = 0; i < componentsInChildren.Length; i++)
				{
					componentsInChildren[i].SpawnItem();
				}
			}
			if (this.hideAll)
			{
				this.hideAll = false;
				spawnpointeditmodescript[] componentsInChildren2 = base.GetComponentsInChildren<spawnpointeditmodescript>();
				for (int j = 0; j < componentsInChildren2.Length; j++)
				{
					componentsInChildren2[j].DestroyItem();
				}
			}
			if (this.convToEmpty)
			{
				this.convToEmpty = false;
				Rigidbody[] componentsInChildren3 = base.GetComponentsInChildren<Rigidbody>();
				// Conversion deletes each object's children, resets its scale to one, adds a
				// spawn-point component and strips its other components.
				for (int i = 0; i < componentsInChildren3.Length; i++)
				{
					int childCount = componentsInChildren3[i].transform.childCount;
					for (int k = 0; k < childCount; k++)
					{
						// Child 0 is removed each time because every deletion shifts the remaining
						// children down.
						UnityEngine.Object.DestroyImmediate(componentsInChildren3[i].transform.GetChild(0).gameObject);
					}
					spawnpointeditmodescript spawnpointeditmodescript = componentsInChildren3[i].gameObject.AddComponent<spawnpointeditmodescript>();
					componentsInChildren3[i].transform.localScale = Vector3.one;
					Component[] components = componentsInChildren3[i].GetComponents<Component>();
					for (int j = 0; j < components.Length; j++)
					{
						// Only the Transform and the newly added spawn point survive; the
						// Rigidbody and everything else are destroyed immediately.
						if (components[j] != components[j].transform && components[j] != spawnpointeditmodescript)
						{
							UnityEngine.Object.DestroyImmediate(components[j]);
						}
					}
				}
			}
		}
	}

	public bool showAll;

	public bool hideAll;

	public bool convToEmpty;
}
