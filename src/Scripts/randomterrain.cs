/*
 * Builds a grid of terrain tiles from layered Perlin noise, with heights pulled toward nearby road
 * points. DestroyAll, which runs at Start, clears the tiles and recomputes the values that depend
 * on size. StoreStuff records the grid positions that do not exist yet, along with road vertices.
 * Generate sets a flag, and Update then builds one tile per frame through GenerateOne, which
 * samples Randomize at each vertex. DestroyAll must run before GenerateOne so that edge and hsize
 * are set.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomterrain : MonoBehaviour
{
	public bool followRoad;
	public bool random;
	public float randomRange;

	public float defY;

	public List<cnoise> noises;

	public GameObject prefab;
	public float size;
	public int dwidth;
	public int width;
	public List<GameObject> terrains;
	public List<Vector2> terrainsPos;
	public Transform terrainParent;

	public List<Vector3> roadV;
	public float nearRoadDist;
	public float farRoadDist;
	public float roadHeight;

	[System.Serializable]
	public class cnoise
	{
		public float x,y;
		public float a,f;
	}


	public float Randomize(Vector3 pv)
	{
		Debug.Log("Randomize");
		float newY=pv.y;

		foreach(cnoise n in noises)
		{
			if(random)
			{
				// In random mode every layer is given the same offset, which overwrites its own x
				// and y.
				n.x=randomX;
				n.y=randomY;
			}
			// Positions are divided by 1000 and scaled by f. The noise is centred on zero and
			// multiplied by the amplitude a.
			newY+=(Mathf.PerlinNoise(n.x+pv.x/1000*n.f,n.y+pv.z/1000*n.f)-0.5f)*n.a;
		}

		if(followRoad)
		{
			foreach(Vector3 v in roadV)
			{
				float dist=Vector3.ProjectOnPlane(transform.TransformDirection(pv)-v,Vector3.up).magnitude;
				if(dist<farRoadDist)
				{
					// The blend weight is 0 at farRoadDist and 1 at nearRoadDist or closer. For
					// example, with far 20, near 5 and distance 12.5, the height moves halfway
					// toward the road point's y minus roadHeight. Road points are applied in list
					// order, and each blends the result of the one before.
					newY=Mathf.Lerp(newY,v.y-roadHeight,Mathf.InverseLerp(farRoadDist,nearRoadDist,dist));
				}
			}
		}

		return newY;
	}

	public int resolution;
	public Vector3[] v;
	public int[] t;
	public Vector2[] uv;
	public Mesh m;

	float edge;
	float hsize;
	float Rresolution;

	public List<Vector3> GridCalc(Vector3 pos)
	{
		Debug.Log("GridCalc");
		List<Vector3> ret=new List<Vector3>();
		for(int y=1;y<=dwidth;y++)
		{
			for(int x=1;x<=dwidth;x++)
			{
				// Positions snap to multiples of size. With width 2 and size 100, x runs from 1 to
				// 4 and gives offsets of 100, 0, -100 and -200 around the snapped centre.
				Vector3 olx=new Vector3(Mathf.RoundToInt(pos.x/size)*size+(width*size-(x)*size),defY,Mathf.RoundToInt(pos.z/size)*size+(width*size-(y)*size));
				if(!terrainsPos.Contains(new Vector2(olx.x,olx.z)))ret.Add(olx);
			}
		}
		return ret;
	}


	public void GenerateOne(Vector3 pos)
	{
		Debug.Log("GenerateOne");
		m=new Mesh();
		v=new Vector3[resolution*resolution];
		uv=new Vector2[v.Length];
		// Each of the (resolution-1)² quads takes two triangles, which is 6 indices.
		t=new int[(resolution-1)*(resolution-1)*6];

		GameObject o=Instantiate(prefab,new Vector3(pos.x,pos.y,pos.z),Quaternion.Euler(0,0,0),terrainParent);
		terrains.Add(o);
		

		int c=0;
		int ut=0;
		for(int z=0;z<resolution;z++)
		{
			for(int x=0;x<resolution;x++)
			{
				// Because edge is size/(resolution-1), vertex coordinates run from -hsize to
				// +hsize across the tile.
				v[c]=new Vector3(z*edge-hsize,0,x*edge-hsize);
				uv[c]=new Vector2(x*Rresolution,z*Rresolution);
				v[c]=new Vector3(v[c].x,Randomize(pos+v[c]),v[c].z);

				// Vertices on the last row or column do not start a quad, so indices never go past
				// the last vertex.
				if(x<resolution-1&&z<resolution-1)
				{
					t[ut+(0)]=c;
					t[ut+(1)]=c+1;
					t[ut+(2)]=c+resolution;
					t[ut+(3)]=c+1;
					t[ut+(4)]=c+1+resolution;
					t[ut+(5)]=c+resolution;
					ut+=6;//0 1 r+0
					// 1 1+r r+0
				}

				c++;
			}
		}

		m.vertices=v;
		m.triangles=t;
		m.uv=uv;
		m.RecalculateBounds();
		m.RecalculateNormals();
		m.RecalculateTangents();
		o.GetComponent<MeshFilter>().mesh=m;
		o.GetComponent<MeshCollider>().sharedMesh=m;
	}

	public void StoreStuff(Vector3 pos,List<Vector3> roadVert)
	{
		foreach(Vector3 v in GridCalc(pos))
			terrainsPos.Add(new Vector2(v.x,v.z));
		if(followRoad)
			foreach(Vector3 v in roadVert)
			{
				roadV.Add(v);
			}
	}
	public int I;

	public void Generate()
	{
		generate=true;
	}
	public bool generate;

	void Update()
	{
		if(generate)
		{
			if(I<terrainsPos.Count)
			{
				// terrainsPos stores world z in its y component.
				GenerateOne(new Vector3(terrainsPos[I].x,0,terrainsPos[I].y));
				I++;
			}
			else generate=false;
		}
	}

	public void AddVroad(Vector3 pv)
	{
		roadV.Add(pv);
	}

	public float randomX,randomY;
	void Start()
	{
		DestroyAll();
	}
	public void DestroyAll()
	{
		foreach(GameObject g in terrains)
		{
			Destroy(g);
		}
		terrains.Clear();
		terrainsPos.Clear();
		roadV.Clear();
		I=0;
		// Resolution must be at least 2, because edge divides by resolution-1.
		edge=size/(resolution-1);
		hsize=size*0.5f;
		Rresolution=1f/resolution;
		dwidth=width*2;

		if(random)
		{
			randomX=Random.Range(0,randomRange);
			randomY=Random.Range(0,randomRange);
		}
	}
}
