// Stand-in for NGUI's UISprite: keeps size, colour and alpha; nothing is drawn.
using UnityEngine;

public class UISprite : UIWidget
{
    public int width = 100;
    public int height = 100;
}
