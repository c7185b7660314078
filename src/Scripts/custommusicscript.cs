/*
 * Plays random tracks from the player's custom radio folder on radio slot 2 of
 * mainscript.s.radioChsAM. LoadRandomSong rescans the folder and all subfolders for .ogg, .wav and
 * .mp3 files. It draws a track from a pool of unplayed indices, so every track plays once before
 * the pool refills. Ogg and wav files load through UnityWebRequest, while mp3 bytes are decoded
 * with NAudioPlayer. The new clip then replaces the previous one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System;
using System.Linq;

public class custommusicscript : MonoBehaviour {
    /// <summary>
    /// Indices into paths not yet played in the current round; refilled when empty.
    /// </summary>
    List<int> notYetPlayed = new List<int>();
    List<string> paths = new List<string>();
    int currentSong;

    public void LoadRandomSong() {
        string customPath = settingsscript.s.S.SCustomRadioPath;
        paths.Clear();
        UnityEngine.Debug.Log("CLOG scanning custom radio folder: " + customPath);
        foreach (string s in Directory.GetFiles(customPath))
            AddSongToList(s);
        foreach (string folder in Directory.GetDirectories(customPath, "*", SearchOption.AllDirectories))
            foreach (string s in Directory.GetFiles(folder))
                AddSongToList(s);
        if (paths.Count == 0)
            return;
        // A new round starts with every track index.
        if (notYetPlayed.Count == 0)
            for (int i = 0; i < paths.Count; i++)
                notYetPlayed.Add(i);
        // The track just played is taken out of a fresh round, so it does not repeat straight
        // away, unless it is the only track.
        if (paths.Count > 1 && notYetPlayed.Contains(currentSong))
            notYetPlayed.Remove(currentSong);
        // Paths are rebuilt on every call, so indices beyond the current list are dropped and
        // another is drawn.
        do {
            currentSong = notYetPlayed[UnityEngine.Random.Range(0, notYetPlayed.Count)];
            notYetPlayed.Remove(currentSong);
        } while (paths.Count <= currentSong);
        LoadOneSong(paths[currentSong]);
    }

    public void AddSongToList(string path) {
        // Suffix check is case-sensitive, so a file ending in ".MP3" is not listed.
        if (path.EndsWith(".ogg") || path.EndsWith(".wav") || path.EndsWith(".mp3"))
            paths.Add(path);
    }

    /// <summary>
    /// Picks format 1 for ogg, 2 for wav and 3 for mp3, testing in that order.
    /// </summary>
    public void LoadOneSong(string path) {
        if (path.Contains(".ogg")) {
            StartCoroutine(LoadOneSong(path, 1));
            return;
        }
        if (path.Contains(".wav")) {
            StartCoroutine(LoadOneSong(path, 2));
            return;
        }
        if (path.Contains(".mp3")) {
            StartCoroutine(LoadOneSong(path, 3));
            return;
        }
    }
    /// <summary>
    /// Loads a file into the radio clip; the format code chooses the loader.
    /// </summary>
    public IEnumerator LoadOneSong(string path, int format) {
        UnityWebRequest w = null;
        switch (format) {
            case 1:
                w = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.OGGVORBIS);
                yield return w.SendWebRequest();
                break;
            case 2:
                w = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.WAV);
                yield return w.SendWebRequest();
                break;
            case 3:
                // Mp3 skips the web request, so w stays null and the success branch reads the file
                // directly.
                break;
            default:
                w = UnityWebRequestMultimedia.GetAudioClip(path, AudioType.UNKNOWN);
                yield return w.SendWebRequest();
                break;
        }
        // Only a network error is treated as failure; anything else replaces the current clip.
        if (w != null && w.isNetworkError) {
            UnityEngine.Debug.Log("CLOG load custom radio error, format: " + format.ToString() + "path: " + path + " ; error: " + w.error);
        } else {
            // The old clip is destroyed before the new one is assigned, and game time is paused by
            // setting Time.timeScale to 0.
            Destroy(mainscript.s.radioChsAM[2].currentClip);
            Time.timeScale = 0f;
            if (format == 3) {
                mainscript.s.radioChsAM[2].currentClip = NAudioPlayer.FromMp3Data(File.ReadAllBytes(path));
            } else {
                mainscript.s.radioChsAM[2].currentClip = DownloadHandlerAudioClip.GetContent(w);
            }
            // Playback bookkeeping restarts from the beginning, with the maximum time taken from
            // the new clip's length.
            mainscript.s.radioChsAM[2].cTime = 0f;
            mainscript.s.radioChsAM[2].startTime = Time.time;
            mainscript.s.radioChsAM[2].cMaxTime = mainscript.s.radioChsAM[2].currentClip.length;
            UnityEngine.Debug.Log("CLOG load custom radio success, path:" + path + " ; format: " + format.ToString());
        }
    }
}
