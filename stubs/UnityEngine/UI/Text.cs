// Stand-in for Unity's UnityEngine.UI.Text (engine not available here): holds the string and its settings; the
// preferred size is a plain estimate from the text and the font size.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        private static readonly Regex s_Tags = new Regex("<[^>]*>");
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;

        private string[] Lines()
        {
            var plain = supportRichText ? s_Tags.Replace(m_Text, "") : m_Text;
            return plain.Split('\n');
        }

        // Half the font size for a narrow (Latin) character, the full size for a wide one.
        public float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (var line in Lines())
                {
                    float w = 0f;
                    foreach (var ch in line) w += ch < 0x2000 ? fontSize * 0.5f : fontSize;
                    if (w > max) max = w;
                }
                return max;
            }
        }

        public float preferredHeight
        {
            get { return m_Text.Length == 0 ? 0f : Lines().Length * fontSize * lineSpacing; }
        }
    }
}
