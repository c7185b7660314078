/*
 * Picks a prefab from a list of items that each carry a chance, either from a fresh random roll
 * per item or from one given number, and instantiates a chosen prefab with a random yaw.
 */
using System.Collections.Generic;
using UnityEngine;

public class stuffspawn : MonoBehaviour {
    [System.Serializable]
    public class Item {
        public GameObject prefab;
        public float chance;

        public Item(GameObject pp, float pchance) {
            prefab = pp;
            chance = pchance;
        }
    }
    
    public List<Item> items;

    public GameObject randomItem() {
        GameObject g = null;
        // Each item gets its own roll in list order and the first success wins, so earlier items
        // are favoured and the result is null if every roll fails.
        foreach (Item i in items) {
            if (Random.Range(0f, 1f) < i.chance) {
                g = i.prefab;
                break;
            }
        }
        return g;
    }
    
    public GameObject randomItem(float szam) {
        GameObject g = null;
        foreach (Item i in items) {
            // The first item whose chance is above szam is picked; a szam of exactly zero never
            // picks anything and returns null.
            if (szam < i.chance && szam != 0f) {
                g = i.prefab;
                break;
            }
        }
        return g;
    }
    
    public GameObject Generate(GameObject prefab, Vector3 pos, Transform parent) {
        // Yaw is random between 0 and 180 degrees.
        return Instantiate(prefab, pos, Quaternion.Euler(0, Random.Range(0f, 180f), 0), parent);
    }
}
