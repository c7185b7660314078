/*
 * Component with empty Start and Update; it adds no behavior.
 */
using UnityEngine;

public class smellsourcescript : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
