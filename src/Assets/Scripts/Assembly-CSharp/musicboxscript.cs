/*
 * Turns a text score into timed notes and plays them by pitch-shifting one clip, with playback
 * driven by turning input. Start reads score lines from musicbox.txt or from defprogram, splits
 * each line into tokens, and stores each token as a noteinprogram holding a note name and a start
 * time. Update derives playSpeed from how far the input vector from use turned this frame and
 * moves currentTime by it. It plays every note whose start time was crossed in either direction,
 * loops at both ends and spins the rots transforms to match. The key flag also lets keyboard keys
 * play notes directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.IO;

public class musicboxscript : MonoBehaviour
{
    /// <summary>
    /// Filled by Start in score order, and Start appends, so entries set in the inspector stay in
    /// front. Update needs at least one entry, because it uses the last entry's time as the loop
    /// end.
    /// </summary>
    public List<noteinprogram> notes;
    /// <summary>
    /// A transform turned about its local axis in step with playback; speed scales the degrees
    /// turned per unit of playSpeed.
    /// </summary>
    [Serializable] public class rot
    {
        public Transform T;
        public Vector3 axis;
        public float speed;
    }
    public rot[] rots;
    public float sensModifier;
    public float playSpeed;
    /// <summary>
    /// Base length of one time step in the score; a token's trailing digit multiplies it.
    /// </summary>
    public float pauseTime;
    /// <summary>
    /// When set, Start loads musicbox.txt from Application.dataPath and uses defprogram only if
    /// reading throws.
    /// </summary>
    public bool readFromFile;
    public usablescript use;
    public bool key;
    [Serializable] public class noteinprogram
    {
        public float timeToPlay;
        public string note;
        /// <summary>
        /// Whether currentTime was past timeToPlay after the last frame that moved; Update plays
        /// the note when this side flips.
        /// </summary>
        public bool timeBigger;
        public noteinprogram(float _timeToPlay, string _note)
        {
            timeToPlay = _timeToPlay;
            note = _note;
            timeBigger = false;
        }
    }
    public float volume;
    public float pitchDifference;
    public float pitchDifferenceChance;
    public AudioClip clip;
    public AudioMixerGroup group;

    public List<string> defprogram;
    public List<string> program;

    /// <summary>
    /// Parse cursor into the current score line, shared by the nested loops in Start.
    /// </summary>
    public int read;

    public string asd;
    /// <summary>
    /// currentNextTime is where the next token on a line starts; currentTimeSoFar is where the
    /// current token starts.
    /// </summary>
    private float currentNextTime;
    private float currentTimeSoFar;
    public float currentTime;

    void Start()
    {
        if (readFromFile)
        {
            try
            {
                program = new List<string>();

                string[] path = File.ReadAllLines(Application.dataPath + "/musicbox.txt");

                for (int j = 0; j < path.Length; j++)
                {
                    // Empty lines and lines starting with '/' are skipped, so '/' marks comment
                    // lines in the file.
                    if ((path[j].Length > 0) && (path[j][0] != '/'))
                        program.Add(path[j]);
                }
            }
            catch
            {
                // Any read failure, such as a missing file, replaces the partly filled list with
                // the inspector score.
                program = defprogram;
            }

        }
        else
            program = defprogram;

        // Each score line is timed on its own from 0, so the lines act as parallel tracks that
        // sound together.
        for (int i = 0; i < program.Count; i++)
        {
            currentTimeSoFar = 0;

            read = 0;
            while (read < program[i].Length)
            {
                asd = "";

                while ((read < program[i].Length) && (program[i][read] == ' ') && (program[i][read] != '|'))
                    read++;

                // A line that ends in spaces stops here without adding a note.
                if (read >= program[i].Length)
                    break;

                // A token ends at a space or '|', and the read++ after the loop steps over that
                // one character.
                while ((read < program[i].Length) && ((program[i][read] != ' ') && (program[i][read] != '|')))
                {
                    asd += program[i][read];
                    read++;
                }

                read++;
                currentNextTime = pauseTime;
                // A token of two or more characters carries a length marker as its last character:
                // digits 2 to 9 multiply pauseTime, and anything else leaves one step. So "c4" is
                // note c lasting four steps, and "e53" is note e5 lasting three steps. A
                // one-character token always lasts one step.
                if (asd.Length-1 > 0)
                    switch (asd[asd.Length-1])
                    {
                        case '2':
                            currentNextTime *= 2;
                            break;

                        case '3':
                            currentNextTime *= 3;
                            break;

                        case '4':
                            currentNextTime *= 4;
                            break;

                        case '5':
                            currentNextTime *= 5;
                            break;

                        case '6':
                            currentNextTime *= 6;
                            break;

                        case '7':
                            currentNextTime *= 7;
                            break;

                        case '8':
                            currentNextTime *= 8;
                            break;

                        case '9':
                            currentNextTime *= 9;
                            break;
                    }

                // The marker is removed whether or not it was a digit.
                if (asd.Length-1 > 0)
                    asd = asd.Substring(0, asd.Length - 1);
                // Example with pauseTime 0.5: the tokens "c2 e" give c at 0 and e at 1.0.
                currentNextTime += currentTimeSoFar;

                notes.Add(new noteinprogram(currentTimeSoFar, asd));
                currentTimeSoFar = currentNextTime;
            }
        }
    }

    void PlayNote (int note, int octave)
    {
        // Each note gets its own AudioSource so notes can overlap; the component is destroyed
        // after the clip's length in seconds.
        AudioSource s = gameObject.AddComponent<AudioSource>();

        s.volume = volume;
        s.clip = clip;

        // Fully 3D, so the sound comes from this object's position.
        s.spatialBlend = 1;
        s.outputAudioMixerGroup = group;

        // Equal-tempered ratio where note 0 at octave 4 is the clip's own pitch: A4 (9, 4) gives
        // 2^(9/12) ≈ 1.68, and C3 gives 0.5. With probability pitchDifferenceChance, a uniform
        // offset within ±pitchDifference/2 is added.
        s.pitch = Mathf.Pow(2, (note + (octave - 4) * 12)/12f) + ((UnityEngine.Random.Range(0f, 1f) < pitchDifferenceChance) ? (UnityEngine.Random.Range(-pitchDifference * 0.5f, pitchDifference * 0.5f)) : 0);
        s.Play();
        
        Destroy(s, s.clip.length);
    }

    /// <summary>
    /// Parses a note name such as "f#5" or "Bb3". A letter picks the semitone, then at most two
    /// more characters apply '#', 'b' or an octave digit, with octave 4 by default. "Bb3" gives 10
    /// at octave 3, so the pitch is 2^(-2/12) ≈ 0.89.
    /// </summary>
    void PlayNote(string input)
    {
        int finalNote = 0;
        int octave = 4;
        int read = 0;

        bool breakInput = false;
        
        // An unknown first character leaves C, and H is an alias for B.
        if (read < input.Length)
            switch (input[read])
            {
                case 'C':
                    finalNote = 0;
                    break;

                case 'D':
                    finalNote = 2;
                    break;

                case 'E':
                    finalNote = 4;
                    break;

                case 'F':
                    finalNote = 5;
                    break;

                case 'G':
                    finalNote = 7;
                    break;

                case 'A':
                    finalNote = 9;
                    break;

                case 'B':
                    finalNote = 11;
                    break;

                case 'H':
                    finalNote = 11;
                    break;

                case 'c':
                    finalNote = 0;
                    break;

                case 'd':
                    finalNote = 2;
                    break;

                case 'e':
                    finalNote = 4;
                    break;

                case 'f':
                    finalNote = 5;
                    break;

                case 'g':
                    finalNote = 7;
                    break;

                case 'a':
                    finalNote = 9;
                    break;

                case 'b':
                    finalNote = 11;
                    break;

                case 'h':
                    finalNote = 11;
                    break;

                // A leading '0' is a rest and plays nothing.
                case '0':
                    breakInput = true;
                    break;
            }

        if (!breakInput)
        {
            for (int i = 0; i < 2; i++)
            {
                read ++;
                if (read < input.Length)
                    switch (input[read])
                    {
                        case '#':
                            finalNote ++;
                            break;

                        // In these positions 'b' means flat, while as the first character it is
                        // the note B.
                        case 'b':
                            finalNote --;
                            break;

                        case '0':
                            octave = 0;
                            break;

                        case '1':
                            octave = 1;
                            break;

                        case '2':
                            octave = 2;
                            break;

                        case '3':
                            octave = 3;
                            break;

                        case '4':
                            octave = 4;
                            break;

                        case '5':
                            octave = 5;
                            break;

                        case '6':
                            octave = 6;
                            break;

                        case '7':
                            octave = 7;
                            break;

                        case '8':
                            octave = 8;
                            break;

                        case '9':
                            octave = 9;
                            break;
                    }
            }

            PlayNote(finalNote, octave);
        }
    }

    public Vector2 currentM;
    public Vector2 lastM;

    void Update()
    {
        // The letter row q to p plays the naturals from C4 to E5, and number-row keys play the
        // sharps between them; y and z both play A4.
        if (key)
        {
            if (Input.GetKeyDown("q"))        PlayNote("c4");
            if (Input.GetKeyDown("2"))          PlayNote("c#4");
            if (Input.GetKeyDown("w"))        PlayNote("d4");
            if (Input.GetKeyDown("3"))          PlayNote("d#4");
            if (Input.GetKeyDown("e"))        PlayNote("e4");
            if (Input.GetKeyDown("r"))        PlayNote("f4");
            if (Input.GetKeyDown("5"))          PlayNote("f#4");
            if (Input.GetKeyDown("t"))        PlayNote("g4");
            if (Input.GetKeyDown("6"))          PlayNote("g#4");
            if (Input.GetKeyDown("y") || Input.GetKeyDown("z"))        PlayNote("a4");
            if (Input.GetKeyDown("7"))          PlayNote("a#4");
            if (Input.GetKeyDown("u"))        PlayNote("b4");
            if (Input.GetKeyDown("i"))        PlayNote("c5");
            if (Input.GetKeyDown("9"))          PlayNote("c#5");
            if (Input.GetKeyDown("o"))        PlayNote("d5");
            if (Input.GetKeyDown("0"))          PlayNote("d#5");
            if (Input.GetKeyDown("p"))        PlayNote("e5");
        }

        // The values are zeroed after reading, so the next frame's values start from 0.
        currentM = new Vector2(use.lastRotX, use.lastRotY);
        use.lastRotX = 0;
        use.lastRotY = 0;
        // Signed angle in degrees between the previous and current input vectors, so turning one
        // way plays forward and the other way backward. No turn gives 0, and nothing below runs.
        playSpeed = Vector2.SignedAngle(lastM, currentM) * sensModifier;
        lastM = currentM;

        if (playSpeed != 0)
        {
            currentTime += Time.deltaTime * playSpeed;
            // A note plays when currentTime crossed its start time since the last moving frame, in
            // either direction, so reverse playback sounds notes too. Crossings are checked before
            // wrapping, so the note at the loop end still plays.
            for (int i = 0; i < notes.Count; i++)
                if ((currentTime > notes[i].timeToPlay) != notes[i].timeBigger)
                    PlayNote(notes[i].note);

            // Passing the last entry's start time wraps to 0, and going below 0 jumps back to that
            // time.
            if (currentTime > notes[notes.Count - 1].timeToPlay)
                currentTime = 0;
            else if (currentTime < 0)
                currentTime = notes[notes.Count - 1].timeToPlay;

            // Flags are refreshed from the wrapped time, so a wrap does not count as crossing
            // every note on the next frame.
            for (int i = 0; i < notes.Count; i++)
                notes[i].timeBigger = (currentTime > notes[i].timeToPlay);

            // Each part turns by playSpeed × deltaTime × speed degrees, so it follows playback
            // speed and reverses with it.
            for (int i = 0; i < rots.Length; i++)
                rots[i].T.Rotate(rots[i].axis, playSpeed * Time.deltaTime * rots[i].speed, Space.Self);
        }
    }
}
