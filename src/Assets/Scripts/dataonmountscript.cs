/*
 * Stores named float values on a game object in a dictionary that is created on first write.
 * Setting an existing name replaces its value. Reading a name that was never set, or reading
 * before any write, returns 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class dataonmountscript : MonoBehaviour
{
    public Dictionary<string, float> floats;

    public void SetFloat(string s, float f){
        if(floats == null){
            floats = new Dictionary<string, float>();
        }
        if(floats.ContainsKey(s)){
            floats.Remove(s);
        }
        floats.Add(s, f);
    }

    public float GetFloat(string s){
        if(floats == null) return 0;
        if(floats.ContainsKey(s)){
            float value = 0;
            floats.TryGetValue(s, out value);
            return value;
        }else{
            return 0;
        }
    }
}
