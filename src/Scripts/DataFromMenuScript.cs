/*
 * Holds the choices made in the main menu and carries them into the next scene. Awake publishes
 * the instance as the static s, and Start keeps the object alive across scene loads. ResetStuff
 * clears only the four mode flags and leaves the seed, map, host position, save file name and
 * start car as they were.
 */
using UnityEngine;

public class DataFromMenuScript : MonoBehaviour {
    public static DataFromMenuScript s;

    public bool mainmenu;
    public bool newgame;
    public bool load;
    public bool multi;
    public int seed;
    public gamemodesettingsscript.mapClass multiMap;
    public Vector3d multiHostPos;
    public string savefilename;
    public itemdatabase.CarType startcar;

    void Awake() {
        s = this;
    }

    // Start is called before the first frame update
    void Start() {
        DontDestroyOnLoad(gameObject);
    }
    private void OnLevelWasLoaded(int level) {
    }

    public void ResetStuff() {
        mainmenu = false;
        newgame = false;
        load = false;
        multi = false;
    }

    public void SetLoad(bool _value) {
        load = _value;
    }

    public void SetMulti(bool _value) {
        multi = _value;
    }
}
