/*
 * On start, gives each renderer a random material from M, hides every object in G, then activates
 * one randomly chosen entry of G.
 */
using System;
using UnityEngine;

public class turdscript : MonoBehaviour
{
	private void Start()
	{
		foreach (Renderer renderer in this.R)
		{
			renderer.material = this.M[global::UnityEngine.Random.Range(0, this.M.Length)];
		}
		foreach (GameObject gameObject in this.G)
		{
			gameObject.SetActive(false);
		}
		this.G[global::UnityEngine.Random.Range(0, this.G.Length)].SetActive(true);
	}

	public Material[] M;

	public Renderer[] R;

	public GameObject[] G;
}
