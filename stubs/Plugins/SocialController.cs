// Stand-in for the social share plug-in: Share prints what would be posted; nothing is sent.
using UnityEngine;

public static class SocialController
{
    public const string TWITTER = "Twitter";
    public const string FACEBOOK = "Facebook";

    public static void Share(string message, string url, string imagePath, string service)
    {
        Engine.Notice("SocialController: share on " + service + ": message \"" + message.Replace("\n", "\\n") + "\", url \"" + url + "\", image " + imagePath);
    }
}
