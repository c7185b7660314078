// Stand-in for Unity's scene file, the workshop's part: what taking a car's wheel off and putting it back reaches
// (fpscontroller: F at a mounted part dismounts it into the hand, F let go at an empty slot mounts the held part).
using UnityEngine;

namespace Player
{
    public static partial class SceneBuilder
    {
        static void Workshop()
        {
            var house = dbPrefabs[typeof(itemdatabase).GetField("bkezdohaz")];
            foreach (var car in house.GetComponent<poiScript>().fixedSpawn.GetComponent<fixedSpawnScript>().startCars) Wheels(car);
            foreach (var g in dbPrefabs.Values) if (g.GetComponent<carscript>() != null) Wheels(g);
        }

        // Each wheel slot: a trigger the look ray finds when it is empty; each wheel: the body it gets back when it comes
        // off (partslotscript.Craft keeps its numbers) and a box the look ray and the ground find.
        static void Wheels(GameObject car)
        {
            foreach (var wg in car.GetComponentsInChildren<wheelgraphicsscript>(true))
            {
                var box = wg.slot.gameObject.AddComponent<BoxCollider>();
                box.isTrigger = true;
                box.size = new Vector3(0.3f, 0.8f, 0.8f);
                wg.slot.maintipus = wg.slot.tipus = new[] { "wheel" };
                var wheel = wg.slot.GetComponentInChildren<wheelscript>(true);
                var part = wheel.GetComponent<partscript>();
                part.maintipus = part.tipus = new[] { "wheel" };
                wheel.gameObject.AddComponent<Rigidbody>().mass = 20f;
                wheel.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.25f, 0.7f, 0.7f);
            }
        }
    }
}
