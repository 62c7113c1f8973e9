// Stand-in for the Android menu plug-in: openMenu prints what the menu dialog would show.
using UnityEngine;

public static class AndroidPlugin
{
    public static void openMenu(string message)
    {
        Engine.Notice("AndroidPlugin: menu dialog: " + message);
    }
}
