// Stand-in for the AdStore App Tracking plug-in: nothing is sent; Track prints a notice.
using UnityEngine;

public static class AsatPlugin
{
    public static bool sandbox;

    public static void Track()
    {
        Engine.Notice("AsatPlugin: install not tracked (no network here)" + (sandbox ? ", sandbox" : ""));
    }
}
