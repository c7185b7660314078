// Stand-in for Unity's scene file, the developer mode parts: the developer console's window (kaposztaleves.consoleObj)
// with its lines, its command field, its spawn list, the list's filter field and the spawn button prefab it fills the list from (spawnButtonScript:
// the item's picture, name and button); the colours of the developer bacons' names (building, tower), and the bacon over
// a building (developerBaconScript: its beam and name, shown while the console's "bacon" setting is on).
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class SceneBuilder
    {
        static GameObject spawnButtonPrefab;

        static void DevConsole(kaposztaleves console, mainscript main)
        {
            console.consoleObj = Child(console.gameObject, "Window");
            console.spawnButtonParent = Child(console.consoleObj, "SpawnList").transform;
            console.spawnFilter = Add<InputField>(console.consoleObj, "SpawnFilter");
            console.consoleText = Add<Text>(console.consoleObj, "Text");
            console.inputField = Add<InputField>(console.consoleObj, "Input"); // closing the window takes the keyboard from it
            if (spawnButtonPrefab == null)
            {
                spawnButtonPrefab = Engine.NewPrefab("SpawnButton");
                spawnButtonPrefab.AddComponent<spawnButtonScript>();
                FillTree(spawnButtonPrefab);
            }
            console.spawnButtonPrefab = spawnButtonPrefab.GetComponent<spawnButtonScript>();
            main.devBaconTextColors = new[] { Color.yellow, Color.cyan };
        }

        // A bacon 30 m above the building.
        static void DevBacon(GameObject building)
        {
            var b = Add<developerBaconScript>(building, "DevBacon");
            b.transform.localPosition = new Vector3(0f, 30f, 0f);
            b.g = new[] { Child(b.gameObject, "Beam") };
            b.textName = Add<TMPro.TextMeshPro>(b.gameObject, "Name");
            b.textName.text = building.name;
        }
    }
}
