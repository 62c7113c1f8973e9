// The MainGame scene and its prefabs, built from the project's components.
using UnityEngine;
using static Host.Build;

namespace Host
{
    public static class MainGameScene
    {
        public static void Build()
        {
        }

        public static void RegisterPrefabs()
        {
        }
    }
}
