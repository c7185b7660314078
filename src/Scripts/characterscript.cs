/*
 * Inspector-serialized data for a character. It holds a set of renderers and named segments. Each
 * segment lists its renderers and material slot numbers, with default and current material, color
 * and enabled state.
 */
using UnityEngine;

public class characterscript : MonoBehaviour {

    public character ch;

    [System.Serializable]
    public class character {
        public Renderer[] renderers;
        public segment[] segments;
    }
    [System.Serializable]
    public class segment {
        public string name;
        public Renderer[] Renderer;
        public int[] materialSlotNums;
        public Material defMat;
        public int languageName;
        public bool disableAble;
        public Color defColor;
        public bool defEnabled;
        public bool BEnabled;
        public Color Ccolor;
        public Material currentMat;
    }
}
