// Stand-in for NGUI's UILabel: keeps text, colour and size; nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
    public string text = "";
    public int fontSize = 16;
    public int spacingX;

    // Size of the printed text. Plain rule: a character is half the font size wide
    // (a non-ASCII one, such as Japanese, a whole font size); a line is one font size high.
    public Vector2 printedSize
    {
        get
        {
            if (string.IsNullOrEmpty(text)) return new Vector2(0f, 0f);
            string[] lines = text.Split('\n');
            float width = 0f;
            foreach (string line in lines)
            {
                float w = 0f;
                foreach (char c in line) w += c < 128 ? fontSize * 0.5f : fontSize;
                if (w > width) width = w;
            }
            return new Vector2(width, lines.Length * fontSize);
        }
    }
}
