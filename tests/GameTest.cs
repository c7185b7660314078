using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets an empty HOME (the game's Documents/TheLongDrive and PlayerPrefs live there) and a fresh engine.
public abstract class GameTest : IDisposable
{
    protected readonly string Home;

    protected GameTest()
    {
        // A fresh GUID per test, so no saves or prefs carry over between tests.
        Home = Path.Combine(Path.GetTempPath(), "tld-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Home);
        // HOME is process-wide, which is why tests in this assembly do not run in parallel.
        Environment.SetEnvironmentVariable("HOME", Home);
        // Reset here and again in Dispose, so each test starts and leaves the engine empty.
        Engine.Reset();
    }

    // A new game from the main menu, as a player starts one: the seed typed into the seed field, then Start.
    protected static fpscontroller NewGame(string seed = "12345")
    {
        Player.SceneBuilder.Register();
        Engine.Frames(3);
        menuhandler.s.IF_Seed.text = seed;
        // Setting text alone does not submit it; onEndEdit is raised as leaving the field would.
        menuhandler.s.IF_Seed.onEndEdit.Invoke(seed);
        menuhandler.s.PressedStart();
        Engine.Frames(30);
        return mainscript.s.player;
    }

    // The settings screen opened from the menu at one of its tabs.
    protected static settingsscript OpenSettings(int tab)
    {
        menuhandler.s.PressedSettings();
        Engine.Frames(1); // the screen's Start closes every tab
        settingsscript.s.PressedTab(tab);
        Engine.Frames(1);
        return settingsscript.s;
    }

    // The start car the new game switched on (other vehicles stand about the start house too).
    protected static carscript StartCar() => Object.FindObjectsOfType<carscript>().Single(c => c.carType == mainscript.s.StartCar);

    // A key held for some frames, then let go.
    protected static void Key(KeyCode k, int frames = 1)
    {
        Input.Hold(k, frames);
        // One frame past the hold, so the release is also seen before the next step.
        Engine.Frames(frames + 1);
    }

    // Mouse look, a few degrees a frame.
    protected static void Look(string axis, float degrees)
    {
        // At most 6° a frame: 45° gives n = 8 steps of 5.625°, and nine frames run.
        int n = Mathf.CeilToInt(Mathf.Abs(degrees) / 6f);
        Input.SetAxis(axis, degrees / n, n);
        Engine.Frames(n + 1);
    }

    // The start house's item of that prefab: the one nearest the map's origin (roadside buildings hold others).
    protected static T Near<T>(string name) where T : Component
        => Object.FindObjectsOfType<T>().Where(c => c.gameObject.name == name + "(Clone)").OrderBy(c => c.transform.position.sqrMagnitude).First();

    // An item of the item database put into the world at a point.
    protected static T Spawn<T>(itemdatabase.i item, Vector3 at, float yaw = 0f) where T : Component
        => Object.Instantiate(itemdatabase.s.items[(int)item], at, Quaternion.Euler(0f, yaw, 0f)).GetComponent<T>();

    // The view turned to a point, as a player aims the mouse at it.
    protected static void LookAt(fpscontroller player, Vector3 at)
    {
        Vector3 eye = player.Cam.transform.position, d = at - eye;
        // DeltaAngle takes the short way round: from 350° to 10° it turns +20°, not -340°.
        Look("Mouse X", Mathf.DeltaAngle(player.Cam.transform.eulerAngles.y, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg));
        // Measured again after the yaw turn, since turning can move the camera.
        eye = player.Cam.transform.position; d = at - eye;
        // Atan2 of -d.y is the angle below the horizon, positive for a lower point; the turn is
        // taken from FyRot.
        Look("Mouse Y", player.FyRot - Mathf.Atan2(-d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        // An IOException while deleting is ignored, so leftover files do not fail the test.
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }
}
