/*
 * Fills a UI Text label, a TextMeshPro label or both from ls.l.g. It registers itself once in
 * ls.l.texts or ls.l.tmps, and it removes itself from those lists when destroyed while its scene
 * is loaded. FStart runs on both OnEnable and Start, and it does nothing while ls.l is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class languagetext : MonoBehaviour
{
    public ls.w w;
    public bool empty;
    public int W;
    public Text text;
    public TextMeshProUGUI tmp;
    public bool add;
    public string addstring;


    void OnEnable()
    {
        FStart();
    }

    void Start()
    {
        FStart();
    }

    public void FStart()
    {
        if (text == null) {
            text = GetComponentInChildren<Text>();
        }
        if (tmp == null) {
            tmp = GetComponentInChildren<TextMeshProUGUI>();
        }


        if (ls.l != null) {
            if (text != null) {
                if (!ls.l.texts.Contains(this)) {
                    ls.l.texts.Add(this);
                }
                // A nonzero W replaces w by cast. When empty is set, only the optional suffix
                // remains, so empty and add together give just addstring.
                text.text = (empty ? "" : ls.l.g(W == 0 ? w : (ls.w)W)) + (add ? addstring : "" );
            }
            if (tmp != null) {
                tmp.enableKerning = false;
                if (!ls.l.tmps.Contains(this)) {
                    ls.l.tmps.Add(this);
                }
                tmp.text = (empty ? "" : ls.l.g(W == 0 ? w : (ls.w)W)) + (add ? addstring : "");
            }
        }
    }
	private void OnDestroy()
	{
        if (!gameObject.scene.isLoaded) return;
        if (ls.l.texts.Contains(this)) {
            ls.l.texts.Remove(this);
        }
        if (ls.l.tmps.Contains(this)) {
            ls.l.tmps.Remove(this);
        }
	}
}
