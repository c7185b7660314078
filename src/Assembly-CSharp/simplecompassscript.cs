/*
 * Each physics step, turns the graphic toward the target within root's plane, keeping root's up as
 * the graphic's up.
 */
using UnityEngine;

public class simplecompassscript : MonoBehaviour
{
	private void FixedUpdate()
	{
		this.graphic.transform.LookAt(this.root.position + Vector3.ProjectOnPlane(this.target.position - this.root.position, this.root.up).normalized, this.root.up);
	}

	public Transform target;

	public Transform graphic;

	public Transform root;
}
