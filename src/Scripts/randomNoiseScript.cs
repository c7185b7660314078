/*
 * Builds a height value from layered Perlin noise: each biome has its own noise mask, and that
 * mask scales the biome's noise layers before all of them are summed. The offset pV is added to
 * (x, y), using pV.z as the second axis, so callers can pass local coordinates.
 */
using System.Collections.Generic;
using UnityEngine;

public class randomNoiseScript: MonoBehaviour {

	public string SSeed;
	public float FSeed;
	public float MHeight;
	public float MXScale;
	public float MYScale;
	public List<Biome> Biomes;


	void Start() {
		var go=GameObject.Find("DataFromMenu");
		if(go!=null) {
			var ds=go.GetComponent<DataFromMenuScript>();
		}
	}

	public float Randomize(float x,float y,Vector3 pV) {
		Vector2 v=new Vector2(x,y)+new Vector2(pV.x,pV.z);
		float H=0;
		for(int i=0;i<Biomes.Count;i++) {
			float s=FSeed*(i+1);
			float pnb=Mathf.PerlinNoise(s+v.x*(1f/Biomes[i].BXScale*MXScale),s+v.y*(1f/Biomes[i].BYScale*MYScale));
			// Mask values at or below BMinHeight give 0 and values near 1 give full weight, so a
			// biome only adds height where its mask rises above that floor.
			pnb=Mathf.InverseLerp(Biomes[i].BMinHeight,1,pnb);
			for(int j=0;j<Biomes[i].Noises.Count;j++) {
				float s2=FSeed*(j+1);
				// Subtracting 0.5 centres each layer on zero, so layers can push height both up
				// and down.
				H+=(Mathf.PerlinNoise(s2+v.x*(1f/Biomes[i].Noises[j].NXScale*MXScale),s2+v.y*(1f/Biomes[i].Noises[j].NYScale*MYScale))-0.5f)*Biomes[i].Noises[j].NHeight*pnb;
			}
		}
		return H*MHeight;
	}

	[System.Serializable]
	public class Noise {
		public float NHeight;
		public float NXScale;
			public float NYScale;
	}
	[System.Serializable]
	public class Biome {
		public float BMinHeight;
		public float BXScale;
		public float BYScale;

		public List<Noise> Noises;
	}

}
