/*
 * Previews a prefab under this spawn point in the editor, toggled by two self-clearing checkboxes;
 * SpawnItem replaces any earlier preview.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class spawnpointeditmodescript : MonoBehaviour
{
	private void Update()
	{
		if (Application.isPlaying)
		{
			return;
		}
		if (this.showObjs)
		{
			this.showObjs = false;
			this.SpawnItem();
		}
		if (this.hideObjs)
		{
			this.hideObjs = false;
			this.DestroyItem();
		}
	}

	public void SpawnItem()
	{
		// Destroying first keeps one tracked preview per point.
		this.DestroyItem();
		if (this.prefab != null)
		{
			this.instantiated = UnityEngine.Object.Instantiate<GameObject>(this.prefab, base.transform.position, base.transform.rotation, base.transform);
		}
	}

	public void DestroyItem()
	{
		if (this.instantiated != null)
		{
			// DestroyImmediate is used because deferred Destroy is not allowed in edit mode.
			UnityEngine.Object.DestroyImmediate(this.instantiated);
		}
	}

	public GameObject prefab;

	private GameObject instantiated;

	public bool showObjs;

	public bool hideObjs;
}
