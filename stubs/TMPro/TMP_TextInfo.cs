// Stand-in for TextMesh Pro's layout records (TMPro.TMP_TextInfo, TMP_CharacterInfo, TMP_LineInfo): not TextMesh Pro; lines split on '\n', fixed-width characters.
using UnityEngine;

namespace TMPro
{
    public struct TMP_CharacterInfo
    {
        public char character;
        public int lineNumber;
        public Vector3 topLeft;
        public Vector3 bottomRight;
        public float baseLine;
    }

    public struct TMP_LineInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo;
        public int lineCount;
        public TMP_LineInfo[] lineInfo;

        // One record per character of the parsed text (newlines included), each line ending with its '\n';
        // plus one record past the end, as the real arrays are longer than the text.
        // Characters advance by half the font size; lines are 1.2 font sizes apart, going down.
        internal static TMP_TextInfo Build(string parsed, float fontSize)
        {
            float advance = fontSize * 0.5f;
            float lineHeight = fontSize * 1.2f;
            var info = new TMP_TextInfo();
            info.characterCount = parsed.Length;
            info.characterInfo = new TMP_CharacterInfo[parsed.Length + 1];

            int lines = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                if (i == 0 || parsed[i - 1] == '\n')
                {
                    lines++;
                }
            }
            info.lineCount = lines;
            info.lineInfo = new TMP_LineInfo[lines > 0 ? lines : 1];

            int line = 0;
            int column = 0;
            int lineStart = 0;
            for (int i = 0; i < parsed.Length; i++)
            {
                char c = parsed[i];
                float width = c == '\n' ? 0f : advance;
                info.characterInfo[i] = Record(c, line, column * advance, width, lineHeight, fontSize);
                if (c == '\n')
                {
                    info.lineInfo[line] = new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = i };
                    line++;
                    column = 0;
                    lineStart = i + 1;
                }
                else
                {
                    column++;
                }
            }
            if (lineStart < parsed.Length)
            {
                info.lineInfo[line] = new TMP_LineInfo { firstCharacterIndex = lineStart, lastCharacterIndex = parsed.Length - 1 };
            }

            int lastLine = lines > 0 ? lines - 1 : 0;
            int endColumn = lineStart < parsed.Length ? parsed.Length - lineStart : 0;
            if (lineStart >= parsed.Length && parsed.Length > 0)
            {
                endColumn = parsed.Length - info.lineInfo[lastLine].firstCharacterIndex - 1;
            }
            info.characterInfo[parsed.Length] = Record('\0', lastLine, endColumn * advance, 0f, lineHeight, fontSize);
            if (lines == 0)
            {
                info.lineInfo[0] = new TMP_LineInfo { firstCharacterIndex = 0, lastCharacterIndex = 0 };
            }
            return info;
        }

        static TMP_CharacterInfo Record(char c, int line, float x, float width, float lineHeight, float fontSize)
        {
            // The first line starts at the local origin with no alignment or margins, unlike
            // TextMesh Pro, where positions follow the text box's alignment and margins.
            float top = -line * lineHeight;
            var record = new TMP_CharacterInfo();
            record.character = c;
            record.lineNumber = line;
            record.topLeft = new Vector3(x, top, 0f);
            record.bottomRight = new Vector3(x + width, top - fontSize, 0f);
            // The baseline sits a fixed 0.8 font size below the top here, while TextMesh Pro takes
            // it from the font asset's metrics.
            record.baseLine = top - fontSize * 0.8f;
            return record;
        }
    }
}
