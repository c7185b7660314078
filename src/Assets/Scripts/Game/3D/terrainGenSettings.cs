/*
 * Gives terrain height and biome colour as functions of global position, using layered seeded
 * noise or the image map in mapSetting.imageMapLoad when it is set. Height then blends the base
 * value toward nearby POIs and roads. FStart must run first: it derives every noise seed from the
 * map seed in a fixed order, so the same seed always rebuilds the same terrain, and it sets each
 * noise's thresholds. Biome packs four channel weights into a Color, which GetBiomeInt reduces to
 * an index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class terrainGenSettings : MonoBehaviour
{
    public mapSettingScript mapSetting;

    public double snowMinHeight;
    public double snowMaxHeight;
    public noiseSetting snowHeightNoise;
    public Noises[] terrainNoises;
    public Noises[] biomeNoises;

    public void FStart(mapSettingScript _setting)
    {
        mapSetting = _setting;

        // Seeds are drawn in a fixed order: snow, then each terrain group (mask, warp direction,
        // warp strength, layers), then each biome group. Adding or reordering noises shifts every
        // seed that follows.
        var rnd = new System.Random(_setting.seed);

        snowHeightNoise.FStart(rnd.Next(int.MinValue, int.MaxValue));

        for (int i = 0; i < terrainNoises.Length; i++)
        {
            terrainNoises[i].maskNoise.FStart(rnd.Next(int.MinValue, int.MaxValue));
            terrainNoises[i].deformNoiseDir.FStart(rnd.Next(int.MinValue, int.MaxValue));
            terrainNoises[i].deformNoiseStr.FStart(rnd.Next(int.MinValue, int.MaxValue));
            for (int j = 0; j < terrainNoises[i].noises.Length; j++)
            {
                terrainNoises[i].noises[j].FStart(rnd.Next(int.MinValue, int.MaxValue));
            }
        }
        for (int i = 0; i < biomeNoises.Length; i++)
        {
            biomeNoises[i].maskNoise.FStart(rnd.Next(int.MinValue, int.MaxValue));
            biomeNoises[i].deformNoiseDir.FStart(rnd.Next(int.MinValue, int.MaxValue));
            biomeNoises[i].deformNoiseStr.FStart(rnd.Next(int.MinValue, int.MaxValue));
            for (int j = 0; j < biomeNoises[i].noises.Length; j++)
            {
                biomeNoises[i].noises[j].FStart(rnd.Next(int.MinValue, int.MaxValue));
            }
        }
    }

    public Color Biome(Vector3d _gpos)
    {

        return Biome(_gpos, Height(_gpos));
    }

    public Color Biome(Vector3d _gpos, double _height)
    {
        Color col;
        if(mapSetting.imageMapLoad != null)
        {
            col = mapSetting.imageMapLoad.Texture(_gpos);
        }else
        {
            // The biome path reads biomeNoises[0] to [3], so it needs at least four entries.
            col.r = Mathf.Clamp((float)biomeNoises[0].Noise(_gpos), 0f, 1f);
            col.g = Mathf.Clamp((float)biomeNoises[1].Noise(_gpos), 0f, 1f);
            // Snow is the larger of a height ramp and a noise value; with snowMinHeight 100 and
            // snowMaxHeight 200, a height plus noise of 150 gives 0.5.
            col.b = Mathf.Clamp((float)Mathd.Max(Mathd.InverseLerp(snowMinHeight, snowMaxHeight, _height + snowHeightNoise.Noise(_gpos)), biomeNoises[2].Noise(_gpos)), 0f, 1f);
            col.a = Mathf.Clamp((float)biomeNoises[3].Noise(_gpos), 0f, 1f);
        }

        return col;
    }

    public int GetBiomeInt(Color _color)
    {
        // Snow is tested first, so a colour with b and r both above 0.33 counts as biome 1.
        if (_color.b > 0.33)
        {
            return 1;
        }else if (_color.r > 0.33)
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }

    public int GetBiomeIntNoSnow(Color _color)
    {
        if (_color.r > 0.33)
        {
            return 0;
        }
        else
        {
            return 2;
        }
    }

    public int GetBiomeInt(Vector3d _gpos)
    {
        return GetBiomeInt(Biome(_gpos));
    }

    public int GetBiomeIntNoSnow(Vector3d _gpos)
    {
        return GetBiomeIntNoSnow(Biome(_gpos));
    }

    public int GetBiomeInt(Vector3d _gpos, double _height)
    {

        return GetBiomeInt(Biome(_gpos, _height));
    }

    
    public double Height(Vector3d _gpos)
    {
        return Height(_gpos, null, null);
    }

    public double Height(Vector3d _gpos, List<roadGenScript.roadClass> _roadlist)
    {
        return Height(_gpos, _roadlist, null);
    }
    public double Height(Vector3d _gpos, List<poiGenScript.poiClass> _poiList)
    {
        return Height(_gpos, null, _poiList);
    }
    public double Height(Vector3d _gpos, List<roadGenScript.roadClass> _roadlist, List<poiGenScript.poiClass> _poiList)
    {
       
        double result = 0d;

        if (mapSetting.imageMapLoad != null)
        {
            result = mapSetting.imageMapLoad.Height(_gpos);
        }
        else
        {

            for (int i = 0; i < terrainNoises.Length; i++)
            {
                result += terrainNoises[i].Noise(_gpos);
            }
        }

        if (_poiList != null && _poiList.Count > 0)
        {
            var a = poiGenScript.TerrainAlignsValue(_gpos, _poiList);

            if (a != null && a.lerp != 0)
            {

                // Moves the height toward the POI's height by its lerp weight; a weight of 0
                // leaves the height unchanged.
                result = Mathd.Lerp(result, a.height, a.lerp);

            }
        }

        // The road blend runs after the POI blend, so where both apply the road has the last say.
        if (_roadlist != null && _roadlist.Count > 0)
        {
            var road = roadGenScript.NearestPointOnRoadBone(_gpos, _roadlist, out Vector3d p);
            if (road != null)
            {
                Vector3d pg = p;
                pg.y = _gpos.y;
                // Distance is measured horizontally, because pg takes the query point's height.
                var dist = (pg - _gpos).magnitude;

                var min = road.terrainAlignMinDist;
                var max = road.terrainAlignMaxDist;

                if (dist != 0 && dist != double.MaxValue)
                {
                    // t is 1 at terrainAlignMinDist or closer and 0 at terrainAlignMaxDist, then
                    // it is eased through a sine. For example, t 0.5 maps to angle 0 and weight
                    // 0.5, and t 0.25 maps to -45 degrees and weight about 0.15.
                    result = Mathd.Lerp(result, p.y, Mathd.InverseLerp(-1d, 1d, Mathd.Sin(Mathd.Lerp(-90d, 90d, Mathd.InverseLerp(max, min, dist)) * Mathd.Deg2Rad)));
                }
            }
        }

        return result;
    }

    public Vector3 UnityPosAt(Vector3 _upos)
    {
        return UnityPosAt(mainscript.GlobalFromUnityPos(_upos));
    }

    public Vector3 UnityPosAt(Vector3d _gpos)
    {
        _gpos.y = Height(_gpos);
        return mainscript.UnityPosFromGlobal(_gpos);
    }

    public enum NoiseFunction
    {
        def,
        sin,
        invSqr
    }

    [Serializable]
    public struct noiseSetting
    {
        [Header("Set In Inspector")]
        public NoiseFunction nf;
        public bool inverse;
        public float freq;
        public float ampl;

        public float coverage;
        public float transition;
        public int octaves;

        public float lacunarity;
        public float persistence;

        [Header("Do not set")]
        public int iseed;

        public double dseed;

        public float min;
        public float max;

        public void FStart(int _seed)
        {
            System.Random rnd = new System.Random(_seed);
            // iseed and dseed become the third noise coordinate, so each noise reads a different
            // slice of the same field.
            iseed = rnd.Next(-1000000, 100000);
            dseed = rnd.NextDouble();

            // With coverage 0.3 and transition 0.2, max is 0.7 and min is 0.5, so raw values 0.5
            // and 0.7 map to 0 and 1.
            max = 1f - coverage;
            min = max - transition;
        }

        public double Noise(Vector3d _gpos)
        {
            // A zero freq disables the noise and returns 1, which leaves a mask multiplier
            // neutral.
            if (freq == 0f)
            {
                return 1;
            }

            double ret = 0d;
            double f = 1d;
            double a = 1d;

            // The loop runs octaves+1 times. The coordinate is divided by freq*f, so freq acts as
            // a feature size. For example, octaves 2, lacunarity 2 and persistence 0.5 give
            // divisors freq, 2freq and 4freq with weights ampl, ampl/2 and ampl/4.
            for (int i = 0; i <= octaves; i++)
            {
                ret += NoOctaveNoise(_gpos, f, a);
                f *= lacunarity;
                a *= persistence;
            }

            return ret;

        }

        public double NoOctaveNoise(Vector3d _gpos, double _f, double _a)
        {
            // The sample is taken on the x and z plane, with the seed as the third coordinate,
            // then shifted by 1 and halved before the coverage thresholds are applied.
            double _n = Mathd.InverseLerp(min, max, (NoiseS3D.Noise((double)(_gpos.x / (freq * _f)), (double)(iseed) + dseed, (double)(_gpos.z / (freq * _f))) + 1d) / 2);

            switch (nf)
            {
                case NoiseFunction.sin:
                    // The sine shape sweeps from 3π/2 to π/2 and rescales, turning a linear 0 to 1
                    // value into an S-curve.
                    _n = Mathd.Sin(Mathd.Lerp(3.0 / 2.0 * Mathd.PI, 0.5 * Mathd.PI, _n)) / 2f + 0.5f;
                    break;
                case NoiseFunction.invSqr:
                    // 1 - sqrt(1 - n) keeps 0 and 1 fixed and lowers the middle: 0.75 becomes 0.5.
                    _n = -Mathd.Sqrt(-_n + 1) + 1;
                    break;
                default:
                    break;
            }

            if (inverse)
            {
                _n = 1 - _n;
            }

            return (_n * (ampl * _a));

        }
    }

    [Serializable]
    public struct Noises
    {
        public noiseSetting maskNoise;
        public noiseSetting deformNoiseDir;
        public noiseSetting deformNoiseStr;
        public noiseSetting[] noises;

        public double r;
        public double d;
        public double s;

        public double Noise(Vector3d _gpos)
        {
            r = 0d;
            if (deformNoiseDir.freq != 0)
            {
                // Domain warp: the direction noise scaled by 2π gives an angle and the strength
                // noise a distance, and the sample point is shifted by them before the layers are
                // summed.
                d = deformNoiseDir.Noise(_gpos) * Mathd.PI * 2d;
                s = deformNoiseStr.Noise(_gpos);

                _gpos.x += Mathd.Cos(d) * s;
                _gpos.z += Mathd.Sin(d) * s;
            }
            for (int i = 0; i < noises.Length; i++)
            {
                r += noises[i].Noise(_gpos);
            }

            // The sum of layers is scaled by the mask, so a mask of 0 flattens this whole group.
            return r * maskNoise.Noise(_gpos);
        }
    }
}
