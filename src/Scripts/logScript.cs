/*
 * Keeps one persistent log writer: the first instance hooks Application.logMessageReceived, and
 * later instances destroy themselves. Each message is appended, with its time and type, to
 * LogPath1. Messages that are neither warnings nor plain logs also go to
 * kaposztaleves.WriteToConsole. FStart rotates the files once per session, moving 1 to 2 and 2 to
 * 3.
 */
using UnityEngine;
using UnityEngine.UI;
using IO = System.IO;

public class logScript : MonoBehaviour {
    public static logScript s;
    public bool started;

    void Awake() {
        if (s != null) {
            Destroy(gameObject);
            return;
        }
        s = this;
        DontDestroyOnLoad(gameObject);

        Application.logMessageReceived += HandleLog;
    }

    public void FStart() {

        // If the current log file has vanished since rotation, rotation runs again before the next
        // write.
        if (started && !IO.File.Exists(pathscript.LogPath1())) {
            started = false;
        }
        if (!started) {

            // File 3 is deleted only when file 2 exists to replace it, and file 2 moves only when
            // file 1 also exists.
            if (IO.File.Exists(pathscript.LogPath3()) && IO.File.Exists(pathscript.LogPath2())) {
                IO.File.Delete(pathscript.LogPath3());
            }
            if (IO.File.Exists(pathscript.LogPath2()) && IO.File.Exists(pathscript.LogPath1())) {
                IO.File.Move(pathscript.LogPath2(), pathscript.LogPath3());
            }
            if (IO.File.Exists(pathscript.LogPath1())) {
                IO.File.Move(pathscript.LogPath1(), pathscript.LogPath2());
            }

            started = true;
        }
    }

    private void HandleLog(string logString, string stackTrace, LogType type) {
        try {
            FStart();
            string a = System.DateTime.Now.ToString() + " [" + type.ToString() + "] " + logString + "\n" + stackTrace + "\n";
            if (type != LogType.Warning && type != LogType.Log) {
                kaposztaleves.WriteToConsole(a);
            }

            IO.File.AppendAllText(pathscript.LogPath1(), a);
        }
        catch {
        }
    }

    void OnDestroy() {
        Application.logMessageReceived -= HandleLog;
    }
}
