// Stand-in for UnityEngine: TextAsset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        /// <summary>
        /// Always the UTF-8 encoding of text; for an imported asset Unity returns the raw file
        /// bytes.
        /// </summary>
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(m_Text);
        public override string ToString() => m_Text;
    }
}
