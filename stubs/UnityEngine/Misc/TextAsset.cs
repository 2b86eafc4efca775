// Stand-in for Unity's TextAsset (UnityEngine): the text of a file shipped in a Resources folder.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        [System.NonSerialized] private readonly string m_Text;

        public TextAsset() : this("") { }

        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }
}
