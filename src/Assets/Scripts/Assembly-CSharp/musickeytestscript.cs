/*
 * Test keyboard that plays one AudioSource's clip at semitone-shifted pitches. Letter keys play
 * naturals and number keys play sharps, from two semitones below the clip's pitch to 19 above.
 */
using UnityEngine;

public class musickeytestscript : MonoBehaviour
{
    public AudioSource source;

    private void PlayNote(int key)
    {
        // Semitone offset to pitch ratio: 12 doubles the pitch, and -2 gives about 0.89.
        source.pitch = Mathf.Pow(2, key / 12f);
        source.PlayOneShot(source.clip);
    }

    private void Update()
    {
        if (Input.GetKeyDown("0"))      PlayNote(-2);
        if (Input.GetKeyDown("1"))      PlayNote(-1);
        if (Input.GetKeyDown("q"))   PlayNote(0);
        if (Input.GetKeyDown("2"))          PlayNote(1);           
        if (Input.GetKeyDown("w"))   PlayNote(2);        
        if (Input.GetKeyDown("3"))          PlayNote(3);
        if (Input.GetKeyDown("e"))   PlayNote(4);
        if (Input.GetKeyDown("r"))   PlayNote(5);        
        if (Input.GetKeyDown("5"))          PlayNote(6);
        if (Input.GetKeyDown("t"))   PlayNote(7);
        if (Input.GetKeyDown("6"))          PlayNote(8);
        if (Input.GetKeyDown("y"))   PlayNote(9);        
        if (Input.GetKeyDown("7"))          PlayNote(10);
        if (Input.GetKeyDown("u"))   PlayNote(11);
        if (Input.GetKeyDown("i"))   PlayNote(12);
        if (Input.GetKeyDown("9"))          PlayNote(13);
        if (Input.GetKeyDown("o"))   PlayNote(14);        
        // From p the keys give only naturals: 16, then k and l give 17 and 19.
        if (Input.GetKeyDown("p"))   PlayNote(16);
        if (Input.GetKeyDown("k"))   PlayNote(17);
        if (Input.GetKeyDown("l"))   PlayNote(19);
    }
}
