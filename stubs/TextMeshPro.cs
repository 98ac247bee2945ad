// Stand-in for TextMesh Pro (TMPro): UI text (TextMeshProUGUI) and 3-D mesh text (TextMeshPro) sharing
// TMP_Text: text, colour (from UI.Graphic), font style, maxVisibleCharacters and SetText formatting
// "{0}", "{0:2}" (a bare number is the count of decimals) or "{0:<.NET format>}". No rendering.
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace TMPro
{
    /// <summary>
    /// TextMesh Pro's own FontStyles also has Superscript, Subscript and Highlight flags, which
    /// this stub lacks.
    /// </summary>
    [System.Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64 }

    public class TMP_Text : UnityEngine.UI.MaskableGraphic
    {
        string m_text = "";
        public string text { get { return m_text; } set { m_text = value ?? ""; } }
        public FontStyles fontStyle;
        public int maxVisibleCharacters = 99999;

        public void SetText(string text) { this.text = text; }
        public void SetText(string format, float arg0) { text = Format(format, arg0); }
        public void SetText(string format, float arg0, float arg1) { text = Format(format, arg0, arg1); }
        public void SetText(string format, float arg0, float arg1, float arg2) { text = Format(format, arg0, arg1, arg2); }
        /// <summary>
        /// This stub leaves it empty, while TextMesh Pro's ForceMeshUpdate regenerates the text
        /// mesh and text info at once.
        /// </summary>
        public void ForceMeshUpdate() { }

        static readonly Regex Arg = new Regex(@"\{(\d)(?::([^}]*))?\}");
        public static string Format(string format, params float[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            return Arg.Replace(format ?? "", m =>
            {
                int i = m.Groups[1].Value[0] - '0';
                if (i >= args.Length) return m.Value;
                float v = args[i];
                string f = m.Groups[2].Value;
                if (f.Length == 0) return v.ToString(inv);
                if (f.All(char.IsDigit)) return v.ToString("F" + int.Parse(f, inv), inv);
                try { return v.ToString(f, inv); }
                catch (System.FormatException) { return v.ToString(inv); }
            });
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
    public class TextMeshPro : TMP_Text { }
}
