// Stand-in for UnityEngine.TextEditor and GUIUtility.systemCopyBuffer (Unity engine IMGUI): the clipboard is a static string.
namespace UnityEngine
{
    public class GUIUtility
    {
        /// <summary>
        /// The copy buffer is a plain static string here, not the system clipboard that Unity reads
        /// and writes.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text = "";
        public int cursorIndex, selectIndex;
        public bool hasSelection => cursorIndex != selectIndex;
        public string SelectedText
        {
            get { string t = text ?? ""; int a = System.Math.Clamp(System.Math.Min(cursorIndex, selectIndex), 0, t.Length), b = System.Math.Clamp(System.Math.Max(cursorIndex, selectIndex), 0, t.Length); return t.Substring(a, b - a); }
        }
        public void SelectAll() { selectIndex = 0; cursorIndex = (text ?? "").Length; }
        public void SelectNone() => selectIndex = cursorIndex;
        public void Copy() { if (hasSelection) GUIUtility.systemCopyBuffer = SelectedText; }
        public bool Paste()
        {
            string clip = GUIUtility.systemCopyBuffer ?? "";
            if (clip.Length == 0) return false;
            int a = System.Math.Min(cursorIndex, selectIndex), b = System.Math.Max(cursorIndex, selectIndex);
            text = text.Substring(0, a) + clip + text.Substring(b);
            cursorIndex = selectIndex = a + clip.Length;
            return true;
        }
    }
}
