// Stand-in for Unity's UnityEngine.GUIContent (engine not available here): a label holder.
namespace UnityEngine
{
    public class GUIContent
    {
        public static readonly GUIContent none = new GUIContent("");

        public string text;
        public GUIContent() : this("") { }
        public GUIContent(string text) { this.text = text; }
    }
}
