// Stand-in for the AdColony plug-in: no video is ever available, so none is shown and no callback fires.
using System;
using UnityEngine;

public static class AdColony
{
    public static Action OnVideoStarted;
    public static Action<bool> OnVideoFinished;
    public static Action<bool, string, int> OnV4VCResult;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        Engine.Notice("AdColony: configured " + appId + " (" + appVersion + "), zones " + string.Join(", ", zoneIds) + ": no videos here");
    }

    public static bool IsV4VCAvailable(string zoneId)
    {
        return false;
    }

    public static bool ShowV4VC(bool popup, string zoneId)
    {
        return false;
    }
}

// The zone types of AdColony videos; src names no value.
public enum ADCVideoZoneType
{
}
