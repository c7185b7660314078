/*
 * Builds a mapSize by mapSize grid of nodes spaced nodeSize apart, each with an instantiated
 * marker, keyed by coordinates. Setting run triggers one Run on the next Update. Run resets every
 * node, seeds the start and end distances, and updates the four orthogonal neighbours of the start
 * node, writing their distances into each marker's text. ShowTestUpd changes marker visibility
 * only when showTestCubes changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

public class pathFinding : MonoBehaviour
{
	/// <summary>
	/// Keys are doubles built from j*nodeSize and i*nodeSize. UpdNode rebuilds neighbour keys by
	/// adding or subtracting nodeSize, so a lookup hits only when that arithmetic gives the same
	/// double values.
	/// </summary>
	public Dictionary<ncoord, node> nodes = new Dictionary<ncoord, node>();
	public List<ncoord> nodeCoords = new List<ncoord>();
	public int mapSize;
	public float nodeSize;
	public bool showTestCubes;
	public GameObject testCubePrefab;
	public Material MdefNode, MWallNode, MPathNode;
	public ncoord startNode;
	public ncoord endNode;
	public bool run;

	[Serializable]
	public class node
	{
		public nodeType tip;
		public double endDist, startDist;
		public ncoord prevNode;
		public GameObject show;
	}
	public enum nodeType { none, wall, start, end };
	[Serializable]
	public struct ncoord
	{
		public double x;
		public double y;
		public ncoord(double _x, double _y)
		{
			x = _x;
			y = _y;
		}
	}
	bool lastShowTest;
	void Start()
	{
		for (int i = 0; i < mapSize; i++)
		{
			for (int j = 0; j < mapSize; j++)
			{
				ncoord _c = new ncoord(j * nodeSize, i * nodeSize);
				nodes.Add(_c, new node());
				nodes[_c].show = Instantiate(testCubePrefab, transform.position + Vector3.right * (float)_c.x + Vector3.forward * (float)_c.y, Quaternion.identity, transform);
				nodeCoords.Add(_c);
			}
		}
		// Set to the opposite value so the first ShowTestUpd applies the current visibility to
		// every marker.
		lastShowTest = !showTestCubes;
		ShowTestUpd();
	}
	void Update()
	{
		ShowTestUpd();
		if (run)
		{
			run = false;
			Run();
		}
	}
	public void ShowTestUpd()
	{
		if (lastShowTest != showTestCubes)
		{
			lastShowTest = showTestCubes;
			foreach (var item in nodes)
			{
				item.Value.show.SetActive(showTestCubes);
			}
		}
	}
	public void Run()
	{
		foreach (var item in nodes)
		{
			item.Value.tip = nodeType.none;
			// float.MaxValue stands for an unreached distance.
			item.Value.endDist = float.MaxValue;
			item.Value.startDist = float.MaxValue;
		}
		nodes[startNode].tip = nodeType.start;
		nodes[startNode].endDist = float.MaxValue;
		nodes[startNode].startDist = 0;
		nodes[endNode].tip = nodeType.start;
		nodes[endNode].endDist = 0;
		nodes[endNode].startDist = float.MaxValue;
		UpdNode(startNode);
	}
	public void UpdNode(ncoord _c)
	{
		List<ncoord> _add = new List<ncoord>();
		ncoord _cu = new ncoord(_c.x - nodeSize, _c.y);
		if (nodes.ContainsKey(_cu))
		{
			_add.Add(_cu);
		}
		_cu = new ncoord(_c.x + nodeSize, _c.y);
		if (nodes.ContainsKey(_cu))
		{
			_add.Add(_cu);
		}
		_cu = new ncoord(_c.x, _c.y - nodeSize);
		if (nodes.ContainsKey(_cu))
		{
			_add.Add(_cu);
		}
		_cu = new ncoord(_c.x, _c.y + nodeSize);
		if (nodes.ContainsKey(_cu))
		{
			_add.Add(_cu);
		}
		foreach (var item in _add)
		{
			// A neighbour's value is the current node's startDist plus the straight-line distance
			// from the neighbour to the start or end. It replaces the stored value only if
			// smaller. Example: with nodeSize 1 and start at (0,0), neighbour (1,0) gets startDist
			// 0+1=1.
			double _ds = nodes[_c].startDist + Dist(item, startNode);
			double _de = nodes[_c].startDist + Dist(item, endNode);
			if (_ds < nodes[item].startDist)
			{
				nodes[item].startDist = _ds;
			}
			if (_de < nodes[item].endDist)
			{
				nodes[item].endDist = _de;
			}
			// Each marker needs a Text component below it; inactive ones are included in the
			// search.
			nodes[item].show.GetComponentInChildren<Text>(true).text = "startDist: " + Math.Round(nodes[item].startDist).ToString() + "\nendDist: " + Math.Round(nodes[item].endDist).ToString();
			nodes[item].prevNode = _c;
		}
	}
	public double Dist(ncoord _n1, ncoord _n2)
	{
		// Euclidean distance; for example, (0,0) to (3,4) gives 5.
		return Math.Sqrt(Math.Pow(_n1.x - _n2.x, 2) + Math.Pow(_n1.y - _n2.y, 2));
	}
}
