// Stand-in for UnityEngine.LayerMask (Unity engine): a 32-bit layer mask; layer names from a settable table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int m_Mask;

        // Layer names as the project's tag manager would set them (Unity's built-in ones by default).
        internal static readonly string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public int value { get => m_Mask; set => m_Mask = value; }
        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? layerNames[layer] : "";
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (layerNames[i] == layerName) return i;
            return -1;
        }
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
        public override string ToString() => m_Mask.ToString();
    }
}
