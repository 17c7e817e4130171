// Stand-in for TextMesh Pro's text components (TMPro.TMP_Text, TextMeshPro, TMP_FontAsset): not TextMesh Pro; keeps its values, draws nothing.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public class TMP_Text : MonoBehaviour
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_FontAsset m_fontAsset;
        [SerializeField] private float m_fontSize = 36f;
        [SerializeField] private Color m_fontColor = Color.white;

        private TMP_TextInfo cachedInfo;
        private string cachedText;
        private float cachedSize;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font
        {
            get { return m_fontAsset; }
            set { m_fontAsset = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        // Recomputed from the text whenever the text or size has changed since the last read.
        public TMP_TextInfo textInfo
        {
            get
            {
                string current = m_text ?? "";
                if (cachedInfo == null || cachedText != current || cachedSize != m_fontSize)
                {
                    cachedInfo = TMP_TextInfo.Build(GetParsedText(), m_fontSize);
                    cachedText = current;
                    cachedSize = m_fontSize;
                }
                return cachedInfo;
            }
        }

        public void ForceMeshUpdate(bool ignoreActiveState = false)
        {
            // Only drops the cached layout so the next textInfo read rebuilds it; TextMesh Pro
            // regenerates the mesh and text info right away.
            cachedInfo = null;
        }

        // The text with rich-text tags removed.
        public string GetParsedText()
        {
            // Any text between angle brackets is removed here, whereas TextMesh Pro strips only
            // the tags it recognizes and leaves other bracketed text visible.
            return Regex.Replace(m_text ?? "", "<.*?>", "");
        }

        public TMP_TextInfo GetTextInfo(string text)
        {
            return TMP_TextInfo.Build(Regex.Replace(text ?? "", "<.*?>", ""), m_fontSize);
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
